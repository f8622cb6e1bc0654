/*
 * One recorded frame of debug data: its index and time, per-bucket entity counts, entity snapshots
 * keyed by ID, its game events, and links to the previous and next frames that had events. The
 * binary stream carries no field names, so Save and Load must keep the same order: index, time,
 * counts, entities, event links, EventValueCount, then events.
 */
using System.IO;
using System.Collections.Generic;

using static Debug_WorldStates;


public class Frame
{
    public int FrameIndex;
    public float FrameTime;
    public int EventValueCount;

    public Debug_GameEvent[] GameEvents;
    /// <summary>
    /// One counter per bucket of entity ID modulo Game.ID_CYCLE_COUNT, the count that Save and
    /// Load write and read.
    /// </summary>
    public int[] EntityCounts = new int[Game.ID_CYCLE_COUNT];
    public Dictionary<int, Debug_Entity> Entities = new Dictionary<int, Debug_Entity>();

    public int previouseEvent = -1;      //-1 means there is no previous event
    public int nextEvent = -1;           //-1 means there are no events no more


    public Frame() { }


    public void Save(BinaryWriter writer)
    {
        writer.Write(FrameIndex);
        writer.Write(FrameTime);

        // Exactly Game.ID_CYCLE_COUNT counts are written with no length prefix, so a log only
        // loads correctly with the same ID_CYCLE_COUNT.
        for (int i = 0; i < Game.ID_CYCLE_COUNT; i++)
            writer.Write(EntityCounts[i]);

        writer.Write(Entities.Count);
        foreach (KeyValuePair<int, Debug_Entity> pair in Entities)
        {
            writer.Write(pair.Key);
            pair.Value.Save(writer);
        }

        writer.Write(previouseEvent);
        writer.Write(nextEvent);

        writer.Write(EventValueCount);

        // GameEvents must be set before Save; Record always assigns it, as an empty array when
        // there are no events.
        writer.Write(GameEvents.Length);
        foreach (var gameEvent in GameEvents)
            gameEvent.Save(writer);
    }

    public void Load(BinaryReader reader)
    {
        FrameIndex = reader.ReadInt32();
        FrameTime = reader.ReadSingle();

        for (int i = 0; i < Game.ID_CYCLE_COUNT; i++)
            EntityCounts[i] = reader.ReadInt32();

        int count = reader.ReadInt32();
        for (int i = 0; i < count; ++i)
        {
            int id = reader.ReadInt32();
            Debug_Entity entity = new();

            entity.Load(reader);
            Entities.Add(id, entity);
        }

        previouseEvent = reader.ReadInt32();
        nextEvent = reader.ReadInt32();

        EventValueCount = reader.ReadInt32();

        count = reader.ReadInt32();
        GameEvents = new Debug_GameEvent[count];
        for (int i = 0; i < count; ++i)
        {
            Debug_GameEvent gameEvent = new();
            gameEvent.Load(reader);

            GameEvents[i] = gameEvent;
        }
    }
}
