/*
 * Watches for idle input in every game state while Enable is set. After MaxInactiveDurationToReset
 * seconds without input it shows a ten-second countdown and then returns to the attraction screen,
 * at once if the result screen is showing. It can also fade the listener volume to zero a delay
 * after the attraction screen is entered and back up when it is left.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class AutoReset : MonoBehaviour, IState
{
    public bool Enable;
    public float MaxInactiveDurationToReset;
    public GameObject ResetMessage;
    public Text Countdown;

    public bool FadeOutMusic;
    public float MusicFadeOutDelay;
    /// <summary>
    /// float.MaxValue means no fade is pending; StateChange sets the real fade time.
    /// </summary>
    private float _musicFadeOutStart = float.MaxValue;

    public bool IsActiveDuringState(EGameState state)
    {
        return Enable;
    }
    public void Init()
    {
    }

    public void StateUpdate(UIInput uiInput)
    {
        if (uiInput.AnyInput)
            ResetMessage.SetActive(false);

        // Open the resetting message
        if (Game.State != EGameState.AttractionScreen && uiInput.LastInput > MaxInactiveDurationToReset)
        {
            // Reset game
            if (Game.State == EGameState.GameResult ||
                uiInput.LastInput > (MaxInactiveDurationToReset + 10))
            {
                Game.ChangeGameState(EGameState.AttractionScreen, true);
                ResetMessage.SetActive(false);
            }
            // Show reset screen
            else
            {
                ResetMessage.SetActive(true);
                Countdown.text = "Resetting " + Mathf.CeilToInt(10 - (uiInput.LastInput - MaxInactiveDurationToReset)).ToString();
            }
        }

        // If last state change is found and the delay has passed, fade out the music
        if (FadeOutMusic && _musicFadeOutStart < Time.time)
        {
            // Fades the volume to 0 over one second, and the reset start time keeps this fade from
            // running again.
            DOTween.To( (x) => AudioListener.volume = x, AudioListener.volume, 0, 1);
            _musicFadeOutStart = float.MaxValue;
        }
    }

    public void StateEnter(EGameState previouseState, EGameState currentState)
    {
        StateChange(previouseState, currentState);
    }

    public void StateExit(EGameState previouseState, EGameState currentState)
    {

    }

    public void StateChange(EGameState previouseState, EGameState currentState)
    {
        if (FadeOutMusic)
        {
            if (currentState == EGameState.AttractionScreen)
            {
                _musicFadeOutStart = Time.time + MusicFadeOutDelay;
            }
            else if (previouseState == EGameState.AttractionScreen)
            {
                DOTween.To((x) => AudioListener.volume = x, AudioListener.volume, 1, 1);
                _musicFadeOutStart = float.MaxValue;
            }
        }
    }
}
