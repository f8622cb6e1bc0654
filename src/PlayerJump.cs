/*
 * Handles a jump event for one player: it looks the player entity up in the level by PlayerID,
 * emits an air-jump burst only when Type is Air, then plays the jump sound at the player's root
 * for every named jump kind.
 */
using System;
using UnityEngine;

public class PlayerJump : IGameEvent
{
    public enum JumpType
    {
        Ground,
        Wall,
        Ledge,
        Air
    }

    public int PlayerID;
    public JumpType Type;


    public PlayerJump()
    {

    }

    public void Execute(LevelObjects level)
    {
        // A failed lookup skips both the burst and the sound and is reported through the level
        // instead.
        if (level.GetEntity(PlayerID, out Entity player))
        {
            var playerRefernces = player.GetComponent<PlayerInstance>().Player;

            switch (Type)
            {
                case JumpType.Ground:
                    break;
                case JumpType.Wall:
                    break;
                case JumpType.Ledge:
                    break;
                case JumpType.Air:
                    var animationSettings = Game.Assets.AnimationsSettings;
                    playerRefernces.AirJump.Emit(animationSettings.AirJumpBurstSize);
                    break;
                default:
                    // Reached only by a JumpType value cast from an integer outside the four named
                    // kinds.
                    throw new NotImplementedException();
            }

            EffectSystem.PlaySound(level, SoundType.Jump, playerRefernces.Root);
        }
        else
        {
            level.EventExeption("Player with id {0} does not exist", PlayerID);
        }
    }

    public void PreLocalExecution(LevelObjects level)
    {

    }
}
