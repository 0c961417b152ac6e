using UnityEngine;

/// <summary>
/// 地图的原点数据
/// </summary>
public class OriginData
{
    /// <summary>
    /// World position of the map origin.
    /// </summary>
    public VectorData originPos;
}
