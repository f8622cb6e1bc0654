/*
 * Runs a set of UIButtons during the game states listed in ActiveStates, with controller or mouse
 * input on each update. In controller mode, the highlight moves along each button's neighbour
 * links, and a confirm press followed by a release clicks it. In mouse mode, the button under the
 * cursor is highlighted, and a mouse press followed by a release clicks it. Init must run before
 * the first mouse update because it caches every button's RectTransform. HeldDown ties a release
 * to an earlier press, and any highlight change clears it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using Rewired;


public class UICollection : MonoBehaviour, IState
{
    public EGameState[] ActiveStates;
    
    public UIButton[] Buttons;
    /// <summary>
    /// Filled by Init at the same indices as Buttons, so the hover test can read both arrays with
    /// one index.
    /// </summary>
    private RectTransform[] ButtonTransforms;
    
    /// <summary>
    /// Null means no button is highlighted.
    /// </summary>
    private UIButton ActiveButton;
    private bool HeldDown;

    public bool IsActiveDuringState(EGameState state)
    {
        for (int i = 0; i < ActiveStates.Length; i++)
            if (ActiveStates[i] == state) return true;
        return false;
    }

    public void Init()
    {
        this.ButtonTransforms = new RectTransform[Buttons.Length];
        for (int i = 0; i < this.ButtonTransforms.Length; i++)
            this.ButtonTransforms[i] = (RectTransform)Buttons[i].transform;
    }

    public void StateEnter(EGameState previouseState, EGameState currentState)
    {
        // Entering a state highlights the first button without playing the select sound.
        if (Buttons.Length > 0)
            TrySetButtonActive(Buttons[0], false);
    }
    public void StateUpdate(UIInput uiInput)
    {
        if (uiInput.ControllerMode)
        {
            if (ActiveButton == null)
            {
                // Passing null makes TrySetButtonActive fall back to the first button.
                TrySetButtonActive(null);
            }
            else
            {
                // Only one direction is handled per update, checked left, right, up, down. A null
                // or inactive neighbour leaves the highlight where it is.
                if (uiInput.NavigateLeft)
                    TrySetButtonActive(ActiveButton.NavigateLeft);
                else if (uiInput.NavigateRight)
                    TrySetButtonActive(ActiveButton.NavigateRight);
                else if (uiInput.NavigateUp)
                    TrySetButtonActive(ActiveButton.NavigateUp);
                else if (uiInput.NavigateDown)
                    TrySetButtonActive(ActiveButton.NavigateDown);

                // If press and release both arrive in the same update, the button is pressed and
                // clicked right away.
                if (uiInput.ConfirmDown)
                {
                    ActiveButton.OnPress();
                    this.HeldDown = true;
                }
                if (uiInput.ConfirmUp && HeldDown)
                {
                    ActiveButton.Reset();
                    ActiveButton.OnClick();
                    this.HeldDown = false;
                }
            }
        }
        else
        {
            // Check button hover
            UIButton button = null;
            // There is no break, so when button rectangles overlap under the cursor, the last
            // match in Buttons wins.
            for (int i = 0; i < Buttons.Length; i++)
            {
                var rectTransform = this.ButtonTransforms[i];
                if (RectTransformUtility.RectangleContainsScreenPoint(rectTransform, uiInput.MousePosition, Game.References.Camera))
                    button = Buttons[i];
            }

            if (button != this.ActiveButton)
            {
                // The cursor has left every button. ActiveButton is non-null here because it
                // differs from the null result, so its colour is reset and any pending press is
                // dropped.
                if (button == null)
                {
                    ActiveButton.Reset();
                    ActiveButton = null;
                    HeldDown = false;
                }
                else
                {
                    TrySetButtonActive(button);
                }
            }

            if (ActiveButton != null)
            {
                if (uiInput.MouseDown)
                {
                    ActiveButton.OnPress();
                    HeldDown = true;
                }
                // A release only clicks if the press began on this same button, since switching
                // the hover clears HeldDown.
                if (uiInput.MouseUp && HeldDown)
                {
                    ActiveButton.Reset();
                    ActiveButton.OnClick();
                    HeldDown = false;
                }
            }
        }
    }

    public void TrySetButtonActive(UIButton button, bool playSound = true)
    {
        // A null request with nothing highlighted falls back to Buttons[0], silently.
        if (button == null && ActiveButton == null && Buttons.Length > 0)
        {
            button = Buttons[0];
            playSound = false;
        }
        // A null target or one inactive in the hierarchy is ignored, and the current highlight
        // stays.
        if (button != null && button.gameObject.activeInHierarchy)
        {
            if (ActiveButton != null)
            {
                // The previous button returns to its Default colour and its pending press is
                // dropped, so a release over the new button does not click it.
                ActiveButton.Reset();
                HeldDown = false;
            }
            ActiveButton = button;
            button.OnHoverEnter();
            if (playSound) Game.PlaySound(SoundType.MenuSelect);
        }
    }

    public void StateExit(EGameState previouseState, EGameState currentState)
    {
        // A button still held down when the state ends gets its Default colour back, but
        // ActiveButton is kept.
        if (ActiveButton != null && HeldDown)
        {
            ActiveButton.Reset();
            HeldDown = false;
        }
    }
    public void StateChange(EGameState previouseState, EGameState currentState)
    {
    }
}
