/*
 * Records per-frame debug snapshots of entities, their components and game events into a
 * FrameCollection, and writes or reads that collection as a binary log. Record builds one Frame by
 * reflecting over each event's and each component's public instance fields. Event values become
 * "name: value" strings, while component values stay as objects until Save turns them into
 * strings. Record also links event frames: frames from the last event frame up to the new one get
 * their nextEvent set, and the collection's PreviouseEvent moves forward. SaveToDisk picks a
 * timestamped, de-duplicated file under a Logs folder, and ReadFromDisk reads it back through
 * FrameCollection.Load.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using UnityEngine;


public static class Debug_WorldStates
{
    #region Saving and Loading
    /// <summary>
    /// Suffix counter for repeated names within the same second; each save counts up from zero past
    /// the names already taken.
    /// </summary>
    private static int EndIndex = 0;
    /// <summary>
    /// A maxFrameCount of 0 saves every buffered frame; any other value caps the count, and
    /// FrameCollection.Save then writes only the newest frames.
    /// </summary>
    public static void SaveToDisk(this FrameCollection worldStates, string name, int maxFrameCount = 0)
    {
        // Takes the parent of Application.dataPath, so the Logs folder sits beside the data folder
        // rather than inside it.
        string executablePath = Directory.GetParent(Application.dataPath).ToString();
        string path = Path.Combine(executablePath, "Logs");

        if (!Directory.Exists(path))
            Directory.CreateDirectory(path);

        // Checked again after creating it; if the folder is still missing, the save stops with a
        // warning instead of trying to open a file.
        if (!Directory.Exists(path))
        {
            Debug.LogWarning("Directory not created");
            return;
        }

        // The timestamp only goes down to seconds, so two saves in the same second share a base
        // name, and the loop below handles that.
        string date = DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss");

        string fileName = name + " " + date + ".log";
        string fullPath = Path.Combine(path, fileName);

        EndIndex = 0;
        // Example: if "name date.log" and "name date(1).log" already exist, the loop stops with
        // EndIndex 2 and the file is "name date(2).log".
        while (File.Exists(fullPath))
        {
            ++EndIndex;

            fileName = name + " " + date + "(" + EndIndex.ToString() + ").log";
            fullPath = Path.Combine(path, fileName);
        }

        using (FileStream stream = File.OpenWrite(fullPath))
        {
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                worldStates.Save(writer, maxFrameCount);
            }
        }
    }

    public static FrameCollection ReadFromDisk(string path)
    {
        using (FileStream stream = File.OpenRead(path))
        {
            using (BinaryReader reader = new BinaryReader(stream))
            {
                return FrameCollection.Load(reader);
            }
        }
    }
    #endregion

    /// <summary>
    /// The new frame is numbered one past the latest. For an empty collection that is 1, because
    /// LatestFrameIndex returns 0 there. eventErrors maps positions in events to error text.
    /// </summary>
    public static void Record(this FrameCollection WorldStates, EntityCollection entities, List<IGameEvent> events, Dictionary<int, string> eventErrors)
    {
        Frame frame = new Frame();
        frame.FrameIndex = WorldStates.LatestFrameIndex() + 1;
        frame.FrameTime = Time.time;
        frame.GameEvents = new Debug_GameEvent[events.Count];

        // The frame is added before it is filled, so LastBufferIndex already points at it when the
        // event links are walked below.
        WorldStates.AddFrame(frame);

        for (int event_index = 0; event_index < events.Count; ++event_index)
        {
            IGameEvent eventCore = events[event_index];

            Type gameEventType = eventCore.GetType();
            string name = gameEventType.Name;

            FieldInfo[] fieldInfos = gameEventType.GetFields(BindingFlags.Instance | BindingFlags.Public);

            string[] values = new string[fieldInfos.Length];
            for (int i = 0; i < fieldInfos.Length; ++i)
            {
                FieldInfo fieldInfo = fieldInfos[i];
                // A null public field is written as "null", as component values are saved.
                values[i] = fieldInfo.Name + ": " + (fieldInfo.GetValue(eventCore) ?? "null");
            }

            Debug_GameEvent gameEvent = new Debug_GameEvent();
            gameEvent.Name = name;
            gameEvent.ErrorMessage = string.Empty;
            gameEvent.Values = values;

            // An event with an error adds 3 more to EventValueCount on top of its fields plus one.
            // Example: 2 fields and an error add 6 in total.
            if (eventErrors.ContainsKey(event_index))
            {
                gameEvent.ErrorMessage = eventErrors[event_index];
                frame.EventValueCount += 3;
            }

            frame.GameEvents[event_index] = gameEvent;
            frame.EventValueCount += values.Length + 1;
        }

        frame.previouseEvent = WorldStates.PreviouseEvent;
        // Every event adds at least 1, so this holds whenever events is non-empty, and only such
        // frames become link targets.
        if (frame.EventValueCount > 0)
        {
            int latestIndex = frame.FrameIndex;
            // With PreviouseEvent at -1 (no event yet), the lookup clamps to StartBufferIndex,
            // because recorded frames start at 1. Every older buffered frame then gets this frame
            // as nextEvent.
            int insertIndex = WorldStates.GetBufferIndexByFrameIndex(WorldStates.PreviouseEvent);

            // Walks from the previous event frame up to, but not including, the new frame.
            // Example: previous event at frame 5, new frame 8: frames 5, 6 and 7 get nextEvent 8.
            while (insertIndex != WorldStates.LastBufferIndex)
            {
                WorldStates.Frames[insertIndex].nextEvent = latestIndex;

                insertIndex = WorldStates.ShifftBufferIndex(insertIndex, 1);
            }

            WorldStates.PreviouseEvent = latestIndex;
        }

        for (int entityIndex = 0; entityIndex < entities.Entities.Count; ++entityIndex)
        {
            Entity entity = entities.Entities[entityIndex];

            // Buckets entities by ID modulo Game.ID_CYCLE_COUNT, matching the slots in EntityCounts.
            frame.EntityCounts[entity.ID % Game.ID_CYCLE_COUNT]++;

            Debug_Entity debug_entity = new();

            for (int componentIndex = 0; componentIndex < entity.Components.Count; ++componentIndex)
            {
                IComponent component = entity.Components[componentIndex];

                int id = EntityCollection.ComponentTypeToID[component.GetType()];

                FieldInfo[] fieldInfos = component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public);

                object[] values = new object[fieldInfos.Length];
                // Counts each component's fields plus one. Example: components with 3 and 2 fields
                // give a ValueCount of 7.
                debug_entity.ValueCount += (fieldInfos.Length + 1);

                for (int i = 0; i < fieldInfos.Length; ++i)
                    values[i] = fieldInfos[i].GetValue(component);

                Debug_Component debug_Component = new Debug_Component();
                debug_Component.Active = entity.IsComponentActive(component.GetType());
                debug_Component.Values = values;

                // Dictionary.Add throws if two components of one entity map to the same ID.
                debug_entity.Components.Add(id, debug_Component);
            }

            // Likewise throws if two entities in the collection share an ID.
            frame.Entities.Add(entity.ID, debug_entity);
        }
    }

    /// <summary>
    /// Snapshot of one entity. Save writes ValueCount, then the component count, then each
    /// component ID followed by that component's data, and Load reads them back in the same order.
    /// </summary>
    public class Debug_Entity
    {
        public int ValueCount = 0;
        public Dictionary<int, Debug_Component> Components = new Dictionary<int, Debug_Component>();


        public Debug_Entity() { }


        public void Save(BinaryWriter writer)
        {
            writer.Write(ValueCount);

            writer.Write(Components.Count);
            foreach (KeyValuePair<int, Debug_Component> pair in Components)
            {
                writer.Write(pair.Key);

                pair.Value.Save(writer);
            }
        }

        public void Load(BinaryReader reader)
        {
            ValueCount = reader.ReadInt32();

            int count = reader.ReadInt32();
            for (int i = 0; i < count; ++i)
            {
                int id = reader.ReadInt32();
                Debug_Component component = new();

                component.Load(reader);
                Components.Add(id, component);
            }
        }
    }

    /// <summary>
    /// After Record, Values holds live field objects. After Load it holds strings, because Save
    /// writes each value's ToString() or "null".
    /// </summary>
    public class Debug_Component
    {
        public bool Active;
        public object[] Values;


        public Debug_Component() { }


        public void Save(BinaryWriter writer)
        {
            writer.Write(Active);

            writer.Write(Values.Length);
            for (int i = 0; i < Values.Length; ++i)
            {
                object value = Values[i];
                writer.Write(value == null ? "null" : value.ToString());
            }
        }

        public void Load(BinaryReader reader)
        {
            Active = reader.ReadBoolean();

            int count = reader.ReadInt32();
            Values = new object[count];
            for (int i = 0; i < count; ++i)
                Values[i] = reader.ReadString();
        }
    }

    /// <summary>
    /// Save writes Name, ErrorMessage, the value count and the values, and Load reads them in that
    /// order. BinaryWriter.Write(string) rejects null, so Record sets ErrorMessage to string.Empty
    /// when there is no error.
    /// </summary>
    public class Debug_GameEvent
    {
        public string Name;
        public string ErrorMessage;
        public string[] Values;


        public Debug_GameEvent() { }


        public void Save(BinaryWriter writer)
        {
            writer.Write(Name);
            writer.Write(ErrorMessage);

            writer.Write(Values.Length);
            for (int i = 0; i < Values.Length; ++i)
                writer.Write(Values[i]);
        }

        public void Load(BinaryReader reader)
        {
            Name = reader.ReadString();
            ErrorMessage = reader.ReadString();

            int count = reader.ReadInt32();
            Values = new string[count];
            for (int i = 0; i < count; ++i)
                Values[i] = reader.ReadString();
        }
    }
}
