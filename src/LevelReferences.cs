/*
 * Holds a level scene's inspector references. On Awake, if Game has not loaded yet, it stores this
 * scene's name in Game.PreviouseScene and loads scene 0. Game then starts there and picks this
 * level through PreviouseScene.
 */
using UnityEngine;

public class LevelReferences : MonoBehaviour
{
    public CameraPosition DefaultPosition;

    public RoundSettings RoundSettings;

    public Collider2D[] WallColliders;

    public AmunitionReference[] AmunitionReferences;
    public SpawnPoint[] Spawnpoints;
    public TuretReference[] TuretReferences;
    public BallReference[] BallReferences;

    public LevelBackground[] Backgrounds;

    public TeamAssignment[] TeamAssignments;

    public Teleporter[] Teleporters;

    public Goal[] Goals;

    public void Awake()
    {
        if(!Game.Loaded)
        {
            Game.PreviouseScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
            UnityEngine.SceneManagement.SceneManager.LoadScene(0);
        }
    }
}
