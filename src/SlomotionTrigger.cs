using UnityEngine;

/// <summary>
/// The trigger that danger triggers have to touch to open this entity's slow-motion circle.
/// </summary>
public class SlomotionTrigger : IComponent
{
    public Collider2D Trigger;

    public void Reset() { }

    public void Release()
    {
        Trigger = null;
    }
}
