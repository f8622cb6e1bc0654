/*
 * Per-frame collision checks that turn ball contact with player triggers and goals into queued
 * events, which the event classes below apply to the level later. The only direct changes made
 * during the check are the ignore IDs that suppress repeats. BallAtachToPlayer puts a ball in a
 * player's hand, BallShotEvent releases it with a velocity and marks the shooter as ignoring it,
 * and BallHitGoal puts the ball back at its start position and increments the goal's count.
 */
using System.Collections.Generic;
using UnityEngine;

public static class BallSystem
{
	public static void CheckForBallCollisions(ref List<IGameEvent> events, BallList balls, PlayerHitboxShotList players, GoalList goals)
	{
		for (int i = 0; i < balls.Count; i++)
		{
			Ball ball = balls.Balls[i];
			int ballID = balls.IDs[i];
			// A carried ball is not tested against players, but the goal loop below still runs for
			// it.
			if (!ball.IsCatched)
			{
				for (int j = 0; j < players.Count; j++)
				{
					BoxCollider2D playerCollider = players.PlayerHitboxes[j].SimpleTrigger;
					if (ball.Reference.Trigger.IsTouching(playerCollider))
					{
						// The shooter's IgnoreBallID holds the ball it just shot, so that ball
						// cannot reattach to the shooter while they still overlap.
						if (ballID != players.Shotses[j].IgnoreBallID)
						{
							BallAtachToPlayer attach = Game.Pool.GetGameEvent<BallAtachToPlayer>();
							attach.BallID = balls.IDs[i];
							attach.PlayerID = players.IDs[j];
							events.Add(attach);
							// Only the first eligible player gets an attach event for this ball
							// per frame.
							break;
						}
					}
					else
					{
						// reset ball id
						if (ballID == players.Shotses[j].IgnoreBallID)
						{
							// Once the ball stops touching the shooter, the ignore is cleared and
							// that player can catch the ball again.
							players.Shotses[j].IgnoreBallID = -1;
						}
					}
				}
			}

			// check for goal hit
			for (int j = 0; j < goals.Count; j++)
			{
				int goalID = goals.IDs[j];
				if (ball.Reference.Trigger.IsTouching(goals.Goals[j].Collider))
				{
					// ball colliding goal is not an event that sould be processed every update
					if (ball.IgnoreGoalID != goalID)
					{
						// Recording the goal makes later frames of the same overlap skip. It is
						// cleared below when contact ends, so one pass through a goal yields one
						// BallHitGoal.
						ball.IgnoreGoalID = goalID;
						BallHitGoal hitEvent = Game.Pool.GetGameEvent<BallHitGoal>();
						hitEvent.BallID = ballID;
						hitEvent.GoalID = goals.IDs[j];
						events.Add(hitEvent);
					}
				}
				else
				{
					if (ball.IgnoreGoalID == goalID)
					{
						ball.IgnoreGoalID = -1;
					}
				}
			}
		}
	}
}


/// <summary>
/// event raised when a ball and a player touch each other
/// </summary>
public class BallAtachToPlayer : IGameEvent
{
	public int BallID;
	public int PlayerID;

	public void Execute(LevelObjects level)
	{
		Entity ballEntity;
		Entity playerEntity;
		// Both IDs must resolve to entities; otherwise the error is logged and nothing changes.
		if (level.GetEntity(BallID, out ballEntity)
				&& level.GetEntity(PlayerID, out playerEntity))
		{
			Ball ball = ballEntity.GetComponent<Ball>();
			Shots shots = playerEntity.GetComponent<Shots>();
			CharacterReferences character = playerEntity.GetComponent<PlayerInstance>().Character;
			ball.Attach(character.TargetHand);
			// CarryingBallID records which ball this player now holds.
			shots.CarryingBallID = BallID;
		}
		else
		{
			level.EventExeption("BallEntiy with id {0} or playerEntity with id {1} doesn not exist", BallID, PlayerID);
		}
	}

	public void PreLocalExecution(LevelObjects level)
	{
	}
}

public class BallShotEvent : IGameEvent
{
	public int BallID;
	public int PlayerID;
	public Vector2 Direction;

	public void Execute(LevelObjects level)
	{
		Entity ballEntity;
		Entity playerEntity;
		if (level.GetEntity(BallID, out ballEntity)
				&& level.GetEntity(PlayerID, out playerEntity))
		{
			Ball ball = ballEntity.GetComponent<Ball>();
			Shots shots = playerEntity.GetComponent<Shots>();
			PlayerReferences player = playerEntity.GetComponent<PlayerInstance>().Player;
			shots.CarryingBallID = -1;
			// CheckForBallCollisions reads this ignore ID to stop the ball from reattaching to the
			// shooter at once.
			shots.IgnoreBallID = BallID;
			ball.Detach();
			// The direction is scaled by 40, so a direction of (1, 0) gives a velocity of (40, 0).
			ball.Reference.RigidBody.velocity = Direction * 40;
		}
		else
		{
			level.EventExeption("BallEntiy with id {0} or playerEntity with id {1} doesn not exist", BallID, PlayerID);
		}
	}

	public void PreLocalExecution(LevelObjects level)
	{
	}
}

public class BallHitGoal : IGameEvent
{
	public int BallID;
	public int GoalID;

	public void Execute(LevelObjects level)
	{
		Entity ballEntity;
		Entity goalEntity;
		if (level.GetEntity(BallID, out ballEntity)
				&& level.GetEntity(GoalID, out goalEntity))
		{
			Ball ball = ballEntity.GetComponent<Ball>();
			Goal goal = goalEntity.GetComponent<Goal>();
			// StartPosition is recorded when LevelObjects creates the ball. All motion is cleared,
			// so the ball restarts at rest.
			ball.Reference.RigidBody.position = ball.StartPosition;
			ball.Reference.RigidBody.velocity = Vector2.zero;
			ball.Reference.RigidBody.angularVelocity = 0;
			if (ball.IsCatched)
			{
				// A carried ball is detached so it no longer follows the hand.
				ball.Detach();
			}
			goal.GoalCount++;
		}
		else
		{
			level.EventExeption("BallEntiy with id {0} or goalEntity with id {1} doesn not exist", BallID, GoalID);
		}
	}

	public void PreLocalExecution(LevelObjects level)
	{
	}
}
