using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Dense array of items with a two-way ID to index map; free slots hold -1.
/// </summary>
public class IDList<T>
{
    public T[] Items;
    public int[] IDToIndex;
    public int[] IndexToID;
    public int Count;

    public IDList(int capacity = 2)
    {
        Items = new T[capacity];
        IDToIndex = new int[capacity];
        IndexToID = new int[capacity];

        ListUtil.SetArray(IDToIndex, 0, capacity, -1);
        ListUtil.SetArray(IndexToID, 0, capacity, -1);
    }

    /// <summary>
    /// Built from a list, every ID equals its index.
    /// </summary>
    public IDList(List<T> list)
    {
        this.Count = list.Count;
        this.Items = new T[this.Count];
        this.IDToIndex = new int[this.Count];
        this.IndexToID = new int[this.Count];

        for (int i = 0; i < this.Count; i++)
        {
            Items[i] = list[i];
            IDToIndex[i] = i;
            IndexToID[i] = i;
        }
    }

    public void Add(T item, int ID)
    {
        if (Count >= Items.Length)
            // Resizing of List
            ListUtil.EnlargeArray(ref Items, Items.Length + 1);

        // IDs may be sparse; the maps grow to fit the largest ID.
        if (ID >= IDToIndex.Length)
            GrowIDs(ID);

        // Index information of the Item
        IDToIndex[ID] = Count;
        IndexToID[Count] = ID;

        Items[Count++] = item;
    }

    // Items and Indices are not identical, as Id can exist without Item
    public void RemoveAtIndex(int index)
    {
        Count--;
        int lastIndex = Count;
        int ID = IndexToID[index];
        int IDOther = IndexToID[lastIndex];
        T item = Items[lastIndex]; // item to move from last index to new index

        // Swap removed index with last index
        IndexToID[index] = IDOther;
        IndexToID[lastIndex] = -1;
        IDToIndex[IDOther] = index;
        IDToIndex[ID] = -1;
        Items[index] = item;
        Items[lastIndex] = default(T);
    }

    public void RemoveAtID(int id)
    {
        int index = IDToIndex[id];
        // Unknown IDs are ignored; the ID must still be inside the map's range.
        if (index != -1)
            RemoveAtIndex(index);
    }

    /// <summary>
    /// IndexToID is left untouched; its entries at or beyond Count are never read.
    /// </summary>
    public void Clear()
    {
        Array.Clear(Items, 0, Items.Length);
        for (int i = 0; i < IDToIndex.Length; i++)
            IDToIndex[i] = -1;
        this.Count = 0;
    }

    // Access Items from List in O(1) Time by index
    // No check, if result is null
    public T this[int index]
    {
        get { return Items[index]; }
    }
    // Access Items from List in O(1) Time by ID
    // No check, if result is null
    public T GetByID(int id)
    {
        DebugUtil.Assert(id >= 0 && id < IDToIndex.Length, "Id: {0} is out of Range in IDToIndexArray[{1}]", id, IDToIndex.Length);
        int index = IDToIndex[id];
        // A known-range ID with no item returns default.
        if (index == -1) return default(T);
        return Items[index];
    }

    // Access Items from List in O(1) Time by ID
    public bool TryGetByID(int id, out T item)
    {
        if (id < 0 || id >= IDToIndex.Length)
        {
            item = default(T);
            return false;
        }
        int index = IDToIndex[id];

        if (index == -1)
        {
            item = default(T);
            return false;
        }
        item = Items[index];
        return true;
    }

    // Check, if the ID exists.
    // Is "false", when ID is out of range or the Index equals -1
    public bool HasID(int id)
    {
        // Negative IDs are not checked here.
        return id < IDToIndex.Length && IDToIndex[id] != -1;
    }

    /// <summary>
    /// Scans offset, offset+increment and so on; when all are taken it returns the first ID past
    /// the map, which Add then grows to fit.
    /// </summary>
    public int GetFreeID(int offset, int increment)
    {
        int id =  offset;
        for (; id < IDToIndex.Length; id += increment)
            if (IDToIndex[id] == -1) return id;

        return id;
    }

    public int IndexOf(T item)
    {
        return Array.IndexOf(Items, item, 0, Count);
    }

    public int IDOf(T item)
    {
        int index = Array.IndexOf(Items, item, 0, Count);
        if (index == -1) return -1;
        return IndexToID[index];
    }

    public int FindIndex(Predicate<T> match)
    {
        for (int i = 0; i < Count; i++)
            if (match(Items[i])) return i;
        return -1;
    }

    public int FindID(Predicate<T> match)
    {
        for (int i = 0; i < Count; i++)
            if (match(Items[i])) return IndexToID[i];
        return -1;
    }

    // Resizes the Array if it is too small
    private void GrowIDs(int minID)
    {
        // Growth is expected only for IDs at or beyond Count.
        DebugUtil.Assert(minID >= Count, "MinID: {0} is smaller than Count: {1}", minID, Count);

        int newCapacity = ListUtil.GetDuplicateCapacity(IDToIndex.Length, minID + 1);

        var oldLength = IDToIndex.Length;
        ListUtil.EnlargeArray(ref IDToIndex, newCapacity);
        ListUtil.SetArray(IDToIndex, oldLength, IDToIndex.Length, -1);

        oldLength = IndexToID.Length;
        ListUtil.EnlargeArray(ref IndexToID, newCapacity);
        ListUtil.SetArray(IndexToID, oldLength, IDToIndex.Length, -1);
    }
}
