/*
 * Runs local slow motion. In fixed steps, slow-motion circles are switched on while an enemy-team
 * danger trigger touches them, and their grow or shrink tweens are played. Each frame, every local
 * time scale checks whether its position lies inside an active circle. Neither pass changes state
 * directly; both queue pooled events, and those events later flip a circle's IsActive or set a
 * Scale. SetTimeScaleSpeeds copies each Scale to animations, particles, sounds and trails, and
 * UpdateTime advances each entity's own clock by scaled delta time.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public static class TimeManager
{
    /// <summary>
    /// Squared radius of 6 units, so distances are compared as squared magnitudes without a square
    /// root.
    /// </summary>
    private const float SLOMO_RADIUS_SQR = 6f * 6f;
    /// <summary>
    /// Time scale of 0.2, which runs affected objects at one fifth of normal speed.
    /// </summary>
    public const float SLOMOTION_TIME_SCALE = 0.2f;


    // Call from: FixedUpdate()
    public static void SetSlomotionCycles(ref List<IGameEvent> events, DangerTriggerTeamList dangers, SlomotionTriggerCircleTeamList slomos)
    {
        GeneralAnimationSettings animationSettings = Game.Assets.AnimationsSettings;

        for (int i = 0; i < slomos.Count; i++)
        {
            // TeamIDs, SlomotionTriggers, SlomotionCircles and IDs are read at the same index i,
            // so they must stay aligned per entity.
            int teamID = slomos.TeamIDs[i].ID;
            Collider2D slomoCollider = slomos.SlomotionTriggers[i].Trigger;
            SlomotionCircle circle = slomos.SlomotionCircles[i];

            bool isTouching = false;
            for (int j = 0; j < dangers.Count; j++)
            {
                var danger = dangers.DangerTriggers[j];
                int dangerTeamID = dangers.TeamIDs[j].ID;
                // Only danger triggers from another team count, and |= keeps the result true once
                // any of them touches this circle's collider.
                isTouching |= dangerTeamID != teamID && dangers.DangerTriggers[j].Trigger.IsTouching(slomoCollider);
            }

            // An event is queued only when the touch state differs from the circle's current
            // IsActive; IsActive itself changes only when the event executes.
            if (circle.IsActive != isTouching)
            {
                var changeEvent = Game.Pool.GetGameEvent<SlomotionCircleChangeEvent>();
                changeEvent.EntityID = slomos.IDs[i];
                changeEvent.isActive = isTouching;
                events.Add(changeEvent);
            }

            // Animate Scale of CircleObject
            if (circle.ScaleTween.IsRunning)
            {
                // The circle's scale is sampled from its tween at the current time and applied to
                // the circle object.
                float scale = circle.ScaleTween.GetValue(Time.time);
                TransformUtil.SetScale(circle.Circle.transform, scale);

                // After sampling, a tween that has just finished settles the object's visibility
                // to IsActive, which hides a circle that has shrunk out.
                if (!circle.ScaleTween.IsRunning)
                {
                    circle.Circle.SetActive(circle.IsActive);
                }
            }
        }
    }

    // Call from: Update()
    public static void SetLocalTimeScales(ref List<IGameEvent> events, SlomotionCircleList circles, LocalTimeScaleList timeScales)
    {
        // Per frame, each local time scale picks its slow-motion or default scale and queues a
        // change event only when that scale differs from the current one.
        for (int i = 0; i < timeScales.Count; i++)
        {
            LocalTimeScale timeScale = timeScales.LocalTimeScales[i];

            // Following the transform from e.g. bullet
            if (timeScale.Transform != null)
                timeScale.Position = timeScale.Transform.position;

            // Check whether position is affected by a slomocircle
            bool isTouching = false;
            for (int j = 0; j < circles.Count; j++)
            {
                SlomotionCircle circle = circles.SlomotionCircles[j];
                // Uses the full 3D distance between the circle center and the tracked position.
                var sqrDistance = (circle.Transform.position - timeScale.Position).sqrMagnitude;
                // Touching means within radius 6 of any active circle. For example, a distance of
                // 5 gives 25 ≤ 36, so it counts, while a distance of 7 gives 49, so it does not.
                isTouching |= sqrDistance <= SLOMO_RADIUS_SQR && circle.IsActive;
            }

            // Create event, if local time scale has to be altered
            var scale = isTouching ? timeScale.SlomotionTimeScale : timeScale.DefaultTimeScale;
            if (timeScale.Scale != scale)
            {
                var stateEvent = Game.Pool.GetGameEvent<TimeScaleStateChange>();
                stateEvent.TimeScaleID = timeScales.IDs[i];
                stateEvent.newTimeScale = scale;
                events.Add(stateEvent);
            }
        }
    }

    /// <summary>
    /// Pushes each entity's current local Scale into its animation, particle, sound and trail
    /// components, in that order.
    /// </summary>
    public static void SetTimeScaleSpeeds(TimeScaleAnimationList animations, TimeScaleParticleList particles, TimeScaleSoundList sounds, TimeScaleTrailList trails)
    {
        SetAnimationSpeeds(animations);
        SetParticleSpeeds(particles);
        UpdateSoundEffects(sounds);
        SetTrailSpeeds(trails);
    }

    public static void SetAnimationSpeeds(TimeScaleAnimationList animations)
    {
        for (int i = 0; i < animations.Count; i++)
        {
            var anim = animations.SlomotionAnimations[i].Animation;
            float scale = animations.LocalTimeScales[i].Scale;
            // Animation playback speed follows the local scale directly.
            anim.timeScale = scale;
        }
    }

    public static void SetParticleSpeeds(TimeScaleParticleList particles)
    {
        for (int i = 0; i < particles.Count; i++)
        {
            var systems = particles.SlomotionParticles[i].Systems.Systems;
            float scale = particles.LocalTimeScales[i].Scale;

            for (int j = 0; j < systems.Length; j++)
            {
                // MainModule is a struct, but setting simulationSpeed on this copy still writes
                // through to the particle system.
                var main = systems[j].main;
                main.simulationSpeed = scale;
            }
        }
    }

    public static void UpdateSoundEffects(TimeScaleSoundList sounds)
    {
        for (int i = 0; i < sounds.Count; i++)
        {
            var sound = sounds.SoundEffects[i];
            var timeScale = sounds.LocalTimeScales[i];

            // Pitch scales from the stored default; for example, a default of 1 at scale 0.2 gives
            // pitch 0.2, so the sound plays slower and lower.
            sound.Source.pitch = sound.DefaultPitch * timeScale.Scale;
        }
    }

    public static void SetTrailSpeeds(TimeScaleTrailList trails)
    {
        for (int i = 0; i < trails.Count; i++)
        {
            var trail = trails.SlomotionTrails[i].Trail;
            float scale = trails.LocalTimeScales[i].Scale;
            // The trail's lifetime in seconds is set equal to the scale, so it becomes 0.2 s at
            // scale 0.2.
            trail.time = scale;
        }
    }

    // Call from: FixedUpdate()
    public static void UpdateTime(LocalTimeScaleList timeScales)
    {
        // Each entity accumulates its own clock, e.g. 0.02 s of frame time at scale 0.2 adds
        // 0.004, which is also its local delta time for this frame.
        float time = Time.deltaTime;
        for (int i = 0; i < timeScales.Count; i++)
        {
            LocalTimeScale timeScale = timeScales.LocalTimeScales[i];
            timeScale.DeltaTime = time * timeScale.Scale;
            timeScale.Time += timeScale.DeltaTime;
        }
    }

    #region GameEvents
    /// <summary>
    /// Starts a circle's grow or shrink tween and records its new IsActive state on the entity with
    /// EntityID.
    /// </summary>
    public class SlomotionCircleChangeEvent : IGameEvent
    {
        public int EntityID;
        public bool isActive;

        public void Execute(LevelObjects level)
        {
            Entity entity;
            if (level.GetEntity(EntityID, out entity))
            {
                SlomotionCircle circle = entity.GetComponent<SlomotionCircle>();

                GeneralAnimationSettings animationSettings = Game.Assets.AnimationsSettings;
                DurationCurve curve = isActive ? animationSettings.SlomotionSphereIn : animationSettings.SlomotionSphereOut;
                // Activating grows the circle from scale 0 to 12, and deactivating shrinks it from
                // 12 to 0.
                float startScale = isActive ? 0f : 12f;
                float endScale = isActive ? 12f : 0f;

                circle.ScaleTween.ChangeTween(Time.time, curve, startScale, endScale, 5);
                circle.IsActive = isActive;
                // The object stays visible even when the circle is deactivating, so the shrink can
                // be seen; SetSlomotionCycles hides it once the tween ends.
                circle.Circle.SetActive(true);
            }
            else
            {
                // An unknown entity ID is reported through the level instead of changing any
                // circle.
                level.EventExeption("Circle entity with id {0} does not exist", EntityID);
            }
        }
        public void PreLocalExecution(LevelObjects level) { }
    }

    /// <summary>
    /// Applies a new local time scale to the entity with TimeScaleID; UpdateTime and
    /// SetTimeScaleSpeeds pick it up on their next run.
    /// </summary>
    public class TimeScaleStateChange : IGameEvent
    {
        public int TimeScaleID;
        public float newTimeScale;

        public void Execute(LevelObjects level)
        {
            Entity entity;
            if (level.GetEntity(TimeScaleID, out entity))
            {
                LocalTimeScale timeScale = entity.GetComponent<LocalTimeScale>();
                timeScale.Scale = newTimeScale;
            }
            else
            {
                level.EventExeption("Timescale with id {0} does not exist", TimeScaleID);
            }
        }
        public void PreLocalExecution(LevelObjects level) { }
    }
    #endregion
}
