/// <summary>
/// Holds each added entity's ID, TeamID and PlayerCollider in three parallel arrays, so a loop up
/// to Count can read an entity's team and collider at the same index.
/// </summary>
public class TeamIDPlayerColliderList : TupleList
{
    public int[] IDs = new int[4];
    public TeamID[] TeamIDs = new TeamID[4];
    public PlayerCollider[] PlayerColliders = new PlayerCollider[4];
    
    public override void Add(Entity entity)
    {
        if (this.Count >= this.IDs.Length)
        {
            // All three arrays are enlarged together when Count reaches capacity, so their lengths
            // always match.
            ListUtil.EnlargeArray(ref IDs);
            ListUtil.EnlargeArray(ref TeamIDs);
            ListUtil.EnlargeArray(ref PlayerColliders);
        }
        IDs[this.Count] = entity.ID;
        TeamIDs[this.Count] = entity.GetComponent<TeamID>();
        PlayerColliders[this.Count] = entity.GetComponent<PlayerCollider>();
        this.Count++;
    }

    public override void Remove(int entityID)
    {
        int index = IndexOf(entityID);
        this.Count--;
        // The last tuple moves into the freed slot in each array and its old slot is reset; for
        // example, with Count 3, removing the entry at slot 0 brings slot 2's entry to slot 0.
        IDs[index] = IDs[this.Count];
        IDs[this.Count] = 0;
        TeamIDs[index] = TeamIDs[this.Count];
        TeamIDs[this.Count] = null;
        PlayerColliders[index] = PlayerColliders[this.Count];
        PlayerColliders[this.Count] = null;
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
        System.Array.Clear(TeamIDs, 0, Count);
        System.Array.Clear(PlayerColliders, 0, Count);
        Count = 0;
    }
}
