/// <summary>
/// Tracks the CameraTarget component of each added entity alongside its ID, using packed parallel
/// arrays that start with room for four entries.
/// </summary>
public class CameraTargetList : TupleList
{
    public int[] IDs = new int[4];
    public CameraTarget[] CameraTargets = new CameraTarget[4];
    
    public override void Add(Entity entity)
    {
        // When Count reaches the capacity, both arrays are enlarged together, so IDs and
        // CameraTargets keep equal lengths and slot i stays valid in each.
        if (this.Count >= this.IDs.Length)
        {
            ListUtil.EnlargeArray(ref IDs);
            ListUtil.EnlargeArray(ref CameraTargets);
        }
        IDs[this.Count] = entity.ID;
        CameraTargets[this.Count] = entity.GetComponent<CameraTarget>();
        this.Count++;
    }

    public override void Remove(int entityID)
    {
        int index = IndexOf(entityID);
        this.Count--;
        IDs[index] = IDs[this.Count];
        IDs[this.Count] = 0;
        CameraTargets[index] = CameraTargets[this.Count];
        CameraTargets[this.Count] = null;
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
        // Only the first Count slots hold references, so only those are nulled; IDs keeps stale
        // numbers past Count, which IndexOf never reads.
        System.Array.Clear(CameraTargets, 0, Count);
        Count = 0;
    }
}
