using UnityEngine;

/// <summary>
/// The solid collider of a player's body.
/// </summary>
public class PlayerCollider : IComponent
{
    public Collider2D Collider;

    public void Reset() { }

    public void Release()
    {
        Collider = null;
    }
}
