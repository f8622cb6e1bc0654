using UnityEngine;

/// <summary>
/// Parts of the pooled bullet prefab.
/// </summary>
public class BulletReference : MonoBehaviour
{
    public SpriteRenderer Renderer;
    public TrailRenderer TrailRenderer;
    public Collider2D Collider;
    /// <summary>
    /// Opens the slow-motion sphere of players of other teams it touches.
    /// </summary>
    public Collider2D SlomotionTrigger;
}
