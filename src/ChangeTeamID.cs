/*
 * Game event that moves an existing player to another team, setting its TeamID component and skin
 * team before calling PlayerSystem.ApplyTeamID; a missing player is reported through
 * level.EventExeption.
 */
using UnityEngine;

public class ChangeTeamID : IGameEvent
{
	public int PlayerID;
	public int TeamID;

	public ChangeTeamID()
	{
	}
	
	public void Execute (LevelObjects level)
	{
		Entity playerEntity;
		if (level.GetEntity (PlayerID, out playerEntity))
		{
			var skin = playerEntity.GetComponent<PlayerSkin> ();
			var playerInstance = playerEntity.GetComponent<PlayerInstance> ();
			var teamID = playerEntity.GetComponent<TeamID> ();

			teamID.ID =  this.TeamID;
			// TeamID indexes TeamSkins directly, so it must be a valid index into that list.
			skin.Team = Game.Assets.TeamSkins [this.TeamID];

			PlayerSystem.ApplyTeamID (playerInstance, this.TeamID);
		}
		else
		{
			level.EventExeption("Player with ID {0} does not exist", PlayerID);
		}
	}

	public void PreLocalExecution (LevelObjects level)
	{
		
	}
}
