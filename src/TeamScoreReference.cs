/*
 * Team score row that reveals one head image per claimed player, in order, and sets its sprite
 * from that player's skin. Reset hides the row and all heads, zeroes the score text and starts
 * claiming again from the first image.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class TeamScoreReference : MonoBehaviour
{
    public Image[] CharacterImages;
    public Text ScoreText;

    [NonSerialized] public int ClaimIndex;

    public void ClaimHead(int skinID)
    {
        Image head = CharacterImages[ClaimIndex++];
        head.gameObject.SetActive(true);
        CharacterSkin skin = Game.Assets.PlayerSkins[skinID];
        head.sprite = skin.HeadAlive;
    }

    public void Reset()
    {
        ClaimIndex = 0;
        ScoreText.text = "0";
        gameObject.SetActive(false);
        for(int i = 0; i < CharacterImages.Length; i++)
        {
            CharacterImages[i].gameObject.SetActive(false);
        }
    }
}
