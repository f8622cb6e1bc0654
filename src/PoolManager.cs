/*
 * Keeps reusable objects so gameplay can take and give back instances instead of allocating new
 * ones. ECS components live in an array of stacks indexed by EntityCollection.ComponentTypeToID,
 * game events in stacks keyed by runtime type, and particle systems in stacks keyed by
 * ParticleType; audio sources, bullets and balls use PrefabPools. Every Get pops a stored instance
 * or creates one when its stack is empty, and every Return pushes the instance back. Components
 * are Reset on Get and Released on Return, while particle systems are activated on Get and
 * deactivated on Return. The constructor reads Game.Assets, so those assets must be loaded first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


public class PoolManager
{
    public PrefabPool<AudioSource> AudioSources;
    public PrefabPool<BulletReference> BulletReferencePool;
    public PrefabPool<BallReference> BallReferencePool;
    public Transform Parent;

    /// <summary>
    /// 33 slots, one per component type, filled at indices 0 to 32 by InitComponentPools. A type's
    /// slot must equal its ComponentTypeToID value, otherwise GetComponent pops an object of
    /// another type and the cast throws.
    /// </summary>
    public readonly Stack<IComponent>[] ComponentPools = new Stack<IComponent>[33];

    /// <summary>
    /// Only particle types with a non-null prefab get an entry, so GetParticleSystems and
    /// ReturnParticleSystems throw KeyNotFoundException for any other type.
    /// </summary>
    public Dictionary<ParticleType, Stack<ParticleSystems>> ParticlePool = new Dictionary<ParticleType, Stack<ParticleSystems>>();
    /// <summary>
    /// Stacks are created on first use by GetGameEventStack.
    /// </summary>
    public Dictionary<Type, Stack<IGameEvent>> GameEventPool = new Dictionary<Type, Stack<IGameEvent>>();

    /// <summary>
    /// These named stacks are the same objects stored in ComponentPools, so pushing or popping
    /// through either reference affects both.
    /// </summary>
    public Stack<IComponent> BallPools;
    public Stack<IComponent> BulletPools;
    public Stack<IComponent> WallColliderPools;
    public Stack<IComponent> DangerTriggerPools;
    public Stack<IComponent> SlomotionTriggerPools;
    public Stack<IComponent> SlomotionCirclePools;
    public Stack<IComponent> LocalTimeScalePools;
    public Stack<IComponent> SlomotionAnimationPools;
    public Stack<IComponent> SlomotionParticlePools;
    public Stack<IComponent> SlomotionTrailPools;
    public Stack<IComponent> CameraTargetPools;
    public Stack<IComponent> TeamIDPools;
    public Stack<IComponent> TeamAssignmentPools;
    public Stack<IComponent> GoalPools;
    public Stack<IComponent> PlayerInstancePools;
    public Stack<IComponent> PlayerHitboxPools;
    public Stack<IComponent> LocalInputPools;
    public Stack<IComponent> PlayerStatePools;
    public Stack<IComponent> PlayerMovementPools;
    public Stack<IComponent> PlayerColliderPools;
    public Stack<IComponent> PlayerAnimationPools;
    public Stack<IComponent> ShotsPools;
    public Stack<IComponent> PlayerKillsPools;
    public Stack<IComponent> PlayerDeathPools;
    public Stack<IComponent> PlayerSkinPools;
    public Stack<IComponent> ScorePools;
    public Stack<IComponent> TeamScorePools;
    public Stack<IComponent> TeleporterPools;
    public Stack<IComponent> TeleportablePools;
    public Stack<IComponent> TuretPools;
    public Stack<IComponent> LevelBackgroundPools;
    public Stack<IComponent> RespawnableAmunitionPools;
    public Stack<IComponent> SoundEffectPools;

    public PoolManager(Transform parent)
    {
        Parent = parent;
        // The component pools are filled first, before any particle or prefab instances are
        // created.
        this.InitComponentPools();

        // Preloads two inactive instances of each non-null particle prefab under the given parent.
        for (int i = 0; i < Game.Assets.ParticleSystems.list.Count; i++)
        {
            ParticleSystems currentSystem = Game.Assets.ParticleSystems[i];
            if (currentSystem != null)
            {
                Stack<ParticleSystems> stack = new Stack<ParticleSystems>();
                const int INITIAL_COUNT = 2;
                for (int j = 0; j < INITIAL_COUNT; j++)
                {
                    ParticleSystems newParticleSystems = UnityEngine.Object.Instantiate<ParticleSystems>(currentSystem, parent);
                    newParticleSystems.gameObject.SetActive(false);
                    stack.Push(newParticleSystems);
                }
                // Keyed by the prefab's own Type field, so two prefabs with the same Type make Add
                // throw. The on-demand growth path in GetParticleSystems instead looks the prefab
                // up by index (int)type.
                ParticlePool.Add(currentSystem.Type, stack);
            }
        }

        AudioSources = new PrefabPool<AudioSource>(Game.Assets.AudioSourcePrefab, parent, 20);
        BulletReferencePool = new PrefabPool<BulletReference>(Game.Assets.Bullet, parent, 10);
        BallReferencePool = new PrefabPool<BallReference>(Game.Assets.Ball, parent, 1);
    }

    /// <summary>
    /// Unlike components, a reused event is not reset, so it keeps the field values from its last
    /// use until the caller overwrites them.
    /// </summary>
    public T GetGameEvent<T>() where T : IGameEvent, new()
    {
        Stack<IGameEvent> pool = GetGameEventStack(typeof(T));
        if (pool.Count > 0)
        {
            return (T)pool.Pop();
        }
        else
        {
            return new T();
        }
    }

    public void ReturnGameEvent(IGameEvent gameEvent)
    {
        // The runtime type is used, so an event goes back to the stack that GetGameEvent<T> reads
        // when T is its exact class. For example, a returned PlayerPickupAmunition lands in the
        // typeof(PlayerPickupAmunition) stack.
        Stack<IGameEvent> pool = GetGameEventStack(gameEvent.GetType());
        pool.Push(gameEvent);
    }

    private Stack<IGameEvent> GetGameEventStack(Type type)
    {
        Stack<IGameEvent> pool;
        // TryGetValue leaves pool null when the type has no stack yet, which triggers the creation
        // below.
        GameEventPool.TryGetValue(type, out pool);
        if (pool == null)
        {
            pool = new Stack<IGameEvent>();
            GameEventPool.Add(type, pool);
        }
        return pool;
    }

    public T GetComponent<T>() where T : IComponent, new()
    {
        // In builds where the assert is not checked, an unmapped type fails on the indexer below
        // with KeyNotFoundException.
        DebugUtil.Assert(EntityCollection.ComponentTypeToID.ContainsKey(typeof(T)), "No ComponentTypeToID item with key {0} found", typeof(T));

        int id = EntityCollection.ComponentTypeToID[typeof(T)];
        Stack<IComponent> pool = ComponentPools[id];
        T component;
        if (pool.Count > 0)
        {
            component = (T)pool.Pop();
        }
        else
        {
            component = new T();
        }
        // Reset runs on both paths, so fresh and reused components start in the same state. For
        // RespawnableAmunition this sets NextSpawnTime to float.MaxValue.
        component.Reset();
        return component;
    }

    public void ReturnComponent(IComponent component)
    {
        Type type = component.GetType();
        DebugUtil.Assert(EntityCollection.ComponentTypeToID.ContainsKey(type), "No ComponentTypeToID item with key {0} found", type);

        int id = EntityCollection.ComponentTypeToID[type];
        Stack<IComponent> pool = ComponentPools[id];
        // Release runs before the push. For RespawnableAmunition it switches its pickup back on,
        // so Reference must already be set.
        component.Release();
        pool.Push(component);
    }

    public ParticleSystems GetParticleSystems(ParticleType type)
    {
        // Stack lookup uses the dictionary indexer, so the type must have had a non-null prefab at
        // construction.
        Stack<ParticleSystems> stack = ParticlePool[type];

        ParticleSystems particleSys;
        if (stack.Count > 0)
        {
            particleSys = stack.Pop();
        }
        else
        {
            ParticleSystems particlePrefab = Game.Assets.ParticleSystems[(int)type];
            particleSys = UnityEngine.Object.Instantiate<ParticleSystems>(particlePrefab, Parent);
        }
        // Both reused and new instances are returned active.
        particleSys.gameObject.SetActive(true);
        return particleSys;
    }

    public void ReturnParticleSystems(ParticleSystems system)
    {
        Stack<ParticleSystems> stack = ParticlePool[system.Type];
        // Deactivated before storage so pooled systems stay hidden until the next Get.
        system.gameObject.SetActive(false);
        stack.Push(system);
    }

    /// <summary>
    /// Creates ten instances of each component type. The index each stack is stored at is the ID
    /// the type must have in ComponentTypeToID; for example, Shots sits at 21, so
    /// ComponentTypeToID[typeof(Shots)] has to be 21.
    /// </summary>
    private void InitComponentPools()
    {
        BallPools = new Stack<IComponent>(10);
        for (int i = 0; i < 10; i++)
        {
            BallPools.Push(new Ball());
        }
        // Ball occupies index 0, the first of the 33 slots.
        ComponentPools[0] = BallPools;
        BulletPools = new Stack<IComponent>(10);
        for (int i = 0; i < 10; i++)
        {
            BulletPools.Push(new Bullet());
        }
        ComponentPools[1] = BulletPools;
        WallColliderPools = new Stack<IComponent>(10);
        for (int i = 0; i < 10; i++)
        {
            WallColliderPools.Push(new WallCollider());
        }
        ComponentPools[2] = WallColliderPools;
        DangerTriggerPools = new Stack<IComponent>(10);
        for (int i = 0; i < 10; i++)
        {
            DangerTriggerPools.Push(new DangerTrigger());
        }
        ComponentPools[3] = DangerTriggerPools;
        SlomotionTriggerPools = new Stack<IComponent>(10);
        for (int i = 0; i < 10; i++)
        {
            SlomotionTriggerPools.Push(new SlomotionTrigger());
        }
        ComponentPools[4] = SlomotionTriggerPools;
        SlomotionCirclePools = new Stack<IComponent>(10);
        for (int i = 0; i < 10; i++)
        {
            SlomotionCirclePools.Push(new SlomotionCircle());
        }
        ComponentPools[5] = SlomotionCirclePools;
        LocalTimeScalePools = new Stack<IComponent>(10);
        for (int i = 0; i < 10; i++)
        {
            LocalTimeScalePools.Push(new LocalTimeScale());
        }
        ComponentPools[6] = LocalTimeScalePools;
        SlomotionAnimationPools = new Stack<IComponent>(10);
        for (int i = 0; i < 10; i++)
        {
            SlomotionAnimationPools.Push(new SlomotionAnimation());
        }
        ComponentPools[7] = SlomotionAnimationPools;
        SlomotionParticlePools = new Stack<IComponent>(10);
        for (int i = 0; i < 10; i++)
        {
            SlomotionParticlePools.Push(new SlomotionParticle());
        }
        ComponentPools[8] = SlomotionParticlePools;
        SlomotionTrailPools = new Stack<IComponent>(10);
        for (int i = 0; i < 10; i++)
        {
            SlomotionTrailPools.Push(new SlomotionTrail());
        }
        ComponentPools[9] = SlomotionTrailPools;
        CameraTargetPools = new Stack<IComponent>(10);
        for (int i = 0; i < 10; i++)
        {
            CameraTargetPools.Push(new CameraTarget());
        }
        ComponentPools[10] = CameraTargetPools;
        TeamIDPools = new Stack<IComponent>(10);
        for (int i = 0; i < 10; i++)
        {
            TeamIDPools.Push(new TeamID());
        }
        ComponentPools[11] = TeamIDPools;
        TeamAssignmentPools = new Stack<IComponent>(10);
        for (int i = 0; i < 10; i++)
        {
            TeamAssignmentPools.Push(new TeamAssignment());
        }
        ComponentPools[12] = TeamAssignmentPools;
        GoalPools = new Stack<IComponent>(10);
        for (int i = 0; i < 10; i++)
        {
            GoalPools.Push(new Goal());
        }
        ComponentPools[13] = GoalPools;
        PlayerInstancePools = new Stack<IComponent>(10);
        for (int i = 0; i < 10; i++)
        {
            PlayerInstancePools.Push(new PlayerInstance());
        }
        ComponentPools[14] = PlayerInstancePools;
        PlayerHitboxPools = new Stack<IComponent>(10);
        for (int i = 0; i < 10; i++)
        {
            PlayerHitboxPools.Push(new PlayerHitbox());
        }
        ComponentPools[15] = PlayerHitboxPools;
        LocalInputPools = new Stack<IComponent>(10);
        for (int i = 0; i < 10; i++)
        {
            LocalInputPools.Push(new LocalInput());
        }
        ComponentPools[16] = LocalInputPools;
        PlayerStatePools = new Stack<IComponent>(10);
        for (int i = 0; i < 10; i++)
        {
            PlayerStatePools.Push(new PlayerState());
        }
        ComponentPools[17] = PlayerStatePools;
        PlayerMovementPools = new Stack<IComponent>(10);
        for (int i = 0; i < 10; i++)
        {
            PlayerMovementPools.Push(new PlayerMovement());
        }
        ComponentPools[18] = PlayerMovementPools;
        PlayerColliderPools = new Stack<IComponent>(10);
        for (int i = 0; i < 10; i++)
        {
            PlayerColliderPools.Push(new PlayerCollider());
        }
        ComponentPools[19] = PlayerColliderPools;
        PlayerAnimationPools = new Stack<IComponent>(10);
        for (int i = 0; i < 10; i++)
        {
            PlayerAnimationPools.Push(new PlayerAnimation());
        }
        ComponentPools[20] = PlayerAnimationPools;
        ShotsPools = new Stack<IComponent>(10);
        for (int i = 0; i < 10; i++)
        {
            ShotsPools.Push(new Shots());
        }
        // Shots is read and written by PlayerPickupAmunition through entity components taken from
        // this slot.
        ComponentPools[21] = ShotsPools;
        PlayerKillsPools = new Stack<IComponent>(10);
        for (int i = 0; i < 10; i++)
        {
            PlayerKillsPools.Push(new PlayerKills());
        }
        ComponentPools[22] = PlayerKillsPools;
        PlayerDeathPools = new Stack<IComponent>(10);
        for (int i = 0; i < 10; i++)
        {
            PlayerDeathPools.Push(new PlayerDeath());
        }
        ComponentPools[23] = PlayerDeathPools;
        PlayerSkinPools = new Stack<IComponent>(10);
        for (int i = 0; i < 10; i++)
        {
            PlayerSkinPools.Push(new PlayerSkin());
        }
        ComponentPools[24] = PlayerSkinPools;
        ScorePools = new Stack<IComponent>(10);
        for (int i = 0; i < 10; i++)
        {
            ScorePools.Push(new Score());
        }
        ComponentPools[25] = ScorePools;
        TeamScorePools = new Stack<IComponent>(10);
        for (int i = 0; i < 10; i++)
        {
            TeamScorePools.Push(new TeamScore());
        }
        ComponentPools[26] = TeamScorePools;
        TeleporterPools = new Stack<IComponent>(10);
        for (int i = 0; i < 10; i++)
        {
            TeleporterPools.Push(new Teleporter());
        }
        ComponentPools[27] = TeleporterPools;
        TeleportablePools = new Stack<IComponent>(10);
        for (int i = 0; i < 10; i++)
        {
            TeleportablePools.Push(new Teleportable());
        }
        ComponentPools[28] = TeleportablePools;
        TuretPools = new Stack<IComponent>(10);
        for (int i = 0; i < 10; i++)
        {
            TuretPools.Push(new Turet());
        }
        ComponentPools[29] = TuretPools;
        LevelBackgroundPools = new Stack<IComponent>(10);
        for (int i = 0; i < 10; i++)
        {
            LevelBackgroundPools.Push(new LevelBackground());
        }
        ComponentPools[30] = LevelBackgroundPools;
        RespawnableAmunitionPools = new Stack<IComponent>(10);
        for (int i = 0; i < 10; i++)
        {
            RespawnableAmunitionPools.Push(new RespawnableAmunition());
        }
        // RespawnableAmunition at index 31 is the type whose Release re-enables its pickup
        // reference.
        ComponentPools[31] = RespawnableAmunitionPools;
        SoundEffectPools = new Stack<IComponent>(10);
        for (int i = 0; i < 10; i++)
        {
            SoundEffectPools.Push(new SoundEffect());
        }
        // Index 32 is the last slot of the 33-element array.
        ComponentPools[32] = SoundEffectPools;
    }
}
