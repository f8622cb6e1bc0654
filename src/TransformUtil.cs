using UnityEngine;

public static class TransformUtil
{
    /// <summary>
    /// Sets the same local scale on all three axes.
    /// </summary>
    public static void SetScale(Transform transform, float scale)
    {
        transform.localScale = new Vector3(scale, scale, scale);
    }
}
