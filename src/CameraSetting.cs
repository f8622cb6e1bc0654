using UnityEngine;

/// <summary>
/// Limits and smoothing of the camera that follows the players.
/// </summary>
public class CameraSetting : ScriptableObject
{
    /// <summary>
    /// The camera view never leaves these bounds.
    /// </summary>
    public Bounds MaxBounds;
    /// <summary>
    /// The view never gets smaller than this box.
    /// </summary>
    public Vector2 MinBoundSize;
    /// <summary>
    /// SmoothDamp time of position and orthographic size.
    /// </summary>
    public float smoothness;

    [Header("Player")]
    public Vector2 playerBoundSize;
    public Vector2 PlayerOffset;
}
