using UnityEngine;

/// <summary>
/// Where a dying player is in its death sequence, and the body parts scattered by the hit.
/// </summary>
public class PlayerDeath : IComponent
{
    public DeathState State;
    public float LastStateChange;
    public GameObject[] DeadParts;

    public void Reset()
    {
        State = DeathState.Alive;
        LastStateChange = 0;
        DeadParts = new GameObject[0];
    }

    /// <summary>
    /// Parts still lying around were made for this player and go with it.
    /// </summary>
    public void Release()
    {
        if (DeadParts != null)
        {
            for (int i = 0; i < DeadParts.Length; i++)
            {
                if (DeadParts[i] != null)
                {
                    Object.Destroy(DeadParts[i]);
                }
            }
        }
        DeadParts = null;
    }
}
