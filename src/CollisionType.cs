/// <summary>
/// What a bullet does on a hit: pass through, always bounce, or bounce only where allowed and be
/// destroyed otherwise.
/// </summary>
public enum CollisionType
{
    Ignore,
    Bounce,
    BounceOrDestroy
}
