/*
 * Holds one entity's 2D collider; Reset keeps it, Release drops the reference.
 */
using UnityEngine;

public class WallCollider : IComponent
{
    public Collider2D Collider;

    public void Reset() { }

    public void Release()
    {
        Collider = null;
    }
}
