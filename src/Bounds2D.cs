/*
 * Tests whether two axis-aligned rectangles, each given as center and half extents, overlap, with
 * touching edges counting as overlap.
 */
using UnityEngine;

public struct Bounds2D
{
    public static bool Overlap(Vector2 center1, Vector2 halfExtend1, Vector2 center2, Vector2 halfExtend2)
    {
        bool fail = false;
        fail |= Mathf.Abs(center1.x - center2.x) > halfExtend1.x + halfExtend2.x;
        fail |= Mathf.Abs(center1.y - center2.y) > halfExtend1.y + halfExtend2.y;
        return !fail;
    }
}
