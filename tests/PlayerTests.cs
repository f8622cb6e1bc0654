/*
 * Drives player 0 through scripted input in a one-player round and checks walking, jumps, shots
 * and team recolouring against CharacterSettings. Play must run first: it starts the round, fills
 * the player, root, movement and shots fields that every test reads, then places the player.
 * Host.Hold, Release and Tap feed the input and Host.Frames advances time.
 */
using UnityEngine;
using Xunit;

/// <summary>Player 0 of a running round walks, jumps and shoots on scripted input.</summary>
public class PlayerTests : HostTest
{
	const int Horizontal = (int)EInputAction.Horizontal, Jump = (int)EInputAction.Jump, Fire = (int)EInputAction.Fire;

	Entity player;
	Transform root;
	PlayerMovement movement;
	Shots shots;

	/// <summary>Plays a round of one player and puts it at the given place.</summary>
	void Play(EGameMode mode, string level, int team, float x, float y)
	{
		var objects = PlayRound(mode, level, team).Objects;
		// PlayRound got one team, so the first PlayerInstances entry is the only player.
		objects.GetEntity(objects.Entities.PlayerInstances.IDs[0], out player);
		root = player.GetComponent<PlayerInstance>().Player.Root;
		movement = player.GetComponent<PlayerMovement>();
		shots = player.GetComponent<Shots>();
		// Set after the countdown, so the round's spawn point is overridden.
		root.position = new Vector3(x, y, 0);
	}

	/// <summary>
	/// True if any of the level's sound effects is playing a clip of that name right now.
	/// </summary>
	bool Sounding(string clip)
	{
		var sounds = Level.Objects.Entities.SoundEffects;
		for (int i = 0; i < sounds.Count; i++)
			if (sounds.SoundEffects[i].Source.clip.name == clip && sounds.SoundEffects[i].Source.isPlaying)
				return true;
		return false;
	}

	/// <summary>Holds jump for the given frames, then lets it go.</summary>
	void JumpFor(int frames)
	{
		Host.Hold(0, Jump);
		Host.Frames(frames);
		Host.Release(0, Jump);
	}

	[Fact]
	public void APlayerWalksRightAndStopsOnRelease()
	{
		Play(EGameMode.FreeForAll, "Arena", -1, 4, -9);
		Host.Hold(0, Horizontal);
		Host.Frames(30);
		// After 30 frames the speed has reached walkSpeed; 20 frames after release let the player
		// stop, and ten more confirm it stays put.
		Assert.Equal(Game.Assets.CharacterSettings.walkSpeed, movement.Velocity.x, 3);
		Assert.True(root.position.x > 6);
		Host.Release(0, Horizontal);
		Host.Frames(20);
		float stop = root.position.x;
		Host.Frames(10);
		Assert.Equal(stop, root.position.x);
		// y = -9 is the Arena floor, so the player never left it.
		Assert.Equal(-9, root.position.y, 3);
	}

	[Fact]
	public void AGroundJumpPlaysTheJumpSoundAndLandsBackOnTheFloor()
	{
		Play(EGameMode.FreeForAll, "Arena", -1, 4, -9);
		JumpFor(1);
		Assert.True(Sounding("Jump"));
		Host.Frames(10);
		// Ten frames after a one-frame jump the player is more than a unit above the floor; sixty
		// more bring it back down.
		Assert.True(root.position.y > -8);
		Host.Frames(60);
		Assert.Equal(-9, root.position.y, 3);
		Assert.True(player.GetComponent<PlayerState>().IsGrounded);
	}

	[Fact]
	public void AWallJumpPushesThePlayerOffTheWallAndUp()
	{
		// Placed beside the left wall and pushing into it, so WallSide becomes -1.
		Play(EGameMode.FreeForAll, "Arena", -1, -17.5f, 2);
		Host.Hold(0, Horizontal, true);
		Host.Frames(10);
		Assert.Equal(-1, player.GetComponent<PlayerState>().WallSide);
		Host.Release(0, Horizontal);
		JumpFor(5);
		Assert.True(movement.Velocity.x > 0 && movement.Velocity.y > 0);
		Assert.Equal(PlayerJump.JumpType.Wall, movement.LastJump);
		Host.Frames(10);
		Assert.True(root.position.x > -16);
	}

