/*
 * Runs the character-selection screen as a game state. On entry it clears the shared player
 * settings, resets every UI slot, marks every skin free and builds a small preview level. Each
 * frame it first handles every claimed slot, where the player can browse free skins, confirm one
 * (which records a PlayerSetting and spawns them into the preview level) or cancel. Then it lets
 * any device that holds no slot claim the lowest empty one with Shoot. PlayerSelections and
 * SelectionUI are parallel by index, and Init must run before StateEnter because it allocates the
 * arrays the other methods index.
 */
using System;
using UnityEngine;
using System.Linq;
using Util;

public class CharacterSelection : MonoBehaviour, IState
{
    /// <summary>
    /// The state is active only in EGameState.CharacterSelection and only while the current
    /// Game.GameMode is in this list.
    /// </summary>
    public EGameMode[] GameModes;
    public EGameState NextGameState;
    public PlayerUISelectionInfo[] SelectionUI;
    public LevelReferences References;

    /// <summary>
    /// Indexed by skin ID. Only StateEnter resets every entry to true, and only a confirmed Shoot
    /// sets an entry to false.
    /// </summary>
    bool[] freeSkin; // saves if a skin is still free
    /// <summary>
    /// One entry per SelectionUI element, at the same index.
    /// </summary>
    PlayerSelectionInfo[] PlayerSelections;
    LevelObjects level;
    /// <summary>
    /// Set on StateEnter so that the first StateUpdate afterwards returns early, skipping both the
    /// level update and all input handling for that frame.
    /// </summary>
    bool firstFrame;

    #region Setup

    public bool IsActiveDuringState(EGameState state)
    {
        return state == EGameState.CharacterSelection && GameModes.Contains(Game.GameMode);
    }

    /// <summary>
    /// Sizes freeSkin from the skin assets and creates one PlayerSelectionInfo per UI slot.
    /// </summary>
    public void Init()
    {
        int skinCoutn = Game.Assets.PlayerSkins.Length;
        freeSkin = new bool[skinCoutn];
        PlayerSelections = new PlayerSelectionInfo[SelectionUI.Length];
        for (int i = 0; i < PlayerSelections.Length; i++)
        {
            PlayerSelections[i] = new PlayerSelectionInfo();
        }
    }

    /// <summary>
    /// Per-slot state: a null DevicePlayer means the slot is empty, and PlayerID and Setting only
    /// have meaning once IsReady is true.
    /// </summary>
    class PlayerSelectionInfo
    {
        public int SkinID;
        public Rewired.Player DevicePlayer;
        public bool IsReady;
        public int PlayerID;
        public PlayerSetting Setting;



        /// <summary>
        /// SkinID, PlayerID and Setting keep their old values. SkinID is overwritten when the slot
        /// is claimed again, and the other two when a skin is confirmed.
        /// </summary>
        public void Reset()
        {
			DevicePlayer = null;
			IsReady = false;
        }
    }

    public void StateEnter(EGameState previouseState, EGameState currentState)
    {
        Game.References.Music.FadeToLayerID(2);
        // Confirmed players are appended to this shared list during StateUpdate, and PlayState
        // builds its level from the same list.
        Game.References.PlayState.PlayerSettings.Clear();
        for (int i = 0; i < SelectionUI.Length; i++)
        {
            SelectionUI[i].Reset();
        }
        for (int i = 0; i < freeSkin.Length; i++)
        {
            freeSkin[i] = true;
        }
        for (int i = 0; i < PlayerSelections.Length; i++)
        {
            PlayerSelections[i].Reset();
        }

        var behaviour = new LevelObjectBehaviour
        {
            AmunitionRespawnTime = 15
        };
        // Preview level into which confirmed players are spawned. StateExit destroys it.
        level = new LevelObjects(0, References, behaviour, Game.References.Camera, false, null);
        gameObject.SetActive(true);

        firstFrame = true;
    }

    #endregion Setup

    #region Update

