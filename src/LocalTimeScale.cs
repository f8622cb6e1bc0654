using UnityEngine;

/// <summary>
/// The entity's own clock. Position follows Transform when there is one; Scale switches between
/// DefaultTimeScale and SlomotionTimeScale.
/// </summary>
public class LocalTimeScale : IComponent
{
    public Transform Transform;
    public Vector3 Position;
    public float Scale;
    public float DefaultTimeScale;
    public float SlomotionTimeScale;
    public float Time;
    public float DeltaTime;

    public void Reset()
    {
        Position = Vector3.zero;
        Scale = 1;
        DefaultTimeScale = 1;
        SlomotionTimeScale = TimeManager.SLOMOTION_TIME_SCALE;
        Time = 0;
        DeltaTime = 0;
    }

    public void Release()
    {
        Transform = null;
    }
}
