/*
 * Asset of tuning values for a character, grouped by header: raycast layer and offsets, dash,
 * ground, air, wall and ledge movement, jumping, shooting and death timing. It holds data only;
 * the code that reads it decides the units and meaning.
 */
using UnityEngine;

public class CharacterSettings : ScriptableObject
{
    [Header("General")]
    public LayerMask RaycastLayer;
    /// <summary>
    /// Only these two offsets have defaults in code; every other number here starts at zero until
    /// it is set in the asset.
    /// </summary>
    public float LowerRayYOffset = 1f;
    public float UperRayYOffset = 2f;

    [Header("Dash")]
    public float DashDuration;
    public AnimationCurve DashSpeedOverTime;
    public float DashSpeedMultiplier;

    [Header("Movment")]
    public float walkSpeed;
    public float deathForce;

    [Header("Ground")]
    public float groundMovementAcceleration;
    public float groundFriction;
    public float duckingThreshold;
    public float groundCrouchAcceleration;
    public float groundSlidingAcceleration;
    public float groundSlidingFriction;
    public float MaxGroundSlideStartSpeed;
    public float GroundSlideInterval;

    [Header("Air")]
    public float Gravity;
    public float AirJumpSpeed;
    public float HorizontalAirJumpSpeed;
    public float airMovmentAcceleration;
    public float airFriction;

    [Header("Wall")]
    public float wallFriction;
    public float wallReleaseFriction;
    public float horizontalWallJumpSpeed;
    public float verticalWallJumpSpeed;

    [Header("Ledge")]
    public float LedgeJumpSpeed;
    public float LedgeJumpStopPercent;
    public float LedgeJumpDuration;

    [Header("Jumping")]
    public float jumSpeed;
    public int MaxNumberOfAirJumps;
    public float jumpReleaseVelocityPercent;

    [Header("Shooting")]
    public int MaxAmunition;
    public int MaxRobAmount;
    public float MaxRobDistance;
    public int StartAmunition;
    /// <summary>
    /// This is a rate, so larger values mean shorter gaps between shots.
    /// </summary>
    public float shotsPerSecond;
    public float shootStartDistance;
    public bool realtime;
    public int recoilStrength;

    [Header("Death")]
    public float DeathSlomotionDuration;
    public float DeathRespawnDuration;
    public float DeathReasemblyDuration;
    public float DeathInvincibleDuration;
    public AnimationCurve ReasemblyEase;
}
