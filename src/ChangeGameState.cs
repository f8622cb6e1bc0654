/*
 * Switches the game to the state chosen on this component when Execute is called.
 */
using UnityEngine;

public class ChangeGameState : MonoBehaviour
{
    public EGameState State;

    public void Execute()
    {
        Game.ChangeGameState(State, true);
    }
}
