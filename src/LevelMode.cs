/// <summary>
/// Where a level is simulated; only local play exists.
/// </summary>
public enum LevelMode
{
	Local
}
