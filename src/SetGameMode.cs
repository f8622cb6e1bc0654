/*
 * Writes the game mode chosen on this component into Game.GameMode when Execute is called.
 */
using UnityEngine;

public class SetGameMode : MonoBehaviour
{
    public EGameMode GameMode;

    public void Execute()
    {
        Game.GameMode = GameMode;
    }
}
