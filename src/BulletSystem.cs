/*
 * Advances every live bullet one frame and resolves its collisions in a fixed order: time-out,
 * swept movement against level walls with bounces, bullet against bullet, bullet against players
 * of other teams, and finally team-assignment zones of other teams. Each stage marks bullets with
 * IsDestroyed and appends pooled game events to the shared events list rather than removing
 * anything, so later stages skip flagged bullets. The wall stage records each bullet's path for
 * this frame in Positions and Timings, which the bullet-bullet stage then compares pairwise.
 */
using UnityEngine;
using System.Collections.Generic;

public static class BulletSystem
{
	/// <summary>
	/// Contact filter limited to the "Level" physics layer with triggers excluded, so the wall cast
	/// only reacts to solid level geometry.
	/// </summary>
	private static ContactFilter2D _levelFilter;

	static BulletSystem()
	{
		_levelFilter = new ContactFilter2D ();
		_levelFilter.useTriggers = false;
		// NameToLayer gives a layer index; shifting 1 by it builds a single-bit mask, e.g. layer 8
		// becomes 256.
		_levelFilter.SetLayerMask (1 << LayerMask.NameToLayer ("Level"));
	}

	public static void UpdateBullets(
		ref List<IGameEvent> events,
		LevelObjects level,
		BulletTimeTeamList bullets,
		PlayerHitboxTeamList players,
		WallColliderList wallColliders,
		TeamAssignmentList teamAssignments)
	{
		// check for time out 
		for (int b = 0; b < bullets.Count; b++)
		{
			var timeScale = bullets.LocalTimeScales[b];
			// A bullet is flagged once its local clock passes 10; the flag makes every later stage
			// this frame skip it.
			if (timeScale.Time > 10)
			{
				var e = Game.Pool.GetGameEvent<BulletSimpleDestroy>();
				e.BulletID = bullets.IDs[b];
				events.Add(e);
				bullets.Bullets[b].IsDestroyed = true;
			}
		}

		// continous collision between bullets and walls
		for (int b = 0; b < bullets.Count; b++)
		{
			var bullet = bullets.Bullets[b];
			if (bullet.IsDestroyed)
				continue;

			var timeScale = bullets.LocalTimeScales[b];

			var distance = bullet.Speed * timeScale.DeltaTime;
			float movementLeft = distance;

			var position = (Vector2) bullet.Reference.transform.position;

			// Direction is normalized because the cast, the reflection and the final step all
			// multiply it by distances; PositionCount restarts so the path holds only this frame's
			// points.
			bullet.Direction.Normalize ();
			bullet.PositionCount = 0;

			var collisionType = Game.Assets.Modifier.BulletWallCollisionType;

			if (collisionType != CollisionType.Ignore)
			{
				// Each pass records the current point, casts the remaining movement, and then
				// bounces and repeats, destroys, or moves freely and stops. Up to four entries are
				// written here plus the closing one, so Positions and Timings need at least five
				// slots. If every pass bounces, the bullet ends at the last contact point without
				// spending the leftover movement.
				for (int i = 0; i < 4; i++) // Maximal 3 Bounces
				{
					// Timing is the share of this frame's movement already used: with distance 2
					// and a first bounce after 0.5, the second point gets 1 - 1.5/2 = 0.25.
					bullet.Timings[bullet.PositionCount] = 1 - (movementLeft / distance);
					bullet.Positions[bullet.PositionCount++] = position;

					// The cast radius 0.1882705 is the same one used for the bullet-bullet and
					// team-zone checks.
					int colCount = Physics2D.CircleCast (position, 0.1882705f, bullet.Direction, _levelFilter, Game.RaycastHits, movementLeft);

					bool collided = false;
					for (int j = 0; j < colCount; j++)
					{
						var colHit = Game.RaycastHits [j];
						var wallType = WallTypeHelper.GetWallType (colHit.collider.transform);

						// Hits at fraction 0, where the circle already overlaps at the cast start,
						// are ignored, as are Pass walls.
						if (colHit.fraction > 0 && wallType != WallType.Pass)
						{
							// Bounce mode reflects off any wall; BounceOrDestroy only reflects off
							// Bounce walls. In either mode a bullet with no bounces left falls
							// through to the destroy branch below.
							if( collisionType == CollisionType.BounceOrDestroy && wallType == WallType.Bounce ||
								collisionType == CollisionType.Bounce)
							{
								if (bullet.WallBouncesLeft > 0)
								{
									// bounce
									bullet.WallBouncesLeft--;
									bullet.Speed *= Game.Assets.Modifier.BulletSpeedChangeOnWallBounce;
									// Remaining movement shrinks by the distance to contact, and
									// the next cast starts from the circle centre at contact,
									// along the reflected direction.
									movementLeft -= colHit.distance;
									bullet.Direction = MathUtil.Reflect (bullet.Direction, colHit.normal);
									position = colHit.centroid;
									var e = Game.Pool.GetGameEvent<BulletReflectEvent>();
									e.BulletID = bullets.IDs[b];
									e.Sound = SoundType.BulletvWallReflect;
									events.Add(e);
									collided = true;
									break;
								}
							}

							// destroy
							var hitWallEvent = Game.Pool.GetGameEvent<BulletHitWallEvent>();
							hitWallEvent.BulletID = bullets.IDs[b];
							events.Add(hitWallEvent);
							bullet.IsDestroyed = true;
							EffectSystem.PlaySound (level, SoundType.BulletvWallDestroy, position);
							collided = true;
							break;
						}
					}

					// No qualifying hit: spend all remaining movement in a straight line and leave
					// the bounce loop.
					if (collided == false)
					{
						DebugUtil.Assert (bullet.Direction.IsNoramalized (), "Bullet direction is: {0} long", bullet.Direction.magnitude);
						position += bullet.Direction * movementLeft;
						movementLeft = 0;
						break;
					}

					if (bullet.IsDestroyed)
						break;
				}
			}
			else position += bullet.Direction * distance;

			// The closing point always carries timing 1 and marks where the bullet ends this
			// frame.
			bullet.Timings [bullet.PositionCount] = 1;
			bullet.Positions [bullet.PositionCount++] = position;

			bullet.Reference.transform.position = position;
			bullet.Reference.transform.rotation = MathUtil.RotationFromDirection (bullet.Direction);
		}

		// Bullet Bullet
		{
			// Each unordered pair is tested once, because i1 starts after i0; with
			// IgnoreBulletTeamCollision set, same-team pairs are skipped.
			var collisionType = Game.Assets.Modifier.BulletBulletCollisionType;
			var ignoreBulletTeamCollision = Game.Assets.Modifier.IgnoreBulletTeamCollision;

			if (collisionType != CollisionType.Ignore)
			{
				for (int i0 = 0; i0 < bullets.Count; i0++)
				{
					var bullet0 = bullets.Bullets[i0];
					if (bullet0.IsDestroyed)
						continue;
					int teamID0 = bullets.TeamIDs [i0].ID;
					for (int i1 = i0 + 1; i1 < bullets.Count; i1++)
					{
						int teamID1 = bullets.TeamIDs [i1].ID;

						if (teamID0 == teamID1 && ignoreBulletTeamCollision)
							continue;

						var bullet1 = bullets.Bullets[i1];
						if (bullet1.IsDestroyed)
							continue;

						// The test uses both bullets' recorded paths and timings from the wall
						// stage, not only their end points.
						var collision = Physics2DUtil.MovementSegmentCollision (bullet0.Positions, bullet0.Timings, bullet0.PositionCount, 0.1882705f, bullet1.Positions, bullet1.Timings, bullet1.PositionCount, 0.1882705f);
						if (collision.Collided)
						{
							// The offset encodes the outcome and is added to BulletvWallDestroy to
							// pick the sound: each bounce adds 1 and each destruction adds 2, so
							// two bounces give 2, one destroyed gives 3, and both destroyed give
							// 4.
							int collisionSoundOffset = 0;
							if( collisionType == CollisionType.Bounce ||
								collisionType == CollisionType.BounceOrDestroy && bullet0.WallBouncesLeft-- > 0)
							{
								// Only the transform moves to the collision point; Positions stay
								// as recorded, so later pairs still test bullet0 against its
								// earlier path.
								bullet0.Reference.transform.position = collision.Position1;
								// The new direction averages the push-away direction with the old
								// heading, so the bullet glances off instead of reversing; only a
								// head-on hit, where the two cancel out, reverses it.
								bullet0.Direction = ((collision.Position1 - collision.Position2).normalized + bullet0.Direction.normalized).normalized;
								if (bullet0.Direction == Vector2.zero)
									bullet0.Direction = (collision.Position1 - collision.Position2).normalized;
								bullet0.Speed *= Game.Assets.Modifier.BulletSpeedChangeOnBulletBounce;
								collisionSoundOffset = 1;
							}
							else
							{
								var e = Game.Pool.GetGameEvent<BulletHitWallEvent>();
								e.BulletID = bullets.IDs[i0];
								events.Add(e);
								bullet0.IsDestroyed = true;
								collisionSoundOffset = 2;
							}

							if( collisionType == CollisionType.Bounce ||
								collisionType == CollisionType.BounceOrDestroy && bullet1.WallBouncesLeft-- > 0)
							{
								bullet1.Reference.transform.position = collision.Position2;
								bullet1.Direction = ((collision.Position2 - collision.Position1).normalized + bullet1.Direction.normalized).normalized;
								if (bullet1.Direction == Vector2.zero)
									bullet1.Direction = (collision.Position2 - collision.Position1).normalized;
								bullet1.Speed *= Game.Assets.Modifier.BulletSpeedChangeOnBulletBounce;
								collisionSoundOffset += 1;
							}
							else
							{
								var e = Game.Pool.GetGameEvent<BulletHitWallEvent>();
								e.BulletID = bullets.IDs[i1];
								events.Add(e);
								bullet1.IsDestroyed = true;
								collisionSoundOffset += 2;
							}

							EffectSystem.PlaySound (level, SoundType.BulletvWallDestroy + collisionSoundOffset, collision.Position1);
							// Once bullet0 is destroyed, it is not checked against any further
							// bullets.
							if (bullet0.IsDestroyed)
								break;
						}
					}
				}
			}
		}

		// bullet player collision
		for (int bulletIndex = 0; bulletIndex < bullets.Count; bulletIndex++)
		{
			if( !bullets.Bullets[bulletIndex].IsDestroyed )
				CheckBulletCollision (ref events, bulletIndex, bullets, players, wallColliders);
		}

		// Bullet team assignment collision
		DestroyBulletOnWrongTeam (ref events, bullets, teamAssignments);
	}

