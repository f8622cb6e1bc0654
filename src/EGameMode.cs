/// <summary>
/// The three game modes: free-for-all, team deathmatch and handball.
/// </summary>
public enum EGameMode
{
    FreeForAll,
    TeamDeathmatch,
    HandBall
}
