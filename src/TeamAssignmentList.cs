/// <summary>
/// Stores each added entity's ID and TeamAssignment component in same-index parallel arrays, with
/// entries kept packed below Count.
/// </summary>
public class TeamAssignmentList : TupleList
{
    public int[] IDs = new int[4];
    public TeamAssignment[] TeamAssignments = new TeamAssignment[4];
    
    public override void Add(Entity entity)
    {
        if (this.Count >= this.IDs.Length)
        {
            ListUtil.EnlargeArray(ref IDs);
            ListUtil.EnlargeArray(ref TeamAssignments);
        }
        IDs[this.Count] = entity.ID;
        TeamAssignments[this.Count] = entity.GetComponent<TeamAssignment>();
        this.Count++;
    }

    public override void Remove(int entityID)
    {
        // IndexOf returns the slot whose ID matches, and that slot is then overwritten by the last
        // live entry.
        int index = IndexOf(entityID);
        this.Count--;
        IDs[index] = IDs[this.Count];
        IDs[this.Count] = 0;
        TeamAssignments[index] = TeamAssignments[this.Count];
        TeamAssignments[this.Count] = null;
    }

    public override int IndexOf(int id)
    {
        for (int i = 0; i < this.Count; i++)
        {
            if (IDs[i] == id)
                return i;
        }
        return -1;
    }

    public override void Clear()
    {
        // Only the component array is cleared; the IDs left behind sit past Count, where IndexOf
        // does not look.
        System.Array.Clear(TeamAssignments, 0, Count);
        Count = 0;
    }
}