	/// <summary>
	/// Tests one bullet against the hitboxes of each player on another team. On the first touching
	/// hitbox it queues a BulletHitPlayerEvent with the impact position and angle and flags the
	/// bullet, and the return means one bullet hits at most one player.
	/// </summary>
	public static void CheckBulletCollision(
		ref List<IGameEvent> events,
		int bulletIndex,
		BulletTimeTeamList bullets,
		PlayerHitboxTeamList players,
		WallColliderList wallColliders )
	{
		var bullet = bullets.Bullets[bulletIndex];
		int bulletTeamID = bullets.TeamIDs [bulletIndex].ID;

		// check collision with players
		for (int k = 0; k < players.Count; k++)
		{
			int playerTeamID = players.TeamIDs [k].ID;
			if( bulletTeamID == playerTeamID )
				continue;

			var hitBoxes = players.PlayerHitboxes [k].HitBoxes;
			for (int i = 0; i < hitBoxes.Length; i++)
			{
				if (bullet.Reference.Collider.IsTouching (hitBoxes [i]) )
				{
					int bulletID = bullets.IDs[bulletIndex];
					int playerID = players.IDs [k];
					var e = Game.Pool.GetGameEvent<DeathSystem.BulletHitPlayerEvent> ();
					e.BulletID = bulletID;
					e.PlayerID = playerID;
					e.ImpactPosition = bullet.Reference.transform.position;
					e.ImpactRotation = MathUtil.AngleFromRotation( bullet.Reference.transform.rotation );
					events.Add (e);
					bullet.IsDestroyed = true;
					return;
				}
			}
		}
	}

