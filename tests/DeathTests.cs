/*
 * Drives a kill through the host. Kill starts a free-for-all round in the Arena, fires bullets
 * from the second player at the first and runs three frames, leaving victim, shooter, body and
 * cameraBefore for the test. The tests then follow the victim's PlayerDeath states with Wait,
 * which turns durations from the game's assets into frame counts. Along the way they check parts,
 * particles, sounds, camera shake, kills, ammunition and spawning. Kill must run before Shoot,
 * since Shoot reads shooter.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>A bullet killing a player, and the player's way back into the round.</summary>
public class DeathTests : HostTest
{
	/// <summary>
	/// Set by Kill: victim is the first player's entity, shooter the second's, and body the
	/// victim's PlayerInstance.
	/// </summary>
	Entity victim, shooter;
	PlayerInstance body;
	/// <summary>
	/// Camera position right after the round starts and MoveCamera is turned off. The first test
	/// expects the kill to move the camera and the end of the shake to bring it back exactly here.
	/// </summary>
	Vector3 cameraBefore;

	/// <summary>Player 1 shoots player 0 (side by side bullets hit together) in a round of the arena.</summary>
	Bullet[] Kill(int team0, int team1, int bullets = 1)
	{
		var objects = PlayRound(EGameMode.FreeForAll, "Arena", team0, team1).Objects;
		objects.MoveCamera = false;
		cameraBefore = Game.References.Camera.transform.position;
		var players = objects.Entities.PlayerInstances;
		objects.GetEntity(players.IDs[0], out victim);
		objects.GetEntity(players.IDs[1], out shooter);
		body = victim.GetComponent<PlayerInstance>();
		// Bullet i starts 1 unit left of the victim and 1 - 0.6i above it, so one bullet flies at
		// +1 and two fly at +1 and +0.4, all heading right.
		var shots = Enumerable.Range(0, bullets).Select(i => Shoot(body.Player.Root.position + new Vector3(-1, 1 - 0.6f * i, 0), Vector2.right)).ToArray();
		Host.Frames(3);
		return shots;
	}

	Bullet Shoot(Vector2 position, Vector2 direction)
	{
		var objects = Level.Objects;
		// Unlike BulletTests' Shoot, this passes the shooter's entity ID and team, so hits count
		// as the shooter's and teammates are spared.
		return CreateEntity.Bullet(objects, objects.GetClientID(), position, direction, shooter.ID, shooter.GetComponent<TeamID>().ID, null, Color.white).GetComponent<Bullet>();
	}

	/// <summary>
	/// Adds one frame past the rounded-up duration, so the timer has time to pass its end. With a
	/// frame time of 0.25, 1 second gives 4 + 1 = 5 frames.
	/// </summary>
	void Wait(float seconds) => Host.Frames(Mathf.CeilToInt(seconds / Host.FrameTime) + 1);

	[Fact]
	public void ABulletKillsAnEnemyWithItsPartsParticleSoundAndShakeAndCountsForTheShooter()
	{
		Kill(-1, -1);
		var camera = Game.References.Camera.transform;
		var death = victim.GetComponent<PlayerDeath>();
		Assert.Equal(DeathState.Slomotion, death.State);
		Assert.False(body.Player.Root.gameObject.activeSelf);
		Assert.Equal(body.Character.Parts.Length, death.DeadParts.Length);
		// Every part flies right, the bullets' direction, at more than 1 unit per second.
		Assert.All(death.DeadParts, p => Assert.True(p.GetComponent<Rigidbody2D>().velocity.x > 1));
		var particles = Level.Objects.Entities.TimeScaleParticles;
		Assert.Equal(ParticleType.Death, particles.SlomotionParticles[0].Systems.Type);
		Assert.True(particles.SlomotionParticles[0].Systems.Systems[0].isPlaying);
		var sounds = Level.Objects.Entities.SoundEffects;
		Assert.Contains(sounds.SoundEffects.Take(sounds.Count), s => s.Source.isPlaying && s.Source.clip == Game.Assets.PlayerSkins[0].DeathSound.clips[0]);
		Assert.NotEqual(cameraBefore, camera.position);
		Assert.Equal(new[] { victim.ID }, shooter.GetComponent<PlayerKills>().Kills);
		// The victim's ammunition drops to 0 on death; the second test expects respawn to restore
		// StartAmunition.
		Assert.Equal(0, victim.GetComponent<Shots>().ShotsLeft);
		Wait(Game.Assets.PlayerDeathScreenshake.Duration);
		Assert.Equal(cameraBefore, camera.position);
	}

	[Fact]
	public void AKilledPlayerRespawnsFarthestFromTheOthersAndLivesAgain()
	{
		Kill(-1, -1);
		var corpse = body.Player.Root.position;
		var settings = Game.Assets.CharacterSettings;
		var death = victim.GetComponent<PlayerDeath>();
		var time = victim.GetComponent<LocalTimeScale>();
		// During Slomotion the victim's own time scale is the slow-motion value; it is back to 1
		// once the state is Dead.
		Assert.Equal(TimeManager.SLOMOTION_TIME_SCALE, time.DefaultTimeScale);
		Wait(settings.DeathSlomotionDuration);
		Assert.Equal(DeathState.Dead, death.State);
		Assert.Equal(1, time.DefaultTimeScale);

		Wait(settings.DeathRespawnDuration);
		Assert.Equal(DeathState.Reasembly, death.State);
		// It comes back at the point farthest from the players, its killer and where it died.
		var killer = shooter.GetComponent<PlayerInstance>().Player.Root.position;
		// Orders spawnpoints by squared distance to the nearer of killer and corpse, so Last is
		// the one whose nearest player is farthest away.
		var farthest = Level.Objects.Spawnpoints.Select(s => s.Transform.position).OrderBy(p => Mathf.Min((p - killer).sqrMagnitude, (p - corpse).sqrMagnitude)).Last();
		Assert.Equal(farthest.x, body.Player.Root.position.x);
		// Largest distance between a dead part and the live part at the same index.
		float Apart() => death.DeadParts.Select((p, i) => (p.transform.position - body.Character.Parts[i].transform.position).magnitude).Max();
		float apart = Apart();
		Wait(settings.DeathReasemblyDuration / 2);
		// Halfway through reassembly, the worst gap must be under 60% of what it was at the start.
		Assert.True(Apart() < apart * 0.6f);

		Wait(settings.DeathReasemblyDuration / 2);
		Assert.Equal(DeathState.Invincible, death.State);
		// p == null uses Unity's overloaded equality, which is true for destroyed parts.
		Assert.All(death.DeadParts, p => Assert.True(p == null));
		Assert.True(body.Player.Root.gameObject.activeSelf && victim.IsComponentActive<PlayerMovement>());
		Assert.Equal(settings.StartAmunition, victim.GetComponent<Shots>().ShotsLeft);
		var passing = Shoot(body.Player.Root.position + new Vector3(0, 1, 0), Vector2.up);
		Host.Frames(2);
		// A shooter's bullet starting next to the invincible player still exists after 2 frames,
		// so the player did not absorb it.
		Assert.NotNull(passing.Reference);

		Wait(settings.DeathInvincibleDuration);
		Assert.Equal(DeathState.Alive, death.State);
		Assert.True(victim.IsComponentActive<PlayerHitbox>());
		// Once the victim is alive again, every slow-motion particle from the death is gone.
		Assert.Equal(0, Level.Objects.Entities.TimeScaleParticles.Count);
	}

	[Fact]
	public void ATeammatesBulletNeverHits()
	{
		// Both players are on team 0, so the shooter's bullet carries the victim's team.
		var bullet = Kill(0, 0)[0];
		Assert.True(body.Player.Root.gameObject.activeSelf);
		Assert.Equal(DeathState.Alive, victim.GetComponent<PlayerDeath>().State);
		Assert.NotNull(bullet.Reference);
	}

	[Fact]
	public void TwoBulletsHittingInOneFrameKillOnceAndBothGo()
	{
		var shots = Kill(-1, -1, 2);
		Assert.All(shots, b => Assert.Null(b.Reference));
		Assert.Single(shooter.GetComponent<PlayerKills>().Kills);
		// Output must hold this text, spelled as the game logs it, from the second hit on a player
		// who is already dead.
		Assert.Contains("allready dead", Output.ToString());
	}
}
