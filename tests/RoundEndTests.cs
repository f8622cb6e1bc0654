/*
 * Ends rounds by writing kills straight into PlayerKills or by raising a goal count, then checks
 * the round-end screen, the countdown back to the menu, restarts and analytics output. Kill and
 * WaitForTheEndCountdown are the shared steps: the first fakes kills, the second waits up to 600
 * frames for EndRoundInfo. Analytics are checked in the console text HostTest captures in Output.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The end of a round, restarts, leaving play, and what analytics hear of it.</summary>
public class RoundEndTests : HostTest
{
	/// <summary>
	/// killer and killed are positions in the PlayerKills list, not entity IDs; each killed index
	/// adds that player's ID, repeats included.
	/// </summary>
	static void Kill(Level level, int killer, params int[] killed)
	{
		var players = level.Objects.Entities.PlayerKills;
		foreach (int k in killed)
			players.PlayerKillses[killer].Kills.Add(players.IDs[k]);
	}

	void WaitForTheEndCountdown()
	{
		for (int i = 0; i < 600 && !Level.UI.EndRoundInfo.activeSelf; i++)
			Host.Frames(1);
		Assert.True(Level.UI.EndRoundInfo.activeSelf);
	}

	[Fact]
	public void TheKillCapEndsTheRoundWithWinnerRanksAndHeadsThenTheCountdownLeavesForTheMenu()
	{
		var level = PlayRound(EGameMode.FreeForAll, "Arena", -1, -1, -1);
		// Player 0 gets three kills, player 1 twice, which reaches the kill cap; players 1 and 2
		// end with one kill each.
		Kill(level, 0, 1, 2, 1);
		Kill(level, 1, 0);
		Kill(level, 2, 0);
		Host.Frames(1);
		Assert.Equal(LevelState.RoundEnding, level.State);
		Assert.Equal("Red Wins!", level.UI.GameOver.text);
		Assert.Equal(Color.red, level.UI.GameOver.color);
		Assert.Equal("Victory", Game.References.Music.Tracks[0].Source.clip.name);

		WaitForTheEndCountdown();
		var rows = level.UI.EndScores;
		// Tied players 1 and 2 share rank 2, and only the winner gets a crown.
		Assert.Equal(new[] { "1.", "2.", "2." }, new[] { rows[0].Rank.text, rows[1].Rank.text, rows[2].Rank.text });
		Assert.Equal(new[] { true, false, false }, new[] { rows[0].Crown.enabled, rows[1].Crown.enabled, rows[2].Crown.enabled });
		Assert.All(new[] { 0, 1, 2 }, i => Assert.Equal(rows[i].EndPosition, ((RectTransform)rows[i].transform).anchoredPosition));
		// The fourth row has no player and stays at its StartPosition.
		Assert.Equal(rows[3].StartPosition, ((RectTransform)rows[3].transform).anchoredPosition);
		// The winner's first three heads are its victims in order: player 1, player 2, player 1
		// again.
		Assert.Equal(new[] { "Bear Head Dead", "Owl Head Dead", "Bear Head Dead" }, System.Array.ConvertAll(rows[0].KilledHeads[..3], h => h.sprite.name));
		Assert.True(rows[1].KilledHeads[0].gameObject.activeSelf && !rows[1].KilledHeads[1].gameObject.activeSelf);
		Assert.False(level.UI.GameOver.gameObject.activeSelf);
		Assert.Equal("11", level.UI.RoundEndCountdown.text);

		// The countdown shows 11, so 11 × 60 − 5 frames leave the game in Play and ten more pass
		// the end.
		Host.Frames(11 * 60 - 5);
		Assert.Equal(EGameState.Play, Game.State);
		Host.Frames(10);
		Assert.Equal(EGameState.MainMenu, Game.State);
		Assert.False(SceneManager.GetSceneByName("Arena").isLoaded);
		// Leaving for the menu resets the camera's position and size.
		Assert.Equal(new Vector3(0, 0, CameraSystem.CAMERA_Z_POSITION), level.Camera.transform.position);
		Assert.Equal(10, level.Camera.orthographicSize);
	}

	[Fact]
	public void FireRestartsTheLevelWithoutTheLoadingScreenAndSubmitLeavesForTheMenu()
	{
		var level = PlayRound(EGameMode.FreeForAll, "Arena", -1, -1);
		Kill(level, 1, 0, 0, 0);
		WaitForTheEndCountdown();
		// Player 0's Fire restarts the level; the loop checks it passes through Loading while the
		// loading screen stays hidden.
		Host.Tap(0, (int)EInputAction.Fire);
		bool loaded = false;
		for (int i = 0; i < 600 && level.State != LevelState.Playing; i++)
		{
			Host.Frames(1);
			loaded |= level.State == LevelState.Loading;
			Assert.False(Game.References.Loading.gameObject.activeSelf);
		}
		Assert.True(loaded);
		// Kills start from zero in the restarted round.
		Assert.Contains("Score Text 1: 0", Host.Show());

		Kill(level, 1, 0, 0, 0);
		WaitForTheEndCountdown();
		// Player 1's Submit reaches the menu at once, without a frame being stepped.
		Host.Tap(1, (int)EInputAction.Submit);
		Assert.Equal(EGameState.MainMenu, Game.State);
	}

	[Fact]
	public void ATeamAtTheCapWinsAndPlayersWithoutKillsShareTheFirstRank()
	{
		var level = PlayRound(EGameMode.HandBall, "Ballpark", 0, 1);
		// Goal 1 at three ends the round for blue; nobody has a kill, so both players share rank
		// 1.
		level.LevelReferences.Goals[1].GoalCount = 3;
		Host.Frames(2);
		Assert.Equal("Team Blue Wins!", level.UI.GameOver.text);
		Assert.Equal(Color.blue, level.UI.GameOver.color);
		WaitForTheEndCountdown();
		var rows = level.UI.EndScores;
		Assert.Equal(new[] { "1.", "1." }, new[] { rows[0].Rank.text, rows[1].Rank.text });
		Assert.Equal(new[] { false, true }, new[] { rows[0].Crown.enabled, rows[1].Crown.enabled });
	}

	[Fact]
	public void ALevelThatRestartsOnKillReloadsOnADeath()
	{
		var level = PlayRound(EGameMode.FreeForAll, "Duel", -1, -1);
		var objects = level.Objects;
		var players = objects.Entities.PlayerInstances;
		var target = (Vector2)players.PlayerInstances[1].Player.Root.position;
		CreateEntity.Bullet(objects, objects.GetClientID(), target + new Vector2(-1.5f, 1), Vector2.right, players.IDs[0], 0, null, Color.white);
		var states = new List<LevelState> { level.State };
		// Runs until the state has changed at least once and returned to Playing, logging each
		// change.
		for (int i = 0; i < 600 && (states.Count == 1 || level.State != LevelState.Playing); i++)
		{
			Host.Frames(1);
			if (states[^1] != level.State)
				states.Add(level.State);
		}
		Assert.Equal(new[] { LevelState.Playing, LevelState.Unloading, LevelState.Loading, LevelState.RoundStarting, LevelState.Playing }, states);
		// The reload builds a new LevelObjects holding both players again.
		Assert.NotSame(objects, level.Objects);
		Assert.Equal(2, level.Objects.Entities.PlayerHitboxShots.Count);
		Assert.Contains("Score Text 0: 0", Host.Show());
	}

	[Fact]
	public void AFinishedRoundAndTheEndOfTheSessionAreReported()
	{
		var level = PlayRound(EGameMode.FreeForAll, "Arena", -1, -1);
		// Sixty frames of play give the reported Duration of 1.0, and nothing is reported before
		// the round ends.
		Host.Frames(60);
		Assert.DoesNotContain("[Analytics]", Output.ToString());
		Kill(level, 0, 1, 1, 1);
		Host.Frames(1);
		Assert.Contains("[Analytics] Round End {Player Count=2, Player Count string=2 players, Versus Mode=FreeForAll, Duration=1.0", Output.ToString());
		Host.Quit();
		Assert.Contains("[Analytics] Session End {Player Count=2, Player Count string=2 players, Versus Mode=FreeForAll, Round Count=1,", Output.ToString());
	}
}
