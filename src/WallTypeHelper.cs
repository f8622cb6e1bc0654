/*
 * Extension that reads a WallType from a transform's z position, which is floored to an int.
 */
using UnityEngine;
using System;

public static class WallTypeHelper
{
    public static int WallTypeCount;
    static WallTypeHelper()
    {
        WallTypeCount = Enum.GetValues(typeof(WallType)).Length;
    }

    //Z component of transfromposition determmines the wall typ
    public static WallType GetWallType(this Transform transform)
    {
        // For example, z 2.7 gives 2; values at or past the enum's count give Undefined.
        int type = Mathf.FloorToInt(transform.position.z);

        if (type >= WallTypeCount) { return WallType.Undefined; }
        return (WallType)type;
    }
}
