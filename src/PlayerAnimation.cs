/// <summary>
/// Animation data of the player's character.
/// </summary>
public class PlayerAnimation : IComponent
{
    public CharacterAnimationSettings Settings;

    public void Reset() { }

    public void Release()
    {
        Settings = null;
    }
}
