/// <summary>
/// Stores each added entity's ID with its LocalInput, PlayerMovement, Shots and LocalTimeScale
/// components in five parallel arrays, so slot i in each refers to the same entity. Add appends a
/// full tuple at Count, Remove keeps the arrays packed by moving the last tuple into the freed
/// slot, and Clear nulls every reference in the live range and resets Count.
/// </summary>
public class PlayerShotInputMovementTimeList : TupleList
{
    public int[] IDs = new int[4];
    public LocalInput[] LocalInputs = new LocalInput[4];
    public PlayerMovement[] PlayerMovements = new PlayerMovement[4];
    public Shots[] Shotses = new Shots[4];
    public LocalTimeScale[] LocalTimeScales = new LocalTimeScale[4];
    
    public override void Add(Entity entity)
    {
        if (this.Count >= this.IDs.Length)
        {
            // The five arrays are enlarged in one block, keyed on IDs.Length, so none of them can
            // fall shorter than the others.
            ListUtil.EnlargeArray(ref IDs);
            ListUtil.EnlargeArray(ref LocalInputs);
            ListUtil.EnlargeArray(ref PlayerMovements);
            ListUtil.EnlargeArray(ref Shotses);
            ListUtil.EnlargeArray(ref LocalTimeScales);
        }
        IDs[this.Count] = entity.ID;
        // Components are stored here once per Add; a component attached to the entity later is not
        // picked up unless the entity is removed and added again.
        LocalInputs[this.Count] = entity.GetComponent<LocalInput>();
        PlayerMovements[this.Count] = entity.GetComponent<PlayerMovement>();
        Shotses[this.Count] = entity.GetComponent<Shots>();
        LocalTimeScales[this.Count] = entity.GetComponent<LocalTimeScale>();
        this.Count++;
    }

    public override void Remove(int entityID)
    {
        int index = IndexOf(entityID);
        this.Count--;
        // The swap runs the same way in every array, and each vacated last slot is reset, so after
        // a Remove the live range is one shorter with no gaps.
        IDs[index] = IDs[this.Count];
        IDs[this.Count] = 0;
        LocalInputs[index] = LocalInputs[this.Count];
        LocalInputs[this.Count] = null;
        PlayerMovements[index] = PlayerMovements[this.Count];
        PlayerMovements[this.Count] = null;
        Shotses[index] = Shotses[this.Count];
        Shotses[this.Count] = null;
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
        System.Array.Clear(LocalInputs, 0, Count);
        System.Array.Clear(PlayerMovements, 0, Count);
        System.Array.Clear(Shotses, 0, Count);
        System.Array.Clear(LocalTimeScales, 0, Count);
        Count = 0;
    }
}
