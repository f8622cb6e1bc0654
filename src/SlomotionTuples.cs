/*
 * Stores entities that carry slow-motion, danger-trigger and local time scale components in lists
 * of parallel arrays. These cover trigger circles and danger triggers with their teams,
 * LocalTimeScale paired with an animation, particle, sound or trail component, and time scales
 * alone. In every list, Add writes a full row at index Count after growing all arrays if needed,
 * and Remove moves the last row into the removed one. IndexOf scans indices below Count, and Clear
 * nulls component slots and sets Count to zero. An entity with a LocalTimeScale can be in several
 * of these lists at once, each giving it its own index.
 */
using UnityEngine;

#region SlomotionTriggers

/// <summary>
/// Rows pair an entity ID with its SlomotionCircle.
/// </summary>
public class SlomotionCircleList : TupleList
{
    public int[] IDs = new int[4];
    public SlomotionCircle[] SlomotionCircles = new SlomotionCircle[4];


    public override void Add(Entity entity)
    {
        if (Count >= IDs.Length)
        {
            ListUtil.EnlargeArray(ref IDs);
            ListUtil.EnlargeArray(ref SlomotionCircles);
        }
        IDs[Count] = entity.ID;
        SlomotionCircles[Count] = entity.GetComponent<SlomotionCircle>();
        Count++;
    }

    public override void Remove(int entityID)
    {
        // With a single row, index is 0 and Count becomes 0. The row is copied onto itself and
        // then zeroed and nulled, leaving an empty list.
        var index = IndexOf(entityID);
        Count--;
        IDs[index] = IDs[Count];
        IDs[Count] = 0;
        SlomotionCircles[index] = SlomotionCircles[Count];
        SlomotionCircles[Count] = null;
    }

    public override int IndexOf(int id)
    {
        for (var i = 0; i < Count; i++)
        {
            if (IDs[i] == id)
            {
                return i;
            }
        }
        return -1;
    }

    public override void Clear()
    {
        System.Array.Clear(SlomotionCircles, 0, Count);
        Count = 0;
    }
}

/// <summary>
/// Starts with sixteen slots per array; each row holds a DangerTrigger and the entity's TeamID.
/// </summary>
public class DangerTriggerTeamList : TupleList
{
    public int[] IDs = new int[16];
    public DangerTrigger[] DangerTriggers = new DangerTrigger[16];
    public TeamID[] TeamIDs = new TeamID[16];


    public override void Add(Entity entity)
    {
        if (Count >= IDs.Length)
        {
            ListUtil.EnlargeArray(ref IDs);
            ListUtil.EnlargeArray(ref DangerTriggers);
            ListUtil.EnlargeArray(ref TeamIDs);
        }
        IDs[Count] = entity.ID;
        DangerTriggers[Count] = entity.GetComponent<DangerTrigger>();
        // Components are fetched once per add and cached; whatever GetComponent returns is stored
        // without a check.
        TeamIDs[Count] = entity.GetComponent<TeamID>();
        Count++;
    }

    public override void Remove(int entityID)
    {
        var index = IndexOf(entityID);
        Count--;
        IDs[index] = IDs[Count];
        IDs[Count] = 0;
        // IDs, DangerTriggers and TeamIDs must move together so that index i keeps naming one
        // entity in all three arrays.
        DangerTriggers[index] = DangerTriggers[Count];
        DangerTriggers[Count] = null;
        TeamIDs[index] = TeamIDs[Count];
        TeamIDs[Count] = null;
    }

    public override int IndexOf(int id)
    {
        for (var i = 0; i < Count; i++)
        {
            if (IDs[i] == id)
            {
                return i;
            }
        }
        return -1;
    }

    public override void Clear()
    {
        System.Array.Clear(DangerTriggers, 0, Count);
        // TeamIDs is cleared along with DangerTriggers so that no TeamID stays referenced from a
        // dead row.
        System.Array.Clear(TeamIDs, 0, Count);
        Count = 0;
    }
}

/// <summary>
/// Each row groups an entity's SlomotionTrigger, SlomotionCircle and TeamID. The circle component
/// also appears on its own in SlomotionCircleList, under a separate index.
/// </summary>
public class SlomotionTriggerCircleTeamList : TupleList
{
    public int[] IDs = new int[4];
    public SlomotionTrigger[] SlomotionTriggers = new SlomotionTrigger[4];
    public SlomotionCircle[] SlomotionCircles = new SlomotionCircle[4];
    public TeamID[] TeamIDs = new TeamID[4];


    public override void Add(Entity entity)
    {
        // With four starting slots, the fifth Add finds Count equal to IDs.Length and enlarges all
        // four arrays before writing index 4.
        if (Count >= IDs.Length)
        {
            ListUtil.EnlargeArray(ref IDs);
            ListUtil.EnlargeArray(ref SlomotionTriggers);
            ListUtil.EnlargeArray(ref SlomotionCircles);
            ListUtil.EnlargeArray(ref TeamIDs);
        }
        IDs[Count] = entity.ID;
        SlomotionTriggers[Count] = entity.GetComponent<SlomotionTrigger>();
        SlomotionCircles[Count] = entity.GetComponent<SlomotionCircle>();
        TeamIDs[Count] = entity.GetComponent<TeamID>();
        Count++;
    }

