/*
 * Holds x, y and z as plain float fields so a vector can be saved, and converts to and from
 * Unity's Vector2 and Vector3.
 */
using UnityEngine;

/// <summary>
/// 向量数据(用于保存)
/// </summary>
public class VectorData
{
  public float x;
  public float y;
  public float z;

  public VectorData()
  {
  }

  /// <summary>
  /// z defaults to 0, so a two-argument call describes a 2D point.
  /// </summary>
  public VectorData(float x, float y, float z = 0)
  {
    this.x = x;
    this.y = y;
    this.z = z;
  }

  public static VectorData Create(Vector3 v)
  {
    return new VectorData(v.x, v.y, v.z);
  }

  public Vector2 ToVector2()
  {
    return new Vector2(x, y);
  }

  public Vector3 ToVecotr3()
  {
    return new Vector3(x, y, z);
  }
}
