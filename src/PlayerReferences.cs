using UnityEngine;

/// <summary>
/// Parts of the player prefab; the character prefab is placed under Root.
/// </summary>
public class PlayerReferences : MonoBehaviour
{
    public Transform Root;
    public Rigidbody2D RigidBody;
    /// <summary>
    /// Solid body collider used for movement, teams and teleporters.
    /// </summary>
    public BoxCollider2D Collider;
    /// <summary>
    /// Trigger that bullets, balls, pickups and danger triggers test against.
    /// </summary>
    public BoxCollider2D HitBox;
    /// <summary>
    /// Range in which ammunition can be robbed; shown while the player respawns.
    /// </summary>
    public CircleCollider2D RobRange;
    /// <summary>
    /// Slow-motion sphere, hidden until a danger opens it.
    /// </summary>
    public GameObject SlomotionSphere;
    /// <summary>
    /// Ammunition display, one sprite per shot.
    /// </summary>
    public SpriteRenderer[] Bullets;
    public ParticleSystem AirJump;
}
