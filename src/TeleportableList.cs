/// <summary>
/// Tracks the Teleportable component of each added entity next to its ID in parallel arrays with an
/// initial capacity of 15, kept packed below Count.
/// </summary>
public class TeleportableList : TupleList
{
    public int[] IDs = new int[15];
    public Teleportable[] Teleportables = new Teleportable[15];
    
    public override void Add(Entity entity)
    {
        if (this.Count >= this.IDs.Length)
        {
            ListUtil.EnlargeArray(ref IDs);
            ListUtil.EnlargeArray(ref Teleportables);
        }
        IDs[this.Count] = entity.ID;
        Teleportables[this.Count] = entity.GetComponent<Teleportable>();
        this.Count++;
    }

    public override void Remove(int entityID)
    {
        // The slot found by IndexOf is filled by the last live entry, so the remaining
        // Teleportables can change index after a Remove.
        int index = IndexOf(entityID);
        this.Count--;
        IDs[index] = IDs[this.Count];
        IDs[this.Count] = 0;
        Teleportables[index] = Teleportables[this.Count];
        Teleportables[this.Count] = null;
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
        // Nulls the live component references and resets Count; array capacity is kept for the
        // entities added next.
        System.Array.Clear(Teleportables, 0, Count);
        Count = 0;
    }
}
