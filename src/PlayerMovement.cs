using UnityEngine;

/// <summary>
/// Reset is also called on respawn, so it clears only the movement values and keeps the body.
/// </summary>
public class PlayerMovement : IComponent
{
    public Rigidbody2D Rigidbody;

    public void Reset() { }

    public void Release()
    {
        Rigidbody = null;
    }
}
