using UnityEngine;

public static class MathUtil
{
    const float NORMALIZED_TOLERANCE = 0.001f;

    static string[] _cachedIntStrings = new string[0];

    /// <summary>
    /// True when the vector's length is 1 within a small tolerance.
    /// </summary>
    public static bool IsNoramalized(this Vector2 vector)
    {
        return Mathf.Abs(vector.sqrMagnitude - 1f) <= NORMALIZED_TOLERANCE;
    }

    /// <summary>
    /// Mirrors direction on the surface with the given unit normal; the length stays the same.
    /// </summary>
    public static Vector2 Reflect(Vector2 direction, Vector2 normal)
    {
        return direction - 2f * Vector2.Dot(direction, normal) * normal;
    }

    /// <summary>
    /// Rotation about z that turns the x axis into direction.
    /// </summary>
    public static Quaternion RotationFromDirection(Vector2 direction)
    {
        return Quaternion.Euler(0f, 0f, Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg);
    }

    /// <summary>
    /// Angle about z in degrees, the inverse of RotationFromDirection.
    /// </summary>
    public static float AngleFromRotation(Quaternion rotation)
    {
        return rotation.eulerAngles.z;
    }

    /// <summary>
    /// Unit direction at a fraction of a full turn counter-clockwise from the x axis, e.g. 0.25 is up.
    /// </summary>
    public static Vector2 DirectionFromPercent(float percent)
    {
        float angle = percent * 2f * Mathf.PI;
        return new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));
    }

    /// <summary>
    /// Like ToString, but non-negative numbers reuse their string so the HUD does not allocate
    /// every frame.
    /// </summary>
    public static string ToStringCached(int value)
    {
        if (value < 0)
        {
            return value.ToString();
        }
        if (value >= _cachedIntStrings.Length)
        {
            ListUtil.EnlargeArray(ref _cachedIntStrings, ListUtil.GetDuplicateCapacity(_cachedIntStrings.Length, value + 1));
        }
        if (_cachedIntStrings[value] == null)
        {
            _cachedIntStrings[value] = value.ToString();
        }
        return _cachedIntStrings[value];
    }
}