    public void StateUpdate(UIInput uiInput)
    {
        if (firstFrame)
        {
            firstFrame = false;
            return;
        }

        level.LocalUpdate();

        for (int i = 0; i < PlayerSelections.Length; i++)
        {
            PlayerSelectionInfo p = PlayerSelections[i];
            PlayerUISelectionInfo ui = SelectionUI[i];

            if (p.DevicePlayer == null) continue;
            if (!p.IsReady)
            {
                // cycle through skins
                if (p.DevicePlayer.GetNegativeButtonDown(PlayerInput.Horizontal))
                {
                    // The search wraps around and skips skins other players have confirmed. If no
                    // other skin is free it returns the current one.
                    p.SkinID = NextFreeSkin(p.SkinID);
                    ui.DisplaySkin(p.SkinID);
                    Game.PlaySound(SoundType.MenuSwipe);
                }
                else if (p.DevicePlayer.GetButtonDown(PlayerInput.Horizontal))
                {
                    p.SkinID = PreviouseFreeSkin(p.SkinID);
                    ui.DisplaySkin(p.SkinID);
                    Game.PlaySound(SoundType.MenuSwipe);
                }
                else if (p.DevicePlayer.GetButtonDown(PlayerInput.Shoot))
                {
                    // The displayed skin may have been confirmed by another slot after it was
                    // shown, because slots do not move off a skin when someone else takes it. In
                    // that case the press is ignored.
                    if (freeSkin[p.SkinID])
                    {
                        freeSkin[p.SkinID] = false;
                        // Greys the image of every slot whose displayed skin is now taken,
                        // including the other slots still browsing that skin.
                        UpdateSkinColor();

                        // The team starts as the skin's default and can be replaced from the
                        // spawned entity when Start is pressed.
                        var current = new PlayerSetting { SkinID = p.SkinID, DevicePlayer = p.DevicePlayer, TeamID = Game.Assets.PlayerSkins[p.SkinID].DefaultTeamID};
                        Game.References.PlayState.PlayerSettings.Add(current);
                        p.Setting = current;
                        
                        // The returned entity ID is kept so that the Start handling can look the
                        // player up again with level.GetEntity.
                        p.PlayerID = level.SpawnPlayer(current, ui.SpawnPoint.position);
                        p.IsReady = true;
                        ui.Hide();
                        Game.PlaySound(SoundType.MenuClick);
                    }
                }
                else if (p.DevicePlayer.GetButtonDown((int)EInputAction.Cancel))
                {
                    // Cancel only reaches here while the player is not ready, so no skin was
                    // marked taken and freeSkin needs no change. The slot becomes empty and any
                    // device can claim it.
                    ui.Reset();
                    p.Reset();
                    Game.PlaySound(SoundType.MenuBack);
                }
            }
            else
            { 
                //start game only if all players are ready and start is pressed (cycles through gamestates)
                if (p.DevicePlayer.GetButtonDown(PlayerInput.Start))
                {
                    // Before checking readiness, the TeamID component of each ready player's
                    // spawned entity is copied into that slot's Setting. AreAllPlayersReady reads
                    // Setting.TeamID.
                    if (Game.GameMode == EGameMode.TeamDeathmatch || Game.GameMode == EGameMode.HandBall) // update TeamSelctions
                    {
                        for (int j = 0; j < PlayerSelections.Length; j++)
                        {
                            PlayerSelectionInfo otherP = PlayerSelections[j];
                            Entity e;
                            if (otherP.IsReady && level.GetEntity(otherP.PlayerID, out e))
                            {
                                int teamID = e.GetComponent<TeamID>().ID;
                                otherP.Setting.TeamID = teamID;
                            }
                        }
                    }

                    if (AreAllPlayersReady())
                    {
                        // The device that pressed Start becomes the menu's active player. The
                        // method returns at once so no further input is processed after the state
                        // change.
                        uiInput.ActivePlayer = p.DevicePlayer; // insert player into menu
                        Game.PlaySound(SoundType.MenuClick);
                        Game.ChangeGameState(NextGameState, true);
                        return;
                    }
                }
            }
        }

        // A device that already owns a slot gets -1 here, so the same Shoot press that confirms a
        // skin above does not claim a second slot.
        for (int i = 0; i < InputHandler.RewiredPlayers.Count; i++)
        {
            Rewired.Player p = InputHandler.RewiredPlayers[i];
            if (p.GetButtonDown(PlayerInput.Shoot))
            {
                int newPlayerID = GetFreePlayerSelectionIfDevicePlayerIsNotTaken(p);
                if (newPlayerID >= 0)
                {
                    // Passing freeSkin.Length makes the first loop in NextFreeSkin empty, so the
                    // scan starts at 0 and yields the lowest free skin. For example, with freeSkin
                    // [false, true, true] it returns 1.
                    int skinID = NextFreeSkin(freeSkin.Length);
                    PlayerSelections[newPlayerID].DevicePlayer = p;
                    PlayerSelections[newPlayerID].SkinID = skinID;
                    SelectionUI[newPlayerID].DisplaySkin(skinID);
                    Game.PlaySound(SoundType.MenuClick);
                }
            }
            // Back on any device leaves for the main menu, whether or not players are ready.
            if (p.GetButtonDown((int)EInputAction.Back))
            {
                Game.ChangeGameState(EGameState.MainMenu, true);
            }
        }
    }

