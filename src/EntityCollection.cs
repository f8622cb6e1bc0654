/*
 * Stores a level's entities and keeps 41 tuple lists, each holding the entities whose active
 * components cover every bit of its mask. Every component type has a fixed bit from 0 to 32 in the
 * static tables, and TupleMasks[i] gives the required bits for Tuples[i]. Each add, remove, enable
 * or disable compares the entity's active mask before and after the change. It then adds the
 * entity to, or removes it from, only those tuples whose requirement flips. Removed entities
 * return to EntityPool with an empty component list, and their components return to Game.Pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class EntityCollection
{
    /// <summary>
    /// Holds the live entities, stored and looked up by entity id.
    /// </summary>
    public IDList<Entity> Entities = new IDList<Entity>(2);
    /// <summary>
    /// Holds removed Entity objects for AddEntity to reuse.
    /// </summary>
    public Stack<Entity> EntityPool = new Stack<Entity>();
    public readonly static Dictionary<Type, int> ComponentTypeToID;
    public readonly static Type[] ComponentIDToType;
    public readonly static ulong[] TupleMasks;
    /// <summary>
    /// Slot i pairs with TupleMasks[i], so this length must equal TupleMasks.Length.
    /// </summary>
    public readonly TupleList[] Tuples = new TupleList[41];
    public PlayerList Players = new PlayerList();
    public WallColliderList WallColliders = new WallColliderList();
    public BulletTimeTeamList BulletTimeTeams = new BulletTimeTeamList();
    public RespawnableAmunitionList RespawnableAmunitions = new RespawnableAmunitionList();
    public PlayerTimeShotDeathList PlayerTimeShotDeaths = new PlayerTimeShotDeathList();
    public PlayerInstanceInputList PlayerInstanceInputs = new PlayerInstanceInputList();
    public PlayerInstanceList PlayerInstances = new PlayerInstanceList();
    public LocalInputList LocalInputs = new LocalInputList();
    public PlayerKillsScoreList PlayerKillsScores = new PlayerKillsScoreList();
    public PlayerKillSkinTeamInputList PlayerKillSkinTeamInputs = new PlayerKillSkinTeamInputList();
    public PlayerKillList PlayerKills = new PlayerKillList();
    public SlomotionCircleList SlomotionCircles = new SlomotionCircleList();
    public DangerTriggerTeamList DangerTriggerTeams = new DangerTriggerTeamList();
    public SlomotionTriggerCircleTeamList SlomotionTriggerCircleTeams = new SlomotionTriggerCircleTeamList();
    public TimeScaleAnimationList TimeScaleAnimations = new TimeScaleAnimationList();
    public TimeScaleParticleList TimeScaleParticles = new TimeScaleParticleList();
    public TimeScaleSoundList TimeScaleSounds = new TimeScaleSoundList();
    public TimeScaleTrailList TimeScaleTrails = new TimeScaleTrailList();
    public LocalTimeScaleList LocalTimeScales = new LocalTimeScaleList();
    public PlayerInputColliderMovementStateTimeList PlayerInputColliderMovementStateTimes = new PlayerInputColliderMovementStateTimeList();
    public PlayerShotInputMovementTimeList PlayerShotInputMovementTimes = new PlayerShotInputMovementTimeList();
    public PlayerStateInputMovementTimeShotList PlayerStateInputMovementTimeShots = new PlayerStateInputMovementTimeShotList();
    public PlayerMovementTimeList PlayerMovementTimes = new PlayerMovementTimeList();
    public PlayerInputStateAnimationReferenceTimeMovementList PlayerInputStateAnimationReferenceTimeMovements = new PlayerInputStateAnimationReferenceTimeMovementList();
    public CameraTargetList CameraTargets = new CameraTargetList();
    public TuretTimeList TuretTimes = new TuretTimeList();
    public PlayerDeathList PlayerDeaths = new PlayerDeathList();
    public BallList Balls = new BallList();
    public PlayerHitboxShotList PlayerHitboxShots = new PlayerHitboxShotList();
    public PlayerShotScoreList PlayerShotScores = new PlayerShotScoreList();
    public LevelBackgroundList LevelBackgrounds = new LevelBackgroundList();
    public TeamIDPlayerColliderList TeamIDPlayerColliders = new TeamIDPlayerColliderList();
    public TeamAssignmentList TeamAssignments = new TeamAssignmentList();
    public PlayerHitboxTeamList PlayerHitboxTeams = new PlayerHitboxTeamList();
    public PlayerKillTeamsList PlayerKillTeamses = new PlayerKillTeamsList();
    public TeamScoresList TeamScoreses = new TeamScoresList();
    public SoundEffectList SoundEffects = new SoundEffectList();
    public TeleporterList Teleporters = new TeleporterList();
    public TeleportableList Teleportables = new TeleportableList();
    public GoalList Goals = new GoalList();
    public GoalTeamIDList GoalTeamIDs = new GoalTeamIDList();
    /// <summary>
    /// ComponentIDToType is the inverse of this map, so both must list the types in the same order.
    /// A component type missing from the map trips the assert in AddEntity.
    /// </summary>
    static EntityCollection()
    {
        var typeToID = new Dictionary<Type, int>();
        typeToID.Add(typeof(Ball), 0);
        typeToID.Add(typeof(Bullet), 1);
        typeToID.Add(typeof(WallCollider), 2);
        typeToID.Add(typeof(DangerTrigger), 3);
        typeToID.Add(typeof(SlomotionTrigger), 4);
        typeToID.Add(typeof(SlomotionCircle), 5);
        typeToID.Add(typeof(LocalTimeScale), 6);
        typeToID.Add(typeof(SlomotionAnimation), 7);
        typeToID.Add(typeof(SlomotionParticle), 8);
        typeToID.Add(typeof(SlomotionTrail), 9);
        typeToID.Add(typeof(CameraTarget), 10);
        typeToID.Add(typeof(TeamID), 11);
        typeToID.Add(typeof(TeamAssignment), 12);
        typeToID.Add(typeof(Goal), 13);
        typeToID.Add(typeof(PlayerInstance), 14);
        typeToID.Add(typeof(PlayerHitbox), 15);
        typeToID.Add(typeof(LocalInput), 16);
        typeToID.Add(typeof(PlayerState), 17);
        typeToID.Add(typeof(PlayerMovement), 18);
        typeToID.Add(typeof(PlayerCollider), 19);
        typeToID.Add(typeof(PlayerAnimation), 20);
        typeToID.Add(typeof(Shots), 21);
        typeToID.Add(typeof(PlayerKills), 22);
        typeToID.Add(typeof(PlayerDeath), 23);
        typeToID.Add(typeof(PlayerSkin), 24);
        typeToID.Add(typeof(Score), 25);
        typeToID.Add(typeof(TeamScore), 26);
        typeToID.Add(typeof(Teleporter), 27);
        typeToID.Add(typeof(Teleportable), 28);
        typeToID.Add(typeof(Turet), 29);
        typeToID.Add(typeof(LevelBackground), 30);
        typeToID.Add(typeof(RespawnableAmunition), 31);
        typeToID.Add(typeof(SoundEffect), 32);
        ComponentTypeToID = typeToID;
        ComponentIDToType = new[]{typeof(Ball), typeof(Bullet), typeof(WallCollider), typeof(DangerTrigger), typeof(SlomotionTrigger), typeof(SlomotionCircle), typeof(LocalTimeScale), typeof(SlomotionAnimation), typeof(SlomotionParticle), typeof(SlomotionTrail), typeof(CameraTarget), typeof(TeamID), typeof(TeamAssignment), typeof(Goal), typeof(PlayerInstance), typeof(PlayerHitbox), typeof(LocalInput), typeof(PlayerState), typeof(PlayerMovement), typeof(PlayerCollider), typeof(PlayerAnimation), typeof(Shots), typeof(PlayerKills), typeof(PlayerDeath), typeof(PlayerSkin), typeof(Score), typeof(TeamScore), typeof(Teleporter), typeof(Teleportable), typeof(Turet), typeof(LevelBackground), typeof(RespawnableAmunition), typeof(SoundEffect)};
        // TupleMasks[i] is the required-bits mask for Tuples[i], and its order must match the
        // assignments in the instance constructor. Every component id is below 64, so each one
        // fits a bit of the ulong masks.
        TupleMasks = new ulong[]{32768, 4, 2114, 2147483648, 10502208, 81920, 16384, 65536, 37748736, 21039104, 4194304, 32, 2056, 2096, 192, 320, 4294967360, 576, 64, 983104, 2424896, 2555968, 262208, 1523776, 1024, 536870976, 8388608, 1, 2129920, 35651584, 1073741824, 526336, 4096, 34816, 4196352, 67108864, 4294967296, 134217728, 268435456, 8192, 10240};
    }
    public EntityCollection()
    {
        // Each list goes at the index whose TupleMasks entry describes it. Putting a list in the
        // wrong slot would fill it with entities that lack its components.
        Tuples[0] = Players;
        Tuples[1] = WallColliders;
        Tuples[2] = BulletTimeTeams;
        Tuples[3] = RespawnableAmunitions;
        Tuples[4] = PlayerTimeShotDeaths;
        Tuples[5] = PlayerInstanceInputs;
        Tuples[6] = PlayerInstances;
        Tuples[7] = LocalInputs;
        Tuples[8] = PlayerKillsScores;
        Tuples[9] = PlayerKillSkinTeamInputs;
        Tuples[10] = this.PlayerKills;
        Tuples[11] = SlomotionCircles;
        Tuples[12] = DangerTriggerTeams;
        Tuples[13] = SlomotionTriggerCircleTeams;
        Tuples[14] = TimeScaleAnimations;
        Tuples[15] = TimeScaleParticles;
        Tuples[16] = TimeScaleSounds;
        Tuples[17] = TimeScaleTrails;
        Tuples[18] = LocalTimeScales;
        Tuples[19] = PlayerInputColliderMovementStateTimes;
        Tuples[20] = PlayerShotInputMovementTimes;
        Tuples[21] = PlayerStateInputMovementTimeShots;
        Tuples[22] = PlayerMovementTimes;
        Tuples[23] = PlayerInputStateAnimationReferenceTimeMovements;
        Tuples[24] = CameraTargets;
        Tuples[25] = TuretTimes;
        Tuples[26] = PlayerDeaths;
        Tuples[27] = Balls;
        Tuples[28] = PlayerHitboxShots;
        Tuples[29] = PlayerShotScores;
        Tuples[30] = LevelBackgrounds;
        Tuples[31] = TeamIDPlayerColliders;
        Tuples[32] = TeamAssignments;
        Tuples[33] = PlayerHitboxTeams;
        Tuples[34] = PlayerKillTeamses;
        Tuples[35] = TeamScoreses;
        Tuples[36] = SoundEffects;
        Tuples[37] = Teleporters;
        Tuples[38] = Teleportables;
        Tuples[39] = Goals;
        Tuples[40] = GoalTeamIDs;
    }
    public Entity AddEntity(int id, params IComponent[] components)
    {
        Entity entity;
        // A pooled entity always arrives with an empty Components list, because RemoveEntity
        // clears it before pushing.
        if (this.EntityPool.Count > 0)
        {
            entity = EntityPool.Pop();
        }
        else
        {
            entity = new Entity();
        }
        entity.ID = id;
        ulong compMask = 0;
        // Builds the mask from each component's runtime type. Two components of one type set a
        // single bit but both go into Components, and GetComponent returns the first of them. An
        // unregistered type fails the assert, and then the dictionary lookup throws
        // KeyNotFoundException.
        for (int i = 0; i < components.Length; i++)
        {
            entity.Components.Add(components[i]);
            DebugUtil.Assert(ComponentTypeToID.ContainsKey(components[i].GetType()), "Entity Collection not up to date. Please refresh Code generation");
            int compID = ComponentTypeToID[components[i].GetType()];
            compMask |= (ulong)1 << compID;
        }
        entity.AddedComponents = compMask;
        // A new entity starts with every added component active.
        entity.ActiveComponents = compMask;
        for (int i = 0; i < TupleMasks.Length; i++)
        {
            ulong tupleMask = TupleMasks[i];
            // This keeps the tuple's bits that the entity lacks, and zero means the entity has
            // them all. Example: a bullet has bits {1,3,6,9,11,28}. A tuple mask with bits {1,11}
            // leaves 0, so the bullet joins that tuple, while a mask with bits {1,14} leaves bit
            // 14, so it does not.
            ulong activeMask = (compMask ^ tupleMask) & tupleMask;
            if (activeMask == 0)
                this.Tuples[i].Add(entity);
        }
        // The entity is registered by id only after its tuple memberships are set.
        Entities.Add(entity, id);
        return entity;
    }
    public void RemoveEntity(int id)
    {
        Entity entity = Entities.GetByID(id);
        // Components go back to Game.Pool first. They stay in entity.Components until the Clear
        // below.
        for (int i = 0; i < entity.Components.Count; i++)
            Game.Pool.ReturnComponent(entity.Components[i]);
        // Tuple membership was decided by ActiveComponents, so that mask, not AddedComponents,
        // picks which lists to leave. An entity with disabled components is only taken out of
        // lists it is actually in.
        ulong originalMask = entity.ActiveComponents;
        for (int i = 0; i < TupleMasks.Length; i++)
        {
            ulong tupleMask = TupleMasks[i];
            ulong activeMask = (originalMask ^ tupleMask) & tupleMask;
            if (activeMask == 0)
                this.Tuples[i].Remove(id);
        }
        Entities.RemoveAtID(id);
        // Clearing the list before pushing stops a reused entity from carrying old components into
        // AddEntity. ID and both masks are overwritten there.
        entity.Components.Clear();
        EntityPool.Push(entity);
    }
    public void AddComponent<T>(int EntityID, T newComponent) where T : IComponent
    {
        Entity entity = Entities.GetByID(EntityID);
        DebugUtil.Assert(entity != null, "EntityID {0} does not corespond to an entity", EntityID);
        // The assert checks that T's bit was clear in the active mask before this call.
        int compID = ComponentTypeToID[typeof(T)];
        ulong originalMask = entity.ActiveComponents;
        entity.AddedComponents |= (ulong)1 << compID;
        entity.ActiveComponents |= (ulong)1 << compID;
        ulong currentMask = entity.ActiveComponents;
        DebugUtil.Assert(originalMask != currentMask, "Component of type {0} allready exists", typeof(T).Name);
        // The new component goes to the end of Components, so it is found after any earlier
        // component of a matching type.
        entity.Components.Add(newComponent);
        for (int i = 0; i < TupleMasks.Length; i++)
        {
            ulong tupleMask = TupleMasks[i];
            ulong lastTupleMask = (originalMask ^ tupleMask) & tupleMask;
            ulong tupleMaskNow = (currentMask ^ tupleMask) & tupleMask;
            // The entity is added only to tuples that missed some bit before and miss none now, so
            // it is never added to a list twice. Example: an entity with bits {1,11} gains
            // PlayerInstance (bit 14). A tuple needing {1,11,14} went from missing bit 14 to
            // missing nothing, so it gains the entity.
            if (lastTupleMask != 0 && tupleMaskNow == 0)
                this.Tuples[i].Add(entity);
        }
    }
    public void RemoveComponent<T>(int EntityID) where T : IComponent
    {
        Entity entity = Entities.GetByID(EntityID);
        DebugUtil.Assert(entity != null, "EntityID {0} does not corespond to an entity", EntityID);
        int compID = ComponentTypeToID[typeof(T)];
        ulong originalAddedMask = entity.AddedComponents;
        ulong originalMask = entity.ActiveComponents;
        // Both masks lose the bit. The assert uses AddedComponents, so removing a component that
        // is attached but disabled is allowed.
        entity.AddedComponents &= ~((ulong)1 << compID);
        entity.ActiveComponents &= ~((ulong)1 << compID);
        DebugUtil.Assert(originalAddedMask != entity.AddedComponents, "Component of type {0} does not exist", typeof(T).Name);
        // RemoveAll drops every component that is a T, duplicates included. Nothing is returned to
        // Game.Pool here.
        entity.Components.RemoveAll(c => c is T);
        // If the component was already disabled, the active mask is unchanged and the entity is
        // already outside every tuple needing it, so the tuple pass is skipped.
        if (originalMask != entity.ActiveComponents)
        {
            ulong currentMask = entity.ActiveComponents;
            for (int i = 0; i < TupleMasks.Length; i++)
            {
                ulong tupleMask = TupleMasks[i];
                ulong lastTupleMask = (originalMask ^ tupleMask) & tupleMask;
                ulong tupleMaskNow = (currentMask ^ tupleMask) & tupleMask;
                // The entity leaves only tuples it fully matched before and now misses a bit of.
                if (lastTupleMask == 0 && tupleMaskNow != 0)
                    this.Tuples[i].Remove(EntityID);
            }
        }
    }
    /// <summary>
    /// Sets several types' active bits at once, so the tuple lists are updated once for the
    /// combined change. Enabling a type that is already active changes nothing.
    /// </summary>
    public void EnableComponents(int EntityID, params Type[] types)
    {
        Entity entity = Entities.GetByID(EntityID);
        DebugUtil.Assert(entity != null, "EntityID {0} does not corespond to an entity", EntityID);
        ulong originalMask = entity.ActiveComponents;
        for (int i = 0; i < types.Length; i++)
        {
            int componentID = ComponentTypeToID[types[i]];
            entity.ActiveComponents |= (ulong)1 << componentID;
        }
        ulong currentMask = entity.ActiveComponents;
        for (int i = 0; i < TupleMasks.Length; i++)
        {
            ulong tupleMask = TupleMasks[i];
            ulong lastTupleMask = (originalMask ^ tupleMask) & tupleMask;
            ulong tupleMaskNow = (currentMask ^ tupleMask) & tupleMask;
            if (lastTupleMask != 0 && tupleMaskNow == 0)
                this.Tuples[i].Add(entity);
        }
    }
    /// <summary>
    /// Clears several types' active bits at once. Example: LocalPlayer disabling PlayerDeath (bit
    /// 23) removes the player from each tuple whose mask contains bit 23 and leaves all other
    /// tuples alone.
    /// </summary>
    public void DisableComponents(int EntityID, params Type[] types)
    {
        Entity entity = Entities.GetByID(EntityID);
        DebugUtil.Assert(entity != null, "EntityID {0} does not corespond to an entity", EntityID);
        ulong originalMask = entity.ActiveComponents;
        for (int i = 0; i < types.Length; i++)
        {
            int componentID = ComponentTypeToID[types[i]];
            entity.ActiveComponents &= ~((ulong)1 << componentID);
        }
        ulong currentMask = entity.ActiveComponents;
        for (int i = 0; i < TupleMasks.Length; i++)
        {
            ulong tupleMask = TupleMasks[i];
            ulong lastTupleMask = (originalMask ^ tupleMask) & tupleMask;
            ulong tupleMaskNow = (currentMask ^ tupleMask) & tupleMask;
            if (lastTupleMask == 0 && tupleMaskNow != 0)
                this.Tuples[i].Remove(EntityID);
        }
    }
    /// <summary>
    /// Returns every component to Game.Pool and empties Entities and all tuple lists. Unlike
    /// RemoveEntity, it does not push the Entity objects to EntityPool.
    /// </summary>
    public void Destroy()
    {
        for (int i = 0; i < Entities.Count; i++)
        {
            List<IComponent> components = Entities[i].Components;
            for (int j = 0; j < components.Count; j++)
            {
                Game.Pool.ReturnComponent(components[j]);
            }
        }
        Entities.Clear();
        for (int i = 0; i < Tuples.Length; i++)
        {
            Tuples[i].Clear();
        }
    }
    /// <summary>
    /// Returns a struct enumerator, so foreach over the collection uses it without boxing.
    /// </summary>
    public Enumerator GetEnumerator() { return new Enumerator(this); }


    /// <summary>
    /// Walks Entities by position from 0 to Count - 1. There is no version check, so changes to the
    /// collection during a loop are not detected.
    /// </summary>
    public struct Enumerator : IEnumerator<Entity>
    {
        private EntityCollection list;
        private int index;
        private Entity current;

        internal Enumerator(EntityCollection list)
        {
            this.list = list;
            this.index = 0;
            this.current = null;
        }

        public void Dispose()
        {
        }

        public bool MoveNext()
        {
            if (index >= list.Entities.Count)
                return false;
            current = list.Entities[index];
            index++;
            return true;
        }

        public Entity Current
        {
            get { return current; }
        }

        object IEnumerator.Current
        {
            get { return Current; }
        }

        /// <summary>
        /// Rewinds to the start, so the next MoveNext yields position 0 again.
        /// </summary>
        void IEnumerator.Reset()
        {
            index = 0;
            current = null;
        }
    }
}
