/// <summary>
/// Pairs each added entity's ID with its Goal component in parallel arrays sized for two, keeping
/// entries packed from slot 0.
/// </summary>
public class GoalList : TupleList
{
    public int[] IDs = new int[2];
    public Goal[] Goals = new Goal[2];
    
    public override void Add(Entity entity)
    {
        if (this.Count >= this.IDs.Length)
        {
            ListUtil.EnlargeArray(ref IDs);
            ListUtil.EnlargeArray(ref Goals);
        }
        IDs[this.Count] = entity.ID;
        Goals[this.Count] = entity.GetComponent<Goal>();
        this.Count++;
    }

    public override void Remove(int entityID)
    {
        int index = IndexOf(entityID);
        this.Count--;
        // Swap-with-last removal, so order is not kept: with IDs [5,8,9] and Count 3, removing 5
        // gives index 0 and Count 2, then IDs[0]=9 and IDs[2]=0, leaving [9,8,0].
        IDs[index] = IDs[this.Count];
        IDs[this.Count] = 0;
        Goals[index] = Goals[this.Count];
        Goals[this.Count] = null;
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
        System.Array.Clear(Goals, 0, Count);
        Count = 0;
    }
}
