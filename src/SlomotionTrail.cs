using UnityEngine;

/// <summary>
/// A trail whose length follows the entity's local time scale.
/// </summary>
public class SlomotionTrail : IComponent
{
    public TrailRenderer Trail;

    public void Reset() { }

    public void Release()
    {
        Trail = null;
    }
}
