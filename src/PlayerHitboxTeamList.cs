/// <summary>
/// Tracks entities that have both a PlayerHitbox and a TeamID, holding the ID and both components
/// in packed, same-index arrays that grow on demand.
/// </summary>
public class PlayerHitboxTeamList : TupleList
{
    public int[] IDs = new int[4];
    public PlayerHitbox[] PlayerHitboxes = new PlayerHitbox[4];
    public TeamID[] TeamIDs = new TeamID[4];
    
    public override void Add(Entity entity)
    {
        if (this.Count >= this.IDs.Length)
        {
            // Each of the three arrays is enlarged in the same step; enlarging only some of them
            // would let a later write at Count go past the end of a shorter one.
            ListUtil.EnlargeArray(ref IDs);
            ListUtil.EnlargeArray(ref PlayerHitboxes);
            ListUtil.EnlargeArray(ref TeamIDs);
        }
        IDs[this.Count] = entity.ID;
        PlayerHitboxes[this.Count] = entity.GetComponent<PlayerHitbox>();
        TeamIDs[this.Count] = entity.GetComponent<TeamID>();
        this.Count++;
    }

    public override void Remove(int entityID)
    {
        int index = IndexOf(entityID);
        this.Count--;
        // The last live tuple is moved into the freed slot, one array at a time, and its old slot
        // is emptied, so any slot index an outside caller held may now point at a different
        // entity.
        IDs[index] = IDs[this.Count];
        IDs[this.Count] = 0;
        PlayerHitboxes[index] = PlayerHitboxes[this.Count];
        PlayerHitboxes[this.Count] = null;
        TeamIDs[index] = TeamIDs[this.Count];
        TeamIDs[this.Count] = null;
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
        System.Array.Clear(PlayerHitboxes, 0, Count);
        System.Array.Clear(TeamIDs, 0, Count);
        Count = 0;
    }
}
