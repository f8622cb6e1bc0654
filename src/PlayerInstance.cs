using UnityEngine;

/// <summary>
/// The player's scene objects: the instantiated player prefab and the character inside it.
/// </summary>
public class PlayerInstance : IComponent
{
    public PlayerReferences Player;
    public CharacterReferences Character;

    public void Reset() { }

    /// <summary>
    /// The player was instantiated for this entity, so it is destroyed with it (the character is
    /// its child).
    /// </summary>
    public void Release()
    {
        if (Player != null)
        {
            Object.Destroy(Player.gameObject);
        }
        Player = null;
        Character = null;
    }
}
