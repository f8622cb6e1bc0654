/*
 * Holds an entity's id, its component instances and two bitmasks indexed by
 * EntityCollection.ComponentTypeToID: AddedComponents for the attached types and ActiveComponents
 * for the enabled ones.
 */
using System;
using System.Collections.Generic;

public class Entity
{
    public int ID;
    public ulong ActiveComponents;
    public ulong AddedComponents;
    public List<IComponent> Components = new List<IComponent>();
    public Entity()
    {
    }
    public T GetComponent<T>() where T : IComponent
    {
        // Does a linear first-match scan that ignores the active mask, so a disabled component is
        // still returned. With no match it returns default.
        for (int i = 0; i < Components.Count; i++)
        {
            if (Components[i] is T)
                return (T)Components[i];
        }
        return default(T);
    }
    public bool IsComponentActive<T>() where T : IComponent
    {
        int componentID = EntityCollection.ComponentTypeToID[typeof(T)];
        return (ActiveComponents & (1ul << componentID)) != 0;
    }
    public bool IsComponentActive(Type type)
    {
        int componentID = EntityCollection.ComponentTypeToID[type];
        return (ActiveComponents & (1ul << componentID)) != 0;
    }
}
