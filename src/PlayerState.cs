/// <summary>
/// Movement state of a player, kept by PlayerSystem. Wall and ledge sides are -1 (left), 1 (right)
/// or 0 (none); not grounded means in the air.
/// </summary>
public class PlayerState : IComponent
{
    public bool IsGrounded;
    public int WallSide;
    public int LedgeSide;
    public bool IsDucking;
    /// <summary>
    /// True in the frame ducking begins.
    /// </summary>
    public bool DuckStarted;

    public void Reset()
    {
        IsGrounded = false;
        WallSide = 0;
        LedgeSide = 0;
        IsDucking = false;
        DuckStarted = false;
    }

    public void Release() { }
}
