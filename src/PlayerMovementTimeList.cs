/// <summary>
/// Holds, for each added entity, its ID, LocalTimeScale and PlayerMovement in three parallel
/// arrays. Slot i of each array belongs to the same entity, and entries stay packed below Count.
/// </summary>
public class PlayerMovementTimeList : TupleList
{
    public int[] IDs = new int[4];
    public LocalTimeScale[] LocalTimeScales = new LocalTimeScale[4];
    public PlayerMovement[] PlayerMovements = new PlayerMovement[4];
    
    public override void Add(Entity entity)
    {
        // When the live count reaches capacity, all three arrays grow in one step, which keeps
        // their lengths equal for the indexed writes that follow.
        if (this.Count >= this.IDs.Length)
        {
            ListUtil.EnlargeArray(ref IDs);
            ListUtil.EnlargeArray(ref LocalTimeScales);
            ListUtil.EnlargeArray(ref PlayerMovements);
        }
        IDs[this.Count] = entity.ID;
        LocalTimeScales[this.Count] = entity.GetComponent<LocalTimeScale>();
        PlayerMovements[this.Count] = entity.GetComponent<PlayerMovement>();
        this.Count++;
    }

    public override void Remove(int entityID)
    {
        int index = IndexOf(entityID);
        this.Count--;
        // Order is not kept: with IDs [3,6,7], removing 3 leaves [7,6] live, since slot 2's entry
        // moves to slot 0.
        IDs[index] = IDs[this.Count];
        IDs[this.Count] = 0;
        LocalTimeScales[index] = LocalTimeScales[this.Count];
        LocalTimeScales[this.Count] = null;
        PlayerMovements[index] = PlayerMovements[this.Count];
        PlayerMovements[this.Count] = null;
    }

    public override int IndexOf(int id)
    {
        // Returns the first matching slot or -1; the slot is what indexes LocalTimeScales and
        // PlayerMovements for that entity.
        for (int i = 0; i < this.Count; i++)
        {
            if (IDs[i] == id)
                return i;
        }
        return -1;
    }

    public override void Clear()
    {
        System.Array.Clear(LocalTimeScales, 0, Count);
        System.Array.Clear(PlayerMovements, 0, Count);
        Count = 0;
    }
}
