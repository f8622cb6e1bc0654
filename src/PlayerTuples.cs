/*
 * Keeps player-related entities in lists of parallel arrays, one list per set of components, such
 * as instance and input, or kills, skin, team and input. Each list grows its arrays together when
 * full, appends at index Count, removes by moving its last row into the gap, and clears by
 * resetting Count. The same entity can sit in several lists at once. Its row index in each list
 * depends only on that list's own adds and removes, so an index from one list is not valid in
 * another.
 */
using UnityEngine;

/// <summary>
/// Each row holds one entity's PlayerInstance, PlayerDeath, Shots and LocalTimeScale beside its ID.
/// </summary>
public class PlayerTimeShotDeathList : TupleList
{
    public int[] IDs = new int[4];
    public PlayerInstance[] PlayerInstances = new PlayerInstance[4];
    public PlayerDeath[] PlayerDeaths = new PlayerDeath[4];
    public Shots[] Shotses = new Shots[4];
    public LocalTimeScale[] LocalTimeScales = new LocalTimeScale[4];


    public override void Add(Entity entity)
    {
        if (Count >= IDs.Length)
        {
            ListUtil.EnlargeArray(ref IDs);
            ListUtil.EnlargeArray(ref PlayerInstances);
            ListUtil.EnlargeArray(ref PlayerDeaths);
            ListUtil.EnlargeArray(ref Shotses);
            ListUtil.EnlargeArray(ref LocalTimeScales);
        }
        // The ID and every component for one entity are written at the same index Count before
        // Count is incremented. Loops bounded by Count therefore see the new row only after all
        // arrays are filled.
        IDs[Count] = entity.ID;
        PlayerInstances[Count] = entity.GetComponent<PlayerInstance>();
        PlayerDeaths[Count] = entity.GetComponent<PlayerDeath>();
        Shotses[Count] = entity.GetComponent<Shots>();
        LocalTimeScales[Count] = entity.GetComponent<LocalTimeScale>();
        Count++;
    }

    public override void Remove(int entityID)
    {
        // Expects entityID to be present, because the index from IndexOf is used directly as an
        // array index.
        var index = IndexOf(entityID);
        Count--;
        IDs[index] = IDs[Count];
        IDs[Count] = 0;
        PlayerInstances[index] = PlayerInstances[Count];
        PlayerInstances[Count] = null;
        PlayerDeaths[index] = PlayerDeaths[Count];
        PlayerDeaths[Count] = null;
        Shotses[index] = Shotses[Count];
        Shotses[Count] = null;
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
        // Only the first Count slots need clearing, since Remove nulls each slot it vacates at the
        // new Count.
        System.Array.Clear(PlayerInstances, 0, Count);
        System.Array.Clear(PlayerDeaths, 0, Count);
        System.Array.Clear(Shotses, 0, Count);
        System.Array.Clear(LocalTimeScales, 0, Count);
        Count = 0;
    }
}

/// <summary>
/// Pairs each entity's PlayerInstance with its LocalInput at the same index.
/// </summary>
public class PlayerInstanceInputList : TupleList
{
    public int[] IDs = new int[4];
    public PlayerInstance[] PlayerInstances = new PlayerInstance[4];
    public LocalInput[] LocalInputs = new LocalInput[4];


    public override void Add(Entity entity)
    {
        if (Count >= IDs.Length)
        {
            ListUtil.EnlargeArray(ref IDs);
            ListUtil.EnlargeArray(ref PlayerInstances);
            ListUtil.EnlargeArray(ref LocalInputs);
        }
        // Add does not check for an existing ID; adding one entity twice yields two rows, and
        // IndexOf returns the earlier one.
        IDs[Count] = entity.ID;
        PlayerInstances[Count] = entity.GetComponent<PlayerInstance>();
        LocalInputs[Count] = entity.GetComponent<LocalInput>();
        Count++;
    }

