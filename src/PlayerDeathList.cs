/// <summary>
/// Stores each added entity's ID and PlayerDeath component in same-index arrays, with live entries
/// packed in slots 0 to Count-1.
/// </summary>
public class PlayerDeathList : TupleList
{
    public int[] IDs = new int[4];
    public PlayerDeath[] PlayerDeaths = new PlayerDeath[4];
    
    public override void Add(Entity entity)
    {
        if (this.Count >= this.IDs.Length)
        {
            ListUtil.EnlargeArray(ref IDs);
            ListUtil.EnlargeArray(ref PlayerDeaths);
        }
        IDs[this.Count] = entity.ID;
        PlayerDeaths[this.Count] = entity.GetComponent<PlayerDeath>();
        this.Count++;
    }

    public override void Remove(int entityID)
    {
        int index = IndexOf(entityID);
        // Once the last entry has been copied into the hole, its old slot is reset to 0 and null,
        // so nothing at or past Count still refers to that component.
        this.Count--;
        IDs[index] = IDs[this.Count];
        IDs[this.Count] = 0;
        PlayerDeaths[index] = PlayerDeaths[this.Count];
        PlayerDeaths[this.Count] = null;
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
        System.Array.Clear(PlayerDeaths, 0, Count);
        Count = 0;
    }
}
