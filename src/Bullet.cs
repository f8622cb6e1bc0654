using UnityEngine;

/// <summary>
/// A flying bullet. Positions and Timings hold this frame's swept path (start, up to three bounce
/// points, end) with the fraction of the frame's travel at each point.
/// </summary>
public class Bullet : IComponent
{
    public BulletReference Reference;
    public int ShooterID;
    public Vector2 Direction;
    public float Speed;
    public int WallBouncesLeft;
    public bool IsDestroyed;

    public Vector2[] Positions = new Vector2[5];
    public float[] Timings = new float[5];
    public int PositionCount;

    /// <summary>
    /// The start speed comes from the bullet rules; nothing else sets it before the bullet moves.
    /// </summary>
    public void Reset()
    {
        ShooterID = -1;
        Direction = Vector2.zero;
        Speed = Game.Assets.Modifier.BulletSpeed;
        WallBouncesLeft = 0;
        IsDestroyed = false;
        PositionCount = 0;
    }

    public void Release()
    {
        if (Reference != null)
        {
            Game.Pool.BulletReferencePool.Return(Reference);
        }
        Reference = null;
    }
}
