/// <summary>
/// Keeps, per entity, its ID with its Turet and LocalTimeScale components in three parallel arrays
/// that share slot indices and are packed from slot 0.
/// </summary>
public class TuretTimeList : TupleList
{
    public int[] IDs = new int[4];
    public Turet[] Turets = new Turet[4];
    public LocalTimeScale[] LocalTimeScales = new LocalTimeScale[4];
    
    public override void Add(Entity entity)
    {
        if (this.Count >= this.IDs.Length)
        {
            // All three arrays grow in the same step once Count reaches IDs.Length, so the writes
            // at Count stay in bounds for each of them.
            ListUtil.EnlargeArray(ref IDs);
            ListUtil.EnlargeArray(ref Turets);
            ListUtil.EnlargeArray(ref LocalTimeScales);
        }
        IDs[this.Count] = entity.ID;
        Turets[this.Count] = entity.GetComponent<Turet>();
        LocalTimeScales[this.Count] = entity.GetComponent<LocalTimeScale>();
        this.Count++;
    }

    public override void Remove(int entityID)
    {
        int index = IndexOf(entityID);
        this.Count--;
        // The last tuple overwrites the removed one in every array, and its old slot is reset to 0
        // and null, which shrinks the live range by one.
        IDs[index] = IDs[this.Count];
        IDs[this.Count] = 0;
        Turets[index] = Turets[this.Count];
        Turets[this.Count] = null;
        LocalTimeScales[index] = LocalTimeScales[this.Count];
        LocalTimeScales[this.Count] = null;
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
        System.Array.Clear(Turets, 0, Count);
        System.Array.Clear(LocalTimeScales, 0, Count);
        Count = 0;
    }
}
