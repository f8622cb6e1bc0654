using UnityEngine;

/// <summary>
/// The slow-motion sphere around a player. ScaleTween grows or shrinks the Circle object while
/// IsActive says whether the sphere slows things down.
/// </summary>
public class SlomotionCircle : IComponent
{
    public GameObject Circle;
    public Transform Transform;
    public bool IsActive;
    public Tween ScaleTween;

    public void Reset()
    {
        IsActive = false;
        ScaleTween = new Tween();
    }

    public void Release()
    {
        Circle = null;
        Transform = null;
    }
}
