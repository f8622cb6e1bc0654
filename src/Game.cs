/*
 * Holds the game's shared static state and drives the game-state machine. Awake copies the
 * inspector references into statics, builds the prefab pool and an AudioSource pool, finds every
 * IState in the scene, calls Init on each, and then forces entry into MainMenu. Each unpaused
 * Update reads UI input, handles the V key (attraction screen) and Back (main menu), and then
 * calls StateUpdate on the active states. ChangeGameState exits states that are not active in the
 * new state, calls StateChange on states that stay active, and calls StateEnter on newly active
 * ones. Assets, References, Pool and ActiveStates stay null until Awake has run.
 */
using System.Collections.Generic;
using System.Linq;
using RTools;
using UnityEngine;

public class Game : MonoBehaviour
{
	public const int
		MAX_PLAYER       = 4,
		ID_CYCLE_COUNT   = 6,
		CONTACTPOINT_COUNT = 20;

	/// <summary>
	/// These static arrays hold 20 entries each and are shared by every user, so each fill replaces
	/// the previous contents.
	/// </summary>
	public static Collider2D[] Colliders = new Collider2D[CONTACTPOINT_COUNT];
	public static ContactPoint2D[] ContactPoints = new ContactPoint2D[CONTACTPOINT_COUNT];
	public static RaycastHit2D[] RaycastHits = new RaycastHit2D[CONTACTPOINT_COUNT];

	public const bool PAUSE_ON_EXEPTION = false;

	[SerializeField]
	AssetsReferences _assetsInspector;
	public static AssetsReferences Assets;

	[SerializeField]
	MainSceneReferences _mainSceneInspector;
	public static MainSceneReferences References;

	public static PoolManager Pool;
	public static Pool<AudioSource> AudioSources;

	public static EGameState State { get; private set; }
	static IState[] States;
	static List<IState> ActiveStates;

	public static string PreviouseScene = null;

	static bool stateChanging;

	public static EGameMode GameMode;

	public static bool Paused;

	public static bool Loaded;

	private UIInput _uiInput;

	void Awake()
	{
		Assets = _assetsInspector;
		References = _mainSceneInspector;

		Transform poolRoot = new GameObject("Prefab Pool").transform;
		poolRoot.SetParent(transform);
		Pool = new PoolManager(poolRoot);

		// Each new source is added as a component on this GameObject, and the predicate treats a
		// source that is not playing as reusable.
		AudioSources = new Pool<AudioSource>(() => gameObject.AddComponent<AudioSource>(),
												s => !s.isPlaying, 10);

		// LevelReferences sets PreviouseScene when a level scene starts without the game loaded,
		// so that level is used instead of the default scene.
		References.PlayState.LevelName = PreviouseScene == null ? Assets.DefaultScene : PreviouseScene;
		_uiInput = new UIInput();
		InputHandler.GetUIInput(ref _uiInput, 0);
		_uiInput.ControllerMode = true;

		States = InterfaceHelper.FindObjects<IState>(true).ToArray();

		for (int i = 0; i < States.Length; i++)
		{
			States[i].Init();
		}

		ActiveStates = new List<IState>();

		// Passing false forces the enter calls even when State already equals MainMenu, which can
		// happen because State starts at the enum's default value.
		ChangeGameState(EGameState.MainMenu, false);
		References.Music.SwitchMusic(Assets.MainMenu);
		References.Music.SetLayerID(1);

		Loaded = true;
	}

	void Update()
	{
		if (!Paused)
		{
			InputHandler.GetUIInput(ref _uiInput, Time.deltaTime);

			if (Input.GetKeyDown(KeyCode.V))
			{
				ChangeGameState(EGameState.AttractionScreen);
			}

			if (_uiInput.Back)
			{
				ChangeGameState(EGameState.MainMenu);
				PlaySound(SoundType.MenuBack);
			}

			// If a StateUpdate calls ChangeGameState, the flag stops this loop, so states are not
			// run against the newly built ActiveStates list in the same frame.
			stateChanging = false;
			for (int i = 0; i < ActiveStates.Count && !stateChanging; i++)
			{
				ActiveStates[i].StateUpdate(_uiInput);
			}
		}
	}

	private void OnDestroy()
	{
		AnalyticsManager.Instance.SessionEnd();
	}

	public static void ChangeGameState(EGameState newState, bool checkForChange = true)
	{
		// With checkForChange false, even re-entering the current state runs the exit, change and
		// enter calls.
		if (newState != State || !checkForChange)
		{
			stateChanging = true;

			EGameState previousState = State;
			State = newState;

			// A new list is built instead of removing items in place, so indices stay valid while
			// StateExit runs.
			List<IState> newActiveStates = new List<IState>();

			for (int i = 0; i < ActiveStates.Count; i++)
			{
				if (ActiveStates[i].IsActiveDuringState(newState))
				{
					newActiveStates.Add(ActiveStates[i]);
				}
				else
				{
					ActiveStates[i].StateExit(previousState, State);
				}
			}

			ActiveStates = newActiveStates;

			// The loop walks States rather than ActiveStates, so enter and change calls follow the
			// order in which the states were found.
			for (int i = 0; i < States.Length; i++)
			{
				IState state = States[i];
				if (state.IsActiveDuringState(newState))
				{
					if (ActiveStates.Contains(state))
					{
						state.StateChange(previousState, State);
					}
					else
					{
						state.StateEnter(previousState, State);
						ActiveStates.Add(state);
					}
				}
			}
		}
	}

	public static void PlaySound(SoundType type)
	{
		// The settings array is indexed by the enum's integer value, so its order must match
		// SoundType.
		SoundEffectSetting setting = Assets.SoundSettings[(int) type];
		AudioSource audioSource = AudioSources.Pop();
		SoundUtil.Play(setting, audioSource);
	}
}
