/*
 * Holds an integer grid cell: Create truncates each Vector3 component toward zero, and both
 * conversion methods pass the cell to Tool.GridPosToWorldPos to get world space.
 */
using UnityEngine;

public class GridVectorData
{
    public int x;
    public int y;
    public int z;

    public static GridVectorData Create(Vector3 v)
    {
        GridVectorData gvd = new GridVectorData();
        gvd.x = (int)v.x;
        gvd.y = (int)v.y;
        gvd.z = (int)v.z;
        return gvd;
    }

    public Vector2 ToVector2()
    {
        return Tool.GridPosToWorldPos(new Vector2(x, y));
    }
    public Vector3 ToVecotr3()
    {
        return Tool.GridPosToWorldPos(new Vector3(x, y, z));
    }
}
