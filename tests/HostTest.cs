using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

// The game keeps static state (Game.Assets, pools, InputHandler, AnalyticsManager), so tests that
// start it run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests that start the game: a fresh world per test, with everything the host prints
/// kept in Output.
/// </summary>
public abstract class HostTest : IDisposable
{
	protected readonly StringWriter Output = new StringWriter();
	readonly TextWriter console = Console.Out;
	protected Host Host;

	protected HostTest()
	{
		Console.SetOut(Output);
	}

	protected Host Start(string level = null) => Host = Host.Start(level);

	protected Level Level => Game.References.PlayState.Level;

	/// <summary>
	/// Starts the game and plays a round the way level selection hands it over: the mode, the
	/// level and one setting per player (skin i, device player i, the given team or the skin's).
	/// Returns once the countdown is over.
	/// </summary>
	protected Level PlayRound(EGameMode mode, string level, params int[] teams)
	{
		Start();
		Game.GameMode = mode;
		var settings = Game.References.PlayState.PlayerSettings;
		settings.Clear();
		for (int i = 0; i < teams.Length; i++)
			settings.Add(new PlayerSetting { SkinID = i, DevicePlayer = Host.Player(i), TeamID = teams[i] < 0 ? Game.Assets.PlayerSkins[i].DefaultTeamID : teams[i] });
		Game.References.PlayState.LevelName = level;
		Game.ChangeGameState(EGameState.Play);
		for (int i = 0; i < 600 && Level.State != LevelState.Playing; i++)
			Host.Frames(1);
		Assert.Equal(LevelState.Playing, Level.State);
		return Level;
	}

	public void Dispose()
	{
		Host?.Quit();
		Console.SetOut(console);
		// What the game saved beside its data folder (heatmaps, logs) goes with the test.
		var run = Directory.GetParent(UnityEngine.Application.dataPath);
		if (run.Exists)
			run.Delete(true);
	}
}
