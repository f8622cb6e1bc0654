using UnityEngine;
using Spine.Unity;

/// <summary>
/// Parts of a character prefab, the visible and hittable body of a player.
/// </summary>
public class CharacterReferences : MonoBehaviour
{
    public SkeletonAnimation SkeletonAnimation;
    /// <summary>
    /// Body parts that become physics pieces when the player dies.
    /// </summary>
    public MeshFilter[] Parts;
    public Collider2D[] HitBoxes;
    public Transform ShootCenter;
    public Transform TargetHand;
    public SpriteRenderer Arrow;
    public ParticleSystem MuscleFlash;
}
