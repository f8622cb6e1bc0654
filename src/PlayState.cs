/*
 * Runs the play game state. On entry it builds a local Level from LevelName and the PlayerSettings
 * list that character selection fills, updates it every frame, and destroys it on exit. LevelName
 * and LevelCountdownColor are set by other code before this state is entered.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayState : MonoBehaviour, IState
{
    [System.NonSerialized]
    public string LevelName;

    [System.NonSerialized]
    public List<PlayerSetting> PlayerSettings = new List<PlayerSetting>();

    [System.NonSerialized]
    public Color LevelCountdownColor;

    public Level Level;

    #region Init
    public bool IsActiveDuringState(EGameState state)
    {
        return state == EGameState.Play;
    }
    public void Init()
    {
    }
    public void StateEnter(EGameState previouseState, EGameState currentState)
    {
        // Ammunition respawn time shrinks as players are added: 22 for up to two players, 20 for
        // three, and 15 for four or more.
        float respawnTime = 22;
        if (PlayerSettings.Count == 3)
        {
            respawnTime = 20;
        }
        else if (PlayerSettings.Count > 3)
        {
            respawnTime = 15;
        }

        var behaviour = new LevelObjectBehaviour
        {
            AmunitionRespawnTime = respawnTime,
            CountdownColor = LevelCountdownColor,
        };

        // global:: names the Level type explicitly, because the field on the left has the same
        // name.
        Level = global::Level.CreateLocalLevel(LevelName, behaviour, PlayerSettings, Game.References.Camera);
    }
    #endregion Init

    #region Update
    public void StateUpdate(UIInput uiInput)
    {
        Level.Update();
    }
    #endregion Update

    #region Quit
    public void StateExit(EGameState previouseState, EGameState currentState)
    {
        Level.Destroy();
    }
    #endregion Quit

    public void StateChange(EGameState previouseState, EGameState currentState)
    {
    }
}
