/*
 * Plays rounds in the running game and checks how bullets, the turret, backgrounds, the heatmap
 * recorder and two debug behaviours work together frame by frame. Each test starts a round through
 * PlayRound or starts the host bare, adds objects or moves the camera and players, steps
 * Host.Frames, and then compares positions, time scales, mesh vertices or private fields with
 * values worked out from the game's settings.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The joins between the game's parts that issue 4 mended, and the two debug behaviours.</summary>
public class JoinTests : HostTest
{
	/// <summary>
	/// Spawns a bullet with no shooter or team (the two -1 arguments) under a fresh client ID and
	/// returns its transform so its travel can be measured.
	/// </summary>
	static Transform BulletAt(Level level, Vector2 position, Vector2 direction)
	{
		var objects = level.Objects;
		int id = objects.GetClientID();
		return CreateEntity.Bullet(objects, id, position, direction, -1, -1, null, Color.white).GetComponent<Bullet>().Reference.transform;
	}

	[Fact]
	public void BulletsTravelOnTheirLocalTimeAndSlowDownInsideAnOpenSphere()
	{
		var level = PlayRound(EGameMode.FreeForAll, "Arena", -1, -1);
		var free = BulletAt(level, new Vector2(3, 0), Vector2.right);
		var start = free.position;
		Host.Frames(1);
		// With nothing slowing it, one frame moves the bullet BulletSpeed times FrameTime along x,
		// compared to three decimals.
		Assert.Equal(Game.Assets.Modifier.BulletSpeed * Host.FrameTime, free.position.x - start.x, 3);

		// A bullet of no team beside a player opens that player's sphere, which then slows it.
		var player = level.Objects.Entities.PlayerInstances.PlayerInstances[0].Player.Root.position;
		var near = BulletAt(level, (Vector2)player + new Vector2(1.5f, 1), Vector2.up);
		// Four frames let the sphere open before the single frame whose travel is measured at
		// SLOMOTION_TIME_SCALE.
		Host.Frames(4);
		float before = near.position.y;
		Host.Frames(1);
		Assert.Equal(Game.Assets.Modifier.BulletSpeed * Host.FrameTime * TimeManager.SLOMOTION_TIME_SCALE, near.position.y - before, 3);
	}

	[Fact]
	public void TheTurretShootsAfterItsStartDelayAndThenEveryInterval()
	{
		var level = PlayRound(EGameMode.FreeForAll, "Arena", -1, -1);
		var turret = level.LevelReferences.TuretReferences[0];
		var bullets = level.Objects.Entities.BulletTimeTeams;
		// Stops two frames short of StartDelay; the next four frames cross it, so exactly one
		// bullet appears.
		Host.Frames((int)(turret.StartDelay / Host.FrameTime) - 2);
		Assert.Equal(0, bullets.Count);
		Host.Frames(4);
		Assert.Equal(1, bullets.Count);
		// A turret bullet carries -1 as ShooterID and flies right.
		Assert.Equal(-1, bullets.Bullets[0].ShooterID);
		Assert.True((bullets.Bullets[0].Direction - Vector2.right).magnitude < 1e-4f);
		// The first bullet has hit the far wall by then; the new one has just left the turret.
		Host.Frames((int)(turret.ShotInterval / Host.FrameTime));
		Assert.Equal(1, bullets.Count);
		Assert.True(bullets.Bullets[0].Reference.transform.position.x < turret.transform.position.x + 1);
	}

	[Fact]
	public void TheTurretSlowsOnlyInASphereOpenAroundIt()
	{
		var level = PlayRound(EGameMode.FreeForAll, "Arena", -1, -1);
		var turret = level.Objects.Entities.TuretTimes.LocalTimeScales[0];
		var player = level.Objects.Entities.PlayerInstances.PlayerInstances[0].Player.RigidBody;
		// A sphere on top of the bounce wall (near the level's origin, far from the turret), then one beside the turret.
		foreach (var at in new[] { new Vector2(0, 2), new Vector2(-14, 6) })
		{
			player.position = at;
			BulletAt(level, at + new Vector2(1.5f, 1), Vector2.up);
			Host.Frames(4);
			Assert.True(level.Objects.Entities.SlomotionCircles.SlomotionCircles[0].IsActive);
			// At x = 0 the turret's Scale is expected to stay 1; at x = -14 it drops to
			// SLOMOTION_TIME_SCALE.
			Assert.Equal(at.x < 0 ? TimeManager.SLOMOTION_TIME_SCALE : 1, turret.Scale);
			Host.Frames(60);
		}
	}

	[Fact]
	public void ABackgroundFollowsTheCameraAtItsSpeed()
	{
		var level = PlayRound(EGameMode.FreeForAll, "Arena", -1, -1);
		var background = level.LevelReferences.Backgrounds[0];
		level.Camera.transform.position += new Vector3(4, 2, 0);
		Host.Frames(1);
		// The shift is measured from DefaultCameraPosition after the frame instead of being taken
		// as (4, 2), and z is dropped so only the plane counts.
		var cameraShift = level.Camera.transform.position - level.Objects.DefaultCameraPosition.Position;
		cameraShift.z = 0;
		Assert.True(cameraShift.magnitude > 1);
		// The background is expected to move by half the camera's shift from its StartPosition.
		Assert.Equal(background.StartPosition + cameraShift * 0.5f, background.Target.position);
	}

	[Fact]
	public void TheMainScenesHeatmapWritesThePlayersPositionsDuringPlayWhenTheRunEnds()
	{
		var players = PlayRound(EGameMode.FreeForAll, "Canyon", -1, -1).Objects.Entities.PlayerInstances;
		Host.Hold(0, (int)EInputAction.Horizontal);
		Host.Hold(1, (int)EInputAction.Horizontal, true);
		var positions = new HashSet<string>();
		// 121 samples, frame 0 included, record every position either player takes, as "ID: (x,
		// y)".
		for (int i = 0; i <= 120; i++)
		{
			if (i > 0)
				Host.Frames(1);
			for (int p = 0; p < 2; p++)
				positions.Add(players.IDs[p] + ": " + (Vector2)players.PlayerInstances[p].Player.Root.position);
		}
		// Quitting ends the run; only afterwards is the heatmap file read.
		Host.Quit();
		var files = Directory.GetFiles(Path.Combine(Directory.GetParent(Application.dataPath).ToString(), "Heatmaps"), "*.hmp");
		var lines = File.ReadAllLines(Assert.Single(files));
		// Two seconds of play, a sample of each player every half second.
		Assert.InRange(lines.Length, 8, 10);
		// Each line loses its last space-separated field, and the rest must match a recorded
		// sample.
		Assert.All(lines, line => Assert.Contains(line[..line.LastIndexOf(' ')], positions));
	}

	[Fact]
	public void TheBubbleMeshEndsAtTheWallsItsRaysHitAndAtItsRadiusElsewhere()
	{
		Start();
		var wall = new GameObject("Wall");
		wall.transform.position = new Vector3(3, 0, 0);
		wall.AddComponent<BoxCollider2D>().size = new Vector2(2, 20);
		var bubble = new GameObject("Bubble").AddComponent<BubleTest>();
		bubble.Resolution = 4;
		bubble.Radius = 5;
		bubble.Mesh = bubble.gameObject.AddComponent<MeshFilter>();
		Host.Frames(2);
		var vertices = bubble.Mesh.mesh.vertices;
		// Resolution 4 is expected to give five vertices.
		Assert.Equal(5, vertices.Length);
		// The wall spans x = 2 to 4, so the ray to the right stops at x = 2, while the ray to the
		// left reaches the full radius at x = -5.
		Assert.Contains(vertices, v => Mathf.Abs(v.x - 2) < 1e-4f && Mathf.Abs(v.y) < 1e-4f);
		Assert.Contains(vertices, v => Mathf.Abs(v.x + 5) < 1e-4f && Mathf.Abs(v.y) < 1e-4f);
	}

	[Theory]
	[InlineData(4, true)]
	[InlineData(-4, false)]
	public void CollisionDetectionFindsWhenTwoMovingSpheresTouch(float target2Y, bool touching)
	{
		Start();
		Transform At(string name, float x, float y)
		{
			var t = new GameObject(name).transform;
			t.position = new Vector3(x, y, 0);
			return t;
		}
		var test = new GameObject("Collision").AddComponent<CollisionDetectionTest>();
		test.Sphere1 = At("Sphere 1", -4, 0);
		test.Target1 = At("Target 1", 4, 0);
		test.Sphere2 = At("Sphere 2", 0, -4);
		// With target y = -4 the second sphere stays at (0, -4), four units from the first
		// sphere's path along y = 0, so they never touch.
		test.Target2 = At("Target 2", 0, target2Y);
		Host.Frames(2);
		// isTouching and t are private and read by reflection.
		T Field<T>(string name) => (T)typeof(CollisionDetectionTest).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(test);
		Assert.Equal(touching, Field<bool>("isTouching"));
		// At time t the centres are (-4 + 8t, 0) and (0, -4 + 8t), √2·|8t − 4| apart; setting that
		// to 1 gives about 0.412.
		if (touching)
			// Unit spheres meet when their centres are 1 apart: at t = 1/2 - 1/(8 sqrt 2).
			Assert.Equal(0.5f - 1f / (8 * Mathf.Sqrt(2)), Field<float>("t"), 3);
	}
}
