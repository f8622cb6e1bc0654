using System;

/// <summary>
/// Array helpers for the tuple lists, which keep their rows in plain arrays.
/// </summary>
public static class ListUtil
{
    /// <summary>
    /// Doubles the length of the array (an empty array becomes length 4), keeping its items.
    /// </summary>
    public static void EnlargeArray<T>(ref T[] array)
    {
        EnlargeArray(ref array, array.Length == 0 ? 4 : array.Length * 2);
    }

    /// <summary>
    /// Resizes the array to newLength, keeping its items; a smaller length does nothing.
    /// </summary>
    public static void EnlargeArray<T>(ref T[] array, int newLength)
    {
        if (newLength > array.Length)
        {
            Array.Resize(ref array, newLength);
        }
    }

    /// <summary>
    /// Shallow copy: the new array holds the same items.
    /// </summary>
    public static T[] CloneArray<T>(T[] array)
    {
        T[] clone = new T[array.Length];
        Array.Copy(array, clone, array.Length);
        return clone;
    }

    /// <summary>
    /// Writes value into every slot from start up to, not including, end.
    /// </summary>
    public static void SetArray<T>(T[] array, int start, int end, T value)
    {
        for (int i = start; i < end; i++)
        {
            array[i] = value;
        }
    }

    /// <summary>
    /// Doubles capacity until it holds at least minCapacity, e.g. 4 and 9 give 16.
    /// </summary>
    public static int GetDuplicateCapacity(int capacity, int minCapacity)
    {
        int newCapacity = Math.Max(capacity, 1);
        while (newCapacity < minCapacity)
        {
            newCapacity *= 2;
        }
        return newCapacity;
    }
}
