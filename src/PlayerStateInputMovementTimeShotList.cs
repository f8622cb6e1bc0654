/// <summary>
/// Caches, for each added entity, its ID and its LocalInput, PlayerMovement, PlayerState, Shots and
/// LocalTimeScale components in six parallel arrays. All arrays share slot indices, and live
/// entries fill slots 0 to Count-1. Growth, appends and swap-with-last removals are applied to
/// every array in the same step, which keeps the tuples aligned.
/// </summary>
public class PlayerStateInputMovementTimeShotList : TupleList
{
    public int[] IDs = new int[4];
    public LocalInput[] LocalInputs = new LocalInput[4];
    public PlayerMovement[] PlayerMovements = new PlayerMovement[4];
    public PlayerState[] PlayerStates = new PlayerState[4];
    public Shots[] Shotses = new Shots[4];
    public LocalTimeScale[] LocalTimeScales = new LocalTimeScale[4];
    
    public override void Add(Entity entity)
    {
        if (this.Count >= this.IDs.Length)
        {
            // The capacity check reads only IDs.Length, so each of the six arrays has to be
            // enlarged here for the writes at Count to stay in bounds.
            ListUtil.EnlargeArray(ref IDs);
            ListUtil.EnlargeArray(ref LocalInputs);
            ListUtil.EnlargeArray(ref PlayerMovements);
            ListUtil.EnlargeArray(ref PlayerStates);
            ListUtil.EnlargeArray(ref Shotses);
            ListUtil.EnlargeArray(ref LocalTimeScales);
        }
        // The whole tuple is written at the current Count, and Count is incremented only after the
        // last component is stored.
        IDs[this.Count] = entity.ID;
        LocalInputs[this.Count] = entity.GetComponent<LocalInput>();
        PlayerMovements[this.Count] = entity.GetComponent<PlayerMovement>();
        PlayerStates[this.Count] = entity.GetComponent<PlayerState>();
        Shotses[this.Count] = entity.GetComponent<Shots>();
        LocalTimeScales[this.Count] = entity.GetComponent<LocalTimeScale>();
        this.Count++;
    }

    public override void Remove(int entityID)
    {
        int index = IndexOf(entityID);
        // For example, with Count 2 and the target at slot 0, Count becomes 1, slot 1's tuple is
        // copied to slot 0, and slot 1 is reset in every array.
        this.Count--;
        IDs[index] = IDs[this.Count];
        IDs[this.Count] = 0;
        LocalInputs[index] = LocalInputs[this.Count];
        LocalInputs[this.Count] = null;
        PlayerMovements[index] = PlayerMovements[this.Count];
        PlayerMovements[this.Count] = null;
        PlayerStates[index] = PlayerStates[this.Count];
        PlayerStates[this.Count] = null;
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
        // Clearing only up to Count covers every slot that was written, since Remove already nulls
        // slots as they fall out of the live range.
        System.Array.Clear(LocalInputs, 0, Count);
        System.Array.Clear(PlayerMovements, 0, Count);
        System.Array.Clear(PlayerStates, 0, Count);
        System.Array.Clear(Shotses, 0, Count);
        System.Array.Clear(LocalTimeScales, 0, Count);
        Count = 0;
    }
}
