using System;

/// <summary>
/// Base of the compact entity lists: rows 0..Count-1, each row one entity.
/// </summary>
public abstract class TupleList
{
    public int Count;

    public abstract void Add(Entity entity);
    public abstract void Remove(int id);
    public abstract int IndexOf(int id);
    public abstract void Clear();

    /// <summary>
    /// Row indices sorted by a comparison of two row indices; rows that compare equal keep their
    /// order.
    /// </summary>
    public int[] GetSortOrder(Comparison<int> comparison)
    {
        int[] order = new int[Count];
        for (int i = 0; i < Count; i++)
        {
            order[i] = i;
        }
        // Insertion sort is stable and the lists hold only a few rows.
        for (int i = 1; i < order.Length; i++)
        {
            int row = order[i];
            int j = i - 1;
            while (j >= 0 && comparison(order[j], row) > 0)
            {
                order[j + 1] = order[j];
                j--;
            }
            order[j + 1] = row;
        }
        return order;
    }

    /// <summary>
    /// Row index of the greatest row, the first one on ties; -1 when the list is empty.
    /// </summary>
    public int IndexOfMax(Comparison<int> comparison)
    {
        int max = Count > 0 ? 0 : -1;
        for (int i = 1; i < Count; i++)
        {
            if (comparison(i, max) > 0)
            {
                max = i;
            }
        }
        return max;
    }
}