    public override void Remove(int entityID)
    {
        var index = IndexOf(entityID);
        Count--;
        IDs[index] = IDs[Count];
        IDs[Count] = 0;
        SlomotionTriggers[index] = SlomotionTriggers[Count];
        SlomotionTriggers[Count] = null;
        SlomotionCircles[index] = SlomotionCircles[Count];
        SlomotionCircles[Count] = null;
        TeamIDs[index] = TeamIDs[Count];
        TeamIDs[Count] = null;
    }

    public override int IndexOf(int id)
    {
        for (var i = 0; i < Count; i++)
        {
            // IDs are compared by value, so an ID added twice is found at the lower of its two
            // rows.
            if (IDs[i] == id)
            {
                return i;
            }
        }
        return -1;
    }

    public override void Clear()
    {
        System.Array.Clear(SlomotionTriggers, 0, Count);
        System.Array.Clear(SlomotionCircles, 0, Count);
        System.Array.Clear(TeamIDs, 0, Count);
        Count = 0;
    }
}

#endregion

/// <summary>
/// Pairs an entity's LocalTimeScale with its SlomotionAnimation at each index.
/// </summary>
public class TimeScaleAnimationList : TupleList
{
    public int[] IDs = new int[4];
    public LocalTimeScale[] LocalTimeScales = new LocalTimeScale[4];
    public SlomotionAnimation[] SlomotionAnimations = new SlomotionAnimation[4];


    public override void Add(Entity entity)
    {
        if (Count >= IDs.Length)
        {
            ListUtil.EnlargeArray(ref IDs);
            ListUtil.EnlargeArray(ref LocalTimeScales);
            ListUtil.EnlargeArray(ref SlomotionAnimations);
        }
        IDs[Count] = entity.ID;
        LocalTimeScales[Count] = entity.GetComponent<LocalTimeScale>();
        SlomotionAnimations[Count] = entity.GetComponent<SlomotionAnimation>();
        Count++;
    }

    public override void Remove(int entityID)
    {
        // Example with IDs [3,8] and Count 2: removing 3 gives index 0 and Count 1. IDs[0] becomes
        // 8 and IDs[1] becomes 0, and both component arrays shift row 1 into row 0 the same way.
        var index = IndexOf(entityID);
        Count--;
        IDs[index] = IDs[Count];
        IDs[Count] = 0;
        LocalTimeScales[index] = LocalTimeScales[Count];
        LocalTimeScales[Count] = null;
        SlomotionAnimations[index] = SlomotionAnimations[Count];
        SlomotionAnimations[Count] = null;
    }

    public override int IndexOf(int id)
    {
        for (var i = 0; i < Count; i++)
        {
            if (IDs[i] == id)
            {
                return i;
            }
        }
        return -1;
    }

    public override void Clear()
    {
        System.Array.Clear(LocalTimeScales, 0, Count);
        System.Array.Clear(SlomotionAnimations, 0, Count);
        Count = 0;
    }
}


/// <summary>
/// Same pairing as TimeScaleAnimationList, but with a SlomotionParticle beside the LocalTimeScale.
/// </summary>
public class TimeScaleParticleList : TupleList
{
    public int[] IDs = new int[4];
    public LocalTimeScale[] LocalTimeScales = new LocalTimeScale[4];
    public SlomotionParticle[] SlomotionParticles = new SlomotionParticle[4];


    public override void Add(Entity entity)
    {
        if (Count >= IDs.Length)
        {
            ListUtil.EnlargeArray(ref IDs);
            ListUtil.EnlargeArray(ref LocalTimeScales);
            ListUtil.EnlargeArray(ref SlomotionParticles);
        }
        IDs[Count] = entity.ID;
        LocalTimeScales[Count] = entity.GetComponent<LocalTimeScale>();
        SlomotionParticles[Count] = entity.GetComponent<SlomotionParticle>();
        Count++;
    }

    public override void Remove(int entityID)
    {
        var index = IndexOf(entityID);
        Count--;
        IDs[index] = IDs[Count];
        IDs[Count] = 0;
        LocalTimeScales[index] = LocalTimeScales[Count];
        LocalTimeScales[Count] = null;
        SlomotionParticles[index] = SlomotionParticles[Count];
        SlomotionParticles[Count] = null;
    }

    public override int IndexOf(int id)
    {
        for (var i = 0; i < Count; i++)
        {
            if (IDs[i] == id)
            {
                return i;
            }
        }
        return -1;
    }

    public override void Clear()
    {
        // Only the component arrays are reset; IDs keep old values that IndexOf never inspects
        // once Count is 0.
        System.Array.Clear(LocalTimeScales, 0, Count);
        System.Array.Clear(SlomotionParticles, 0, Count);
        Count = 0;
    }
}

