/*
 * Owns the level's entities and runs one simulation step per LocalUpdate. Systems read component
 * lists and append events to LocalEvents, then the events run in order and go back to the pool.
 * The constructor turns the scene's LevelReferences into entities, moves the camera to the level
 * default and saves the earlier position, which Destroy restores. Events find their targets
 * through GetEntity and report failures through EventExeption. SpawnPlayer picks a spawn point far
 * from the existing players and snaps it to the ground.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// manages all entities of the level and collects and execute all events that manipulate the level
/// </summary>
public class LevelObjects
{
	public int ClientID;
	public SpawnPoint[] Spawnpoints;
	public bool MoveCamera;
	public Camera MainCamera;
	public CameraVelocity MainCameraVelocity;
	public CameraPosition PreviouseCameraPosition;
	public CameraPosition DefaultCameraPosition;

	public EntityCollection Entities = new EntityCollection();
	public List<IGameEvent> LocalEvents = new List<IGameEvent>();
	public Dictionary<int, string> LocalEventErrors = new Dictionary<int, string>();
	/// <summary>
	/// Index of the event being executed; ProcessLocalEvents resets it to 0 on each pass.
	/// </summary>
	public int LocalEventIndex;

	public LevelObjects(int clientID, LevelReferences references, LevelObjectBehaviour behaviour, Camera mainCamera, bool moveCamera, IngameUI ingameUI = null)
	{
		this.ClientID			= clientID;
		this.Spawnpoints		= references.Spawnpoints;
		this.MainCamera			= mainCamera;
		this.MoveCamera			= moveCamera;
		// Saved before the camera is moved, so Destroy can put it back.
		PreviouseCameraPosition	= CameraSystem.GetCameraPosition(MainCamera);
		DefaultCameraPosition	= references.DefaultPosition;
		CameraSystem.SetCameraPosition(MainCamera, DefaultCameraPosition);

		for (int i = 0; i < references.AmunitionReferences.Length; i++)
		{
			int id = GetLocalID();
			RespawnableAmunition amunition = Game.Pool.GetComponent<RespawnableAmunition>();
			amunition.Reference = references.AmunitionReferences[i];
			amunition.RespawnTime = behaviour.AmunitionRespawnTime;
			Entities.AddEntity(id, amunition);
		}

		for (int i = 0; i < references.WallColliders.Length; i++)
		{
			int id = GetLocalID();
			WallCollider wallCollider	= Game.Pool.GetComponent<WallCollider>();
			wallCollider.Collider		= references.WallColliders[i];
			Entities.AddEntity(id, wallCollider);
		}

		for (int i = 0; i < references.TuretReferences.Length; i++)
		{
			int id = GetLocalID();
			LocalTimeScale timeScale	= Game.Pool.GetComponent<LocalTimeScale>();
			Turet turet					= Game.Pool.GetComponent<Turet>();
			turet.Reference				= references.TuretReferences[i];
			timeScale.Transform			= turet.Reference.transform;
			turet.NextShot				= turet.Reference.StartDelay;
			Entities.AddEntity(id, turet, timeScale);
		}

		for (int i = 0; i < references.BallReferences.Length; i++)
		{
			// Balls take IDs from the server range (1); other scene objects here use the local
			// range (0).
			int id = GetServerID();
			Ball ball = Game.Pool.GetComponent<Ball>();
			ball.Reference = references.BallReferences[i];
			// BallHitGoal returns the ball to this position.
			ball.StartPosition = ball.Reference.RigidBody.position;
			Entities.AddEntity(id, ball);
		}

		for (int i = 0; i < references.Backgrounds.Length; i++)
		{
			int id = GetLocalID();
			LevelBackground background = references.Backgrounds[i];
			// The start transforms are recorded for CameraSystem.UpdateBackgrounds.
			background.StartPosition = background.Target.position;
			background.StartScale = background.Target.localScale;
			Entities.AddEntity(id, background);
		}

		for (int i = 0; i < references.TeamAssignments.Length; i++)
		{
			int id = GetLocalID();
			TeamAssignment teamAssignment = references.TeamAssignments[i];
			Entities.AddEntity(id, teamAssignment);
		}

		for (int i = 0; i < references.Teleporters.Length; i++)
		{
			int id = GetLocalID();
			Teleporter teleporter = references.Teleporters[i];
			Entities.AddEntity(id, teleporter);
		}

		for (int i = 0; i < references.Goals.Length; i++)
		{
			int id = GetLocalID();
			Goal goal = references.Goals[i];
			TeamID teamID = Game.Pool.GetComponent<TeamID>();
			// Goal i gets team ID i, so the order of the Goals array decides which team each goal
			// belongs to.
			teamID.ID = i;
			Entities.AddEntity(id, goal, teamID);
		}
	}

	/// <summary>
	/// destructs all entities in the EntityCollection and sets the cammeras position to the previous state
	/// </summary>
	public void Destroy()
	{
		this.Entities.Destroy();
		CameraSystem.SetCameraPosition(MainCamera, PreviouseCameraPosition);
	}

	/// <summary>
	/// fetches and processes all level events and returns
	/// </summary>
	public void LocalUpdate()
	{
		// All events are returned to the pool and the list is cleared, so no event may be kept
		// after LocalUpdate.
		this.FetchLocalEvents();
		this.ProcessLocalEvents();
		for (int i = 0; i < LocalEvents.Count; i++)
		{
			Game.Pool.ReturnGameEvent(LocalEvents[i]);
		}
		LocalEvents.Clear();
	}
	private void FetchLocalEvents()
	{
		// Systems only queue events here; ProcessLocalEvents applies them afterwards. Systems
		// later in this order therefore see state from before any of this frame's events.
		TeamSystem.AssignTeams(ref LocalEvents, Entities.TeamAssignments, Entities.TeamIDPlayerColliders);
		TimeManager.SetSlomotionCycles(ref LocalEvents, Entities.DangerTriggerTeams, Entities.SlomotionTriggerCircleTeams);
		TimeManager.SetLocalTimeScales(ref LocalEvents, Entities.SlomotionCircles, Entities.LocalTimeScales);
		TimeManager.SetTimeScaleSpeeds(Entities.TimeScaleAnimations, Entities.TimeScaleParticles, Entities.TimeScaleSounds, Entities.TimeScaleTrails);
		TimeManager.UpdateTime(Entities.LocalTimeScales);
		TeleportSystem.Teleport(ref LocalEvents, Entities.Teleporters, Entities.Teleportables);
		TuretSystem.UpdateShooting(ref LocalEvents, Entities.TuretTimes);
		BallSystem.CheckForBallCollisions(ref LocalEvents, Entities.Balls, Entities.PlayerHitboxShots, Entities.Goals);
		PlayerSystem.UpdateInputs(Entities.LocalInputs);
		PlayerSystem.UpdateStates(Entities.PlayerInputColliderMovementStateTimes);
		PlayerSystem.UpdateMovements(ref LocalEvents, Entities.PlayerStateInputMovementTimeShots);
		PlayerSystem.Shooting(ref LocalEvents, Entities.PlayerShotInputMovementTimes, Entities.PlayerHitboxShots);
		PlayerSystem.ApplyMovement(Entities.PlayerMovementTimes);
		PlayerSystem.UpdateVisuals(this, Entities.PlayerInputStateAnimationReferenceTimeMovements);
		DeathSystem.Update(ref LocalEvents, this, Entities.PlayerTimeShotDeaths);
		BulletSystem.UpdateBullets(ref LocalEvents, this, Entities.BulletTimeTeams, Entities.PlayerHitboxTeams, Entities.WallColliders, Entities.TeamAssignments);
		TeamSystem.CalculateTeamScore(Entities.TeamScoreses, Entities.PlayerKillTeamses, Entities.GoalTeamIDs);
		AmunitionSystem.UpdateAmunitionCollection(ref LocalEvents, Entities.RespawnableAmunitions, Entities.PlayerHitboxShots);
		UISystem.UpdatePlayerHUD(Entities.PlayerKillsScores, Entities.PlayerShotScores, Entities.TeamScoreses);
		EffectSystem.CleanEntities(ref LocalEvents, Entities.SoundEffects, Entities.TimeScaleParticles);
		
		// update camera and move it to the determined position
		if (MoveCamera)
		{
			// MoveCamera comes from the round settings' AutoCam flag.
			CameraSystem.SmoothMove(Entities.CameraTargets, MainCamera, Game.Assets.DefaultCamerSetting, ref MainCameraVelocity);
		}
		CameraSystem.UpdateBackgrounds(MainCamera, DefaultCameraPosition, Entities.LevelBackgrounds);
	}

	public void EventExeption(string message, params object[] parameters)
	{
		Debug.LogErrorFormat(message, parameters);
	}

	public void ProcessLocalEvents()
	{
		LocalEventIndex = 0;
		// Count is read again on each pass, so any event added to LocalEvents during execution is
		// also run in this loop.
		while (LocalEventIndex < LocalEvents.Count)
		{
			// PreLocalExecution runs before Execute for each event.
			LocalEvents[LocalEventIndex].PreLocalExecution(this);
			LocalEvents[LocalEventIndex].Execute(this);
			LocalEventIndex++;
		}
	}

	public int SpawnPlayer(PlayerSetting playerSetting)
	{
		Vector3 position = GetBestSpawnPosition(playerSetting.TeamID);
		return SpawnPlayer(playerSetting, position);
	}

	public int SpawnPlayer(PlayerSetting playerSetting, Vector3 position)
	{
		int id = GetClientID();
		CreateEntity.LocalPlayer(this, id, playerSetting, position);
		return id;
	}

	public Vector3 GetBestSpawnPosition(int teamID)
	{
		PlayerInstanceList playerInstances = this.Entities.PlayerInstances;
		// Spawn points with ID -1 are shared by all teams; the others serve only the matching
		// team.
		SpawnPoint[] availableSpawnpoints = Spawnpoints.Where((s) => s.ID == -1 || s.ID == teamID).ToArray();
		if (playerInstances.Count == 0)
		{
			// When no player exists yet, any available point is chosen at random.
			return availableSpawnpoints[Random.Range(0, availableSpawnpoints.Length)].Transform.position;
		}
		float maxDist = 0;
		int maxIndex = 0;
		// Picks the point whose nearest player is farthest away. Squared distances keep the same
		// order without square roots. For nearest distances 9 and 25 the second point wins; on a
		// tie the earlier index stays because the test is strict.
		for (int i = 0; i < availableSpawnpoints.Length; i++)
		{
			Vector3 spawnPosition = availableSpawnpoints[i].Transform.position;
			float minDist = float.MaxValue;
			for (int j = 0; j < playerInstances.Count; j++)
			{
				float dist = (spawnPosition - playerInstances.PlayerInstances[j].Player.Root.position).sqrMagnitude;
				if (dist < minDist)
				{
					minDist = dist;
				}
			}
			if (minDist > maxDist)
			{
				maxDist = minDist;
				maxIndex = i;
			}
		}
		Vector3 position = availableSpawnpoints[maxIndex].Transform.position;
		// Casts straight down to snap to the first surface reported; if nothing is hit, the spawn
		// point's own position is used.
		int hits = Physics2D.RaycastNonAlloc(position, Vector3.down, Game.RaycastHits);
		if (hits > 0)
		{
			position = Game.RaycastHits[0].point;
		}
		return position;
	}

	/// <summary>
	/// returns an unused entity id for a local entity 
	/// </summary>
	public int GetLocalID()
	{
		// The first argument picks the ID range: 0 for local objects, 1 for server objects,
		// ClientID + 2 for players.
		return this.Entities.Entities.GetFreeID(0, Game.ID_CYCLE_COUNT);
	}

	/// <summary>
	/// returns an unused entity id for a server entity
	/// </summary>
	public int GetServerID()
	{
		return this.Entities.Entities.GetFreeID(1, Game.ID_CYCLE_COUNT);
	}

	/// <summary>
	/// returns an unused entity id for a player entity
	/// </summary>
	public int GetClientID()
	{
		// With ClientID 0, as Level uses, players take IDs from range 2.
		return this.Entities.Entities.GetFreeID(this.ClientID + 2, Game.ID_CYCLE_COUNT);
	}

	/// <summary>
	/// tries to get an entity by its id
	/// </summary>
	/// <param name="id">id of the desired entity</param>
	/// <param name="entity">must not be null </param>
	/// <returns>true if an entity with this id was found</returns>
	public bool GetEntity(int id, out Entity entity)
	{
		return this.Entities.Entities.TryGetByID(id, out entity);
	}
}
