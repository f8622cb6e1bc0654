using UnityEngine;

/// <summary>
/// A value running from a start to an end value along a DurationCurve, started at a given time.
/// It stops by itself: the GetValue call that reaches the curve's duration returns the end value
/// and clears IsRunning.
/// </summary>
public struct Tween
{
    public DurationCurve Curve;
    public float StartTime;
    public float StartValue;
    public float EndValue;
    public bool IsRunning;

    /// <summary>
    /// Jump from the interrupted tween's value to the new start value, faded out over the new
    /// tween at the blend speed per second.
    /// </summary>
    float _blendOffset;
    float _blendSpeed;

    public Tween(DurationCurve curve)
    {
        Curve = curve;
        StartTime = 0;
        StartValue = 0;
        EndValue = 0;
        IsRunning = false;
        _blendOffset = 0;
        _blendSpeed = 0;
    }

    public void ChangeTween(float time, float startValue, float endValue, float blendSpeed)
    {
        ChangeTween(time, Curve, startValue, endValue, blendSpeed);
    }

    /// <summary>
    /// Starts running from startValue to endValue at time. If the tween is still running, the
    /// value does not jump: the difference to where it was fades out at blendSpeed per second
    /// and is gone when the new tween ends.
    /// </summary>
    public void ChangeTween(float time, DurationCurve curve, float startValue, float endValue, float blendSpeed)
    {
        _blendOffset = IsRunning ? GetValue(time) - startValue : 0f;
        _blendSpeed = blendSpeed;
        Curve = curve;
        StartTime = time;
        StartValue = startValue;
        EndValue = endValue;
        IsRunning = true;
    }

    /// <summary>
    /// Value at the given time; once the duration has passed it is the end value and the tween
    /// stops.
    /// </summary>
    public float GetValue(float time)
    {
        if (!IsRunning)
        {
            return EndValue;
        }

        float duration = Curve == null ? 0f : Curve.Duration;
        float elapsed = time - StartTime;
        if (elapsed >= duration)
        {
            IsRunning = false;
            return EndValue;
        }

        float progress = Mathf.Max(0f, elapsed) / duration;
        float value = Mathf.LerpUnclamped(StartValue, EndValue, Curve.Evaluate(progress));
        float blend = Mathf.Exp(-_blendSpeed * Mathf.Max(0f, elapsed)) * (1f - progress);
        return value + _blendOffset * blend;
    }
}
