using Spine.Unity;

/// <summary>
/// A skeleton animation that plays at the entity's local time scale.
/// </summary>
public class SlomotionAnimation : IComponent
{
    public SkeletonAnimation Animation;

    public void Reset() { }

    public void Release()
    {
        Animation = null;
    }
}
