/// <summary>
/// Movement state of a player, kept by PlayerSystem.
/// </summary>
public class PlayerState : IComponent
{
    public void Reset() { }

    public void Release() { }
}