    public override void Remove(int entityID)
    {
        // When the removed row is already the last one, index equals the decremented Count. The
        // copy then writes the row onto itself and the following lines empty it, which still
        // leaves a correct list.
        var index = IndexOf(entityID);
        Count--;
        IDs[index] = IDs[Count];
        IDs[Count] = 0;
        PlayerInstances[index] = PlayerInstances[Count];
        PlayerInstances[Count] = null;
        LocalInputs[index] = LocalInputs[Count];
        LocalInputs[Count] = null;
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
        System.Array.Clear(PlayerInstances, 0, Count);
        System.Array.Clear(LocalInputs, 0, Count);
        Count = 0;
    }
}

/// <summary>
/// Smallest variant: each row is just an ID and its PlayerInstance.
/// </summary>
public class PlayerInstanceList : TupleList
{
    public int[] IDs = new int[4];
    public PlayerInstance[] PlayerInstances = new PlayerInstance[4];


    public override void Add(Entity entity)
    {
        // Growth example: the first four adds fill indices 0 to 3. On the fifth, Count is 4 and
        // equals IDs.Length, so both arrays are enlarged before index 4 is written.
        if (Count >= IDs.Length)
        {
            ListUtil.EnlargeArray(ref IDs);
            ListUtil.EnlargeArray(ref PlayerInstances);
        }
        IDs[Count] = entity.ID;
        PlayerInstances[Count] = entity.GetComponent<PlayerInstance>();
        Count++;
    }

    public override void Remove(int entityID)
    {
        var index = IndexOf(entityID);
        Count--;
        IDs[index] = IDs[Count];
        IDs[Count] = 0;
        PlayerInstances[index] = PlayerInstances[Count];
        PlayerInstances[Count] = null;
    }

    /// <summary>
    /// Linear scan over the live rows only, so a lookup costs time in proportion to Count and
    /// returns the lowest matching index or -1.
    /// </summary>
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
        System.Array.Clear(PlayerInstances, 0, Count);
        Count = 0;
    }
}

/// <summary>
/// Holds each entity's LocalInput by itself, without the PlayerInstance that
/// PlayerInstanceInputList pairs it with.
/// </summary>
public class LocalInputList : TupleList
{
    public int[] IDs = new int[4];
    public LocalInput[] LocalInputs = new LocalInput[4];


    public override void Add(Entity entity)
    {
        if (Count >= IDs.Length)
        {
            ListUtil.EnlargeArray(ref IDs);
            ListUtil.EnlargeArray(ref LocalInputs);
        }
        IDs[Count] = entity.ID;
        LocalInputs[Count] = entity.GetComponent<LocalInput>();
        Count++;
    }

    public override void Remove(int entityID)
    {
        var index = IndexOf(entityID);
        Count--;
        IDs[index] = IDs[Count];
        IDs[Count] = 0;
        LocalInputs[index] = LocalInputs[Count];
        LocalInputs[Count] = null;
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
        // IDs are not cleared here, unlike in Remove; after Count becomes 0, IndexOf reads none of
        // their leftover values.
        System.Array.Clear(LocalInputs, 0, Count);
        Count = 0;
    }
}

/// <summary>
/// Rows join each entity's Score with its PlayerKills; UISystem reads both at one index to show a
/// kill count.
/// </summary>
public class PlayerKillsScoreList : TupleList
{
    public int[] IDs = new int[4];
    public Score[] Scores = new Score[4];
    public PlayerKills[] PlayerKillses = new PlayerKills[4];


    public override void Add(Entity entity)
    {
        if (Count >= IDs.Length)
        {
            ListUtil.EnlargeArray(ref IDs);
            ListUtil.EnlargeArray(ref Scores);
            ListUtil.EnlargeArray(ref PlayerKillses);
        }
        IDs[Count] = entity.ID;
        // Both components are looked up once here and stored, so later readers index the arrays
        // instead of querying the entity.
        Scores[Count] = entity.GetComponent<Score>();
        PlayerKillses[Count] = entity.GetComponent<PlayerKills>();
        Count++;
    }

