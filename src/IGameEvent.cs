/// <summary>
/// A change to the level that systems queue and LevelObjects executes after all systems ran.
/// PreLocalExecution runs right before Execute.
/// </summary>
public interface IGameEvent
{
    void PreLocalExecution(LevelObjects level);
    void Execute(LevelObjects level);
}
