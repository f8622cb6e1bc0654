using UnityEngine;

/// <summary>
/// SmoothDamp velocities of the camera's position and orthographic size.
/// </summary>
public struct CameraVelocity
{
    public Vector3 PositionVelocity;
    public float OrthographicVelocity;
}
