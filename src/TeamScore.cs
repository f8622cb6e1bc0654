/// <summary>
/// A team's score and its HUD panel.
/// </summary>
public class TeamScore : IComponent
{
    public TeamScoreReference References;
    public int Score;

    public void Reset()
    {
        Score = 0;
    }

    public void Release()
    {
        References = null;
    }
}
