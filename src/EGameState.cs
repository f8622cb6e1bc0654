/// <summary>
/// MainMenu must stay first: Game starts in the default value and enters MainMenu from it.
/// </summary>
public enum EGameState
{
    MainMenu,
    AttractionScreen,
    CharacterSelection,
    LevelSelection,
    Play,
    GameResult
}
