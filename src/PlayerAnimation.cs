/// <summary>
/// Animation data of the player's character and the state it plays (SetSkin starts Idle).
/// </summary>
public class PlayerAnimation : IComponent
{
    public CharacterAnimationSettings Settings;
    public CharacterAnimationState State;

    public void Reset()
    {
        State = CharacterAnimationState.Idle;
    }

    public void Release()
    {
        Settings = null;
    }
}
