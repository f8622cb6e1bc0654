using UnityEngine;

/// <summary>
/// Reset is also called on respawn, so it clears only the movement values and keeps the body.
/// Velocity is in the player's local time; times are on its LocalTimeScale clock.
/// </summary>
public class PlayerMovement : IComponent
{
    public Rigidbody2D Rigidbody;
    public Vector2 Velocity;
    /// <summary>
    /// Local time scale the body's velocity was last set with (0 for not yet).
    /// </summary>
    public float AppliedTimeScale;
    public int AirJumps;
    /// <summary>
    /// Rising from an own jump, so releasing jump cuts the upward speed.
    /// </summary>
    public bool IsJumping;
    public PlayerJump.JumpType LastJump;
    public bool IsLedgeJumping;
    public float LedgeJumpEnd;
    public bool IsSliding;
    public float NextSlideTime;

    public void Reset()
    {
        Velocity = Vector2.zero;
        AppliedTimeScale = 0;
        AirJumps = 0;
        IsJumping = false;
        LastJump = PlayerJump.JumpType.Ground;
        IsLedgeJumping = false;
        LedgeJumpEnd = 0;
        IsSliding = false;
        NextSlideTime = 0;
    }

    public void Release()
    {
        Rigidbody = null;
    }
}
