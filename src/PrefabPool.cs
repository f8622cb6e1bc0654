using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Inactive clones of a prefab kept under one parent; Obtain activates a clone, Return
/// deactivates it again.
/// </summary>
public class PrefabPool<T> where T : Component
{
    public T Prefab;
    public Transform Parent;

    readonly Stack<T> _free = new Stack<T>();

    public PrefabPool(T prefab, Transform parent, int startCount)
    {
        Prefab = prefab;
        Parent = parent;
        for (int i = 0; i < startCount; i++)
        {
            _free.Push(Create());
        }
    }

    /// <summary>
    /// A free clone, or a new one when none is left; clones destroyed meanwhile (e.g. with their
    /// scene) are skipped.
    /// </summary>
    public T Obtain()
    {
        T item = null;
        while (item == null && _free.Count > 0)
        {
            item = _free.Pop();
        }
        if (item == null)
        {
            item = Create();
        }
        item.gameObject.SetActive(true);
        return item;
    }

    /// <summary>
    /// Returning an item that is already free does nothing.
    /// </summary>
    public void Return(T item)
    {
        if (item == null || _free.Contains(item))
        {
            return;
        }
        item.gameObject.SetActive(false);
        _free.Push(item);
    }

    T Create()
    {
        T item = Object.Instantiate(Prefab, Parent);
        item.gameObject.SetActive(false);
        return item;
    }
}
