/*
 * Holds a score row's image and text; Reset hides it and shows zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreReference : MonoBehaviour
{
    public Image CharacterImage;

    public Text ScoreText;

    public void Reset()
    {
        gameObject.SetActive(false);
        ScoreText.text = "0";
    }
}
