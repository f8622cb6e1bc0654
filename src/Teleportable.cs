using UnityEngine;

/// <summary>
/// LastTeleporterID is the teleporter the entity just came out of, -1 for none.
/// </summary>
public class Teleportable : IComponent
{
    public Transform Transform;
    public Collider2D Collider;
    public int LastTeleporterID;

    public void Reset()
    {
        LastTeleporterID = -1;
    }

    public void Release()
    {
        Transform = null;
        Collider = null;
    }
}
