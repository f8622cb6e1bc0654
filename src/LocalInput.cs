using UnityEngine;

/// <summary>
/// The input device of a player on this machine and what PlayerSystem.UpdateInputs read from it
/// this frame.
/// </summary>
public class LocalInput : IComponent
{
    public Rewired.Player DevicePlayer;
    public float Horizontal;
    public float Vertical;
    /// <summary>
    /// Unit aim direction; it keeps its last value while neither stick is pushed.
    /// </summary>
    public Vector2 Aim;
    public bool JumpPressed;
    public bool JumpHeld;
    public bool JumpReleased;
    public bool ShootPressed;
    public bool Duck;

    public void Reset()
    {
        Horizontal = 0;
        Vertical = 0;
        Aim = Vector2.right;
        JumpPressed = false;
        JumpHeld = false;
        JumpReleased = false;
        ShootPressed = false;
        Duck = false;
    }

    public void Release()
    {
        DevicePlayer = null;
    }
}
