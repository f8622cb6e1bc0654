/*
 * Holds a Rigidbody2D, a collider and a trigger collider for one object.
 */
using UnityEngine;

public class BallReference : MonoBehaviour
{
    public Rigidbody2D RigidBody;
    public Collider2D Collider;
    public Collider2D Trigger;
}
