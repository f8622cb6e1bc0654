/// <summary>
/// Keeps the LevelBackground component of each added entity next to its ID in packed parallel
/// arrays, with add, remove by ID, lookup and clear.
/// </summary>
public class LevelBackgroundList : TupleList
{
    public int[] IDs = new int[4];
    public LevelBackground[] LevelBackgrounds = new LevelBackground[4];
    
    public override void Add(Entity entity)
    {
        if (this.Count >= this.IDs.Length)
        {
            ListUtil.EnlargeArray(ref IDs);
            ListUtil.EnlargeArray(ref LevelBackgrounds);
        }
        IDs[this.Count] = entity.ID;
        LevelBackgrounds[this.Count] = entity.GetComponent<LevelBackground>();
        this.Count++;
    }

    public override void Remove(int entityID)
    {
        int index = IndexOf(entityID);
        this.Count--;
        IDs[index] = IDs[this.Count];
        IDs[this.Count] = 0;
        LevelBackgrounds[index] = LevelBackgrounds[this.Count];
        LevelBackgrounds[this.Count] = null;
    }

    public override int IndexOf(int id)
    {
        // A linear scan over the live slots that returns the first slot whose ID matches, or -1 if
        // none does; the cost grows with Count.
        for (int i = 0; i < this.Count; i++)
        {
            if (IDs[i] == id)
                return i;
        }
        return -1;
    }

    public override void Clear()
    {
        System.Array.Clear(LevelBackgrounds, 0, Count);
        Count = 0;
    }
}
