using UnityEngine;

/// <summary>
/// SimpleTrigger is the player's box for pickups and the ball; HitBoxes are the character's parts
/// that bullets hit.
/// </summary>
public class PlayerHitbox : IComponent
{
    public BoxCollider2D SimpleTrigger;
    public Collider2D[] HitBoxes;

    public void Reset() { }

    public void Release()
    {
        SimpleTrigger = null;
        HitBoxes = null;
    }
}
