/*
 * A menu button's look and action. Its background colour switches between Default, Hover and
 * Press, and OnClick fires OnButtonClick and then plays the menu click sound. The four Navigate
 * links name neighbouring buttons for controller navigation.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using Rewired;


public class UIButton : MonoBehaviour
{

    public Image BackGround;

    public UIButton NavigateUp;
    public UIButton NavigateDown;
    public UIButton NavigateLeft;
    public UIButton NavigateRight;

    public UnityEvent OnButtonClick;

    public Color Default;
    public Color Hover;
    public Color Press;


    #region Events
    public void OnHoverEnter()
    {
        BackGround.color = Hover;
    }

    public void Reset()
    {
        BackGround.color = Default;
    }

    public void OnClick()
    {
        OnButtonClick.Invoke();
        // The sound plays after the event handlers, so it follows any state change those handlers
        // make.
        Game.PlaySound(SoundType.MenuClick);
    }
    public void OnPress()
    {
        BackGround.color = Press;
    }
    #endregion
}
