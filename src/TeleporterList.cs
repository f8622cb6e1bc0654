/// <summary>
/// Stores each added entity's ID and Teleporter component in parallel arrays sized for four,
/// appending at Count and compacting on Remove.
/// </summary>
public class TeleporterList : TupleList
{
    public int[] IDs = new int[4];
    public Teleporter[] Teleporters = new Teleporter[4];
    
    public override void Add(Entity entity)
    {
        if (this.Count >= this.IDs.Length)
        {
            ListUtil.EnlargeArray(ref IDs);
            ListUtil.EnlargeArray(ref Teleporters);
        }
        IDs[this.Count] = entity.ID;
        Teleporters[this.Count] = entity.GetComponent<Teleporter>();
        this.Count++;
    }

    public override void Remove(int entityID)
    {
        int index = IndexOf(entityID);
        this.Count--;
        IDs[index] = IDs[this.Count];
        IDs[this.Count] = 0;
        Teleporters[index] = Teleporters[this.Count];
        Teleporters[this.Count] = null;
    }

    public override int IndexOf(int id)
    {
        // A linear search over live slots that returns the first index whose ID matches, or -1
        // when the ID is absent.
        for (int i = 0; i < this.Count; i++)
        {
            if (IDs[i] == id)
                return i;
        }
        return -1;
    }

    public override void Clear()
    {
        System.Array.Clear(Teleporters, 0, Count);
        Count = 0;
    }
}
