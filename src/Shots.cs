using UnityEngine;

/// <summary>
/// A player's ammunition and the ball it carries. Ball ids are -1 for none; IgnoreBallID is the
/// ball the player just threw and may not catch until they stop touching.
/// </summary>
public class Shots : IComponent
{
    public int ShotsLeft;
    public int CarryingBallID;
    public int IgnoreBallID;
    /// <summary>
    /// Local time from which the player may shoot again.
    /// </summary>
    public float NextShotTime;

    public SpriteRenderer[] Bullets;
    public CircleCollider2D RobRange;
    public Transform ShootCenter;

    public void Reset()
    {
        ShotsLeft = 0;
        CarryingBallID = -1;
        IgnoreBallID = -1;
        NextShotTime = 0;
    }

    public void Release()
    {
        Bullets = null;
        RobRange = null;
        ShootCenter = null;
    }

    /// <summary>
    /// True once the player holds as many shots as a character can carry.
    /// </summary>
    public bool MaxedOut()
    {
        return ShotsLeft >= Game.Assets.CharacterSettings.MaxAmunition;
    }
}
