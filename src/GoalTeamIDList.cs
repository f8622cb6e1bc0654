/*
 * Stores Goal entities as three parallel arrays (entity IDs, Goal components and TeamID
 * components), and only the first Count slots are valid. Add grows all three arrays together when
 * they are full. Remove moves the last entry into the freed slot, so entry order is not preserved.
 */
using System;
using UnityEngine;

public class GoalTeamIDList : TupleList
{
    public int[] IDs = new int[2];
    public Goal[] Goals = new Goal[2];
    public TeamID[] TeamIDs = new TeamID[2];

    public override void Add(Entity entity)
    {
        if (Count >= IDs.Length)
        {
            ListUtil.EnlargeArray(ref IDs);
            ListUtil.EnlargeArray(ref Goals);
            ListUtil.EnlargeArray(ref TeamIDs);
        }

        IDs[Count] = entity.ID;
        Goals[Count] = entity.GetComponent<Goal>();
        TeamIDs[Count] = entity.GetComponent<TeamID>();
        Count++;
    }

    public override void Remove(int entityID)
    {
        // Precondition: the ID must be present, because IndexOf returns -1 otherwise.
        int index = IndexOf(entityID);
        Count--;

        // Example: with Count 3 and ID 5 at index 0, the entry at index 2 moves to index 0 and
        // slot 2 is cleared.
        IDs[index] = IDs[Count];
        IDs[Count] = 0;
        Goals[index] = Goals[Count];
        Goals[Count] = null;
        TeamIDs[index] = TeamIDs[Count];
        TeamIDs[Count] = null;
    }

    public override int IndexOf(int id)
    {
        for (int i = 0; i < Count; i++)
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
        Array.Clear(Goals, 0, Count);
        Array.Clear(TeamIDs, 0, Count);
        Count = 0;
    }
}
