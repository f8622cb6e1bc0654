/// <summary>
/// The character and team look of a player.
/// </summary>
public class PlayerSkin : IComponent
{
    public CharacterSkin Character;
    public TeamSkin Team;

    public void Reset() { }

    public void Release()
    {
        Character = null;
        Team = null;
    }
}
