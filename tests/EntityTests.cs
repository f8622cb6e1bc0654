/*
 * Checks that EntityCollection keeps its tuple lists in step with entities and their active
 * components, and that IDList hands out free IDs per residue range. AssertTuples is the shared
 * check: after each change it compares every TupleList with its mask and with the entities,
 * reading list internals through reflection. The tests add, disable, enable and remove components
 * and entities in turn, and the last one reads the IDs given out in a real handball round.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class EntityTests : HostTest
{
	/// <summary>
	/// Every list holds exactly the entities whose active mask completes its TupleMasks entry, once
	/// each, and each row's components are that entity's.
	/// </summary>
	static void AssertTuples(EntityCollection entities)
	{
		for (int t = 0; t < entities.Tuples.Length; t++)
		{
			TupleList list = entities.Tuples[t];
			// An entity belongs in the list only when every bit of this mask is set in its
			// ActiveComponents, so a disabled component takes it out even while still attached.
			ulong mask = EntityCollection.TupleMasks[t];
			// IDs is read by reflection so one check fits every concrete list type; only the first
			// Count entries are read.
			int[] ids = (int[])list.GetType().GetField("IDs").GetValue(list);
			var members = ids.Take(list.Count).ToList();
			for (int i = 0; i < entities.Entities.Count; i++)
			{
				Entity e = entities.Entities[i];
				Assert.True(((e.ActiveComponents & mask) == mask) == members.Contains(e.ID), $"entity {e.ID} in {list.GetType().Name}");
			}
			// Equal counts catch an entity listed twice, as enabling an already active component
			// could cause.
			Assert.Equal(members.Count, members.Distinct().Count());
			// Component columns are the public array fields whose element type implements
			// IComponent; each row must hold the very instance that the entity with that row's ID
			// carries.
			foreach (var field in list.GetType().GetFields().Where(f => f.FieldType.IsArray && typeof(IComponent).IsAssignableFrom(f.FieldType.GetElementType())))
			{
				var column = (Array)field.GetValue(list);
				for (int row = 0; row < list.Count; row++)
				{
					Entity e = entities.Entities.GetByID(ids[row]);
					Assert.NotNull(column.GetValue(row));
					Assert.Same(e.Components.First(c => field.FieldType.GetElementType().IsInstanceOfType(c)), column.GetValue(row));
				}
			}
		}
	}

	/// <summary>
	/// Each call makes fresh instances, so two players never share a component object and
	/// Assert.Same can tell their rows apart.
	/// </summary>
	static IComponent[] Player() => new IComponent[] { new PlayerInstance(), new TeamID(), new LocalInput(), new PlayerHitbox(), new CameraTarget(), new PlayerState(), new PlayerMovement(), new Teleportable(), new PlayerCollider(), new PlayerAnimation(), new Shots(), new PlayerDeath(), new PlayerSkin(), new PlayerKills(), new SlomotionTrigger(), new SlomotionCircle(), new LocalTimeScale(), new SlomotionAnimation() };

	[Fact]
	public void TuplesFollowAddedEnabledDisabledAndRemovedComponents()
	{
		var entities = new EntityCollection();
		entities.AddEntity(2, Player());
		entities.AddEntity(8, Player());
		entities.AddEntity(6, new Bullet(), new DangerTrigger(), new TeamID(), new LocalTimeScale(), new SlomotionTrail(), new Teleportable());
		AssertTuples(entities);

		entities.DisableComponents(2, typeof(PlayerDeath));
		entities.DisableComponents(8, typeof(PlayerHitbox), typeof(PlayerMovement));
		AssertTuples(entities);
		// Disabling keeps the component attached: GetComponent still finds it while
		// IsComponentActive is false.
		Assert.False(entities.Entities.GetByID(8).IsComponentActive<PlayerHitbox>());
		Assert.NotNull(entities.Entities.GetByID(8).GetComponent<PlayerHitbox>());

		// Enabling an active component again must not add the entity twice.
		entities.EnableComponents(8, typeof(PlayerHitbox), typeof(PlayerMovement));
		entities.EnableComponents(8, typeof(PlayerHitbox));
		entities.AddComponent(2, new Score());
		AssertTuples(entities);
		Assert.Equal(1, entities.PlayerShotScores.Count);

		// Removing a disabled component leaves the lists alone; removing an active one drops the
		// entity from the lists it completed.
		entities.RemoveComponent<PlayerDeath>(2);
		entities.RemoveComponent<Score>(2);
		AssertTuples(entities);
		Assert.Null(entities.Entities.GetByID(2).GetComponent<PlayerDeath>());
		Assert.Equal(0, entities.PlayerShotScores.Count);
	}

	[Fact]
	public void RemovedEntityLeavesItsListsAndIsReused()
	{
		// Start brings up the game so Game.Pool exists to take the removed entity's Shots.
		Start();
		var entities = new EntityCollection();
		var first = entities.AddEntity(2, Player());
		entities.AddEntity(8, Player());
		entities.AddComponent(2, new Score());
		entities.DisableComponents(2, typeof(PlayerDeath), typeof(PlayerHitbox));
		var shots = first.GetComponent<Shots>();
		entities.RemoveEntity(2);
		AssertTuples(entities);
		Assert.False(entities.Entities.HasID(2));
		Assert.Equal(1, entities.Players.Count);
		Assert.Contains(shots, Game.Pool.ShotsPools);

		var bullet = entities.AddEntity(14, new Bullet(), new TeamID(), new LocalTimeScale());
		// The freed Entity object is handed out again for ID 14 and holds only the three new
		// components.
		Assert.Same(first, bullet);
		Assert.Equal(3, bullet.Components.Count);
		AssertTuples(entities);
	}

	[Fact]
	public void FreeIDsAreFoundPerRange()
	{
		var list = new IDList<string>(2);
		foreach (int id in new[] { 0, 1, 2, 6, 8 })
			list.Add("e" + id, id);
		// Ranges are residues mod 6: IDs 0 and 6 fill range 0, so 12 is next; range 1 holds only
		// 1, giving 7; range 2 holds 2 and 8, giving 14.
		Assert.Equal(12, list.GetFreeID(0, 6));
		Assert.Equal(7, list.GetFreeID(1, 6));
		Assert.Equal(14, list.GetFreeID(2, 6));
		list.Add("e12", 12);
		list.RemoveAtID(6);
		// With 12 added and 6 removed, range 0 gets 6 back.
		Assert.Equal(6, list.GetFreeID(0, 6));
		Assert.Equal("e12", list.GetByID(12));
		Assert.Equal(-1, list.FindID(s => s == "e6"));
		Assert.Equal(8, list.FindID(s => s == "e8"));
	}

	[Fact]
	public void LevelObjectsTakeIDsFromTheirRanges()
	{
		PlayRound(EGameMode.HandBall, "Ballpark", 0, 1);
		var objects = Level.Objects;
		AssertTuples(objects.Entities);
		Assert.All(Enumerable.Range(0, objects.Entities.Entities.Count).Select(i => objects.Entities.Entities[i]), e =>
			Assert.Equal(e.GetComponent<PlayerInstance>() != null ? 2 : e.GetComponent<Ball>() != null ? 1 : 0, e.ID % 6));
		Assert.Equal(new[] { 2, 8 }, objects.Entities.Players.IDs.Take(2).OrderBy(i => i));

		int wall = objects.Entities.WallColliders.IDs[0];
		objects.Entities.RemoveEntity(wall);
		// The freed wall ID comes back as the next local ID; client IDs share the players' residue
		// 2, so with 2 and 8 held the next is 14, and the server ID at residue 1 is 7.
		Assert.Equal(wall, objects.GetLocalID());
		Assert.Equal(14, objects.GetClientID());
		Assert.Equal(7, objects.GetServerID());
	}
}
