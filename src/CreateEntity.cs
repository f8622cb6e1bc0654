/*
 * Builds game entities out of pooled components. Bullet wires a pooled bullet view into bullet,
 * danger, team, time-scale, trail and teleport components. LocalPlayer instantiates the player and
 * character prefabs and attaches the full set of player components. Both methods fill in every
 * component before passing them all to level.Entities.AddEntity under the caller's id, which files
 * the entity into each tuple list whose components it has. LocalPlayer then disables PlayerDeath,
 * so a new player starts outside every tuple that needs it.
 */
using System;
using UnityEngine;

public static class CreateEntity
{
    public static Entity Bullet(LevelObjects level, int id, Vector2 position, Vector2 Direction, int shooterID, int teamID, Sprite sprite, Color color)
    {
        Bullet bullet = Game.Pool.GetComponent<Bullet>();
        // The Bullet component and its scene object come from two separate pools, and the
        // reference must be set before any line below reads bullet.Reference.
        bullet.Reference = Game.Pool.BulletReferencePool.Obtain();
        bullet.Reference.transform.position = position;
        bullet.Reference.transform.rotation = MathUtil.RotationFromDirection(Direction);
        bullet.ShooterID = shooterID;
        // The shot sound is attached to the bullet's transform once it has been placed at the
        // spawn position.
        EffectSystem.PlaySound(level, SoundType.Shot, bullet.Reference.transform);

        bullet.Direction = Direction;
        // The bounce count comes from the current modifier asset, not from the caller.
        bullet.WallBouncesLeft = Game.Assets.Modifier.BulletBounceCount;
        bullet.Reference.Renderer.sprite = sprite;

        DangerTrigger danger = Game.Pool.GetComponent<DangerTrigger>();
        // The danger trigger reuses the bullet's own slow-motion trigger collider rather than a
        // separate one.
        danger.Trigger = bullet.Reference.SlomotionTrigger;

        TeamID teamIDC = Game.Pool.GetComponent<TeamID>();
        teamIDC.ID = teamID;

        LocalTimeScale time = Game.Pool.GetComponent<LocalTimeScale>();
        time.Transform = bullet.Reference.transform;
        // Position is seeded from the transform that was just set, so the local time scale starts
        // at the spawn point.
        time.Position = bullet.Reference.transform.position;

        SlomotionTrail timeTrail = Game.Pool.GetComponent<SlomotionTrail>();
        timeTrail.Trail = bullet.Reference.TrailRenderer;
        timeTrail.Trail.sortingLayerID = bullet.Reference.Renderer.sortingLayerID;
        // The trail uses the sprite's sorting layer one order lower, so it draws behind the
        // bullet.
        timeTrail.Trail.sortingOrder = bullet.Reference.Renderer.sortingOrder - 1;
        Color c = color;
        // The trail takes the shooter's color at 0.2 alpha. In Unity, Renderer.material gives this
        // trail its own material instance, so the tint stays on this bullet's trail.
        c.a = 0.2f;
        timeTrail.Trail.material.SetColor("_TintColor", c);

        Teleportable tp = Game.Pool.GetComponent<Teleportable>();
        tp.Transform = bullet.Reference.transform;
        tp.Collider = bullet.Reference.Collider;

        // The argument order becomes the order of Entity.Components, which GetComponent scans
        // first-match.
        return level.Entities.AddEntity(id, bullet, danger, teamIDC, time, timeTrail, tp);
    }
    public static Entity LocalPlayer(LevelObjects level, int id, PlayerSetting setting, Vector3 position)
    {
        PlayerSkin skin = Game.Pool.GetComponent<PlayerSkin>();
        // SkinID and TeamID index straight into the asset arrays, so both must lie within those
        // arrays' bounds.
        skin.Character = Game.Assets.PlayerSkins[setting.SkinID];
        skin.Team = Game.Assets.TeamSkins[setting.TeamID];

        CharacterSettings charSettings = Game.Assets.CharacterSettings;

        PlayerReferences playerReferences = UnityEngine.Object.Instantiate(Game.Assets.PlayerPrefab, position, Quaternion.identity);
        // The character prefab is parented under the player's Root, and its local position is
        // zeroed so it sits exactly on the spawn position.
        CharacterReferences characterReferences = UnityEngine.Object.Instantiate(skin.Character.CharacterPrefab, playerReferences.Root);
        characterReferences.transform.localPosition = Vector3.zero;

        PlayerInstance instance = Game.Pool.GetComponent<PlayerInstance>();
        instance.Player = playerReferences;
        instance.Character = characterReferences;

        TeamID teamID = Game.Pool.GetComponent<TeamID>();
        teamID.ID = setting.TeamID;

        // Skin and team are applied directly to the scene objects here, before the entity is
        // added.
        PlayerSystem.SetSkin(characterReferences, skin.Character);
        PlayerSystem.ApplyTeamID(instance, teamID.ID);

        LocalInput localInput = Game.Pool.GetComponent<LocalInput>();
        localInput.DevicePlayer = setting.DevicePlayer;

        PlayerHitbox playerHitbox = Game.Pool.GetComponent<PlayerHitbox>();
        playerHitbox.SimpleTrigger = playerReferences.HitBox;
        playerHitbox.HitBoxes = characterReferences.HitBoxes;

        CameraTarget cameraTarget = Game.Pool.GetComponent<CameraTarget>();
        cameraTarget.BoundSize = Game.Assets.DefaultCamerSetting.playerBoundSize;
        cameraTarget.Root = playerReferences.Root;
        cameraTarget.RootOffset = Game.Assets.DefaultCamerSetting.PlayerOffset;

        // PlayerState, PlayerDeath and PlayerKills are attached as the pool hands them out, with
        // no fields set here.
        PlayerState playerState = Game.Pool.GetComponent<PlayerState>();

        PlayerMovement movement = Game.Pool.GetComponent<PlayerMovement>();
        movement.Rigidbody = playerReferences.RigidBody;

        Teleportable tp = Game.Pool.GetComponent<Teleportable>();
        tp.Transform = playerReferences.Root;
        tp.Collider = playerReferences.Collider;

        PlayerCollider collision = Game.Pool.GetComponent<PlayerCollider>();
        collision.Collider = playerReferences.Collider;

        PlayerAnimation animation = Game.Pool.GetComponent<PlayerAnimation>();
        animation.Settings = skin.Character.AnimationSettings;


        Shots shots = Game.Pool.GetComponent<Shots>();
        shots.Bullets = playerReferences.Bullets;
        shots.RobRange = playerReferences.RobRange;
        shots.ShootCenter = characterReferences.ShootCenter;
        // Ammunition starts at the character settings' StartAmunition, and ShowShots runs right
        // away so the displayed shots match that count.
        shots.ShotsLeft = charSettings.StartAmunition;
        PlayerSystem.ShowShots(shots);

        PlayerDeath death = Game.Pool.GetComponent<PlayerDeath>();

        PlayerKills kills = Game.Pool.GetComponent<PlayerKills>();
        SlomotionTrigger trigger = Game.Pool.GetComponent<SlomotionTrigger>();
        trigger.Trigger = playerReferences.HitBox;

        SlomotionCircle slomotionCircle = Game.Pool.GetComponent<SlomotionCircle>();
        slomotionCircle.Circle = playerReferences.SlomotionSphere;
        slomotionCircle.Transform = playerReferences.Root;

        LocalTimeScale time = Game.Pool.GetComponent<LocalTimeScale>();
        time.Transform = playerReferences.Root;
        time.Position = playerReferences.Root.position;

        SlomotionAnimation slomotionAnimation = Game.Pool.GetComponent<SlomotionAnimation>();
        slomotionAnimation.Animation = characterReferences.SkeletonAnimation;

        Entity entity = level.Entities.AddEntity(id, instance, teamID, localInput, playerHitbox, cameraTarget, playerState,
            movement, tp, collision, animation, shots, death, skin, kills, trigger, slomotionCircle, time, slomotionAnimation);

        // PlayerDeath stays attached but inactive. Disabling it drops the player from every tuple
        // list whose mask needs PlayerDeath's bit, until EnableComponents turns it back on.
        level.Entities.DisableComponents(id, typeof(PlayerDeath));
        return entity;
    }
}
