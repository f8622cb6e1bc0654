/// <summary>
/// Life cycle of a Level, in the order Level.Update walks through it.
/// </summary>
public enum LevelState
{
	Loading,
	RoundStarting,
	Playing,
	RoundEnding,
	Finished,
	Unloading,
	Unloaded
}
