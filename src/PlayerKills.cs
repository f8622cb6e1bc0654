using System.Collections.Generic;

/// <summary>
/// Entity ids of the players this player killed, in order.
/// </summary>
public class PlayerKills : IComponent
{
    public List<int> Kills = new List<int>();

    public void Reset()
    {
        Kills.Clear();
    }

    public void Release() { }
}
