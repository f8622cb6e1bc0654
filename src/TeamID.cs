/// <summary>
/// -1 means no team.
/// </summary>
public class TeamID : IComponent
{
    public int ID;

    public void Reset()
    {
        ID = -1;
    }

    public void Release() { }
}
