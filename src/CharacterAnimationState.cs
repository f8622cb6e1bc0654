/// <summary>
/// One entry per state in CharacterAnimationSettings.Animations, in this order.
/// </summary>
public enum CharacterAnimationState
{
    Idle,
    Run,
    Duck,
    Slide,
    Jump,
    AirJump,
    Fall,
    WallSlide,
    LedgeJump
}
