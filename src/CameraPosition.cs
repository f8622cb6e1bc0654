using System;
using UnityEngine;

/// <summary>
/// Position and orthographic size of a camera.
/// </summary>
[Serializable]
public struct CameraPosition
{
    public Vector3 Position;
    public float OrthograpicSize;
}
