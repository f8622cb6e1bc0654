using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The player controller: input, movement states, shooting and visuals of the player entities.
/// </summary>
public static class PlayerSystem
{
	public static void UpdateInputs(LocalInputList inputs)
	{
	}

	public static void UpdateStates(PlayerInputColliderMovementStateTimeList players)
	{
	}

	public static void UpdateMovements(ref List<IGameEvent> events, PlayerStateInputMovementTimeShotList players)
	{
	}

	public static void Shooting(ref List<IGameEvent> events, PlayerShotInputMovementTimeList players, PlayerHitboxShotList targets)
	{
	}

	public static void ApplyMovement(PlayerMovementTimeList players)
	{
	}

	public static void UpdateVisuals(LevelObjects level, PlayerInputStateAnimationReferenceTimeMovementList players)
	{
	}

	public static void SetSkin(CharacterReferences character, CharacterSkin skin)
	{
	}

	public static void ApplyTeamID(PlayerInstance player, int teamID)
	{
	}
}
