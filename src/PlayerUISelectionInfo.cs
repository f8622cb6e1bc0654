/*
 * Join panel for one player slot, with three looks. Reset shows the join prompt, DisplaySkin
 * replaces it with the chosen skin's full-body image, and Hide shows neither.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerUISelectionInfo : MonoBehaviour
{
    public GameObject JoinText;
    public GameObject CharacterSelection;
    public Image CharacterImage;
    public Transform SpawnPoint;

    public void Reset()
    {
        this.JoinText.SetActive(true);
        this.CharacterSelection.SetActive(false);
    }

    public void DisplaySkin(int skinID)
    {
        // skinID indexes Game.Assets.PlayerSkins directly.
        var characterSkin = Game.Assets.PlayerSkins[skinID];
        this.JoinText.SetActive(false);
        this.CharacterSelection.SetActive(true);
        this.CharacterImage.sprite = characterSkin.EntireBody;
        // A white tint draws the sprite in its own colours.
        this.CharacterImage.color = Color.white;
    }

    public void Hide()
    {
        this.JoinText.SetActive(false);
        this.CharacterSelection.SetActive(false);
    }
}
