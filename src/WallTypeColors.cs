/*
 * Asset with one colour per WallType value, kept in an EnumList.
 */
using UnityEngine;
using System;

public class WallTypeColors : ScriptableObject
{
    [Serializable]
    public class EnumColorList : EnumList<Color> { }

    [EnumList(typeof(WallType))]
    public EnumColorList Colors;
}