	[Fact]
	public void APlayerUsesItsAirJumpsAndNoMore()
	{
		Play(EGameMode.FreeForAll, "Arena", -1, 4, -9);
		// A ten-frame ground jump and one more frame come first, so the jumps that follow happen
		// in the air.
		JumpFor(10);
		Host.Frames(1);
		for (int i = 0; i < Game.Assets.CharacterSettings.MaxNumberOfAirJumps; i++)
		{
			JumpFor(1);
			Assert.True(movement.Velocity.y > 0);
			Assert.Equal(PlayerJump.JumpType.Air, movement.LastJump);
			Host.Frames(20);
		}
		// With every air jump spent the player falls, and one more press changes nothing.
		Assert.True(movement.Velocity.y < 0);
		JumpFor(1);
		Assert.True(movement.Velocity.y < 0);
		Assert.Equal(Game.Assets.CharacterSettings.MaxNumberOfAirJumps, movement.AirJumps);
	}

	[Fact]
	public void AShotSpawnsABulletInFrontAndTakesOneShotAndWithoutAmmunitionItClicks()
	{
		Play(EGameMode.FreeForAll, "Arena", -1, 4, -9);
		int start = shots.ShotsLeft;
		Host.Tap(0, Fire);
		var bullets = Level.Objects.Entities.BulletTimeTeams;
		Assert.Equal(1, bullets.Count);
		Assert.Equal(player.ID, bullets.Bullets[0].ShooterID);
		// The bullet appears to the player's right, beyond shootStartDistance.
		Assert.True(bullets.Bullets[0].Reference.transform.position.x > root.position.x + Game.Assets.CharacterSettings.shootStartDistance);
		Assert.Equal(start - 1, shots.ShotsLeft);
		// Enabled entries of shots.Bullets track ShotsLeft one to one.
		Assert.Equal(start - 1, System.Array.FindAll(shots.Bullets, b => b.enabled).Length);

		shots.ShotsLeft = 0;
		// Thirty frames pass the fire interval, so the tap only clicks for lack of shots.
		Host.Frames(30);
		Host.Tap(0, Fire);
		Assert.True(Sounding("EmptyShot"));
		Assert.Equal(1, bullets.Count);
	}

	[Fact]
	public void ShotsAreLimitedByShotsPerSecond()
	{
		Play(EGameMode.FreeForAll, "Arena", -1, 4, -9);
		int start = shots.ShotsLeft;
		Host.Tap(0, Fire);
		Host.Tap(0, Fire);
		Assert.Equal(start - 1, shots.ShotsLeft);
		// 60 / shotsPerSecond frames, e.g. 15 at 4 shots per second, let the third tap fire.
		Host.Frames((int)(60 / Game.Assets.CharacterSettings.shotsPerSecond));
		Host.Tap(0, Fire);
		Assert.Equal(start - 2, shots.ShotsLeft);
	}

	[Fact]
	public void WalkingIntoAnotherTeamZoneRecoloursThePlayer()
	{
		// A team 0 player put at x = 12 stands in team 1's zone and takes its colour.
		Play(EGameMode.TeamDeathmatch, "Ballpark", 0, 12, -9);
		Host.Frames(2);
		var arrow = player.GetComponent<PlayerInstance>().Character.Arrow;
		Assert.Equal(Game.Assets.TeamSkins[1].Color, arrow.color);
		root.position = new Vector3(-6, -9, 0);
		Host.Hold(0, Horizontal, true);
		Host.Frames(40);
		// Walking left from x = -6 into team 0's zone sets TeamID and recolours the arrow and the
		// bullets.
		Assert.Equal(0, player.GetComponent<TeamID>().ID);
		Assert.Equal(Game.Assets.TeamSkins[0].Color, arrow.color);
		Assert.Equal(Game.Assets.TeamSkins[0].Color, shots.Bullets[0].color);
	}
}
