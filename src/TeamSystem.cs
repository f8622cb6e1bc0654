/*
 * Keeps team membership and scores in step with the level. AssignTeams queues a ChangeTeamID for
 * each player touching a team-assignment zone of another team, and CalculateTeamScore rebuilds
 * every team's score from scratch according to the game mode.
 */
using UnityEngine;

public static class TeamSystem
{
	public static void AssignTeams( ref System.Collections.Generic.List<IGameEvent> events, TeamAssignmentList teamAssignments, TeamIDPlayerColliderList players)
	{
		for (int i = 0; i < players.Count; i++)
		{
			var playerCollider = players.PlayerColliders[i].Collider;
			int teamID = players.TeamIDs[i].ID;
			for (int j = 0; j < teamAssignments.Count; j++)
			{
				var teamAssignment = teamAssignments.TeamAssignments[j];
				var teamAssignmentCollider = teamAssignment.Collider;

				if (teamAssignmentCollider.IsTouching (playerCollider))
				{
					if (teamAssignment.TeamID != teamID)
					{
						var e = Game.Pool.GetGameEvent<ChangeTeamID>();
						e.PlayerID = players.IDs[i];
						e.TeamID = teamAssignment.TeamID;
						events.Add(e);
					}
					// Only the first touched zone counts; touching a zone of the player's own team
					// ends the search without an event.
					break;
				}
			}
		}
	}

	public static void CalculateTeamScore(TeamScoresList TeamScores, PlayerKillTeamsList playerKillTeams, GoalTeamIDList goals)
	{
		// A team's position j in TeamScores is taken as its team ID; in TeamDeathmatch, two team-1
		// players with 2 and 3 kills give team 1 a score of 5.
		for (int j = 0; j < TeamScores.Count; j++)
		{
			var scoore = TeamScores.TeamScores[j];
			scoore.Score = 0;
			// Adding new kills to Team
			if( Game.GameMode == EGameMode.TeamDeathmatch)
			{
				for (int i = 0; i < playerKillTeams.Count; i++)
				{
					if( playerKillTeams.TeamIDs[i].ID == j )
					{
						scoore.Score += playerKillTeams.PlayerKillses[i].Kills.Count;
					}
				}
			}

			// adding new goals to score
			if( Game.GameMode == EGameMode.HandBall)
			{
				for (int i = 0; i < goals.Count; i++)
				{
					if( goals.TeamIDs[i].ID == j )
					{
						scoore.Score += goals.Goals[i].GoalCount;
					}
				}
			}
		}
	}
}
