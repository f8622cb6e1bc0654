using UnityEngine;

public class GeneralAnimationSettings : ScriptableObject
{
    [Header("Slomotion Sphere")]
    public DurationCurve SlomotionSphereIn;
    public DurationCurve SlomotionSphereOut;

    // Particles emitted by a mid-air jump.
    [Header("Jump")]
    public int AirJumpBurstSize;
}
