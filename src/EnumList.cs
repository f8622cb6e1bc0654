/*
 * Serializable string, int and float lists that carry an enum type, plus an attribute that stores
 * an enum type for editor code to read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EnumList<T>
{
    public List<T> list;
    public Type enumType;

    public T this[int index]
    {
        get { return list[index]; }
    }
}

[Serializable]
public class EnumStringList : EnumList<string>
{
}

[Serializable]
public class EnumIntList : EnumList<int>
{
}

[Serializable]
public class EnumFloatList : EnumList<float>
{
}

// For get custom Attribute in the editor script
public class EnumListAttribute : PropertyAttribute
{
    public Type enumType { get; private set; }

    public EnumListAttribute(Type enumType)
    {
        // A non-enum type is only logged and leaves enumType null.
        if (enumType.IsEnum) this.enumType = enumType;
        else Debug.LogError("The Attribute is not an enum!");
    }
}
