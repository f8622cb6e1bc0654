/*
 * Builds and drives one player's in-game HUD. Create instantiates the prefab, binds its canvas to
 * the given camera, resets it and tints the countdown and end-round texts with the player colour.
 * Reset returns every score panel and end score to its starting look, hides the round-end info and
 * restarts slot claiming. ClaimScore then hands out ScoreReferences in order, one slot per call.
 */
using UnityEngine;
using UnityEngine.UI;

public class IngameUI : MonoBehaviour
{
    public Countdown StartCountdown;

    // Positions
    public ScoreReference[] ScoreReferences;
    public TeamScoreReference[] TeamScoreReferences;

    // Endround
    public EndScore[] EndScores;
    public Text GameOver;

    public GameObject EndRoundInfo;
    public Text[] EndRoundTexts;
    public Text RoundEndCountdown;
    
    public int ClaimIndex;

    //UI given the UIPrefab-file
    public static IngameUI Create(Camera camera, Color color)
    {
        IngameUI ui = Instantiate(Game.Assets.IngameUIPrefab);
        ui.GetComponent<Canvas>().worldCamera = camera;
        // Runs before any claims so that ClaimIndex starts at zero and the slots show no state
        // from the prefab.
        ui.Reset();

        // Countdown Numbers in player color
        ui.StartCountdown.CountdownText.color = color;
        for (int i = 0; i < ui.EndRoundTexts.Length; i++)
            ui.EndRoundTexts[i].color = color;

        return ui;
    }

    public void Reset()
    {
        for (int i = 0; i < ScoreReferences.Length; i++)
            ScoreReferences[i].Reset();

        for (int i = 0; i < TeamScoreReferences.Length; i++)
            TeamScoreReferences[i].Reset();

        for (int i = 0; i < EndScores.Length; i++)
        {
            ((RectTransform)EndScores[i].transform).anchoredPosition = EndScores[i].StartPosition;

            for (int j = 0; j < EndScores[i].KilledHeads.Length; j++)
                EndScores[i].KilledHeads[j].gameObject.SetActive(false);            
        }

        this.EndRoundInfo.SetActive(false);
        this.ClaimIndex = 0;
    }

    public ScoreReference ClaimScore(int skinID)
    {
        // The Nth call after Reset returns ScoreReferences[N-1], so there must be at least as many
        // slots as players who claim one.
        var newScoreReference = this.ScoreReferences[this.ClaimIndex++];
        // skinID indexes Game.Assets.PlayerSkins directly, and the slot shows that skin's living
        // head with a score of 0.
        var characterSkin = Game.Assets.PlayerSkins[skinID];
        newScoreReference.CharacterImage.sprite = characterSkin.HeadAlive;
        newScoreReference.ScoreText.text = "0";
        newScoreReference.gameObject.SetActive(true);

        return newScoreReference;
    }
}
