/// <summary>
/// The HUD slot showing a player's kills.
/// </summary>
public class Score : IComponent
{
    public ScoreReference Reference;

    public void Reset() { }

    public void Release()
    {
        Reference = null;
    }
}
