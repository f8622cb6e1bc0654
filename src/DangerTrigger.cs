using UnityEngine;

/// <summary>
/// A trigger that opens the slow-motion circle of any player of another team it touches.
/// </summary>
public class DangerTrigger : IComponent
{
    public Collider2D Trigger;

    public void Reset() { }

    public void Release()
    {
        Trigger = null;
    }
}
