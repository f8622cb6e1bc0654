/*
 * Defines game events that act on the level by entity id: spawning bullets, the empty-shot sound,
 * bullet wall hits, reflections and removal, and generic entity removal. Each event has
 * PreLocalExecution and Execute. Only BulletShootEvent does work in PreLocalExecution, where it
 * takes a client id as BulletID, so that step must run before its Execute. Execute looks the
 * entity up and, when the entity is missing, either does nothing or reports through
 * level.EventExeption.
 */
using System;
using UnityEngine;

/// <summary>
/// Spawns a bullet for a player and takes one shot from that player's ammunition, or a turret's
/// bullet when there is no shooter.
/// </summary>
public class BulletShootEvent : IGameEvent
{
    public int BulletID;
    public int ShooterID;
    public Vector2 Position;
    public Vector2 Direction;
    public BulletShootEvent()
    {
    }
    public void PreLocalExecution(LevelObjects level)
    {
        // The id comes from the level's client id source, and the new bullet entity is registered
        // under it.
        BulletID = level.GetClientID();
    }
    public void Execute(LevelObjects level)
    {
        // -1 marks "no shooter", e.g. a turret: its bullet belongs to no team and looks like the
        // bullet prefab.
        int teamID = -1;
        if (ShooterID == -1)
        {
            CreateEntity.Bullet(level, BulletID, Position, Direction, ShooterID, teamID, Game.Assets.Bullet.Renderer.sprite, Color.white);
        }
        else
        {
            Entity shooter;
            if (level.GetEntity(ShooterID, out shooter))
            {
                PlayerInstance playerInstance = shooter.GetComponent<PlayerInstance>();
                // The shooter must carry TeamID, Shots and PlayerSkin, because each lookup result
                // is used without a null check.
                teamID = shooter.GetComponent<TeamID>().ID;
                Shots shots = shooter.GetComponent<Shots>();
                var skin = shooter.GetComponent<PlayerSkin>().Team;
                // One shot is taken from the shooter's count before the bullet entity is created.
                shots.ShotsLeft--;
                // The flash is set to 90 degrees around Z in the character's local space, then
                // emits 8 particles for every shot.
                playerInstance.Character.MuscleFlash.transform.localRotation = Quaternion.Euler(0, 0, 90);
                playerInstance.Character.MuscleFlash.Emit(8);
                CreateEntity.Bullet(level, BulletID, Position, Direction, ShooterID, teamID, skin.Bullet, skin.Color);
            }
            else
            {
                // A missing shooter is reported and no bullet is created.
                level.EventExeption("Shooter with id {0} does not exist", ShooterID);
            }
        }
    }
}
public class EmptyShot : IGameEvent
{
    public int PlayerID;
    public EmptyShot()
    {
    }
    public void Execute(LevelObjects level)
    {
        Entity playerEntity;
        if (level.GetEntity(PlayerID, out playerEntity))
        {
            PlayerInstance playerInstance = playerEntity.GetComponent<PlayerInstance>();
            // The sound is played at the player's root, and a missing player is ignored.
            EffectSystem.PlaySound(level, SoundType.EmptyShot, playerInstance.Player.Root);
        }
    }
    public void PreLocalExecution(LevelObjects level)
    {
    }
}
public class BulletHitWallEvent : IGameEvent
{
    public int BulletID;
    public BulletHitWallEvent()
    {
    }
    public void Execute(LevelObjects level)
    {
        Entity bulletEntity;
        if (level.GetEntity(BulletID, out bulletEntity))
        {
            Bullet bullet = bulletEntity.GetComponent<Bullet>();
            Vector3 position = bullet.Reference.transform.position;
            Quaternion rotation = bullet.Reference.transform.rotation;
            // The impact effect is spawned at the bullet's pose before removal, because
            // RemoveEntity returns the Bullet component to the pool. The effect is destroyed after
            // 2 seconds.
            GameObject instance = UnityEngine.Object.Instantiate(Game.Assets.ImpactParticle, position, rotation);
            UnityEngine.Object.Destroy(instance, 2f);
            level.Entities.RemoveEntity(BulletID);
        }
    }
    public void PreLocalExecution(LevelObjects level)
    {
    }
}
public class BulletReflectEvent : IGameEvent
{
    public int BulletID;
    public SoundType Sound;
    public BulletReflectEvent()
    {
    }
    public void Execute(LevelObjects level)
    {
        Entity bulletEntity;
        if (level.GetEntity(BulletID, out bulletEntity))
        {
            Bullet bullet = bulletEntity.GetComponent<Bullet>();
            // Only a sound is played here, of whatever type the event carries.
            EffectSystem.PlaySound(level, Sound, bullet.Reference.transform);
        }
    }
    public void PreLocalExecution(LevelObjects level)
    {
    }
}
public class BulletSimpleDestroy : IGameEvent
{
    public int BulletID;
    public BulletSimpleDestroy()
    {
    }
    public void Execute(LevelObjects level)
    {
        // The HasID guard makes a repeated destroy for the same bullet a silent no-op.
        if (level.Entities.Entities.HasID(BulletID))
            level.Entities.RemoveEntity(BulletID);
    }
    public void PreLocalExecution(LevelObjects level)
    {
    }
}
public class DestroyEntity : IGameEvent
{
    public int ID;
    public DestroyEntity()
    {
    }
    public void Execute(LevelObjects level)
    {
        // Unlike BulletSimpleDestroy, a missing id is reported instead of being ignored.
        if (level.Entities.Entities.HasID(ID))
            level.Entities.RemoveEntity(ID);
        else
            level.EventExeption("Entity with id {0} does not exist", ID);
    }
    public void PreLocalExecution(LevelObjects level)
    {
    }
}
