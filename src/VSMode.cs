/// <summary>
/// Versus mode reported to analytics.
/// </summary>
public enum VSMode
{
    FreeForAll
}
