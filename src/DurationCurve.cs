using System;
using UnityEngine;

/// <summary>
/// An animation curve over 0..1 played in Duration seconds.
/// </summary>
[Serializable]
public class DurationCurve
{
    public float Duration = 1;
    /// <summary>
    /// Maps progress 0..1 to a blend 0..1 between start and end value; without a curve (null or no
    /// keys) the blend is linear.
    /// </summary>
    public AnimationCurve Curve;

    public float Evaluate(float progress)
    {
        return Curve == null || Curve.length == 0 ? progress : Curve.Evaluate(progress);
    }
}
