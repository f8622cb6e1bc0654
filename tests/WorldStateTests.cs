/*
 * Tests the frame recorder. FrameCollection keeps a fixed-size ring of entity and event snapshots
 * and links each frame to the nearest frames that hold events. It saves the frames to a binary
 * stream or a log file, and Debug_WorldStates reads them back as strings. One test records three
 * frames of a live round. The other fills a four-slot buffer with ten frames to check wrapping,
 * clamping and trimming on save.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldStateTests : HostTest
{
	/// <summary>
	/// The shooter id lets the tests tell events apart in the values read back.
	/// </summary>
	static BulletShootEvent Shot(int shooter) => new BulletShootEvent { ShooterID = shooter, Position = new Vector2(1, 2), Direction = Vector2.right };

	/// <summary>
	/// Position is reset to 0 before loading, so Load reads from the start of the stream. A
	/// maxFrameCount of 0 kept all four buffered frames and 2 kept the newest two.
	/// </summary>
	static FrameCollection RoundTrip(FrameCollection frames, int maxFrameCount = 0)
	{
		var stream = new MemoryStream();
		frames.Save(new BinaryWriter(stream), maxFrameCount);
		stream.Position = 0;
		return FrameCollection.Load(new BinaryReader(stream));
	}

	[Fact]
	public void RecordsALevelSavesItAndReadsItBack()
	{
		PlayRound(EGameMode.FreeForAll, "Arena", -1, -1);
		var objects = Level.Objects;
		// Sixteen slots are more than the three frames recorded, so nothing wraps here.
		var frames = new FrameCollection(16);
		var noErrors = new Dictionary<int, string>();
		frames.Record(objects.Entities, objects.LocalEvents, noErrors);
		Host.Frames(1);

		// The level runs the shot the frame it is recorded with; the next frame holds its bullet.
		objects.LocalEvents.Add(Shot(2));
		// The message under key 0 ends up as the ErrorMessage of this frame's single event.
		frames.Record(objects.Entities, objects.LocalEvents, new Dictionary<int, string> { { 0, "refused" } });
		Host.Frames(1);
		frames.Record(objects.Entities, objects.LocalEvents, noErrors);

		Frame first = frames.Frames[0], shot = frames.Frames[1], last = frames.Frames[2];
		Assert.Equal(new[] { 1, 2, 3 }, new[] { first.FrameIndex, shot.FrameIndex, last.FrameIndex });
		// The last frame holds exactly the live entity ids, compared in sorted order.
		Assert.Equal(Enumerable.Range(0, objects.Entities.Entities.Count).Select(i => objects.Entities.Entities[i].ID).OrderBy(i => i), last.Entities.Keys.OrderBy(i => i));
		Assert.Equal(new[] { 2, 8, 14 }, last.Entities.Keys.Where(id => id % 6 == 2).OrderBy(i => i));
		// The shot's bullet adds one to the count kept at index 2.
		Assert.Equal(first.EntityCounts[2] + 1, last.EntityCounts[2]);
		int shots = EntityCollection.ComponentTypeToID[typeof(Shots)], death = EntityCollection.ComponentTypeToID[typeof(PlayerDeath)];
		var player = last.Entities[2].Components;
		Assert.False(player[death].Active);
		Assert.True(player[shots].Active);
		// Firing lowers the player's shots value by one.
		Assert.Equal((int)first.Entities[2].Components[shots].Values[0] - 1, player[shots].Values[0]);

		var e = Assert.Single(shot.GameEvents);
		Assert.Equal("BulletShootEvent", e.Name);
		Assert.Equal("refused", e.ErrorMessage);
		Assert.Contains("ShooterID: 2", e.Values);
		Assert.Equal(e.Values.Length + 1 + 3, shot.EventValueCount);
		// Each frame links to the nearest other frame holding an event, or -1 if there is none.
		// Frame 1 points forward to 2, frame 3 points back to 2, and frame 2 itself links to
		// neither.
		Assert.Equal(new[] { 2, -1, -1 }, new[] { first.nextEvent, shot.nextEvent, last.nextEvent });
		Assert.Equal(new[] { -1, -1, 2 }, new[] { first.previouseEvent, shot.previouseEvent, last.previouseEvent });

		// Logs go beside the data folder, which is in the temp folder here.
		string logs = Path.Combine(Directory.GetParent(Application.dataPath).ToString(), "Logs");
		// Two saves under one name give two log files, so each save writes a file of its own.
		frames.SaveToDisk("ecstests");
		frames.SaveToDisk("ecstests");
		var files = Directory.GetFiles(logs, "ecstests *.log");
		Assert.Equal(2, files.Length);
		var read = Debug_WorldStates.ReadFromDisk(files[0]);
		Assert.Equal(3, read.Frames.Length);
		Assert.Equal(3, read.LatestFrameIndex());
		var back = read.Frames[2];
		Assert.Equal(last.Entities.Keys, back.Entities.Keys);
		Assert.Equal(last.EntityCounts, back.EntityCounts);
		Assert.Equal(last.FrameTime, back.FrameTime);
		// Read back, every value is a string, and null is written as "null".
		Assert.Equal(player[shots].Values.Select(v => v == null ? "null" : v.ToString()), back.Entities[2].Components[shots].Values);
		Assert.False(back.Entities[2].Components[death].Active);
		Assert.Equal(e.Values, read.Frames[1].GameEvents[0].Values);
		Assert.Equal("refused", read.Frames[1].GameEvents[0].ErrorMessage);
		Assert.Equal(2, read.Frames[0].nextEvent);
		Assert.Equal(2, back.previouseEvent);
	}

	[Fact]
	public void RingBufferKeepsTheNewestFramesOnceItWraps()
	{
		var entities = new EntityCollection();
		entities.AddEntity(0, new WallCollider());
		// Four slots take ten frames, so only frames 7 to 10 remain.
		var frames = new FrameCollection(4);
		for (int i = 1; i <= 10; i++)
			frames.Record(entities, i == 3 || i == 8 ? new List<IGameEvent> { Shot(i) } : new List<IGameEvent>(), new Dictionary<int, string>());

		Assert.Equal(7, frames.FirstFrameIndex());
		Assert.Equal(10, frames.LatestFrameIndex());
		Assert.Equal(8, frames.Frames[frames.GetBufferIndexByFrameIndex(8)].FrameIndex);
		// Frame indexes outside the kept range clamp: 1 is older than frame 7 and maps to the
		// oldest slot, and 99 maps to the newest.
		Assert.Equal(frames.StartBufferIndex, frames.GetBufferIndexByFrameIndex(1));
		Assert.Equal(frames.LastBufferIndex, frames.GetBufferIndexByFrameIndex(99));

		var read = RoundTrip(frames);
		Assert.Equal(new[] { 7, 8, 9, 10 }, read.Frames.Select(f => f.FrameIndex));
		// Links outlive eviction. Frames 7 and 8 still point back to frame 3, which is gone. Frame
		// 7 points forward to 8, which holds the second shot, and frames 9 and 10 point back to 8.
		Assert.Equal(new[] { 8, -1, -1, -1 }, read.Frames.Select(f => f.nextEvent));
		Assert.Equal(new[] { 3, 3, 8, 8 }, read.Frames.Select(f => f.previouseEvent));
		Assert.Equal("ShooterID: 8", read.Frames[1].GameEvents[0].Values[1]);
		Assert.Equal("null", read.Frames[3].Entities[0].Components[2].Values[0]);

		Assert.Equal(new[] { 9, 10 }, RoundTrip(frames, 2).Frames.Select(f => f.FrameIndex));
	}
}
