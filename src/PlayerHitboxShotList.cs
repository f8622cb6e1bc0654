/// <summary>
/// Keeps three parallel arrays: IDs, PlayerHitboxes and Shotses. For each entity, slot i holds its
/// ID and both of its components. Every operation touches all three arrays together, so they keep
/// the same length and order.
/// </summary>
public class PlayerHitboxShotList : TupleList
{
    public int[] IDs = new int[4];
    public PlayerHitbox[] PlayerHitboxes = new PlayerHitbox[4];
    public Shots[] Shotses = new Shots[4];
    
    public override void Add(Entity entity)
    {
        if (this.Count >= this.IDs.Length)
        {
            ListUtil.EnlargeArray(ref IDs);
            ListUtil.EnlargeArray(ref PlayerHitboxes);
            ListUtil.EnlargeArray(ref Shotses);
        }
        // All three arrays are written at the same Count before it is incremented, so a reader who
        // iterates up to Count sees a complete tuple in each slot.
        IDs[this.Count] = entity.ID;
        PlayerHitboxes[this.Count] = entity.GetComponent<PlayerHitbox>();
        Shotses[this.Count] = entity.GetComponent<Shots>();
        this.Count++;
    }

    public override void Remove(int entityID)
    {
        int index = IndexOf(entityID);
        this.Count--;
        IDs[index] = IDs[this.Count];
        IDs[this.Count] = 0;
        PlayerHitboxes[index] = PlayerHitboxes[this.Count];
        PlayerHitboxes[this.Count] = null;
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
        // Both component arrays are cleared over the live range only; after Count is reset, Add
        // overwrites from slot 0.
        System.Array.Clear(PlayerHitboxes, 0, Count);
        System.Array.Clear(Shotses, 0, Count);
        Count = 0;
    }
}
