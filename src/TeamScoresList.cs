/// <summary>
/// Pairs each added entity's ID with its TeamScore component in parallel arrays that start with
/// room for two and grow as needed.
/// </summary>
public class TeamScoresList : TupleList
{
    public int[] IDs = new int[2];
    public TeamScore[] TeamScores = new TeamScore[2];
    
    public override void Add(Entity entity)
    {
        if (this.Count >= this.IDs.Length)
        {
            ListUtil.EnlargeArray(ref IDs);
            ListUtil.EnlargeArray(ref TeamScores);
        }
        IDs[this.Count] = entity.ID;
        TeamScores[this.Count] = entity.GetComponent<TeamScore>();
        this.Count++;
    }

    public override void Remove(int entityID)
    {
        int index = IndexOf(entityID);
        this.Count--;
        // The last entry is copied over the removed slot and then cleared, so the arrays stay
        // packed without shifting the entries in between.
        IDs[index] = IDs[this.Count];
        IDs[this.Count] = 0;
        TeamScores[index] = TeamScores[this.Count];
        TeamScores[this.Count] = null;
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
        System.Array.Clear(TeamScores, 0, Count);
        Count = 0;
    }
}
