/*
 * Removes list elements in constant time by copying the last element into the removed slot and
 * dropping the last entry, which does not keep element order.
 */
using System;
using System.Collections.Generic;

public static class ListExtensions
{
    public static void RemoveBySwap<T>(this List<T> list, int index)
    {
        // For example, removing index 1 from [a, b, c, d] gives [a, d, c].
        list[index] = list[list.Count - 1];
        list.RemoveAt(list.Count - 1);
    }
    public static void RemoveBySwap<T>(this List<T> list, T item)
    {
        int index = list.IndexOf(item);
        list.RemoveBySwap(index);
    }
    public static void RemoveBySwap<T>(this List<T> list, Predicate<T> predicate)
    {
        int index = list.FindIndex(predicate);
        list.RemoveBySwap(index);
    }
}
