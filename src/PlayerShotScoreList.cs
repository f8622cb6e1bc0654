/// <summary>
/// Pairs each added entity's ID with its Score and Shots components in three parallel arrays sized
/// for four, packed from slot 0 and grown when full.
/// </summary>
public class PlayerShotScoreList : TupleList
{
    public int[] IDs = new int[4];
    public Score[] Scores = new Score[4];
    public Shots[] Shotses = new Shots[4];
    
    public override void Add(Entity entity)
    {
        if (this.Count >= this.IDs.Length)
        {
            ListUtil.EnlargeArray(ref IDs);
            ListUtil.EnlargeArray(ref Scores);
            ListUtil.EnlargeArray(ref Shotses);
        }
        IDs[this.Count] = entity.ID;
        // Score and Shots are taken from the same entity and stored at the same index, so code
        // that walks slot i reads that entity's score and shots together.
        Scores[this.Count] = entity.GetComponent<Score>();
        Shotses[this.Count] = entity.GetComponent<Shots>();
        this.Count++;
    }

    public override void Remove(int entityID)
    {
        int index = IndexOf(entityID);
        this.Count--;
        IDs[index] = IDs[this.Count];
        IDs[this.Count] = 0;
        // The last tuple's components overwrite the removed ones at the found slot, and the old
        // last slot is nulled.
        Scores[index] = Scores[this.Count];
        Scores[this.Count] = null;
        Shotses[index] = Shotses[this.Count];
        Shotses[this.Count] = null;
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
        System.Array.Clear(Scores, 0, Count);
        System.Array.Clear(Shotses, 0, Count);
        Count = 0;
    }
}
