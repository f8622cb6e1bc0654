/*
 * Holds the sprites, collider and countdown image of an ammunition item and switches them between
 * active and disabled looks.
 */
using UnityEngine;

public class AmunitionReference : MonoBehaviour
{
    public int numberOfShots;

    public Collider2D myCollider;
    public SpriteRenderer AmunitionSprite;
    public UnityEngine.UI.Image RespawnCountDown;
    public SpriteRenderer DisabledAmunitionSprite;

    /// <summary>
    /// True shows the sprite and enables the collider while hiding the countdown and disabled
    /// sprite; false flips all four.
    /// </summary>
    public void EnableAmunition(bool enable)
    {
        AmunitionSprite.enabled = enable;
        myCollider.enabled = enable;
        RespawnCountDown.enabled = !enable;
        DisabledAmunitionSprite.enabled = !enable;
    }
}