	/// <summary>
	/// Flags each live bullet that overlaps the team-assignment zone of a team other than its own
	/// and queues a BulletSimpleDestroy for it; the overlap test takes both centres and half-sizes.
	/// </summary>
	public static void DestroyBulletOnWrongTeam(
		ref List<IGameEvent> events,
		BulletTimeTeamList bullets,
		TeamAssignmentList teamAssignments)
	{
		var bulletExtends = new Vector2 (0.1882705f, 0.1882705f);
		for (int i = 0; i < bullets.Count; i++)
		{
			var bullet = bullets.Bullets[i];
			if (bullet.IsDestroyed)
				continue;
			int teamIDBullet = bullets.TeamIDs [i].ID;
			var bulletPosition = bullet.Reference.transform.position;

			for (int j = 0; j < teamAssignments.Count; j++)
			{
				var teamAssignment = teamAssignments.TeamAssignments [j];
				var teamAssignmentCollider = teamAssignment.Collider;
				if( teamIDBullet == teamAssignment.TeamID )
					continue;
				if (Bounds2D.Overlap (bulletPosition, bulletExtends, teamAssignmentCollider.transform.position, teamAssignmentCollider.size / 2.0f))
				{
					var e = Game.Pool.GetGameEvent<BulletSimpleDestroy>();
					e.BulletID = bullets.IDs[i];
					events.Add(e);
					bullet.IsDestroyed = true;
					// Only one destroy event is queued per bullet, even if it overlaps several
					// foreign zones.
					break;
				}
			}

		}
	}
}
