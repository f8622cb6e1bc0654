/// <summary>
/// Keeps each added entity's ID, PlayerKills component and TeamID component in three same-index
/// arrays, packed from slot 0 and enlarged together when full.
/// </summary>
public class PlayerKillTeamsList : TupleList
{
    public int[] IDs = new int[4];
    public PlayerKills[] PlayerKillses = new PlayerKills[4];
    public TeamID[] TeamIDs = new TeamID[4];
    
    public override void Add(Entity entity)
    {
        if (this.Count >= this.IDs.Length)
        {
            ListUtil.EnlargeArray(ref IDs);
            ListUtil.EnlargeArray(ref PlayerKillses);
            ListUtil.EnlargeArray(ref TeamIDs);
        }
        IDs[this.Count] = entity.ID;
        // PlayerKillses and TeamIDs are both read from the same entity and placed at the same
        // slot, which pairs each kill record with its team.
        PlayerKillses[this.Count] = entity.GetComponent<PlayerKills>();
        TeamIDs[this.Count] = entity.GetComponent<TeamID>();
        this.Count++;
    }

    public override void Remove(int entityID)
    {
        int index = IndexOf(entityID);
        this.Count--;
        IDs[index] = IDs[this.Count];
        IDs[this.Count] = 0;
        // The last tuple fills the hole, and its old slot is nulled in both component arrays, so
        // nothing past Count still refers to a component that has been removed.
        PlayerKillses[index] = PlayerKillses[this.Count];
        PlayerKillses[this.Count] = null;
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
        System.Array.Clear(PlayerKillses, 0, Count);
        System.Array.Clear(TeamIDs, 0, Count);
        Count = 0;
    }
}
