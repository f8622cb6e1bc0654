/// <summary>
/// Gathers, per entity, its ID plus LocalInput, PlayerCollider, PlayerState, PlayerMovement and
/// LocalTimeScale components in six parallel arrays indexed by the same slot. Entries stay packed
/// in 0 to Count-1: Add writes at Count and then increments it, and Remove moves the last tuple
/// into the hole. Clear empties the component slots and resets Count, leaving capacity in place for
/// reuse.
/// </summary>
public class PlayerInputColliderMovementStateTimeList : TupleList
{
    public int[] IDs = new int[4];
    public LocalInput[] LocalInputs = new LocalInput[4];
    public PlayerCollider[] PlayerColliders = new PlayerCollider[4];
    public PlayerState[] PlayerStates = new PlayerState[4];
    public PlayerMovement[] PlayerMovements = new PlayerMovement[4];
    public LocalTimeScale[] LocalTimeScales = new LocalTimeScale[4];
    
    public override void Add(Entity entity)
    {
        // Growth happens only when Count equals the current IDs length; all six arrays are
        // enlarged together, because IDs.Length alone is what the capacity check reads.
        if (this.Count >= this.IDs.Length)
        {
            ListUtil.EnlargeArray(ref IDs);
            ListUtil.EnlargeArray(ref LocalInputs);
            ListUtil.EnlargeArray(ref PlayerColliders);
            ListUtil.EnlargeArray(ref PlayerStates);
            ListUtil.EnlargeArray(ref PlayerMovements);
            ListUtil.EnlargeArray(ref LocalTimeScales);
        }
        // Each component is fetched from the entity once and cached here, so code that iterates
        // the arrays reads the stored references rather than looking them up again.
        IDs[this.Count] = entity.ID;
        LocalInputs[this.Count] = entity.GetComponent<LocalInput>();
        PlayerColliders[this.Count] = entity.GetComponent<PlayerCollider>();
        PlayerStates[this.Count] = entity.GetComponent<PlayerState>();
        PlayerMovements[this.Count] = entity.GetComponent<PlayerMovement>();
        LocalTimeScales[this.Count] = entity.GetComponent<LocalTimeScale>();
        this.Count++;
    }

    public override void Remove(int entityID)
    {
        int index = IndexOf(entityID);
        // After the decrement, Count is the index of the last tuple; the five component arrays are
        // handled in the same way as IDs, so slot i stays aligned everywhere.
        this.Count--;
        IDs[index] = IDs[this.Count];
        IDs[this.Count] = 0;
        LocalInputs[index] = LocalInputs[this.Count];
        LocalInputs[this.Count] = null;
        PlayerColliders[index] = PlayerColliders[this.Count];
        PlayerColliders[this.Count] = null;
        PlayerStates[index] = PlayerStates[this.Count];
        PlayerStates[this.Count] = null;
        PlayerMovements[index] = PlayerMovements[this.Count];
        PlayerMovements[this.Count] = null;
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
        // IDs is left as is, since entries past Count are never read; only the reference arrays
        // are nulled across the live range.
        System.Array.Clear(LocalInputs, 0, Count);
        System.Array.Clear(PlayerColliders, 0, Count);
        System.Array.Clear(PlayerStates, 0, Count);
        System.Array.Clear(PlayerMovements, 0, Count);
        System.Array.Clear(LocalTimeScales, 0, Count);
        Count = 0;
    }
}
