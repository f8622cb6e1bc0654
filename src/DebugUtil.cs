/*
 * Debug helpers: wireframe drawing of bounds, kept only in builds that define INTERNAL_DEBUG, and
 * assertions that log an error through Unity instead of throwing. The assertions run in every
 * build, and their overloads pass arguments to string.Format.
 */
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

public static class DebugUtil
{
    /// <summary>
    /// Without the INTERNAL_DEBUG symbol, calls to this method are removed at compile time, and
    /// their arguments are never evaluated.
    /// </summary>
    [Conditional("INTERNAL_DEBUG")]
    public static void DrawBounds(Bounds bounds, Color color, float duration)
    {
        DrawBounds(bounds.center, bounds.extents, color, duration);
    }

    [Conditional("INTERNAL_DEBUG")]
    public static void DrawBounds(Vector3 center, Vector3 extends, Color color, float duration)
    {
        // The sign loops run -1 then +1 for x, y and z, so a corner's index is 4, 2 and 1 times
        // each sign bit, and corners that differ on one axis differ by 4, 2 or 1.
        Vector3[] vectors = new Vector3[8];

        int index = 0;
        for (int x = -1; x < 2; x += 2)
        {
            for (int y = -1; y < 2; y += 2)
            {
                for (int z = -1; z < 2; z += 2)
                {
                    vectors[index] = new Vector3(extends.x * x, extends.y * y, extends.z * z);
                    index++;
                }
            }
        }

        // These twelve lines join exactly the pairs that differ on one axis; for example, 0 and 1
        // differ in z, 0 and 2 in y, and 0 and 4 in x.
        Debug.DrawLine(center + vectors[0], center + vectors[1], color, duration);
        Debug.DrawLine(center + vectors[0], center + vectors[2], color, duration);
        Debug.DrawLine(center + vectors[0], center + vectors[4], color, duration);
        Debug.DrawLine(center + vectors[1], center + vectors[3], color, duration);
        Debug.DrawLine(center + vectors[1], center + vectors[5], color, duration);
        Debug.DrawLine(center + vectors[2], center + vectors[3], color, duration);
        Debug.DrawLine(center + vectors[2], center + vectors[6], color, duration);
        Debug.DrawLine(center + vectors[3], center + vectors[7], color, duration);
        Debug.DrawLine(center + vectors[4], center + vectors[5], color, duration);
        Debug.DrawLine(center + vectors[4], center + vectors[6], color, duration);
        Debug.DrawLine(center + vectors[5], center + vectors[7], color, duration);
        Debug.DrawLine(center + vectors[6], center + vectors[7], color, duration);
    }

    /// <summary>
    /// Not conditional, so it is checked in every build, but a failure only logs an error and
    /// execution continues.
    /// </summary>
    public static void Assert(bool condition)
    {
        if (!condition)
            Debug.LogError("Assertion failed");
    }

    public static void Assert(bool condition, string message)
    {
        if (!condition)
            Debug.LogError(message);
    }

    public static void Assert(bool condition, string message, object arg0)
    {
        if (!condition)
            Debug.LogError(string.Format(message, arg0));
    }

    public static void Assert(bool condition, string message, object arg0, object arg1)
    {
        if (!condition)
            Debug.LogError(string.Format(message, arg0, arg1));
    }

    public static void Assert(bool condition, string message, object arg0, object arg1, object arg2)
    {
        if (!condition)
            Debug.LogError(string.Format(message, arg0, arg1, arg2));
    }

    public static void Assert(bool condition, string message, params object[] args)
    {
        if (!condition)
            Debug.LogError(string.Format(message, args));
    }

    /// <summary>
    /// A float argument matches these overloads exactly, so they are chosen over the object ones.
    /// </summary>
    public static void Assert(bool condition, string message, float arg0)
    {
        if (!condition)
            Debug.LogError(string.Format(message, arg0));
    }

    public static void Assert(bool condition, string message, float arg0, float arg1)
    {
        if (!condition)
            Debug.LogError(string.Format(message, arg0, arg1));
    }

    public static void Assert(bool condition, string message, float arg0, float arg1, float arg2)
    {
        if (!condition)
            Debug.LogError(string.Format(message, arg0, arg1, arg2));
    }

    public static void Assert(bool condition, string message, params float[] args)
    {
        if (!condition)
            Debug.LogError(string.Format(message, System.Array.ConvertAll<float, object>(args, arg => arg)));
    }
}
