using UnityEngine;

/// <summary>
/// Bullet rules of the game, read through Game.Assets.Modifier.
/// </summary>
public class GameModifier : ScriptableObject
{
    /// <summary>
    /// Start speed of every bullet, in units per second of local time.
    /// </summary>
    public float BulletSpeed;
    public int BulletBounceCount;

    public CollisionType BulletWallCollisionType;
    public CollisionType BulletBulletCollisionType;
    public bool IgnoreBulletTeamCollision;

    /// <summary>
    /// Speed factors applied on each bounce, e.g. 1 keeps the speed.
    /// </summary>
    public float BulletSpeedChangeOnWallBounce = 1;
    public float BulletSpeedChangeOnBulletBounce = 1;
}
