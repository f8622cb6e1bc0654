/*
 * Starts a round in the host's levels with PlayRound, then drops bullets straight into it with
 * Shoot. Each test then advances the host a set number of frames and checks positions, directions,
 * bounce counts, playing sounds and destroyed references. The coordinates used for walls, zones,
 * spheres and teleporters belong to the Arena and Ballpark levels. One test changes a shared asset
 * setting and puts it back in a finally block.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Bullets, slow-motion spheres and teleporters in the host's levels.</summary>
public class BulletTests : HostTest
{
	/// <summary>
	/// Creates a bullet entity in the current level and returns its Bullet component. It passes -1
	/// where DeathTests passes the shooter's entity ID, and team -1 unless a test gives one.
	/// </summary>
	Bullet Shoot(Vector2 position, Vector2 direction, int team = -1)
	{
		var objects = Level.Objects;
		return CreateEntity.Bullet(objects, objects.GetClientID(), position, direction, -1, team, null, Color.white).GetComponent<Bullet>();
	}

	/// <summary>
	/// Counts sound effects whose source is playing a clip named exactly after the SoundType value.
	/// Only the first Count entries of SoundEffects are looked at, so slots past it never count.
	/// </summary>
	int Playing(SoundType sound)
	{
		var sounds = Level.Objects.Entities.SoundEffects;
		return sounds.SoundEffects.Take(sounds.Count).Count(s => s.Source.isPlaying && s.Source.clip.name == sound.ToString());
	}

	[Fact]
	public void ABulletBouncesOffABounceWallWithTheReflectSoundWhileItHasBouncesLeft()
	{
		PlayRound(EGameMode.FreeForAll, "Arena", -1, -1);
		var bullet = Shoot(new Vector2(-5, 0), Vector2.right);
		var spent = Shoot(new Vector2(-5, -3), Vector2.right);
		// With no bounces left, this bullet must be removed at the wall rather than reflected; the
		// Null check on its Reference below confirms it.
		spent.WallBouncesLeft = 0;
		Host.Frames(12);
		Assert.Equal(Vector2.left, bullet.Direction);
		Assert.Equal(Game.Assets.Modifier.BulletBounceCount - 1, bullet.WallBouncesLeft);
		// Having started at x = -5 and now heading left below -1.2, the bullet has reached the
		// wall and flown back.
		Assert.True(bullet.Reference.transform.position.x < -1.2f);
		// Exactly one reflect sound, so the spent bullet must not play it.
		Assert.Equal(1, Playing(SoundType.BulletvWallReflect));
		Assert.Null(spent.Reference);
	}

	[Fact]
	public void ABulletPassesAPassWallAndIsDestroyedOnAPlainWallWithTheImpactUnlessWallsAreIgnored()
	{
		PlayRound(EGameMode.FreeForAll, "Arena", -1, -1);
		var bullet = Shoot(new Vector2(-8, -1), Vector2.down);
		Host.Frames(12);
		// Straight down from y = -1 to exactly -5 in 12 frames, so the pass wall neither slowed
		// nor turned it.
		Assert.Equal(-5, bullet.Reference.transform.position.y, 3);
		Host.Frames(12);
		Assert.Null(bullet.Reference);
		Assert.Equal(1, Playing(SoundType.BulletvWallDestroy));
		// Single fails if the wall hit left no impact particle system, or more than one.
		var impact = Object.FindObjectsOfType<ParticleSystem>().Single(p => p.name.StartsWith("Impact"));
		Assert.True((impact.transform.position - new Vector3(-8, -9, 0)).magnitude < 0.5f);

		// The assets are shared by every test, so the setting goes back afterwards.
		var walls = Game.Assets.Modifier.BulletWallCollisionType;
		Game.Assets.Modifier.BulletWallCollisionType = CollisionType.Ignore;
		try
		{
			var through = Shoot(new Vector2(-5, 0), Vector2.right);
			Host.Frames(24);
			// Same start as the bouncing bullet in the first test. With walls ignored it reaches x
			// = 3 after 24 frames: 8 units, the same pace as the 4 units in 12 frames above.
			Assert.Equal(3, through.Reference.transform.position.x, 3);
		}
		finally
		{
			Game.Assets.Modifier.BulletWallCollisionType = walls;
		}
	}

	[Fact]
	public void TwoBulletsMeetingBounceOffEachOtherOrAreDestroyedWithoutBouncesLeftAndThenHitNoMore()
	{
		PlayRound(EGameMode.FreeForAll, "Arena", -1, -1);
		// The glancing pair is 0.1 apart in y, so they meet off centre; headOn and spent meet on
		// one line.
		var glancing = new[] { Shoot(new Vector2(5, 5), Vector2.right), Shoot(new Vector2(9, 5.1f), Vector2.left) };
		var headOn = Shoot(new Vector2(5, 0), Vector2.right);
		var spent = Shoot(new Vector2(9, 0), Vector2.left);
		spent.WallBouncesLeft = 0;
		Host.Frames(6);
		// One sound of each kind is asserted across the two meetings, and the bullet without
		// bounces left is gone.
		Assert.Equal(1, Playing(SoundType.BulletvBulletReflect));
		Assert.Equal(1, Playing(SoundType.BulletvBulletReflectDestroy));
		Assert.Null(spent.Reference);
		// Head on, the bullet turns back; glancing ones fly apart and bounce no more.
		Assert.Equal(Vector2.left, headOn.Direction);
		Host.Frames(10);
		Assert.True(headOn.Reference.transform.position.x < 4);
		// Each glancing bullet spent one bounce on the other. After 16 frames they are more than 3
		// units apart, so they did not meet again.
		Assert.All(glancing, b => Assert.Equal(Game.Assets.Modifier.BulletBounceCount - 1, b.WallBouncesLeft));
		Assert.True((glancing[0].Reference.transform.position - glancing[1].Reference.transform.position).magnitude > 3);

		// A spent bullet flies between two others and touches both; the first destroys it, so the
		// second flies on.
		var dying = Shoot(new Vector2(5, 3), Vector2.right);
		dying.WallBouncesLeft = 0;
		var above = Shoot(new Vector2(5, 3.3f), Vector2.right);
		var below = Shoot(new Vector2(5, 2.7f), Vector2.right);
		Host.Frames(1);
		Assert.Null(dying.Reference);
		Assert.True(above.Direction.y > 0);
		Assert.Equal(Vector2.right, below.Direction);
		// BulletBounceCount is the starting count, so below has spent no bounce at all.
		Assert.Equal(Game.Assets.Modifier.BulletBounceCount, below.WallBouncesLeft);
	}

	[Fact]
	public void ABulletTimesOutAfterTenSecondsOfItsLocalTime()
	{
		PlayRound(EGameMode.FreeForAll, "Arena", -1, -1);
		var bullet = Shoot(new Vector2(5, 5), Vector2.right);
		// Speed 0 keeps the bullet away from every wall, so only the timeout can remove it. The
		// two checks bracket the limit between 595 and 605 frames.
		bullet.Speed = 0;
		Host.Frames(595);
		Assert.NotNull(bullet.Reference);
		Host.Frames(10);
		Assert.Null(bullet.Reference);
	}

	[Fact]
	public void ABulletInsideAnotherTeamsZoneIsDestroyed()
	{
		PlayRound(EGameMode.TeamDeathmatch, "Ballpark", 0, 1);
		// The red zone belongs to team 0.
		var blue = Shoot(new Vector2(-10, -5), Vector2.up, 1);
		var red = Shoot(new Vector2(-10, -6), Vector2.up, 0);
		Host.Frames(1);
		// Both bullets fly up the same column one unit apart, so only their teams differ.
		Assert.Null(blue.Reference);
		Assert.NotNull(red.Reference);
	}

	[Fact]
	public void AnEnemyBulletOpensAPlayersSphereWhichShrinksAndHidesWhenTheDangerHasPassed()
	{
		var level = PlayRound(EGameMode.FreeForAll, "Arena", -1, -1);
		var circle = level.Objects.Entities.SlomotionCircles.SlomotionCircles[0];
		Assert.False(circle.Circle.activeSelf);
		// The bullet passes 2 units right of the sphere's centre heading up, and the sphere must
		// open within 2 frames.
		Shoot((Vector2)circle.Transform.position + new Vector2(2, 1), Vector2.up);
		Host.Frames(2);
		Assert.True(circle.IsActive && circle.Circle.activeSelf);
		Host.Frames(20);
		// 22 frames after the shot, the sphere has grown to its full scale of 12 on every axis.
		Assert.Equal(Vector3.one * 12, circle.Circle.transform.localScale);
		// Waits at most 300 frames for the danger to end, so a sphere that never closes fails the
		// asserts below instead of hanging the test.
		for (int i = 0; i < 300 && circle.IsActive; i++)
			Host.Frames(1);
		Host.Frames(9);
		// 9 frames after closing, the sphere is still visible but partly shrunk; 10 frames later
		// it is hidden.
		float scale = circle.Circle.transform.localScale.x;
		Assert.True(circle.Circle.activeSelf && scale > 0 && scale < 12);
		Host.Frames(10);
		Assert.False(circle.Circle.activeSelf);
	}

	[Fact]
	public void ABulletOrAPlayerEnteringOneTeleporterEndComesOutOfTheOtherAndIsNotSentBack()
	{
		var level = PlayRound(EGameMode.FreeForAll, "Arena", -1, -1);
		var teleporter = level.LevelReferences.Teleporters[0];
		Vector2 a = teleporter.Collider1.transform.position, b = teleporter.Collider2.transform.position;
		var direction = new Vector2(1, 0.2f).normalized;
		// Starts 0.7 left of and 0.5 above the first end, moving mostly right.
		var start = a + new Vector2(-0.7f, 0.5f);
		var bullet = Shoot(start, direction);
		// Inside the first end after one frame, sent over in the next.
		Host.Frames(2);
		// One frame of travel. The expected spot is the straight-line position shifted by b - a,
		// so the bullet keeps its offset and heading across the jump.
		var step = direction * Game.Assets.Modifier.BulletSpeed * Host.FrameTime;
		Assert.True(((Vector2)bullet.Reference.transform.position - (start + 2 * step + b - a)).magnitude < 1e-3f);
		Assert.Equal(direction, bullet.Direction);
		// A third frame spent inside the far end must not send the bullet back; it only moves one
		// more step.
		Host.Frames(1);
		Assert.True(((Vector2)bullet.Reference.transform.position - (start + 3 * step + b - a)).magnitude < 1e-3f);

		var player = level.Objects.Entities.PlayerInstances.PlayerInstances[0].Player;
		// Placed at the second end with offset (0.2, -0.5), the player must come out at the first
		// end with the same offset: x to 3 decimals, y only within 0.1.
		player.RigidBody.position = b + new Vector2(0.2f, -0.5f);
		Host.Frames(1);
		Assert.Equal(a.x + 0.2f, player.Root.position.x, 3);
		Assert.True(Mathf.Abs(a.y - 0.5f - player.Root.position.y) < 0.1f);
		Host.Frames(5);
		// Five frames later x is unchanged, so standing in the first end did not send the player
		// back to b.
		Assert.Equal(a.x + 0.2f, player.Root.position.x, 3);
	}
}
