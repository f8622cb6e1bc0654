/// <summary>
/// The input device of a player on this machine.
/// </summary>
public class LocalInput : IComponent
{
    public Rewired.Player DevicePlayer;

    public void Reset() { }

    public void Release()
    {
        DevicePlayer = null;
    }
}