    public override void Remove(int entityID)
    {
        var index = IndexOf(entityID);
        Count--;
        IDs[index] = IDs[Count];
        IDs[Count] = 0;
        Scores[index] = Scores[Count];
        Scores[Count] = null;
        PlayerKillses[index] = PlayerKillses[Count];
        PlayerKillses[Count] = null;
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
        System.Array.Clear(Scores, 0, Count);
        System.Array.Clear(PlayerKillses, 0, Count);
        Count = 0;
    }
}

/// <summary>
/// Widest player list: ID, PlayerKills, PlayerSkin, LocalInput and TeamID per row, with all five
/// arrays moved, grown and cleared in step.
/// </summary>
public class PlayerKillSkinTeamInputList : TupleList
{
    public int[] IDs = new int[4];
    public PlayerKills[] PlayerKillses = new PlayerKills[4];
    public PlayerSkin[] PlayerSkins = new PlayerSkin[4];
    public LocalInput[] LocalInputs = new LocalInput[4];
    public TeamID[] TeamIDs = new TeamID[4];


    public override void Add(Entity entity)
    {
        if (Count >= IDs.Length)
        {
            ListUtil.EnlargeArray(ref IDs);
            ListUtil.EnlargeArray(ref PlayerKillses);
            ListUtil.EnlargeArray(ref PlayerSkins);
            ListUtil.EnlargeArray(ref LocalInputs);
            ListUtil.EnlargeArray(ref TeamIDs);
        }
        IDs[Count] = entity.ID;
        PlayerKillses[Count] = entity.GetComponent<PlayerKills>();
        PlayerSkins[Count] = entity.GetComponent<PlayerSkin>();
        LocalInputs[Count] = entity.GetComponent<LocalInput>();
        TeamIDs[Count] = entity.GetComponent<TeamID>();
        Count++;
    }

    public override void Remove(int entityID)
    {
        // IDs and each of the four component arrays are moved and emptied the same way. Leaving
        // one out would keep the removed entity's component at index and put its rows out of line
        // with IDs.
        var index = IndexOf(entityID);
        Count--;
        IDs[index] = IDs[Count];
        IDs[Count] = 0;
        PlayerKillses[index] = PlayerKillses[Count];
        PlayerKillses[Count] = null;
        PlayerSkins[index] = PlayerSkins[Count];
        PlayerSkins[Count] = null;
        LocalInputs[index] = LocalInputs[Count];
        LocalInputs[Count] = null;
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
        System.Array.Clear(PlayerKillses, 0, Count);
        System.Array.Clear(PlayerSkins, 0, Count);
        System.Array.Clear(LocalInputs, 0, Count);
        System.Array.Clear(TeamIDs, 0, Count);
        Count = 0;
    }
}

/// <summary>
/// Holds only PlayerKills per entity ID.
/// </summary>
public class PlayerKillList : TupleList
{
    public int[] IDs = new int[4];
    public PlayerKills[] PlayerKillses = new PlayerKills[4];


    public override void Add(Entity entity)
    {
        if (Count >= IDs.Length)
        {
            ListUtil.EnlargeArray(ref IDs);
            ListUtil.EnlargeArray(ref PlayerKillses);
        }
        IDs[Count] = entity.ID;
        PlayerKillses[Count] = entity.GetComponent<PlayerKills>();
        Count++;
    }

    public override void Remove(int entityID)
    {
        var index = IndexOf(entityID);
        Count--;
        IDs[index] = IDs[Count];
        IDs[Count] = 0;
        PlayerKillses[index] = PlayerKillses[Count];
        PlayerKillses[Count] = null;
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
        // Clear keeps the arrays' lengths, so capacity gained from earlier growth is reused after
        // a reset.
        System.Array.Clear(PlayerKillses, 0, Count);
        Count = 0;
    }
}
