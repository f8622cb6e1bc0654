/*
 * Drives the game from its start scene through a test host that feeds taps, clicks, keys and frame
 * steps, then checks the game state, the shown UI text, the audio and the captured output. Each
 * test calls Start first. Most tests then walk the real menus. Some set Game.GameMode, the player
 * settings or the state directly to skip screens they do not test.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : HostTest
{
	// Action ids: Horizontal, Fire, Start, Back (to the menu), Submit, UIHorizontal, Cancel, UIVertical.
	const int Horizontal = 0, Fire = 2, Begin = 5, Back = 6, Submit = 7, UIHorizontal = 9, Cancel = 10, UIVertical = 13;

	/// <summary>Screen pixel of a world point in the menu (orthographic size 10 at the origin, 1920x1080).</summary>
	static (float X, float Y) Pixel(float x, float y) => (960 + x * 54, 540 + y * 54);

	[Fact]
	public void GameStartsInTheMainMenuWithItsMusic()
	{
		Start();
		Assert.Equal(EGameState.MainMenu, Game.State);
		Assert.Contains("Free For All Label: Free For All", Host.Show());
		var music = Game.References.Music.Tracks;
		Assert.Equal(3, music.Count);
		// All three tracks are already playing right after Start, with no frames stepped.
		Assert.All(music, t => Assert.True(t.Source.isPlaying));
	}

	[Fact]
	public void TheControllerMovesDownTheMenuAndSubmitsAButton()
	{
		Start();
		// Two steps down from the first button and then Submit land on the HandBall entry, which
		// opens character selection in that mode.
		Host.Tap(0, UIVertical, true);
		Host.Tap(0, UIVertical, true);
		Host.Tap(0, Submit);
		Assert.Equal(EGameState.CharacterSelection, Game.State);
		Assert.Equal(EGameMode.HandBall, Game.GameMode);
	}

	[Fact]
	public void AMouseClickPressesTheButtonUnderIt()
	{
		Start();
		var (x, y) = Pixel(0, 1.5f);
		// A click 5 world units (270 pixels) to the right of the button, at pixel (1230, 621),
		// hits nothing and leaves the menu as it is.
		Host.Click(x + 5 * 54, y);
		Assert.Equal(EGameState.MainMenu, Game.State);
		// The same height at the screen centre, (960, 621), hits the Team Deathmatch button.
		Host.Click(x, y);
		Assert.Equal(EGameState.CharacterSelection, Game.State);
		Assert.Equal(EGameMode.TeamDeathmatch, Game.GameMode);
	}

	[Fact]
	public void ExitEndsTheRunAndTheGameReportsTheSession()
	{
		Start();
		// A round with two players is logged first, so the session end report written on quit
		// carries a player count of 2.
		AnalyticsManager.Instance.RoundEnd(2, VSMode.FreeForAll);
		// The expression gives world y = -6, so the click lands at pixel (960, 216).
		var (x, y) = Pixel(0, 4 - 2.5f * 4);
		Host.Click(x, y);
		Assert.True(Host.Ended);
		// The quit call and the session report are both checked in the captured output text.
		Assert.Contains("Application.Quit", Output.ToString());
		Assert.Contains("[Analytics] Session End {Player Count=2", Output.ToString());
	}

	[Fact]
	public void VOpensTheAttractionScreenAndAnyInputLeavesIt()
	{
		Start();
		Host.Key(KeyCode.V);
		Assert.Equal(EGameState.AttractionScreen, Game.State);
		Assert.Contains("Attraction Text: Press any button", Host.Show());
		// The music fades out after a while there and comes back when the screen is left.
		Host.Frames(7 * 60);
		Assert.Equal(EGameState.AttractionScreen, Game.State);
		Assert.Equal(0, AudioListener.volume);
		// Fire from player 3, who never joined, is enough to leave the screen.
		Host.Tap(3, Fire);
		Assert.Equal(EGameState.MainMenu, Game.State);
		Assert.DoesNotContain("Attraction Text", Host.Show());
		// Sixty frames after leaving, the volume is back at 1.
		Host.Frames(60);
		Assert.Equal(1, AudioListener.volume);
	}

	[Fact]
	public void AnIdleGameCountsDownItsResetAndReturnsToTheAttractionScreen()
	{
		Start();
		// After 3780 idle frames the reset countdown is visible and reads 7.
		Host.Frames(63 * 60);
		Assert.Contains("Reset Countdown: Resetting 7", Host.Show());
		// Any input hides the countdown and restarts the idle time: another 4202 frames, more than
		// the first 3780, pass before the attraction screen returns.
		Host.Tap(0, Fire);
		Assert.DoesNotContain("Resetting", Host.Show());
		Host.Frames(70 * 60 + 2);
		Assert.Equal(EGameState.AttractionScreen, Game.State);
		Assert.DoesNotContain("Resetting", Host.Show());
	}

	[Fact]
	public void PlayersJoinPickSkinsAndStartOnlyWhenAllAreReady()
	{
		Start();
		// Submit on the first menu button opens character selection, and two frames are stepped
		// before any input is sent there.
		Host.Tap(0, Submit);
		Host.Frames(2);
		var settings = Game.References.PlayState.PlayerSettings;
		// Player 0 joins with Fire, moves one skin to the right and confirms with Fire, which
		// leaves one setting with SkinID 1.
		Host.Tap(0, Fire);
		Host.Tap(0, Horizontal, true);
		Host.Tap(0, Fire);
		Assert.Equal(1, Assert.Single(settings).SkinID);
		Assert.DoesNotContain("Join Text 0", Host.Show());

		// A second player joins the next slot and blocks the start until it cancels.
		Host.Tap(2, Fire);
		Assert.DoesNotContain("Join Text 1", Host.Show());
		// Begin is refused while the second joined player is not ready. After its Cancel frees
		// slot 1, Begin moves on with player 0 as the only setting.
		Host.Tap(0, Begin);
		Assert.Equal(EGameState.CharacterSelection, Game.State);
		Host.Tap(2, Cancel);
		Assert.Contains("Join Text 1: Press Fire to join", Host.Show());
		Host.Tap(0, Begin);
		Assert.Equal(EGameState.LevelSelection, Game.State);
		Assert.Single(settings);
	}

	[Fact]
	public void BackLeavesTheCharacterSelectionForTheMenu()
	{
		Start();
		Host.Tap(0, Submit);
		Host.Frames(2);
		// Player 1 joins and then presses Back, which returns to the main menu and hides every
		// join text.
		Host.Tap(1, Fire);
		Host.Tap(1, Back);
		Assert.Equal(EGameState.MainMenu, Game.State);
		Assert.DoesNotContain("Join Text", Host.Show());
	}

	[Fact]
	public void LevelSelectionBrowsesTheModesListAndPlaysTheChosenLevel()
	{
		Start();
		Host.Tap(0, Submit);
		Host.Frames(2);
		Host.Tap(0, Fire);
		Host.Tap(0, Fire);
		Host.Tap(0, Begin);
		var selection = Object.FindObjectOfType<LevelSelection>();
		Assert.Contains("Level Name: Arena", Host.Show());
		// Arena is shown first, with its left arrow in DisableColor.
		Assert.Equal(selection.DisableColor, selection.LeftArrow.color);
		// One browse more than the list has levels: the last one stays chosen.
		for (int i = 0; i < 3; i++)
		{
			Host.Tap(0, UIHorizontal);
			Host.Frames(30);
		}
		Assert.Contains("Level Name: Duel", Host.Show());
		Assert.Equal(selection.ActiveColor, selection.LeftArrow.color);
		// At the end of the list the arrows swap: the left one is active and the right one is
		// disabled.
		Assert.Equal(selection.DisableColor, selection.RightArrow.color);
		Host.Tap(0, Submit);
		Assert.Equal(EGameState.Play, Game.State);
		Assert.Equal("Duel", Level.SceneName);
	}

	[Fact]
	public void HandballOffersOnlyTheBallLevels()
	{
		Start();
		// Setting the mode and the state directly skips the main menu. In HandBall a single browse
		// reaches Ballpark, and Submit loads that scene.
		Game.GameMode = EGameMode.HandBall;
		Game.ChangeGameState(EGameState.CharacterSelection);
		Host.Frames(2);
		Host.Tap(0, Fire);
		Host.Tap(0, Fire);
		Host.Tap(0, Begin);
		Host.Tap(0, UIHorizontal);
		Host.Frames(30);
		Assert.Contains("Level Name: Ballpark", Host.Show());
		Host.Tap(0, Submit);
		Assert.Equal("Ballpark", Level.SceneName);
	}

	[Fact]
	public void ARoundLoadsCountsDownAndPlays()
	{
		Start();
		// One player setting is added by hand, skipping the join screens, before play starts.
		Game.References.PlayState.PlayerSettings.Add(new PlayerSetting { SkinID = 0, DevicePlayer = Host.Player(0), TeamID = 0 });
		Game.ChangeGameState(EGameState.Play);
		var loading = new List<string>();
		var countdown = new List<string>();
		// The loop ends once the level plays, or after 10 distinct countdown texts, so a level
		// that never starts cannot hang the test.
		while (Level.State != LevelState.Playing && countdown.Count < 10)
		{
			Host.Frames(1);
			var text = Game.References.Loading.LoadingPercentage;
			// A text is added only when it differs from the last one recorded, so each value
			// appears once however many frames it stays on screen.
			if (text.isActiveAndEnabled && loading.LastOrDefault() != text.text)
				loading.Add(text.text);
			// The level UI can still be missing while loading, hence the null check. Blank
			// countdown text is skipped.
			text = Level.UI?.StartCountdown.CountdownText;
			if (text != null && text.isActiveAndEnabled && text.text != "" && countdown.LastOrDefault() != text.text)
				countdown.Add(text.text);
			// From its spawn on, the player's icons show the shots it holds.
			if (countdown.Count == 1)
				Assert.Contains("shots " + Game.Assets.CharacterSettings.StartAmunition, Host.Show());
		}
		Assert.Equal(new[] { "0", "30", "60" }, loading);
		Assert.Equal(new[] { "3", "2", "1", "START" }, countdown);
		Assert.Equal(LevelState.Playing, Level.State);
		Assert.Contains("body Player(Clone)", Host.Show());
	}

	[Fact]
	public void ALevelSceneOpenedDirectlyStartsTheGameAndIsPlayedNext()
	{
		// Starting from the Canyon scene still lands on the main menu, with Canyon stored as the
		// level to play.
		Start("Canyon");
		Assert.Equal(EGameState.MainMenu, Game.State);
		Assert.Equal("Canyon", Game.References.PlayState.LevelName);
		Game.References.PlayState.PlayerSettings.Add(new PlayerSetting { SkinID = 0, DevicePlayer = Host.Player(0), TeamID = 0 });
		Game.ChangeGameState(EGameState.Play);
		Host.Frames(10);
		// Ten frames after Play, Canyon is the active scene.
		Assert.Equal("Canyon", SceneManager.GetActiveScene().name);
	}
}
