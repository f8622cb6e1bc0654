/*
 * Drives one level's lifecycle as a state machine that Update polls. The states run Loading,
 * RoundStarting, Playing, RoundEnding and Finished, or go through Unloading to Unloaded.
 * CreateLocalLevel starts an additive scene load. Once the load finishes, LevelReferences is found
 * among the scene roots, and the Transitions coroutine is stepped once per Update to build the
 * objects and UI and later to run the end screen. Reload reuses the same instance: Destroy unloads
 * the scene, and when the unload completes the scene loads again without the loading screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.SceneManagement;
using Rewired;

/// <summary>
/// contains all LevelObjects of a level and handles initialisation and termination of the level
/// </summary>
public class Level
{
	public LevelMode Mode;
	public List<PlayerSetting> PlayerSettings;
	public Camera Camera;
	public LevelReferences LevelReferences;

	public string SceneName;
	public AsyncOperation AsyncSceneHandle;

	/// <summary>
	/// Coroutine advanced one step per Update during RoundStarting and RoundEnding; the state moves
	/// on when MoveNext returns false.
	/// </summary>
	public IEnumerator Transitions;
	/// <summary>
	/// When set, a finished unload starts loading the scene again instead of ending in Unloaded.
	/// </summary>
	public bool Reloading;

	public LevelState State;

	public LevelObjects Objects;
	public IngameUI UI;

	public LevelObjectBehaviour Behaviour;

	/// <summary>
	/// Instances are only built through CreateLocalLevel.
	/// </summary>
	private Level()
	{
	}

	public static Level CreateLocalLevel(string sceneName, LevelObjectBehaviour behaviour, List<PlayerSetting> playerSettings, Camera camera)
	{
		Level level = new Level();
		level.Mode = LevelMode.Local;
		level.PlayerSettings = playerSettings;
		level.Camera = camera;
		level.SceneName = sceneName;
		level.Behaviour = behaviour;
		// The first load shows the loading screen; reloads call StartLoading with false.
		StartLoading(level, true);
		return level;
	}

	private static void StartLoading(Level level, bool showLoadingScreen)
	{
		Game.References.Music.FadeOut(1f);
		// The scene is loaded additively, so scenes already loaded stay. UpdateLoading polls this
		// handle.
		level.AsyncSceneHandle = SceneManager.LoadSceneAsync(level.SceneName, LoadSceneMode.Additive);
		level.State = LevelState.Loading;
		Game.References.Loading.gameObject.SetActive(showLoadingScreen);
		Game.References.Loading.SetPercentage(0f);
	}

	/// <summary>
	///  update loop that switches between level states and updates the level
	/// </summary>
	public void Update()
	{
		// check if loading has finished and if so initialize level
		if (State == LevelState.Loading)
		{
			// These checks are separate ifs, not else-ifs. A state set by one check is handled by
			// the next in the same call, so the start coroutine takes its first step in the frame
			// loading completes.
			UpdateLoading();
		}
		if (State == LevelState.RoundStarting && !Transitions.MoveNext())
		{
			State = LevelState.Playing;
		}
		// for the time beeing the update of the GameMode had to be added here manually
		if (State == LevelState.Playing)
		{

			// update every type of game mode
			switch (Mode)
			{
				case LevelMode.Local:
					this.UpdateLocalPlay();
					break;
				default:
					Debug.LogError("Mode not implmeneted");
					break;
			}
		}
		// State is read again after MoveNext because the coroutine can call Reload, which sets
		// Unloading; Finished must not overwrite that.
		if (State == LevelState.RoundEnding && !Transitions.MoveNext() && State == LevelState.RoundEnding)
		{
			State = LevelState.Finished;
		}
		// check if last level object is destroyed and so level unload is finished
		if (State == LevelState.Unloading && AsyncSceneHandle.isDone)
		{
			if (Reloading)
			{
				Reloading = false;
				StartLoading(this, false);
			}
			else
			{
				State = LevelState.Unloaded;
			}
		}
	}

	/// <summary>
	/// destroys the level by destructing all level objects and unloads the level scene
	/// </summary>
	public void Destroy()
	{
		State = LevelState.Unloading;
		// Objects must already exist, so this requires the round start to have run. The entities
		// are destroyed before the scene unload begins.
		this.Objects.Destroy();
		AsyncSceneHandle = SceneManager.UnloadSceneAsync(this.SceneName);
	}

	private void UpdateLoading()
	{
		Game.References.Loading.SetPercentage(AsyncSceneHandle.progress);
		if (AsyncSceneHandle.isDone)
		{
			// disable loading screen again
			Game.References.Loading.gameObject.SetActive(false);
			// fetch new level scene
			Scene scene = SceneManager.GetSceneByName(this.SceneName);
			SceneManager.SetActiveScene(scene);
			GameObject[] rootGameObjects = scene.GetRootGameObjects();
			LevelReferences levelReferences = null;
			// The first root object carrying LevelReferences is used.
			for (int i = 0; i < rootGameObjects.Length; i++)
			{
				levelReferences = rootGameObjects[i].GetComponent<LevelReferences>();
				if (levelReferences != null)
				{
					break;
				}
			}
			DebugUtil.Assert(levelReferences != null, "No LevelReferences found in scene {0}", scene.name);

			// initialize level objects
			switch (this.Mode)
			{
				case LevelMode.Local:
					State = LevelState.RoundStarting;
					// No part of LocalRoundStart runs here; its body starts on the first MoveNext
					// in Update.
					Transitions = LocalRoundStart(levelReferences);
					break;
				default:
					Debug.LogError("Mode transition not implemented");
					break;
			}
			DebugUtil.Assert(State != LevelState.Loading, "State not switched");
		}
	}

	private IEnumerator LocalRoundStart(LevelReferences levelReferences)
	{
		// The first MoveNext creates the UI and LevelObjects. Then the countdown plays one step
		// per frame, and the music switches and analytics record the round start.
		UI = IngameUI.Create(Camera, Behaviour.CountdownColor);
		LevelReferences = levelReferences;
		// Client ID 0; the camera follows targets only if the round settings enable AutoCam.
		Objects = new LevelObjects(0, levelReferences, Behaviour, Camera, LevelReferences.RoundSettings.AutoCam, UI);
		if (Game.GameMode == EGameMode.TeamDeathmatch || Game.GameMode == EGameMode.HandBall)
		{
			// Team modes get one TeamScore entity per team score panel in the UI.
			for (int i = 0; i < UI.TeamScoreReferences.Length; i++)
			{
				int id = Objects.GetLocalID();
				TeamScore teamScore = Game.Pool.GetComponent<TeamScore>();
				teamScore.References = UI.TeamScoreReferences[i];
				teamScore.Score = 0;
				teamScore.References.gameObject.SetActive(true);
				Objects.Entities.AddEntity(id, teamScore);
			}
		}
		for (int i = 0; i < PlayerSettings.Count; i++)
		{
			int playerEntityID = Objects.SpawnPlayer(PlayerSettings[i]);
			// In free-for-all each player gets a Score attached to their own entity. Other modes
			// put the player's head on the panel indexed by their TeamID.
			if (Game.GameMode == EGameMode.FreeForAll)
			{
				Score score = Game.Pool.GetComponent<Score>();
				score.Reference = UI.ClaimScore(PlayerSettings[i].SkinID);
				Objects.Entities.AddComponent<Score>(playerEntityID, score);
			}
			else {
				UI.TeamScoreReferences[PlayerSettings[i].TeamID].ClaimHead(PlayerSettings[i].SkinID);
			}
		}

		IEnumerator countdown = UI.StartCountdown.PlayCountdown();
		// The countdown is stepped by hand, yielding one frame per step.
		while (countdown.MoveNext()) { yield return null; }
		Game.References.Music.SwitchMusic(Game.Assets.MainMenu);
		Game.References.Music.SetLayerID(1);
		AnalyticsManager.Instance.RoundStart();
	}

	// update for the local level mode
	private void UpdateLocalPlay()
	{
		// update level object logic
		this.Objects.LocalUpdate();
		// run game mode specific end level condition checks
		if (Game.GameMode == EGameMode.FreeForAll)
		{
			// A cap of 0 or less disables the kill limit.
			if (this.LevelReferences.RoundSettings.PlayerKillCap > 0)
			{
				PlayerKillList kills = this.Objects.Entities.PlayerKills;
				for (int i = 0; i < kills.Count; i++)
				{
					if (kills.PlayerKillses[i].Kills.Count >= this.LevelReferences.RoundSettings.PlayerKillCap)
					{
						// Any player reaching the cap starts the round end. The new state stops
						// UpdateLocalPlay from running on later Updates.
						Transitions = LocalRoundEnd();
						State = LevelState.RoundEnding;
					}
				}
			}
		}
		else if (Game.GameMode == EGameMode.TeamDeathmatch || Game.GameMode == EGameMode.HandBall)
		{
			int killCap = this.LevelReferences.RoundSettings.TeamKillCap;
			if (killCap > 0)
			{
				TeamScoresList teamScores = this.Objects.Entities.TeamScoreses;
				for (int i = 0; i < teamScores.Count; i++)
				{
					if (teamScores.TeamScores[i].Score >= killCap)
					{
						Transitions = LocalRoundEnd();
						State = LevelState.RoundEnding;
					}
				}
			}
		}


		// check if there was a kill
		if (this.LevelReferences.RoundSettings.RestartOnKill)
		{
			PlayerDeathList deaths = this.Objects.Entities.PlayerDeaths;
			if (deaths.Count > 0)
			{
				// With RestartOnKill, any death reloads the whole level.
				Reload();
			}
		}
	}

	private IEnumerator LocalRoundEnd()
	{
		// Element 0 of the track list becomes the victory sound, so the stinger plays before the
		// menu music.
		MusicTrackSetting[] stingerAndMusic = ListUtil.CloneArray<MusicTrackSetting>(Game.Assets.MainMenu);
		stingerAndMusic[0] = Game.Assets.VictorySound;
		Game.References.Music.SwitchMusic(stingerAndMusic);
		Game.References.Music.SetLayerID(2);

		float endWait = 0;
		PlayerKillSkinTeamInputList players = Objects.Entities.PlayerKillSkinTeamInputs;
		// sort player indeces by kills
		int[] killSorted = players.GetSortOrder((a, b) => { return players.PlayerKillses[b].Kills.Count.CompareTo(players.PlayerKillses[a].Kills.Count); });
		int bestPlayerIndex = killSorted[0];
		TeamSkin winnerSkin = null;
		int winnerTeamID = 0;

		if (Game.GameMode == EGameMode.FreeForAll)
		{
			winnerSkin = players.PlayerSkins[bestPlayerIndex].Team;
			winnerTeamID = players.TeamIDs[bestPlayerIndex].ID;
			UI.GameOver.text = winnerSkin.Name + " Wins!";
		}
		else if (Game.GameMode == EGameMode.TeamDeathmatch || Game.GameMode == EGameMode.HandBall)
		{
			TeamScoresList teamScores = Objects.Entities.TeamScoreses;
			// The index of the highest team score serves both as the TeamSkins index and as the
			// team ID that earns crowns below.
			winnerTeamID = teamScores.IndexOfMax((a,b)=> { return teamScores.TeamScores[a].Score.CompareTo(teamScores.TeamScores[b].Score); });
			winnerSkin = Game.Assets.TeamSkins[winnerTeamID];
			UI.GameOver.text = "Team " + winnerSkin.Name + " Wins!";
		}
		UI.GameOver.gameObject.SetActive(true);
		UI.GameOver.color = winnerSkin.Color;

		AnalyticsManager.Instance.RoundEnd(players.Count, VSMode.FreeForAll);

		UI.Reset();

		// rank players by kill count one after the other
		int previouseKillCount = -1;
		int rank = 0;

		for (int i = 0; i < players.Count; i++)
		{
			int index = killSorted[i];
			PlayerSkin skin = players.PlayerSkins[index];
			List<int> kills = players.PlayerKillses[index].Kills;
			int teamID = players.TeamIDs[index].ID;
			UI.EndScores[i].PlayerHead.sprite = skin.Character.HeadAlive;
			UI.EndScores[i].Crown.enabled = teamID == winnerTeamID;
			// Players with equal kills share the rank of the first of them, so kills 5, 3, 3, 1
			// give ranks 1, 2, 2, 4.
			if (previouseKillCount != kills.Count)
			{
				rank = i+1;
			}
			previouseKillCount = kills.Count;
			UI.EndScores[i].Rank.text = rank + ".";
			((RectTransform)UI.EndScores[i].transform).DOAnchorPos(UI.EndScores[i].EndPosition, 1);
			// Each row starts its one-second slide, and the next row waits until a second has
			// passed.
			endWait = Time.time + 1;
			while (endWait > Time.time) { yield return null; }
		}

		// set head sprites of the killed players
		for (int k = 0; k < players.PlayerKillses[bestPlayerIndex].Kills.Count; k++)
		{
			for (int i = 0; i < players.Count; i++)
			{
				int index = killSorted[i];
				if (players.PlayerKillses[index].Kills.Count > k)
				{
					int killedID = players.PlayerKillses[index].Kills[k];
					// Maps the victim's entity ID back to its index, searching only the first
					// Count IDs, to find that victim's dead-head sprite.
					int j = System.Array.IndexOf(players.IDs, killedID, 0, players.Count);
					UI.EndScores[i].KilledHeads[k].sprite = players.PlayerSkins[j].Character.HeadDead;
					UI.EndScores[i].KilledHeads[k].gameObject.SetActive(true);
				}
			}
			endWait = Time.time + 0.5f;
			while (endWait > Time.time) { yield return null; }
		}
		UI.GameOver.gameObject.SetActive(false);

		// The display shows the floor of the remaining time, so it counts 10 down to 0.
		float countdownEnd = Time.time + 11f;
		UI.EndRoundInfo.SetActive(true);
		while (Time.time < countdownEnd)
		{
			UI.RoundEndCountdown.text = Mathf.FloorToInt(countdownEnd - Time.time).ToString();
			for (int i = 0 ; i < players.Count; i++)
			{
				Rewired.Player devicePlayer = players.LocalInputs[i].DevicePlayer;
				// Fire from any player reloads the level and Submit returns to the menu. With no
				// input, the timeout also returns to the menu.
				if (devicePlayer.GetButtonDown((int)EInputAction.Fire))
				{
					Game.References.Music.FadeOut(1f);
					Reload();
					yield break;
				}
				else if (devicePlayer.GetButtonDown((int)EInputAction.Submit))
				{
					Game.ChangeGameState(EGameState.MainMenu, true);
					yield break;
				}
			}
			yield return null;
		}
		Game.ChangeGameState(EGameState.MainMenu, true);
	}

	private void Reload()
	{
		// The flag must be set before Destroy, so that Update loads the scene again once the
		// unload finishes.
		Reloading = true;
		Destroy();
	}
}
