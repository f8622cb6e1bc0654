/*
 * Exercises the systems of a running round by Host input and by placing rigid bodies directly:
 * ammunition packs, team zones from character selection, handball carrying, throwing and goals,
 * the HUD and the camera. Body and Shots look players up by index in the tuple lists. Most tests
 * move a body, step a few frames and compare the result; waits run in loops bounded by a frame
 * count, so a failure ends instead of hanging. The zone test goes through the menus by input alone
 * and reads the selection room's private level field to check teams.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The jobs of a running round: ammunition, team zones, handball, HUD and camera.</summary>
public class RoundTests : HostTest
{
	const int Fire = (int)EInputAction.Fire, Horizontal = (int)EInputAction.Horizontal;

	static Rigidbody2D Body(Level level, int player) => level.Objects.Entities.PlayerInstances.PlayerInstances[player].Player.RigidBody;

	static Shots Shots(Level level, int player) => level.Objects.Entities.PlayerHitboxShots.Shotses[player];

	[Fact]
	public void APackGivesItsShotsHidesAndComesBackAfterTheRespawnTime()
	{
		var level = PlayRound(EGameMode.FreeForAll, "Arena", -1, -1);
		var pack = level.LevelReferences.AmunitionReferences[0];
		Shots(level, 0).ShotsLeft = 1;
		// One frame on the pack at x = -5 picks it up; the body then moves away so it is not
		// standing there when the pack returns.
		Body(level, 0).position = new Vector2(-5, -9);
		Host.Frames(1);
		Body(level, 0).position = new Vector2(-14, -9);
		// The pack adds numberOfShots to the single shot left.
		Assert.Equal(1 + pack.numberOfShots, Shots(level, 0).ShotsLeft);
		Assert.False(pack.AmunitionSprite.enabled || pack.myCollider.enabled);
		Assert.True(pack.DisabledAmunitionSprite.enabled && pack.RespawnCountDown.enabled);
		// Two players: back after 22 s, the countdown filling meanwhile.
		Host.Frames(11 * 60);
		// After 11 of the 22 seconds the fill is half, 0.5.
		Assert.Equal(0.5f, pack.RespawnCountDown.fillAmount, 2);
		// 11 × 60 − 2 more frames end two frames short of 22 s; three more cross it and the pack
		// is back.
		Host.Frames(11 * 60 - 2);
		Assert.False(pack.myCollider.enabled);
		Host.Frames(3);
		Assert.True(pack.AmunitionSprite.enabled && pack.myCollider.enabled);
	}

	[Fact]
	public void AFullPlayerOnThePackLeavesItWhereItIs()
	{
		var level = PlayRound(EGameMode.FreeForAll, "Arena", -1, -1);
		int max = Game.Assets.CharacterSettings.MaxAmunition;
		Shots(level, 0).ShotsLeft = max;
		Body(level, 0).position = new Vector2(-5, -9);
		Host.Frames(2);
		// At MaxAmunition the player takes nothing and the pack's collider stays on.
		Assert.Equal(max, Shots(level, 0).ShotsLeft);
		Assert.True(level.LevelReferences.AmunitionReferences[0].myCollider.enabled);
	}

	[Fact]
	public void AZoneOfTheSelectionRoomGivesItsTeamWhichTheRoundKeeps()
	{
		Start();
		// From the start menu a tap on UIVertical and Submit lead into character selection, where
		// each player taps Fire twice.
		Host.Tap(0, (int)EInputAction.UIVertical, true);
		Host.Tap(0, (int)EInputAction.Submit);
		Host.Frames(2);
		for (int p = 0; p < 2; p++)
		{
			Host.Tap(p, Fire);
			Host.Tap(p, Fire);
		}
		// Red player 0 and blue player 1 swap zones.
		Host.Hold(0, Horizontal);
		Host.Hold(1, Horizontal, true);
		// 200 frames of walking carry each player into the other's zone.
		Host.Frames(200);
		Host.Release(0, Horizontal);
		Host.Release(1, Horizontal);
		var selection = Object.FindObjectOfType<CharacterSelection>();
		// The selection room's LevelObjects lives in the private field level, read by reflection.
		var room = (LevelObjects)typeof(CharacterSelection).GetField("level", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(selection);
		var players = room.Entities.PlayerKillSkinTeamInputs;
		// Player 0 now has team 1 and a blue team skin, player 1 team 0.
		Assert.Equal(new[] { 1, 0 }, new[] { players.TeamIDs[0].ID, players.TeamIDs[1].ID });
		Assert.Equal("Blue", players.PlayerSkins[0].Team.Name);
		Assert.Equal(Color.blue, room.Entities.PlayerInstances.PlayerInstances[0].Character.Arrow.color);

		// Into the round on Canyon.
		Host.Tap(0, (int)EInputAction.Start);
		// Start, one step on UIHorizontal and Submit lead into the round on Canyon, as the
		// SceneName check confirms; the loop then waits up to 600 frames for Playing.
		Host.Tap(0, (int)EInputAction.UIHorizontal);
		Host.Frames(30);
		Host.Tap(0, (int)EInputAction.Submit);
		for (int i = 0; i < 600 && Level.State != LevelState.Playing; i++)
			Host.Frames(1);
		Host.Frames(1);
		players = Level.Objects.Entities.PlayerKillSkinTeamInputs;
		Assert.Equal("Canyon", Level.SceneName);
		// The teams picked in the room carry into the round.
		Assert.Equal(new[] { 1, 0 }, new[] { players.TeamIDs[0].ID, players.TeamIDs[1].ID });
		Assert.Equal("Red", players.PlayerSkins[1].Team.Name);
	}

	[Fact]
	public void TheBallIsHeldAtTheHandAndThrownIntoAGoalScoresAndGoesBack()
	{
		var level = PlayRound(EGameMode.HandBall, "Ballpark", 0, 1);
		var ball = level.LevelReferences.BallReferences[0];
		var hand = level.Objects.Entities.PlayerInstances.PlayerInstances[0].Character.TargetHand;
		Host.Frames(60);
		// Sixty frames let the ball settle before player 0 is put under it on the floor.
		Body(level, 0).position = new Vector2(ball.transform.position.x, -9);
		Host.Frames(1);
		Assert.Same(hand, ball.transform.parent);
		Assert.Equal(hand.position, ball.transform.position);
		// While held, the ball is a child of the hand at its position, with physics off.
		Assert.False(ball.RigidBody.simulated);

		// Thrown up and right from there, it falls into the goal at blue's end: red, the thrower's team, scores.
		Body(level, 0).position = new Vector2(7.5f, -9);
		// Holding both aim axes aims up and right; the throw turns physics back on and unparents
		// the ball.
		Host.Hold(0, (int)EInputAction.AimHorizontal);
		Host.Hold(0, (int)EInputAction.AimVertical);
		Host.Tap(0, Fire);
		Assert.True(ball.RigidBody.simulated && ball.transform.parent == null);
		var score = level.UI.TeamScoreReferences[0].ScoreText;
		// Waits at most 60 frames for red's score to change.
		for (int i = 0; i < 60 && score.text == "0"; i++)
			Host.Frames(1);
		Assert.Equal("1", score.text);
		Assert.Equal("0", level.UI.TeamScoreReferences[1].ScoreText.text);
		// After the goal the ball is back at the origin.
		Assert.True(ball.RigidBody.position.magnitude < 0.01f);
	}

	[Fact]
	public void ABallThrownToTheLeftLeavesTheThrowerAtFullSpeed()
	{
		var level = PlayRound(EGameMode.HandBall, "Ballpark", 0, 1);
		var ball = level.LevelReferences.BallReferences[0];
		Host.Frames(60);
		// Half a unit right of the ball, so the pickup happens and the ball is then thrown left,
		// away from the thrower.
		Body(level, 0).position = new Vector2(ball.transform.position.x + 0.5f, -9);
		Host.Frames(1);
		var at = Body(level, 0).position;
		Host.Hold(0, (int)EInputAction.AimHorizontal, true);
		Host.Tap(0, Fire);
		Host.Frames(3);
		// Three frames on, the ball moves left faster than 39 units a second while the thrower has
		// moved less than 0.01.
		Assert.True(ball.RigidBody.velocity.x < -39);
		Assert.True((Body(level, 0).position - at).magnitude < 0.01f);
	}

	[Fact]
	public void TheThrowerCatchesTheBallAgainOnlyAfterLeavingIt()
	{
		var level = PlayRound(EGameMode.HandBall, "Ballpark", 0, 1);
		var ball = level.LevelReferences.BallReferences[0];
		Host.Frames(60);
		Body(level, 0).position = new Vector2(ball.transform.position.x, -9);
		Host.Frames(1);
		// Thrown at the floor, the ball stays at the thrower's feet.
		Host.Hold(0, (int)EInputAction.AimVertical, true);
		Host.Tap(0, Fire);
		// Thirty frames later the ball still lies free at the thrower's feet.
		Host.Frames(30);
		Assert.Null(ball.transform.parent);
		var at = Body(level, 0).position;
		// Stepping five units away for one frame and back lets the thrower catch it again.
		Body(level, 0).position = at + new Vector2(5, 0);
		Host.Frames(1);
		Body(level, 0).position = at;
		Host.Frames(1);
		Assert.NotNull(ball.transform.parent);
	}

	[Fact]
	public void AKilledCarrierDropsTheBallForGood()
	{
		var level = PlayRound(EGameMode.HandBall, "Ballpark", 0, 1);
		var ball = level.LevelReferences.BallReferences[0];
		var objects = level.Objects;
		Host.Frames(60);
		Body(level, 0).position = new Vector2(0, -9);
		Host.Frames(1);
		// A no-team bullet from the left kills player 0; the loop waits up to 30 frames for the
		// ball to leave its hand.
		CreateEntity.Bullet(objects, objects.GetClientID(), Body(level, 0).position + new Vector2(-1.5f, 1), Vector2.right, -1, -1, null, Color.white);
		for (int i = 0; i < 30 && ball.transform.parent != null; i++)
			Host.Frames(1);
		// The other player takes the dropped ball; the first, back in the round, shoots.
		Body(level, 1).position = new Vector2(ball.transform.position.x, -9);
		// 300 frames let player 1 pick up the ball and player 0 return; player 0's Fire must not
		// take it back.
		Host.Frames(300);
		Host.Tap(0, Fire);
		Assert.Same(objects.Entities.PlayerInstances.PlayerInstances[1].Character.TargetHand, ball.transform.parent);
	}

	[Fact]
	public void TheHudShowsKillsInFreeForAllAndTeamScoresInTeamRounds()
	{
		var level = PlayRound(EGameMode.FreeForAll, "Arena", -1, -1);
		level.Objects.Entities.PlayerKills.PlayerKillses[1].Kills.Add(level.Objects.Entities.PlayerKills.IDs[0]);
		Host.Frames(1);
		// Host.Show gives the HUD as text: in FreeForAll player 1's kill shows on its own row and
		// no team rows appear.
		Assert.Contains("Score Text 1: 1", Host.Show());
		Assert.DoesNotContain("Team Score", Host.Show());

		level = PlayRound(EGameMode.TeamDeathmatch, "Arena", 0, 1, 1);
		var kills = level.Objects.Entities.PlayerKills;
		// Both kills go to team 1 players, so team 1 shows 2 and team 0 shows 0.
		kills.PlayerKillses[1].Kills.Add(kills.IDs[0]);
		kills.PlayerKillses[2].Kills.Add(kills.IDs[0]);
		Host.Frames(1);
		Assert.Contains("Team Score Text 0: 0", Host.Show());
		Assert.Contains("Team Score Text 1: 2", Host.Show());
		// Two leading spaces match only player score rows, not "Team Score Text" ones.
		Assert.DoesNotContain("  Score Text", Host.Show());
	}

	[Fact]
	public void AThirdTeamPlaysTheRoundAndItsKillsCountForIt()
	{
		// Fox, Bear and Owl in their own teams: red, blue and green.
		var level = PlayRound(EGameMode.TeamDeathmatch, "Arena", -1, -1, -1);
		// No exception is logged while three teams are set up, and the countdown has reached
		// START.
		Assert.DoesNotContain("Exception", Output.ToString());
		Assert.Equal("START", level.UI.StartCountdown.CountdownText.text);
		var objects = level.Objects;
		var players = objects.Entities.PlayerInstances;
		int green = players.IDs[2];
		// The bullet names the third player as shooter with 3 as its team argument, and the kill
		// is expected on the HUD row for team 3.
		CreateEntity.Bullet(objects, objects.GetClientID(), (Vector2)players.PlayerInstances[1].Player.Root.position + new Vector2(-1.5f, 1), Vector2.right, green, 3, null, Color.white);
		Host.Frames(30);
		Assert.Contains("Team Score Text 3: 1", Host.Show());
	}

	[Fact]
	public void TheCameraKeepsThePlayersInViewInsideTheLevelAndShakesOnADeath()
	{
		var level = PlayRound(EGameMode.FreeForAll, "Arena", -1, -1);
		var camera = level.Camera;
		var limit = Game.Assets.DefaultCamerSetting.MaxBounds;
		Body(level, 0).position = new Vector2(-16, -9);
		Body(level, 1).position = new Vector2(10, -9);
		Host.Frames(120);
		// The view's half-height is orthographicSize and its half-width follows the screen's
		// aspect ratio.
		float height = camera.orthographicSize, width = height * Screen.width / Screen.height;
		var view = new Bounds((Vector2)camera.transform.position, new Vector2(width, height) * 2);
		Assert.True(view.Contains((Vector2)Body(level, 0).position) && view.Contains((Vector2)Body(level, 1).position));
		// The view must stay inside MaxBounds, within 0.1.
		Assert.True(view.min.x >= limit.min.x - 0.1f && view.max.x <= limit.max.x + 0.1f && view.min.y >= limit.min.y - 0.1f && view.max.y <= limit.max.y + 0.1f);

		// Still players keep a still camera until a bullet kills one.
		var before = camera.transform.position;
		Host.Frames(1);
		// With the players still, the camera moves less than 0.001 in a frame.
		Assert.True((camera.transform.position - before).magnitude < 0.001f);
		var objects = level.Objects;
		CreateEntity.Bullet(objects, objects.GetClientID(), Body(level, 1).position + new Vector2(-1.5f, 1), Vector2.right, -1, -1, null, Color.white);
		// Waits up to 30 frames for a PlayerDeaths entry; five frames later the camera is over 0.2
		// from its rest point and after 20 more is back within 0.05.
		for (int i = 0; i < 30 && objects.Entities.PlayerDeaths.Count == 0; i++)
			Host.Frames(1);
		Host.Frames(5);
		Assert.True((camera.transform.position - before).magnitude > 0.2f);
		Host.Frames(20);
		Assert.True((camera.transform.position - before).magnitude < 0.05f);
	}
}