/// <summary>
/// Begins with twenty-five slots; each row holds a SoundEffect and the LocalTimeScale of the same
/// entity.
/// </summary>
public class TimeScaleSoundList : TupleList
{
    public int[] IDs = new int[25];
    public SoundEffect[] SoundEffects = new SoundEffect[25];
    public LocalTimeScale[] LocalTimeScales = new LocalTimeScale[25];

    public override void Add(Entity entity)
    {
        // The twenty-sixth Add is the first to enlarge these arrays, since Count then equals the
        // IDs.Length of 25.
        if (Count >= IDs.Length)
        {
            ListUtil.EnlargeArray(ref IDs);
            ListUtil.EnlargeArray(ref SoundEffects);
            ListUtil.EnlargeArray(ref LocalTimeScales);
        }
        IDs[Count] = entity.ID;
        SoundEffects[Count] = entity.GetComponent<SoundEffect>();
        LocalTimeScales[Count] = entity.GetComponent<LocalTimeScale>();
        Count++;
    }

    public override void Remove(int entityID)
    {
        var index = IndexOf(entityID);
        Count--;
        IDs[index] = IDs[Count];
        IDs[Count] = 0;
        SoundEffects[index] = SoundEffects[Count];
        SoundEffects[Count] = null;
        LocalTimeScales[index] = LocalTimeScales[Count];
        LocalTimeScales[Count] = null;
    }

    public override int IndexOf(int id)
    {
        for (var i = 0; i < Count; i++)
        {
            if (IDs[i] == id)
            {
                return i;
            }
        }
        // Returns -1 when no row below Count has this ID.
        return -1;
    }

    public override void Clear()
    {
        System.Array.Clear(SoundEffects, 0, Count);
        System.Array.Clear(LocalTimeScales, 0, Count);
        Count = 0;
    }
}

/// <summary>
/// Rows pair a LocalTimeScale with a SlomotionTrail, with sixteen starting slots.
/// </summary>
public class TimeScaleTrailList : TupleList
{
    public int[] IDs = new int[16];
    public LocalTimeScale[] LocalTimeScales = new LocalTimeScale[16];
    public SlomotionTrail[] SlomotionTrails = new SlomotionTrail[16];


    public override void Add(Entity entity)
    {
        if (Count >= IDs.Length)
        {
            ListUtil.EnlargeArray(ref IDs);
            ListUtil.EnlargeArray(ref LocalTimeScales);
            ListUtil.EnlargeArray(ref SlomotionTrails);
        }
        IDs[Count] = entity.ID;
        LocalTimeScales[Count] = entity.GetComponent<LocalTimeScale>();
        SlomotionTrails[Count] = entity.GetComponent<SlomotionTrail>();
        Count++;
    }

    public override void Remove(int entityID)
    {
        // Row order changes on removal because the last row fills the gap, so an index held across
        // a Remove may then point at a different entity.
        var index = IndexOf(entityID);
        Count--;
        IDs[index] = IDs[Count];
        IDs[Count] = 0;
        LocalTimeScales[index] = LocalTimeScales[Count];
        LocalTimeScales[Count] = null;
        SlomotionTrails[index] = SlomotionTrails[Count];
        SlomotionTrails[Count] = null;
    }

    public override int IndexOf(int id)
    {
        for (var i = 0; i < Count; i++)
        {
            if (IDs[i] == id)
            {
                return i;
            }
        }
        return -1;
    }

    public override void Clear()
    {
        System.Array.Clear(LocalTimeScales, 0, Count);
        System.Array.Clear(SlomotionTrails, 0, Count);
        Count = 0;
    }
}

/// <summary>
/// Holds just each entity's LocalTimeScale, for code that needs the time scale without a paired
/// component.
/// </summary>
public class LocalTimeScaleList : TupleList
{
    public int[] IDs = new int[16];
    public LocalTimeScale[] LocalTimeScales = new LocalTimeScale[16];


    public override void Add(Entity entity)
    {
        if (Count >= IDs.Length)
        {
            ListUtil.EnlargeArray(ref IDs);
            ListUtil.EnlargeArray(ref LocalTimeScales);
        }
        IDs[Count] = entity.ID;
        // The capacity check and the writes use the same Count, so after the increment Count
        // equals the number of rows and the next free index.
        LocalTimeScales[Count] = entity.GetComponent<LocalTimeScale>();
        Count++;
    }

    public override void Remove(int entityID)
    {
        var index = IndexOf(entityID);
        Count--;
        IDs[index] = IDs[Count];
        IDs[Count] = 0;
        LocalTimeScales[index] = LocalTimeScales[Count];
        LocalTimeScales[Count] = null;
    }

    public override int IndexOf(int id)
    {
        for (var i = 0; i < Count; i++)
        {
            if (IDs[i] == id)
            {
                return i;
            }
        }
        return -1;
    }

    public override void Clear()
    {
        // Nulls the first Count slots, releasing the references the list held, then empties the
        // list by setting Count to 0.
        System.Array.Clear(LocalTimeScales, 0, Count);
        Count = 0;
    }
}
