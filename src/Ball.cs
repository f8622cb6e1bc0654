/*
 * Holds a ball's caught state and its pooled scene object. Attach turns off the object's physics
 * and collider and parents it at the holder's origin. Detach turns them back on and unparents it.
 * Release returns the object to the ball pool.
 */
using UnityEngine;


public class Ball : IComponent
{
    public bool IsCatched;
    public int  IgnoreGoalID;

    public Vector3 StartPosition;

    public BallReference Reference;


    public void Reset()
    {
        IsCatched = false;
        IgnoreGoalID = -1;
    }

    public void Release()
    {
        Game.Pool.BallReferencePool.Return(Reference);
    }

    public void Attach(Transform parent)
    {
        Reference.RigidBody.simulated = false;
        Reference.Collider.enabled = false;

        Reference.transform.SetParent(parent);
        Reference.transform.localPosition = Vector3.zero;

        IsCatched = true;
    }

    public void Detach()
    {
        Reference.RigidBody.simulated = true;
        Reference.Collider.enabled = true;

        Reference.transform.SetParent(null);

        IsCatched = false;
    }
}
