/// <summary>
/// Rewired action ids, cast to int for the device player's Get calls. The menu ids are the ones
/// InputHandler's ACTION_UI_ constants hold (Start 5, Back 6, Submit 7, UIHorizontal 9, Cancel 10,
/// UIVertical 13).
/// </summary>
public enum EInputAction
{
    Horizontal = 0,
    Vertical = 1,
    Fire = 2,
    Jump = 3,
    Start = 5,
    Back = 6,
    Submit = 7,
    AimHorizontal = 8,
    UIHorizontal = 9,
    Cancel = 10,
    AimVertical = 11,
    UIVertical = 13
}
