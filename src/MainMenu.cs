/*
 * Main menu object that is active only in the MainMenu game state. On entering, it shows itself
 * and moves each aligned transform to its viewport position converted to world space on the z = 0
 * plane. On exit, it hides itself, and its other state callbacks do nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using Rewired;


public class MainMenu : MonoBehaviour, IState
{
    public ScreenAlignment[] Alignments;


    public bool IsActiveDuringState(EGameState state)
    {
        return state == EGameState.MainMenu;
    }

    public void Init()
    {

    }

    public void StateEnter(EGameState previouseState, EGameState currentState)
    {
        gameObject.SetActive(true);
        var camera = Game.References.Camera;
        for (int i = 0; i < Alignments.Length; i++)
        {
            var position = camera.ViewportToWorldPoint(Alignments[i].Position);
            // Zeroing z keeps every aligned object on the 2D plane, whatever depth the camera
            // conversion produces.
            position.z = 0f;
            Alignments[i].Transform.position = position;
        }
    }

    public void StateExit(EGameState previouseState, EGameState currentState)
    {
        gameObject.SetActive(false);
    }

    public void StateUpdate(UIInput uiInput)
    {

    }

    public void StateChange(EGameState previouseState, EGameState currentState)
    {
    }


    [System.Serializable]
    public struct ScreenAlignment
    {
        public Transform Transform;
        /// <summary>
        /// Viewport coordinates, where (0,0) is the bottom-left and (1,1) the top-right of the
        /// camera view.
        /// </summary>
        public Vector2 Position;
    }
}
