/// <summary>
/// Holds each added entity's ID and Ball component in two parallel arrays, where slot i of both
/// arrays belongs to the same entity. Live entries are packed into slots 0 to Count-1; Add appends
/// at Count, and Remove fills a hole with the last entry.
/// </summary>
public class BallList : TupleList
{
    public int[] IDs = new int[1];
    public Ball[] Balls = new Ball[1];
    
    public override void Add(Entity entity)
    {
        if (this.Count >= this.IDs.Length)
        {
            ListUtil.EnlargeArray(ref IDs);
            ListUtil.EnlargeArray(ref Balls);
        }
        IDs[this.Count] = entity.ID;
        Balls[this.Count] = entity.GetComponent<Ball>();
        this.Count++;
    }

    public override void Remove(int entityID)
    {
        int index = IndexOf(entityID);
        // Count is decremented first so that it indexes the last live slot, which is then moved
        // into the removed entry's slot.
        this.Count--;
        IDs[index] = IDs[this.Count];
        IDs[this.Count] = 0;
        Balls[index] = Balls[this.Count];
        Balls[this.Count] = null;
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
        System.Array.Clear(Balls, 0, Count);
        Count = 0;
    }
}
