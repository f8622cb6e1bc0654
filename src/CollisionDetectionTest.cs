/*
 * Each frame moves two spheres from their positions toward their targets and asks
 * Physics2DUtil.ContinuesCollisonDetection whether they touch, storing t. Gizmos draw both paths
 * and each sphere lerped to t.
 */
using UnityEngine;

public class CollisionDetectionTest : MonoBehaviour
{
    public Transform Sphere1;
    public Transform Sphere2;

    public Transform Target1;
    public Transform Target2;

    private Vector3 p1, p2, v1, v2;
    private float r1, r2;

    private float t;
    private bool isTouching;

    private void Update()
    {
        p1 = Sphere1.position;
        p2 = Sphere2.position;

        v1 = Target1.position - p1;
        v2 = Target2.position - p2;

        // The radius is taken from the x scale only, as half the diameter.
        r1 = Sphere1.localScale.x / 2f;
        r2 = Sphere2.localScale.x / 2f;

        isTouching = Physics2DUtil.ContinuesCollisonDetection(p1, p2, v1, v2, r1, r2, out t);
    }
    
    private void OnDrawGizmos()
    {
        Gizmos.DrawRay(p1, v1);
        Gizmos.DrawRay(p2, v2);

        // t is used as the fraction along each motion vector, from 0 at p to 1 at p + v.
        Gizmos.DrawSphere(Vector3.Lerp(p1, p1 + v1, t), r1);
        Gizmos.DrawSphere(Vector3.Lerp(p2, p2 + v2, t), r2);
    }
}
