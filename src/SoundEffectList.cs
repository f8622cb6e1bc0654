/// <summary>
/// Keeps the ID and SoundEffect component of each added entity in parallel arrays that start with
/// room for 25 entries, packed from slot 0.
/// </summary>
public class SoundEffectList : TupleList
{
    public int[] IDs = new int[25];
    public SoundEffect[] SoundEffects = new SoundEffect[25];
    
    public override void Add(Entity entity)
    {
        // No growth happens until 25 entries are live; the 26th Add enlarges both arrays together
        // before writing.
        if (this.Count >= this.IDs.Length)
        {
            ListUtil.EnlargeArray(ref IDs);
            ListUtil.EnlargeArray(ref SoundEffects);
        }
        IDs[this.Count] = entity.ID;
        SoundEffects[this.Count] = entity.GetComponent<SoundEffect>();
        this.Count++;
    }

    public override void Remove(int entityID)
    {
        int index = IndexOf(entityID);
        this.Count--;
        // The last live entry is moved into the removed slot, and its old position is reset to 0
        // and null.
        IDs[index] = IDs[this.Count];
        IDs[this.Count] = 0;
        SoundEffects[index] = SoundEffects[this.Count];
        SoundEffects[this.Count] = null;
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
        System.Array.Clear(SoundEffects, 0, Count);
        Count = 0;
    }
}
