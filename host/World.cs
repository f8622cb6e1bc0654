/*
 * Builds the game's main scene (build index 0), the level scenes and one shared set of assets in
 * code. Register sets the physics layer rules and gives SceneManager a builder for each scene,
 * which runs when that scene is loaded. BuildMain creates the assets on its first call after
 * Register and caches them. It then lays out the menu, the character and level selection screens
 * and, last, the Game component, whose private fields are filled by reflection. Level scenes go
 * through BuildLevel into Room, which places walls, spawns and ammunition and, depending on its
 * flags, team zones, a ball with goals, or the first level's turret and teleporters.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds in code what the Unity editor would have saved: the main scene (build index 0), the level
/// scenes and the assets they share. Sprites, clips and meshes are blank placeholders.
/// </summary>
public static class World
{
	public const string MainScene = "Main";
	/// <summary>
	/// These numbers serve both as GameObject.layer values and as arguments to
	/// IgnoreLayerCollision; LevelLayer also forms the character raycast mask, 1 &lt;&lt; 8 = 256.
	/// </summary>
	public const int LevelLayer = 8, DeadPartsLayer = 9, PlayerLayer = 10, BulletLayer = 11, BallLayer = 12;

	/// <summary>The level scenes: name, build index, whether it is the handball level and whether a kill restarts it.</summary>
	public static readonly (string Name, int Index, bool Ball, bool RestartOnKill)[] Levels = { ("Arena", 1, false, false), ("Canyon", 2, false, false), ("Ballpark", 3, true, false), ("Duel", 4, false, true) };

	/// <summary>
	/// The shared asset set, null from Register until the first main-scene build.
	/// </summary>
	static AssetsReferences assets;

	/// <summary>
	/// Host.Start calls this after Engine.Reset and before loading any scene, so the layer rules
	/// and scene builders are in place for the first load.
	/// </summary>
	public static void Register()
	{
		// Clearing the cache makes the next main-scene build create fresh assets instead of
		// reusing objects made before the world was reset.
		assets = null;
		// Players pass through each other and the ball (catches go through its trigger, on Default);
		// dead body parts only land on Default and Level colliders.
		Physics2D.IgnoreLayerCollision(PlayerLayer, PlayerLayer);
		Physics2D.IgnoreLayerCollision(BallLayer, PlayerLayer);
		// The loop starts at 1, so Default (layer 0) is never ignored, and it skips LevelLayer.
		// Because layer 9 itself falls in 1..31, dead parts also pass through each other.
		for (int layer = 1; layer < 32; layer++)
			if (layer != LevelLayer)
				Physics2D.IgnoreLayerCollision(DeadPartsLayer, layer);
		// The builder ignores its argument and runs on every load of build index 0.
		SceneManager.RegisterScene(MainScene, 0, s => BuildMain());
		foreach (var level in Levels)
		{
			// Each level gets one RoundSettings at registration, captured by its builder, so every
			// reload of that level shares the same settings object.
			var round = ScriptableObject.CreateInstance<RoundSettings>();
			round.AutoCam = true;
			round.PlayerKillCap = 3;
			round.TeamKillCap = 3;
			round.RestartOnKill = level.RestartOnKill;
			// Each foreach iteration has its own `level` variable, so each lambda builds its own
			// level's name and ball flag.
			SceneManager.RegisterScene(level.Name, level.Index, s => BuildLevel(level.Name, level.Ball, round));
		}
	}

	// ---------------------------------------------------------------- main scene

	static void BuildMain()
	{
		// Only the first main-scene build after Register creates assets; later reloads reuse the
		// cached set.
		assets ??= BuildAssets();

		// The "MainCamera" tag set below is what Unity's Camera.main looks up.
		var camera = Add<Camera>(Go("Main Camera", null, new Vector3(0, 0, CameraSystem.CAMERA_Z_POSITION)));
		camera.orthographicSize = 10;
		camera.gameObject.tag = "MainCamera";

		// The Game object is created here, but its Game component is added last.
		var game = Go("Game");
		var references = Add<MainSceneReferences>(game);
		references.Camera = camera;
		references.PlayState = Add<PlayState>(Go("PlayState"));
		references.Music = Add<Music>(Go("Music"));
		references.Music.FadeSpeed = 1;

		var loading = Go("Loading");
		references.Loading = Add<LoadingUI>(loading);
		// The loading screen's children are built while it is active, and the whole screen is then
		// hidden until it is needed.
		references.Loading.LoadingPercentage = Label("Loading Percentage", loading.transform, "0");
		references.Loading.ProgressBar = Add<Image>(Ui("Progress Bar", loading.transform, Vector2.zero, new Vector2(20, 1))).rectTransform;
		loading.SetActive(false);

		// The menu, attraction screen, auto reset and selection screens are built before Game is
		// added, in the order the existing note requires.
		BuildMenu();

		var attraction = Go("Attraction Screen");
		Add<AttractionScreen>(attraction);
		Label("Attraction Text", attraction.transform, "Press any button");
		attraction.SetActive(false);

		var autoReset = Add<AutoReset>(Go("Auto Reset"));
		autoReset.Enable = true;
		autoReset.MaxInactiveDurationToReset = 60;
		autoReset.FadeOutMusic = true;
		autoReset.MusicFadeOutDelay = 5;
		// The reset message holds the countdown label and starts hidden.
		autoReset.ResetMessage = Go("Reset Message", autoReset.transform);
		autoReset.Countdown = Label("Reset Countdown", autoReset.ResetMessage.transform, "");
		autoReset.ResetMessage.SetActive(false);

		BuildCharacterSelection();
		BuildLevelSelection();

		// Samples the players of each round; the file is written when the run ends.
		var heatmap = Add<Heatmap>(Go("Heatmap"));
		heatmap.sampleInterval = 0.5f;
		heatmap.minSaveTime = 5;

		// Game comes last, as its Awake looks for every state of the scene.
		SetPrivate(Add<Game>(game), "_assetsInspector", assets);
		// SetPrivate finds these non-public fields by name; if a name does not match, GetField
		// returns null and the call throws NullReferenceException.
		SetPrivate(game.GetComponent<Game>(), "_mainSceneInspector", references);
	}

	/// <summary>
	/// Lays out the main menu buttons top to bottom and links them for up and down navigation. A
	/// click invokes its listeners in the order given.
	/// </summary>
	static void BuildMenu()
	{
		var menu = Go("Main Menu");
		var mainMenu = Add<MainMenu>(menu);
		var title = Label("Title", menu.transform, "ARENA");
		mainMenu.Alignments = new[] { new MainMenu.ScreenAlignment { Transform = title.transform, Position = new Vector2(0.5f, 0.85f) } };
		var collection = Add<UICollection>(menu);
		collection.ActiveStates = new[] { EGameState.MainMenu };

		var buttons = new List<UIButton>();
		UIButton Button(string name, params UnityAction[] actions)
		{
			// Each new button sits 2.5 below the one before it. The third button, with Count 2,
			// lands at y = 4 - 5 = -1.
			var go = Ui(name, menu.transform, new Vector2(0, 4 - 2.5f * buttons.Count), new Vector2(8, 2));
			var button = Add<UIButton>(go);
			button.BackGround = Add<Image>(go);
			button.Default = Color.gray;
			button.Hover = Color.white;
			button.Press = Color.yellow;
			button.BackGround.color = button.Default;
			Label(name + " Label", go.transform, name);
			button.OnButtonClick = new UnityEvent();
			foreach (var action in actions)
				button.OnButtonClick.AddListener(action);
			// The chain does not wrap: the first button has no NavigateUp and the last has no
			// NavigateDown.
			if (buttons.Count > 0)
			{
				button.NavigateUp = buttons[buttons.Count - 1];
				buttons[buttons.Count - 1].NavigateDown = button;
			}
			buttons.Add(button);
			return button;
		}
		// Mode and State each add one component to their own object and hand back its Execute
		// method as the click listener.
		UnityAction Mode(GameObject go, EGameMode mode)
		{
			var setMode = Add<SetGameMode>(go);
			setMode.GameMode = mode;
			return setMode.Execute;
		}
		UnityAction State(GameObject go, EGameState state)
		{
			var change = Add<ChangeGameState>(go);
			change.State = state;
			return change.Execute;
		}
		var actionsObject = Go("Menu Actions", menu.transform);
		// The game mode is set before the state changes to CharacterSelection, because listeners
		// fire in the order they were added.
		Button("Free For All", Mode(Go("FFA", actionsObject.transform), EGameMode.FreeForAll), State(Go("FFA State", actionsObject.transform), EGameState.CharacterSelection));
		Button("Team Deathmatch", Mode(Go("TDM", actionsObject.transform), EGameMode.TeamDeathmatch), State(Go("TDM State", actionsObject.transform), EGameState.CharacterSelection));
		Button("Handball", Mode(Go("Ball", actionsObject.transform), EGameMode.HandBall), State(Go("Ball State", actionsObject.transform), EGameState.CharacterSelection));
		var link = Add<OpenLink>(Go("Link", actionsObject.transform));
		link.URL = "https://example.org/arena";
		Button("Website", link.Execute);
		Button("Exit", Add<Exit>(Go("Exit", actionsObject.transform)).Execute);
		// Assigned only after every button exists. The collection is tied to the MainMenu state
		// alone.
		collection.Buttons = buttons.ToArray();
	}

	/// <summary>
	/// The preview room comes from Room with level and ball off and zones on, so it has team zones
	/// but no background, ball or first-level extras.
	/// </summary>
	static void BuildCharacterSelection()
	{
		var root = Go("Character Selection");
		var selection = Add<CharacterSelection>(root);
		selection.GameModes = new[] { EGameMode.FreeForAll, EGameMode.TeamDeathmatch, EGameMode.HandBall };
		selection.NextGameState = EGameState.LevelSelection;
		var room = Go("Preview Room", root.transform);
		selection.References = Room(room, false, false, true);
		var slots = new PlayerUISelectionInfo[4];
		for (int i = 0; i < slots.Length; i++)
		{
			// Slots run along y 6 at x = -12 + 8i, which gives -12, -4, 4 and 12.
			var slot = Go("Slot " + i, root.transform, new Vector2(-12 + 8 * i, 6));
			slots[i] = Add<PlayerUISelectionInfo>(slot);
			slots[i].JoinText = Label("Join Text " + i, slot.transform, "Press Fire to join").gameObject;
			slots[i].CharacterSelection = Go("Skin " + i, slot.transform);
			slots[i].CharacterImage = Add<Image>(slots[i].CharacterSelection);
			// The first two slots spawn inside the team zones of the room.
			slots[i].SpawnPoint = Go("Spawn " + i, root.transform, new Vector2(i == 0 ? -12 : i == 1 ? 12 : i == 2 ? -3 : 3, -8.5f)).transform;
		}
		selection.SelectionUI = slots;
		root.SetActive(false);
	}

	/// <summary>
	/// Fills the level picker. The ball level sits in its own BallLevels list, apart from the other
	/// three.
	/// </summary>
	static void BuildLevelSelection()
	{
		var root = Go("Level Selection");
		var selection = Add<LevelSelection>(root);
		// Path and DisplayName both come from the scene name, which matches the names in Levels.
		LevelSelection.LevelSelectionInfo Info(string name, string description) => new LevelSelection.LevelSelectionInfo
		{
			Path = "Assets/Scenes/" + name + ".unity",
			CountdownColor = Color.white,
			PreviewImage = Blank(name + " Preview"),
			DisplayName = name,
			Description = description,
		};
		selection.Levels = new[] { Info("Arena", "Walls that bounce, a turret and a teleporter."), Info("Canyon", "A plain room with an ammunition pack."), Info("Duel", "A plain room where every kill restarts the round.") };
		selection.BallLevels = new[] { Info("Ballpark", "Throw the ball into the other team's goal.") };
		selection.PreviewRoot = Ui("Preview Root", root.transform, Vector2.zero, new Vector2(16, 9)).GetComponent<RectTransform>();
		selection.PreviewImage1 = Add<Image>(Ui("Preview 1", selection.PreviewRoot, Vector2.zero, new Vector2(16, 9)));
		// The second preview starts 20 to the left, the same distance as OutOfScreenXOffset.
		selection.PreviewImage2 = Add<Image>(Ui("Preview 2", selection.PreviewRoot, new Vector2(-20, 0), new Vector2(16, 9)));
		selection.PreviewCurve = new DurationCurve { Duration = 0.3f };
		selection.OutOfScreenXOffset = 20;
		selection.LevelName = Label("Level Name", root.transform, "");
		selection.Desciption = Label("Level Description", root.transform, "");
		selection.RightArrow = Add<Image>(Ui("Right Arrow", root.transform, new Vector2(10, 0), Vector2.one));
		selection.LeftArrow = Add<Image>(Ui("Left Arrow", root.transform, new Vector2(-10, 0), Vector2.one));
		selection.ActiveColor = Color.white;
		selection.DisableColor = Color.gray;
		root.SetActive(false);
	}

	// ---------------------------------------------------------------- levels

	static void BuildLevel(string name, bool ball, RoundSettings round)
	{
		// The root takes the level's name, which Room uses to spot the first level. Zones are
		// turned on only for the ball level.
		var root = Go(name);
		var references = Room(root, true, ball, ball);
		references.RoundSettings = round;
	}

	/// <summary>
	/// A room 40 wide and 24 high around the origin: floor, walls, spawn points, ammunition and
	/// maybe two team zones; a level (not the selection room) adds a background, the first level a
	/// bounce wall, a pass-through platform, a turret and a teleporter pair, the ball level two goals
	/// and a ball.
	/// </summary>
	static LevelReferences Room(GameObject root, bool level, bool ball, bool zones)
	{
		var references = Add<LevelReferences>(root);
		// An orthographic size of 12 covers 24 units vertically, which is the room's full height.
		references.DefaultPosition = new CameraPosition { Position = Vector3.zero, OrthograpicSize = 12 };

		// Each wall is 2 thick. The floor spans y -11..-9, the ceiling 11..13 and the side walls x
		// -20..-18 and 18..20.
		var walls = new List<Collider2D>
		{
			Wall(root, "Floor", new Vector2(0, -10), new Vector2(40, 2), WallType.Undefined),
			Wall(root, "Ceiling", new Vector2(0, 12), new Vector2(40, 2), WallType.Undefined),
			Wall(root, "Left Wall", new Vector2(-19, 1), new Vector2(2, 22), WallType.Undefined),
			Wall(root, "Right Wall", new Vector2(19, 1), new Vector2(2, 22), WallType.Undefined),
		};
		// Only a root named Levels[0].Name gets the bounce wall, platform, turret and teleporters;
		// the preview room never matches.
		bool first = root.name == Levels[0].Name;
		if (first)
		{
			walls.Add(Wall(root, "Bounce Wall", new Vector2(0, -2), new Vector2(2, 8), WallType.Bounce));
			walls.Add(Wall(root, "Platform", new Vector2(-10, -4), new Vector2(6, 0.5f), WallType.Pass));
		}
		references.WallColliders = walls.ToArray();

		// The outer spawn points stand in the team zones, so there they are for that zone's team only.
		references.Spawnpoints = new[] { Spawn(root, new Vector2(-14, -7), zones ? 0 : -1), Spawn(root, new Vector2(14, -7), zones ? 1 : -1), Spawn(root, new Vector2(-7, -7)), Spawn(root, new Vector2(7, -7)) };

		// The pack sits 0.5 above the floor's top edge at y -9.
		var ammunition = Go("Ammunition", root.transform, new Vector2(-5, -8.5f));
		var pack = Add<AmunitionReference>(ammunition);
		pack.numberOfShots = 3;
		var trigger = Add<BoxCollider2D>(ammunition);
		trigger.isTrigger = true;
		pack.myCollider = trigger;
		pack.AmunitionSprite = Add<SpriteRenderer>(Go("Ammunition Sprite", ammunition.transform));
		pack.DisabledAmunitionSprite = Add<SpriteRenderer>(Go("Ammunition Disabled", ammunition.transform));
		pack.RespawnCountDown = Add<Image>(Go("Ammunition Countdown", ammunition.transform));
		references.AmunitionReferences = new[] { pack };

		// Team zones stand in the selection room and in the ball level, which only team rounds play.
		references.TeamAssignments = !zones ? new TeamAssignment[0] : new[] { Zone(root, "Red Zone", new Vector2(-12, -7), 0), Zone(root, "Blue Zone", new Vector2(12, -7), 1) };

		// Empty arrays rather than nulls, so every list exists even in the preview room.
		references.TuretReferences = new TuretReference[0];
		references.Teleporters = new Teleporter[0];
		references.Backgrounds = new LevelBackground[0];
		references.BallReferences = new BallReference[0];
		references.Goals = new Goal[0];
		// The preview room stops here, with walls, spawns, ammunition and zones only.
		if (!level)
			return references;

		// The background sits at z 10, behind the room.
		var background = Go("Background", root.transform, new Vector3(0, 0, 10));
		Add<SpriteRenderer>(background);
		references.Backgrounds = new[] { new LevelBackground { Target = background.transform, Speed = 0.5f } };

		// The ball level returns after its ball and goals, before the first-level checks.
		if (ball)
		{
			var ballObject = Go("Ball", root.transform, new Vector2(0, 0));
			// BallLayer ignores PlayerLayer. The trigger child below keeps the Default layer, so
			// catches still register through it.
			ballObject.layer = BallLayer;
			var reference = Add<BallReference>(ballObject);
			reference.RigidBody = Add<Rigidbody2D>(ballObject);
			var solid = Add<CircleCollider2D>(ballObject);
			// The solid circle has radius 0.5, and the trigger reaches further out, to 0.8.
			solid.radius = 0.5f;
			reference.Collider = solid;
			var ballTrigger = Add<CircleCollider2D>(Go("Ball Trigger", ballObject.transform));
			ballTrigger.radius = 0.8f;
			ballTrigger.isTrigger = true;
			reference.Trigger = ballTrigger;
			references.BallReferences = new[] { reference };
			// Goal i counts for team i, so it stands at the end that team attacks.
			references.Goals = new[] { Goal(root, "Blue Goal", new Vector2(17, 2)), Goal(root, "Red Goal", new Vector2(-17, 2)) };
			return references;
		}

		// Every level except the first ends here.
		if (!first)
			return references;
		var turret = Go("Turret", root.transform, new Vector2(-17, 8));
		// The turret is rotated -90 degrees about z.
		turret.transform.rotation = Quaternion.Euler(0, 0, -90);
		var turretReference = Add<TuretReference>(turret);
		turretReference.StartDelay = 2;
		turretReference.ShotInterval = 3;
		references.TuretReferences = new[] { turretReference };

		// The two gates sit at x -15 and 15, both at y 4.
		references.Teleporters = new[] { new Teleporter { Collider1 = Gate(root, "Teleporter A", new Vector2(-15, 4)), Collider2 = Gate(root, "Teleporter B", new Vector2(15, 4)) } };
		return references;
	}

	/// <summary>
	/// Walls go on LevelLayer, which is the only layer in the character raycast mask.
	/// </summary>
	static Collider2D Wall(GameObject root, string name, Vector2 position, Vector2 size, WallType type)
	{
		// The wall type is read from the z of the wall's position.
		var wall = Go(name, root.transform, new Vector3(position.x, position.y, (int)type));
		wall.layer = LevelLayer;
		var box = Add<BoxCollider2D>(wall);
		box.size = size;
		return box;
	}

	/// <summary>
	/// A spawn with no team argument gets ID -1. Without zones, all four spawns are -1.
	/// </summary>
	static SpawnPoint Spawn(GameObject root, Vector2 position, int team = -1) => new SpawnPoint { Transform = Go("Spawn Point", root.transform, position).transform, ID = team };

	static TeamAssignment Zone(GameObject root, string name, Vector2 position, int team)
	{
		var zone = Add<BoxCollider2D>(Go(name, root.transform, position));
		// A 6×6 trigger centred on its position. The red zone at (-12, -7) spans x -15..-9, so the
		// spawn at x -14 falls inside it.
		zone.size = new Vector2(6, 6);
		zone.isTrigger = true;
		return new TeamAssignment { Collider = zone, TeamID = team };
	}

	static Collider2D Gate(GameObject root, string name, Vector2 position)
	{
		var gate = Add<BoxCollider2D>(Go(name, root.transform, position));
		// A 1×3 trigger. The pair is bundled into one Teleporter by Room.
		gate.size = new Vector2(1, 3);
		gate.isTrigger = true;
		return gate;
	}

	static Goal Goal(GameObject root, string name, Vector2 position)
	{
		var goal = Add<BoxCollider2D>(Go(name, root.transform, position));
		// A 2×4 trigger.
		goal.size = new Vector2(2, 4);
		goal.isTrigger = true;
		return new Goal { Collider = goal };
	}

	// ---------------------------------------------------------------- assets

	static AssetsReferences BuildAssets()
	{
		// The flag stays set only while assets are being built; the finally clears it even if a
		// step throws.
		Engine.CreatingAssets = true;
		try
		{
			var a = ScriptableObject.CreateInstance<AssetsReferences>();
			// The default scene is the first entry of Levels.
			a.DefaultScene = Levels[0].Name;

			var character = ScriptableObject.CreateInstance<CharacterSettings>();
			// The mask holds only bit 8 (256), so character raycasts see LevelLayer colliders
			// only.
			character.RaycastLayer = 1 << LevelLayer;
			character.walkSpeed = 8;
			character.deathForce = 10;
			character.groundMovementAcceleration = 60;
			character.groundFriction = 60;
			character.duckingThreshold = 0.5f;
			character.Gravity = 40;
			character.AirJumpSpeed = 14;
			character.HorizontalAirJumpSpeed = 4;
			character.airMovmentAcceleration = 40;
			character.airFriction = 10;
			character.wallFriction = 10;
			character.wallReleaseFriction = 5;
			character.horizontalWallJumpSpeed = 10;
			character.verticalWallJumpSpeed = 14;
			character.LedgeJumpSpeed = 12;
			character.LedgeJumpStopPercent = 0.5f;
			character.LedgeJumpDuration = 0.2f;
			character.jumSpeed = 16;
			character.MaxNumberOfAirJumps = 1;
			character.jumpReleaseVelocityPercent = 0.5f;
			character.MaxAmunition = 5;
			character.StartAmunition = 3;
			character.shotsPerSecond = 4;
			character.shootStartDistance = 1;
			character.recoilStrength = 4;
			character.DeathSlomotionDuration = 1;
			character.DeathRespawnDuration = 1;
			character.DeathReasemblyDuration = 1;
			character.DeathInvincibleDuration = 1;
			character.ReasemblyEase = AnimationCurve.Linear(0, 0, 1, 1);
			a.CharacterSettings = character;

			var animations = ScriptableObject.CreateInstance<GeneralAnimationSettings>();
			animations.SlomotionSphereIn = new DurationCurve { Duration = 0.3f };
			animations.SlomotionSphereOut = new DurationCurve { Duration = 0.3f };
			animations.AirJumpBurstSize = 6;
			a.AnimationsSettings = animations;

			var camera = ScriptableObject.CreateInstance<CameraSetting>();
			camera.MaxBounds = new Bounds(Vector3.zero, new Vector3(40, 24, 0));
			camera.MinBoundSize = new Vector2(16, 9);
			camera.smoothness = 0.3f;
			camera.playerBoundSize = new Vector2(6, 6);
			camera.PlayerOffset = new Vector2(0, 1);
			a.DefaultCamerSetting = camera;

			var shake = ScriptableObject.CreateInstance<ScreenshakeSetting>();
			shake.Duration = 0.3f;
			shake.Strength = new Vector3(0.5f, 0.5f, 0);
			shake.Vibrato = 10;
			shake.Randomness = 90;
			a.PlayerDeathScreenshake = shake;

			var modifier = ScriptableObject.CreateInstance<GameModifier>();
			modifier.BulletSpeed = 20;
			modifier.BulletBounceCount = 3;
			modifier.BulletWallCollisionType = CollisionType.BounceOrDestroy;
			modifier.BulletBulletCollisionType = CollisionType.BounceOrDestroy;
			a.Modifier = modifier;

			var sounds = new List<SoundEffectSetting>();
			// There is one sound per SoundType value, in the order Enum.GetValues returns, which
			// is sorted by underlying value.
			foreach (SoundType type in Enum.GetValues(typeof(SoundType)))
				sounds.Add(Sound(type.ToString()));
			a.SoundSettings = new EnumSoundEffectSettingList { list = sounds, enumType = typeof(SoundType) };

			var death = Go("Death Particles");
			var deathSystems = Add<ParticleSystems>(death);
			deathSystems.Type = ParticleType.Death;
			deathSystems.Systems = new[] { Add<ParticleSystem>(death) };
			// A burst: it stops by itself, so its entity is cleaned up and the system pooled again.
			var deathMain = deathSystems.Systems[0].main;
			deathMain.loop = false;
			deathMain.duration = 0.5f;
			deathMain.startLifetime = 1;
			// Index 0 of the list is left null and the death systems sit at index 1.
			a.ParticleSystems = new EnumParticleSystemsList { list = new List<ParticleSystems> { null, deathSystems }, enumType = typeof(ParticleType) };

			var impact = Go("Impact Particle");
			Add<ParticleSystem>(impact);
			a.ImpactParticle = impact;
			a.AudioSourcePrefab = Add<AudioSource>(Go("Audio Source"));
			a.AudioSourcePrefab.playOnAwake = false;

			var teams = new List<TeamSkin>();
			// Five skins go in index order: Red 0, Blue 1, Grey 2, Green 3, Yellow 4. Team ids
			// index both this array and the team score panels.
			foreach (var (name, color) in new[] { ("Red", Color.red), ("Blue", Color.blue), ("Grey", Color.gray), ("Green", Color.green), ("Yellow", Color.yellow) })
			{
				var team = ScriptableObject.CreateInstance<TeamSkin>();
				team.name = name;
				team.Name = name;
				team.Color = color;
				team.Bullet = Blank(name + " Bullet");
				teams.Add(team);
			}
			a.TeamSkins = teams.ToArray();
			// Team 2 stands for no team (the selection's ready check refuses it), so the
			// characters default to the others.
			var skins = new List<CharacterSkin>();
			int[] defaultTeams = { 0, 1, 3, 4 };
			string[] names = { "Fox", "Bear", "Owl", "Cat" };
			for (int i = 0; i < names.Length; i++)
				skins.Add(Skin(names[i], defaultTeams[i]));
			a.PlayerSkins = skins.ToArray();

			// The player shows one shot icon per unit of MaxAmunition (5).
			a.PlayerPrefab = PlayerPrefab(character.MaxAmunition);
			a.Bullet = BulletPrefab();
			a.Ball = Add<BallReference>(Go("Ball Prefab"));
			// Each end score gets 5 × 4 = 20 killed-head slots, and there is one team panel per
			// skin (5).
			a.IngameUIPrefab = IngameUIPrefab(character.MaxAmunition * 4, teams.Count);

			// The menu track is three 30 s clips, set to loop.
			a.MainMenu = new[] { new MusicTrackSetting { Clips = new[] { Clip("Menu Base", 30), Clip("Menu Layer 1", 30), Clip("Menu Layer 2", 30) }, MaxVolume = 1, StartVolume = 1, Loop = true } };
			a.VictorySound = new MusicTrackSetting { Clips = new[] { Clip("Victory", 2) }, MaxVolume = 1, StartVolume = 1 };
			return a;
		}
		finally
		{
			Engine.CreatingAssets = false;
		}
	}

	static CharacterSkin Skin(string name, int team)
	{
		var skin = ScriptableObject.CreateInstance<CharacterSkin>();
		skin.name = name;
		skin.DefaultTeamID = team;
		skin.HeadAlive = Blank(name + " Head");
		skin.HeadDead = Blank(name + " Head Dead");
		skin.EntireBody = Blank(name + " Body");
		skin.DeathParticleType = ParticleType.Death;
		skin.DeathSound = Sound(name + " Death");
		var animation = ScriptableObject.CreateInstance<CharacterAnimationSettings>();
		var data = new List<CharacterAnimationSettings.AnimationData>();
		foreach (CharacterAnimationState state in Enum.GetValues(typeof(CharacterAnimationState)))
			data.Add(new CharacterAnimationSettings.AnimationData { Name = state.ToString().ToLowerInvariant(), Loop = state == CharacterAnimationState.Idle || state == CharacterAnimationState.Run, Speed = 1 });
		animation.Animations = new CharacterAnimationSettings.EnumAnimationDataList { list = data, enumType = typeof(CharacterAnimationState) };
		skin.AnimationSettings = animation;

		var root = Go(name + " Character");
		var c = Add<CharacterReferences>(root);
		c.SkeletonAnimation = Add<SkeletonAnimation>(root);
		var parts = new List<MeshFilter>();
		foreach (var (part, py) in new[] { ("Head", 1.5f), ("Body", 0.9f), ("Legs", 0.3f) })
		{
			// Spine's part meshes lie in the skeleton's space, each at its own height.
			var go = Go(name + " " + part, root.transform);
			var filter = Add<MeshFilter>(go);
			// Each part is a 0.6 square made of two triangles (0-1-2 and 0-2-3). The head, at py
			// 1.5, spans y 1.2..1.8.
			filter.mesh = new Mesh { vertices = new[] { new Vector3(-0.3f, py - 0.3f), new Vector3(0.3f, py - 0.3f), new Vector3(0.3f, py + 0.3f), new Vector3(-0.3f, py + 0.3f) }, triangles = new[] { 0, 1, 2, 0, 2, 3 } };
			Add<MeshRenderer>(go);
			parts.Add(filter);
		}
		c.Parts = parts.ToArray();
		// The hit box is centred at 0.9 with a height of 1.8, so it spans y 0..1.8.
		var hitBox = Add<BoxCollider2D>(Go(name + " Hit Box", root.transform, new Vector2(0, 0.9f)));
		hitBox.size = new Vector2(0.8f, 1.8f);
		hitBox.isTrigger = true;
		c.HitBoxes = new Collider2D[] { hitBox };
		c.ShootCenter = Go("Shoot Center", root.transform, new Vector2(0, 1.2f)).transform;
		c.TargetHand = Go("Target Hand", root.transform, new Vector2(0.4f, 1.2f)).transform;
		c.Arrow = Add<SpriteRenderer>(Go("Arrow", c.ShootCenter));
		c.MuscleFlash = Add<ParticleSystem>(Go("Muscle Flash", c.ShootCenter));
		skin.CharacterPrefab = c;
		return skin;
	}

	static PlayerReferences PlayerPrefab(int maxAmmunition)
	{
		var root = Go("Player");
		root.layer = PlayerLayer;
		var p = Add<PlayerReferences>(root);
		p.Root = root.transform;
		p.RigidBody = Add<Rigidbody2D>(root);
		// The body's own gravity is off and its rotation is frozen.
		p.RigidBody.gravityScale = 0;
		p.RigidBody.freezeRotation = true;
		p.Collider = Add<BoxCollider2D>(root);
		p.Collider.size = new Vector2(0.8f, 1.8f);
		p.Collider.offset = new Vector2(0, 0.9f);
		var hit = Go("Hit Box", root.transform);
		// A new child starts on Default, so the hit box is moved to PlayerLayer like its root.
		hit.layer = PlayerLayer;
		p.HitBox = Add<BoxCollider2D>(hit);
		p.HitBox.size = p.Collider.size;
		p.HitBox.offset = p.Collider.offset;
		p.HitBox.isTrigger = true;
		p.RobRange = Add<CircleCollider2D>(Go("Rob Range", root.transform));
		p.RobRange.radius = 3;
		p.RobRange.isTrigger = true;
		p.SlomotionSphere = Go("Slomotion Sphere", root.transform);
		Add<SpriteRenderer>(p.SlomotionSphere);
		p.SlomotionSphere.SetActive(false);
		p.Bullets = new SpriteRenderer[maxAmmunition];
		for (int i = 0; i < maxAmmunition; i++)
			p.Bullets[i] = Add<SpriteRenderer>(Go("Shot Icon " + i, root.transform, new Vector2(-0.4f + 0.2f * i, 2.2f)));
		p.AirJump = Add<ParticleSystem>(Go("Air Jump", root.transform));
		return p;
	}

	static BulletReference BulletPrefab()
	{
		var root = Go("Bullet");
		root.layer = BulletLayer;
		var b = Add<BulletReference>(root);
		b.Renderer = Add<SpriteRenderer>(root);
		b.TrailRenderer = Add<TrailRenderer>(root);
		var collider = Add<CircleCollider2D>(root);
		collider.radius = 0.2f;
		collider.isTrigger = true;
		b.Collider = collider;
		var danger = Go("Danger", root.transform);
		danger.layer = BulletLayer;
		var trigger = Add<CircleCollider2D>(danger);
		// The danger trigger (radius 3) sits on a child on BulletLayer, beside the bullet's own
		// 0.2 trigger.
		trigger.radius = 3;
		trigger.isTrigger = true;
		b.SlomotionTrigger = trigger;
		return b;
	}

	static IngameUI IngameUIPrefab(int killedHeads, int teams)
	{
		var root = Go("Ingame UI");
		Add<Canvas>(root);
		var ui = Add<IngameUI>(root);
		var countdown = Go("Countdown", root.transform);
		ui.StartCountdown = Add<Countdown>(countdown);
		ui.StartCountdown.CountdownText = Label("Countdown Text", countdown.transform, "");
		ui.StartCountdown.audioSource = Add<AudioSource>(countdown);
		ui.StartCountdown.audioSource.playOnAwake = false;
		// The beeps are Beep Start first, then Beep 1 to 3.
		ui.StartCountdown.Beeps = new List<AudioClip> { Clip("Beep Start", 0.5f), Clip("Beep 1", 0.2f), Clip("Beep 2", 0.2f), Clip("Beep 3", 0.2f) };

		ui.ScoreReferences = new ScoreReference[4];
		for (int i = 0; i < 4; i++)
		{
			var go = Go("Score " + i, root.transform);
			ui.ScoreReferences[i] = Add<ScoreReference>(go);
			ui.ScoreReferences[i].CharacterImage = Add<Image>(go);
			ui.ScoreReferences[i].ScoreText = Label("Score Text " + i, go.transform, "0");
		}
		// One team panel per team skin: team ids index these panels.
		ui.TeamScoreReferences = new TeamScoreReference[teams];
		for (int i = 0; i < teams; i++)
		{
			var go = Go("Team Score " + i, root.transform);
			ui.TeamScoreReferences[i] = Add<TeamScoreReference>(go);
			ui.TeamScoreReferences[i].ScoreText = Label("Team Score Text " + i, go.transform, "0");
			ui.TeamScoreReferences[i].CharacterImages = new Image[4];
			for (int j = 0; j < 4; j++)
				ui.TeamScoreReferences[i].CharacterImages[j] = Add<Image>(Go("Team Head " + i + "." + j, go.transform));
		}
		ui.EndScores = new EndScore[4];
		for (int i = 0; i < 4; i++)
		{
			// End score i slides from x -40 to x 0 at y 4 - 2i, so the rows sit at 4, 2, 0 and -2.
			var go = Ui("End Score " + i, root.transform, new Vector2(-40, 4 - 2 * i), new Vector2(20, 2));
			var end = Add<EndScore>(go);
			end.StartPosition = new Vector2(-40, 4 - 2 * i);
			end.EndPosition = new Vector2(0, 4 - 2 * i);
			end.PlayerHead = Add<Image>(Go("Head " + i, go.transform));
			end.Crown = Add<Image>(Go("Crown " + i, go.transform));
			end.Rank = Label("Rank " + i, go.transform, "");
			end.KilledHeads = new Image[killedHeads];
			for (int j = 0; j < killedHeads; j++)
				end.KilledHeads[j] = Add<Image>(Go("Killed Head " + i + "." + j, go.transform));
			ui.EndScores[i] = end;
		}
		ui.GameOver = Label("Game Over", root.transform, "");
		ui.GameOver.gameObject.SetActive(false);
		ui.EndRoundInfo = Go("End Round Info", root.transform);
		ui.EndRoundTexts = new[] { Label("End Round Text", ui.EndRoundInfo.transform, "Fire: again  Submit: menu") };
		ui.RoundEndCountdown = Label("Round End Countdown", ui.EndRoundInfo.transform, "");
		return ui;
	}

	// ---------------------------------------------------------------- helpers

	static GameObject Go(string name, Transform parent = null, Vector3 position = default)
	{
		var go = new GameObject(name);
		if (parent != null)
			go.transform.SetParent(parent, false);
		go.transform.localPosition = position;
		return go;
	}

	/// <summary>
	/// A call with a Vector2 position picks this overload, and z becomes 0.
	/// </summary>
	static GameObject Go(string name, Transform parent, Vector2 position) => Go(name, parent, (Vector3)position);

	static GameObject Ui(string name, Transform parent, Vector2 position, Vector2 size)
	{
		// The object is created with a RectTransform, so the cast below always succeeds, and
		// anchoredPosition places it against its anchors.
		var go = new GameObject(name, typeof(RectTransform));
		var rect = (RectTransform)go.transform;
		rect.SetParent(parent, false);
		rect.sizeDelta = size;
		rect.anchoredPosition = position;
		return go;
	}

	static T Add<T>(GameObject go) where T : Component => go.AddComponent<T>();

	static Text Label(string name, Transform parent, string text)
	{
		var label = Add<Text>(Go(name, parent));
		label.text = text;
		return label;
	}

	static Sprite Blank(string name)
	{
		// A 1×1 texture with the pivot at its centre.
		var sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
		sprite.name = name;
		return sprite;
	}

	/// <summary>
	/// Mono audio at 1000 samples per second, with the length truncated: 0.2 s gives 200 samples.
	/// </summary>
	static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);

	static SoundEffectSetting Sound(string name)
	{
		// Each setting is a component on its own GameObject and holds one clip of 0.2 s.
		var sound = Add<SoundEffectSetting>(Go(name + " Sound"));
		sound.clips = new List<AudioClip> { Clip(name, 0.2f) };
		return sound;
	}

	/// <summary>
	/// Writes a non-public instance field on the target's runtime type.
	/// </summary>
	static void SetPrivate(object target, string field, object value) =>
		target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
}