    #endregion Update
    #region Exit

    /// <summary>
    /// Undoes StateEnter: hides the object and destroys the preview level built there.
    /// </summary>
    public void StateExit(EGameState previouseState, EGameState currentState)
    {
        gameObject.SetActive(false);
        level.Destroy();
    }

    #endregion Exit

    /// <summary>
    /// Each slot must satisfy two rules. A slot holding a device must be ready and an empty slot
    /// must not be ready, because the comparison is (DevicePlayer != null) == IsReady. A ready
    /// slot's TeamID must not be 2. For example, slots {device and ready, empty} give true, while a
    /// slot with a device that is not ready gives false.
    /// </summary>
    bool AreAllPlayersReady()
    {
        bool allReady = true;
        for (int i = 0; i < PlayerSelections.Length; i++)
        {
            allReady &= PlayerSelections[i].DevicePlayer != null == PlayerSelections[i].IsReady; // player and ready selected
            allReady &= !PlayerSelections[i].IsReady || (PlayerSelections[i].Setting.TeamID != 2);  
        }
        return allReady;
    }

    /// <summary>
    /// Scans from the last slot to the first. It returns -1 as soon as the device is found in any
    /// slot. Otherwise each empty slot overwrites the result, so the lowest empty index wins: with
    /// slots 0 and 2 empty it returns 0, and with no empty slot it returns -1.
    /// </summary>
    int GetFreePlayerSelectionIfDevicePlayerIsNotTaken(Rewired.Player devicePlayer)
    {
        int newPlayerID = -1;
        for (int i = PlayerSelections.Length - 1; i >= 0; i--)
        {
            if (PlayerSelections[i].DevicePlayer == devicePlayer)
            {
                return -1;
            }

            if (PlayerSelections[i].DevicePlayer == null)
            {
                newPlayerID = i;
            }
        }

        return newPlayerID;
    }

    /// <summary>
    /// Applies to every slot, including empty ones, which still hold whatever SkinID they last had.
    /// </summary>
    void UpdateSkinColor()
    {
        for (int i = 0; i < PlayerSelections.Length; i++)
        {
            SelectionUI[i].CharacterImage.color = freeSkin[PlayerSelections[i].SkinID] ? Color.white : Color.gray;
        }
    }

    /// <summary>
    /// Searches upward from startID + 1, then wraps to scan 0 through startID itself, so startID is
    /// returned only when no other skin is free. For example, with freeSkin [true, false, true,
    /// false] and startID 2, index 3 is taken and the wrap returns 0. It throws if no skin is free.
    /// </summary>
    int NextFreeSkin(int startID)
    {
        for (int j = startID + 1; j < freeSkin.Length; j++)
        {
            if (freeSkin[j])
            {
                return j;
            }
        }
        for (int j = 0; j <= startID; j++)
        {
            if (freeSkin[j])
            {
                return j;
            }
        }
        throw new Exception();
    }

    /// <summary>
    /// Mirror of NextFreeSkin. It searches downward from startID - 1, then from the last index down
    /// to startID. With freeSkin [true, false, true, false] and startID 0, the wrap skips 3 and
    /// returns 2. It throws if none is free.
    /// </summary>
    int PreviouseFreeSkin(int startID)
    {
        for (int j = startID - 1; j >= 0; j--)
        {
            if (freeSkin[j])
            {
                return j;
            }
        }
        for (int j = freeSkin.Length - 1; j >= startID; j--)
        {
            if (freeSkin[j])
            {
                return j;
            }
        }
        throw new Exception();
    }

    public void StateChange(EGameState previouseState, EGameState currentState)
    {
    }
}
