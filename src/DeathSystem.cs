/*
 * Runs a player's death and respawn cycle. BulletHitPlayerEvent kills a player: it credits the
 * shooter, replaces the body with physics-driven copies of the character's mesh parts pushed by
 * the bullet, hides the player, slows its local time, drops any carried ball, removes the bullet,
 * and swaps hitbox and movement off for PlayerDeath. Update then steps PlayerDeath.State through
 * timed stages. When the Dead stage ends it queues RespawnPlayer, whose PreLocalExecution picks
 * the spawn point that Execute then uses to move the player and tween the parts back.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using Spine.Unity;

public static class DeathSystem
{
	public class BulletHitPlayerEvent : IGameEvent
	{
		public int BulletID;
		public int PlayerID;
		public Vector2 ImpactPosition;
		public float ImpactRotation;

		public BulletHitPlayerEvent()
		{
		}

		/// <summary>
		/// Runs only when both entities still exist and the player is not already dying. A second
		/// hit in the same frame reports an error instead of killing twice; its bullet goes all the same.
		/// </summary>
		public void Execute (LevelObjects level)
		{
			Entity bulletEntity;
			Entity playerEntity;
			if (level.GetEntity (BulletID, out bulletEntity) && level.GetEntity (PlayerID, out playerEntity))
			{
				if (!playerEntity.IsComponentActive<PlayerDeath> ())
				{
					var playerInstance = playerEntity.GetComponent<PlayerInstance>();
					var playerDeath = playerEntity.GetComponent<PlayerDeath>();
					var shots = playerEntity.GetComponent<Shots>();
					var localTimeScale = playerEntity.GetComponent<LocalTimeScale>();
					var playerMovement = playerEntity.GetComponent<PlayerMovement>();
					var characterSkin = playerEntity.GetComponent<PlayerSkin>().Character;
					var playerSettings = Game.Assets.CharacterSettings;

					var bullet = bulletEntity.GetComponent<Bullet>();

					// register kill to shooter
					{
						Entity shooterEntity; 
						// The kill is credited only if the shooter entity still exists; the
						// victim's ID is appended, so the shooter's kill count is the length of
						// that list.
						if (level.GetEntity (bullet.ShooterID, out shooterEntity))
						{
							var playerKills = shooterEntity.GetComponent<PlayerKills>();
							playerKills.Kills.Add (PlayerID);
						}
					}


					SkeletonAnimation skeletonAnimation = playerInstance.Character.SkeletonAnimation;
					Vector3 characterPosition = skeletonAnimation.transform.position;
					Vector3 characterScale = skeletonAnimation.transform.localScale;
					int layer = LayerMask.NameToLayer ("DeadParts");

					// DeadParts[i] mirrors Parts[i]; RespawnPlayer relies on this pairing to tween
					// each piece back to its own part.
					playerDeath.DeadParts = new GameObject[playerInstance.Character.Parts.Length];
					
					for (int i = 0; i < playerInstance.Character.Parts.Length; i++)
					{
						Mesh mesh = playerInstance.Character.Parts [i].mesh;
						
						GameObject go = new GameObject ("SubMesh " + i);
						go.layer = layer;
						// Each piece starts at the character's position and scale, so the body
						// appears to break apart where it stood.
						go.transform.localScale = characterScale;
						go.transform.position = characterPosition;
						
						var mfilter = go.AddComponent<MeshFilter> ();
						mfilter.mesh = mesh;
						
						Vector2 colliderOffset = Vector2.zero;
						
						var renderer = go.AddComponent<MeshRenderer> ();
						renderer.sharedMaterial = playerInstance.Character.Parts [i].GetComponent<MeshRenderer> ().sharedMaterial;
						renderer.sortingLayerName = "Character";
						renderer.sortingOrder = -100;
						
						go.AddPolygonCollider2D (mesh, colliderOffset, 10, 10);
						
						var rigidBody = go.AddComponent<Rigidbody2D> ();
						// The impulse is applied at the bullet's position along its direction, so
						// the pieces are thrown away from the hit and spin according to their
						// offset from it.
						rigidBody.AddForceAtPosition (bullet.Direction * Game.Assets.CharacterSettings.deathForce, bullet.Reference.transform.position, ForceMode2D.Impulse);
						
						playerDeath.DeadParts [i] = go;
					}

					if(characterSkin.DeathParticleType != ParticleType.None)
						EffectSystem.PlayParticle( level, characterSkin.DeathParticleType, playerInstance.Player.Root.position);

					// The live body and arrow stay hidden while the pieces stand in for them;
					// Update shows them again when the Reasembly stage ends.
					playerInstance.Player.Root.gameObject.SetActive( false );
					playerInstance.Character.Arrow.gameObject.SetActive( false );
					localTimeScale.DefaultTimeScale = TimeManager.SLOMOTION_TIME_SCALE;

					// Death costs up to four shots and never goes below zero: 6 becomes 2, and 3
					// becomes 0.
					shots.ShotsLeft = Mathf.Max( 0, shots.ShotsLeft - 4 );
					// LastStateChange starts the clock against which AdvanceDeathStateIfNecessary
					// measures the Slomotion stage.
					playerDeath.LastStateChange = Time.time;
					playerDeath.State = DeathState.Slomotion;
					
					// A negative CarryingBallID means no ball is carried; it is reset to -1 even
					// when the ball entity is missing.
					if( shots.CarryingBallID >= 0)
					{
						Entity ballEntity;
						if( level.GetEntity( shots.CarryingBallID, out ballEntity ) )
						{
							ballEntity.GetComponent<Ball>().Detach();							
						}
						else
						{
							level.EventExeption("Ball with id {0} not found", shots.CarryingBallID);
						}
						shots.CarryingBallID = -1;
					}

					EffectSystem.PlaySound( level, characterSkin.DeathSound, playerInstance.Player.Root.position);
					CameraSystem.ApplyScreenshake( level.MainCamera, Game.Assets.PlayerDeathScreenshake);
					level.Entities.RemoveEntity( BulletID );
					// PlayerHitbox stays disabled until Update ends the Invincible stage, and
					// PlayerMovement until it ends the Reasembly stage.
					level.Entities.EnableComponents( PlayerID, typeof(PlayerDeath) );
					level.Entities.DisableComponents( PlayerID, typeof(PlayerHitbox), typeof(PlayerMovement) );
				}
				else
				{
					level.Entities.RemoveEntity( BulletID );
					level.EventExeption("Player with id {0} is allready dead", PlayerID );
				}
			}
			else
			{
				level.EventExeption("Bullet Entity with id {0} or Player Entity with id {1} doesn not exist", BulletID, PlayerID );
			}

		}

		public void PreLocalExecution (LevelObjects level)
		{

		}

	}

	public class RespawnPlayer : IGameEvent
	{
		public int PlayerID;
		public Vector3 Position;
		
		public RespawnPlayer()
		{
		}

		public void Execute (LevelObjects level)
		{
			Entity playerEntity;
			if (level.GetEntity (PlayerID, out playerEntity))
			{
				var playerInstance = playerEntity.GetComponent<PlayerInstance>();
				var shots = playerEntity.GetComponent<Shots>();
				var playerDeath = playerEntity.GetComponent<PlayerDeath>();
				var playerMovement = playerEntity.GetComponent<PlayerMovement>();
				var playerSettings = Game.Assets.CharacterSettings;

				{
					// Velocity is zeroed and movement reset so no motion from before the death
					// remains; the root stays hidden until reassembly finishes.
					playerInstance.Player.Root.position = Position;
					playerInstance.Player.RigidBody.velocity = Vector2.zero;

					playerMovement.Reset();
				}



				// The tween time equals the Reasembly stage length used in Update, so the pieces
				// are destroyed as the real body is shown again.
				float reasemblyTime = playerSettings.DeathReasemblyDuration;
				for (int i = 0; i < playerDeath.DeadParts.Length; i++)
				{
					playerDeath.DeadParts[i].transform.DOMove (playerInstance.Character.Parts[i].transform.position, reasemblyTime).SetEase (playerSettings.ReasemblyEase);
					playerDeath.DeadParts[i].transform.DORotateQuaternion (playerInstance.Character.Parts[i].transform.rotation, reasemblyTime).SetEase (playerSettings.ReasemblyEase);
					// The Rigidbody2D is removed so physics no longer moves the piece while the
					// tweens drive it.
					Object.Destroy (playerDeath.DeadParts[i].GetComponent<Rigidbody2D>());
					Object.Destroy (playerDeath.DeadParts[i], reasemblyTime);
				}
				playerDeath.State = DeathState.Reasembly;
			}
			else
			{
				level.EventExeption("Player with id {0} does not exist", PlayerID );
			}
		}
			
		public void PreLocalExecution (LevelObjects level)
		{
			Entity playerEntity;
			if (level.GetEntity (PlayerID, out playerEntity))
			{
				var teamID = playerEntity.GetComponent<TeamID> ();

				// Position is chosen here from the player's team and read later by Execute, which
				// does not pick a spawn point itself.
				Position = level.GetBestSpawnPosition (teamID.ID);
			}
			else
			{
				level.EventExeption("Player with id {0} does not exist", PlayerID );
			}
		}
	}

	/// <summary>
	/// Checks each dying player's stage against its duration. The checks run in sequence, so after
	/// a long gap one frame can pass through several stages. Slomotion ending restores normal time,
	/// Dead ending queues a respawn, Reasembly ending restores movement, visuals and
	/// StartAmunition, and Invincible ending re-enables the hitbox.
	/// </summary>
	public static void Update( ref List<IGameEvent> events, LevelObjects level, PlayerTimeShotDeathList players)
	{
		var playerSettings = Game.Assets.CharacterSettings;

		for (int i = 0; i < players.Count; i++)
		{
			var player = players.PlayerInstances [i].Player;
			var shots = players.Shotses [i];
			var playerDeath = players.PlayerDeaths[i];
			var localTimeScale = players.LocalTimeScales[i];
			var playerInstance = players.PlayerInstances [i];

			// Advance states of players
			if (playerDeath.State == DeathState.Slomotion && AdvanceDeathStateIfNecessary (playerDeath, playerSettings.DeathSlomotionDuration) )
			{
				localTimeScale.DefaultTimeScale = 1.0f;
			}

			if (playerDeath.State == DeathState.Dead && AdvanceDeathStateIfNecessary ( playerDeath, playerSettings.DeathRespawnDuration ))
			{
				var e = Game.Pool.GetGameEvent<RespawnPlayer> ();
				e.PlayerID = players.IDs[i];
				events.Add (e);
			}

			if (playerDeath.State == DeathState.Reasembly && AdvanceDeathStateIfNecessary (playerDeath, playerSettings.DeathReasemblyDuration))
			{
				level.Entities.EnableComponents( players.IDs[i], typeof(PlayerMovement) );
				playerInstance.Player.RobRange.gameObject.SetActive( true );
				playerInstance.Player.Root.gameObject.SetActive( true );
				playerInstance.Character.Arrow.gameObject.SetActive( true );
				shots.ShotsLeft = playerSettings.StartAmunition;
			}
			if (playerDeath.State == DeathState.Invincible && AdvanceDeathStateIfNecessary (playerDeath, playerSettings.DeathInvincibleDuration))
			{
				level.Entities.EnableComponents( players.IDs[i], typeof(PlayerHitbox) );
				level.Entities.DisableComponents( players.IDs[i], typeof(PlayerDeath) );
				
				playerInstance.Player.RobRange.gameObject.SetActive( false );
				// Alive is set explicitly rather than left to the enum value that follows
				// Invincible.
				playerDeath.State = DeathState.Alive;
			}
		}
	}

	/// <summary>
	/// Moves State to the next DeathState value once duration has passed since LastStateChange, so
	/// the stage order is the enum's numeric order. LastStateChange advances by duration rather
	/// than jumping to the current time, which keeps stages on schedule: changed at 10 with
	/// duration 2, a check at 12.05 advances and records 12. Reaching the deadline exactly does not
	/// yet advance.
	/// </summary>
	private static  bool AdvanceDeathStateIfNecessary( PlayerDeath death, float duration )
	{
		if (death.LastStateChange + duration < Time.time)
		{
			death.State = (DeathState)((int)death.State + 1);
			death.LastStateChange += duration;
			return true;
		}
		return false;
	}
}
