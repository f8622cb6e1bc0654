/*
 * Runs the level-selection screen as an IState that is active only in the LevelSelection game
 * state. On entry it picks BallLevels in HandBall mode and Levels otherwise, and shows the first
 * entry. Each StateUpdate does one of three things: it advances a running slide of PreviewRoot, it
 * starts a slide to the next or previous level when horizontal input arrives, or on Submit it
 * passes the chosen scene name and countdown color to PlayState and switches to Play. Input is
 * ignored while a slide is running. The labels and arrow colors refresh only on entry or when a
 * slide finishes.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class LevelSelection : MonoBehaviour, IState
{
    [Serializable]
    public struct LevelSelectionInfo
    {
        [SceneName(1, true, true)]
        public string Path;
        public Color CountdownColor;
        public Sprite PreviewImage;
        public string DisplayName;
        [TextArea]
        public string Description;
    }

    public LevelSelectionInfo[] Levels;
    public LevelSelectionInfo[] BallLevels;

    [Header("Preview")]
    public RectTransform PreviewRoot;

    public Image PreviewImage1;
    public Image PreviewImage2;

    public DurationCurve PreviewCurve;

    public float OutOfScreenXOffset;

    public Text LevelName;

    public Text Desciption;

    public Image RightArrow;
    public Image LeftArrow;

    public Color ActiveColor;
    public Color DisableColor;

    private Tween PreviewTween;

    private LevelSelectionInfo[] _currentLevels;

    /// <summary>
    /// The bounds checks on both horizontal branches keep Index within the current array.
    /// </summary>
    private int Index;

    public bool IsActiveDuringState(EGameState state)
    {
        return state == EGameState.LevelSelection;
    }

    public void Init()
    {
        PreviewTween = new Tween(PreviewCurve);
    }

    public void StateEnter(EGameState previouseState, EGameState currentState)
    {
        _currentLevels = Game.GameMode == EGameMode.HandBall ? BallLevels : Levels;

        // This assumes the chosen array has at least one entry.
        Index = 0;
        PreviewRoot.anchoredPosition = Vector2.zero;
        PreviewImage1.sprite = _currentLevels[Index].PreviewImage;
        SetUIToLevelIndex();

        gameObject.SetActive(true);
    }

    public void StateUpdate(UIInput uiInput)
    {
        if(PreviewTween.IsRunning)
        {
            PreviewRoot.anchoredPosition = new Vector2(PreviewTween.GetValue(Time.time), 0);
            // This is checked after sampling, so the labels update on the frame the slide ends.
            if (!PreviewTween.IsRunning)
            {
                SetUIToLevelIndex();
            }
        }
        else if (uiInput.ActivePlayer.GetButtonDown((int)EInputAction.UIHorizontal) && Index + 1 < _currentLevels.Length)
        {
            PreviewImage2.sprite = _currentLevels[Index].PreviewImage;
            PreviewRoot.anchoredPosition = new Vector2(0, 0);
            // Moving right: Image1 shows the current level at offset 0, Image2 gets the next
            // level, and the root slides from 0 to OutOfScreenXOffset.
            PreviewImage1.sprite = _currentLevels[Index].PreviewImage;

            Index++;
            PreviewImage2.sprite = _currentLevels[Index].PreviewImage;
            PreviewTween.ChangeTween(Time.time, 0, OutOfScreenXOffset, 10);

            Game.PlaySound(SoundType.MenuSwipe);
        }
        else if (uiInput.ActivePlayer.GetNegativeButtonDown((int)EInputAction.UIHorizontal) && Index > 0)
        {
            // Moving left: the root jumps to the offset with Image2 showing the current level,
            // then slides back to 0 to reveal Image1 with the previous level.
            PreviewRoot.anchoredPosition = new Vector2(OutOfScreenXOffset, 0);
            PreviewImage2.sprite = _currentLevels[Index].PreviewImage;

            Index--;
            PreviewImage1.sprite = _currentLevels[Index].PreviewImage;
            PreviewTween.ChangeTween(Time.time, OutOfScreenXOffset, 0, 10);

            Game.PlaySound(SoundType.MenuSwipe);
        }
        else if (uiInput.ActivePlayer.GetButtonDown((int)EInputAction.Submit))
        {
            // Only the file name is kept. Example: "Scenes/Arena.unity" becomes "Arena".
            Game.References.PlayState.LevelName = Path.GetFileNameWithoutExtension(_currentLevels[Index].Path);
            Game.References.PlayState.LevelCountdownColor = _currentLevels[Index].CountdownColor;
            Game.PlaySound(SoundType.MenuClick);
            Game.ChangeGameState(EGameState.Play);
        }
    }

    void SetUIToLevelIndex()
    {
        var levelInfo = _currentLevels[Index];
        LevelName.text = levelInfo.DisplayName;
        Desciption.text = levelInfo.Description;
        PreviewImage1.sprite = _currentLevels[Index].PreviewImage;

        // Each arrow is shown in the active color only when a move in that direction is possible.
        RightArrow.color = (Index + 1) < _currentLevels.Length ?  ActiveColor : DisableColor;
        LeftArrow.color = (Index) > 0 ?  ActiveColor : DisableColor;
    }

    public void StateExit(EGameState previouseState, EGameState currentState)
    {
        gameObject.SetActive(false);
    }

    public void StateChange(EGameState previouseState, EGameState currentState)
    {
    }
}
