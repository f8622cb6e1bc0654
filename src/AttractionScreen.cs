/*
 * Idle screen state: it is active only in the AttractionScreen game state, shows its GameObject
 * while in it, hides it on exit, and any input moves the game to the main menu.
 */
using UnityEngine;

public class AttractionScreen : MonoBehaviour, IState
{

    public bool IsActiveDuringState(EGameState state)
    {
        return state == EGameState.AttractionScreen;
    }

    public void StateUpdate(UIInput uiInput)
    {
        if (uiInput.AnyInput)
        {
            Game.ChangeGameState(EGameState.MainMenu, true);
        }
    }
    public void StateEnter(EGameState previouseState, EGameState currentState)
    {
        gameObject.SetActive(true);
    }
    public void StateExit(EGameState previouseState, EGameState currentState)
    {
        gameObject.SetActive(false);
    }

    public void Init()
    {

    }

    public void StateChange(EGameState previouseState, EGameState currentState)
    {

    }
}
