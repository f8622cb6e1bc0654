/// <summary>
/// Caches, per entity, its ID and six components (LocalInput, PlayerState, PlayerAnimation,
/// PlayerInstance, LocalTimeScale and PlayerMovement) in seven parallel arrays. Slot i in every
/// array describes the same entity, and live entries fill slots 0 to Count-1 with no gaps. Add
/// appends a full tuple, Remove swaps the last tuple into the removed slot, and Clear drops all
/// references while keeping capacity.
/// </summary>
public class PlayerInputStateAnimationReferenceTimeMovementList : TupleList
{
    public int[] IDs = new int[4];
    public LocalInput[] LocalInputs = new LocalInput[4];
    public PlayerState[] PlayerStates = new PlayerState[4];
    public PlayerAnimation[] PlayerAnimations = new PlayerAnimation[4];
    public PlayerInstance[] PlayerInstances = new PlayerInstance[4];
    public LocalTimeScale[] LocalTimeScales = new LocalTimeScale[4];
    public PlayerMovement[] PlayerMovements = new PlayerMovement[4];
    
    public override void Add(Entity entity)
    {
        // The capacity test uses IDs.Length, so every parallel array must be enlarged in this
        // block; otherwise the component writes below could go past a shorter array.
        if (this.Count >= this.IDs.Length)
        {
            ListUtil.EnlargeArray(ref IDs);
            ListUtil.EnlargeArray(ref LocalInputs);
            ListUtil.EnlargeArray(ref PlayerStates);
            ListUtil.EnlargeArray(ref PlayerAnimations);
            ListUtil.EnlargeArray(ref PlayerInstances);
            ListUtil.EnlargeArray(ref LocalTimeScales);
            ListUtil.EnlargeArray(ref PlayerMovements);
        }
        // The ID and all six components are stored at the same Count before the single increment,
        // which is what keeps the tuple complete for readers bounded by Count.
        IDs[this.Count] = entity.ID;
        LocalInputs[this.Count] = entity.GetComponent<LocalInput>();
        PlayerStates[this.Count] = entity.GetComponent<PlayerState>();
        PlayerAnimations[this.Count] = entity.GetComponent<PlayerAnimation>();
        PlayerInstances[this.Count] = entity.GetComponent<PlayerInstance>();
        LocalTimeScales[this.Count] = entity.GetComponent<LocalTimeScale>();
        PlayerMovements[this.Count] = entity.GetComponent<PlayerMovement>();
        this.Count++;
    }

    public override void Remove(int entityID)
    {
        int index = IndexOf(entityID);
        // Decrementing first turns Count into the last live index; for example, with Count 4 and
        // the target at slot 1, slot 3's tuple moves to slot 1 and slot 3 is emptied.
        this.Count--;
        IDs[index] = IDs[this.Count];
        IDs[this.Count] = 0;
        LocalInputs[index] = LocalInputs[this.Count];
        LocalInputs[this.Count] = null;
        PlayerStates[index] = PlayerStates[this.Count];
        PlayerStates[this.Count] = null;
        PlayerAnimations[index] = PlayerAnimations[this.Count];
        PlayerAnimations[this.Count] = null;
        PlayerInstances[index] = PlayerInstances[this.Count];
        PlayerInstances[this.Count] = null;
        LocalTimeScales[index] = LocalTimeScales[this.Count];
        LocalTimeScales[this.Count] = null;
        PlayerMovements[index] = PlayerMovements[this.Count];
        PlayerMovements[this.Count] = null;
    }

    public override int IndexOf(int id)
    {
        // Only slots below Count are searched, so stale IDs left past Count by Clear cannot match.
        for (int i = 0; i < this.Count; i++)
        {
            if (IDs[i] == id)
                return i;
        }
        return -1;
    }

    public override void Clear()
    {
        // Each component array is nulled over its first Count slots only, since nothing was ever
        // stored past that range.
        System.Array.Clear(LocalInputs, 0, Count);
        System.Array.Clear(PlayerStates, 0, Count);
        System.Array.Clear(PlayerAnimations, 0, Count);
        System.Array.Clear(PlayerInstances, 0, Count);
        System.Array.Clear(LocalTimeScales, 0, Count);
        System.Array.Clear(PlayerMovements, 0, Count);
        Count = 0;
    }
}
