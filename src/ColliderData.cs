/// <summary>
/// 碰撞数据
/// 尺寸、偏移、半径为0时保持碰撞器原样
/// </summary>
public class ColliderData
{
  /// <summary>
  /// 碰撞模式
  /// </summary>
  public enum CollisionMode
  {
    [Info(Name = "实体")]
    Entity,
    [Info(Name = "触发器")]
    Trigger,
    [Info(Name = "无")]
    None,
  }

  [Info(Name = "宽")]
  public double sizeX;
  [Info(Name = "高")]
  public double sizeY;
  [Info(Name = "宽偏移")]
  public double sizeOffsetX;
  [Info(Name = "高偏移")]
  public double sizeOffsetY;
  [Info(Name = "X偏移")]
  public double offsetX;
  [Info(Name = "Y偏移")]
  public double offsetY;
  [Info(Name = "半径")]
  public double radius;
  /// <summary>
  /// 多边形顶点
  /// </summary>
  [Info(Name = "顶点")]
  public VectorData[] p;
  [Info(Name = "碰撞模式")]
  public CollisionMode collisionMode;

  /// <summary>
  /// 是默认的形状(尺寸、偏移、半径、顶点都未设置)
  /// 为false时碰撞器不再随图片自动更新大小
  /// </summary>
  public bool IsDefault()
  {
    // Each value is compared exactly with zero, so any nonzero size, offset or radius, or at least
    // one vertex, makes the shape custom; a null vertex array and an empty one both count as
    // unset. For example, radius 0.5 with everything else zero returns false.
    return sizeX == 0 && sizeY == 0 && sizeOffsetX == 0 && sizeOffsetY == 0 &&
      offsetX == 0 && offsetY == 0 && radius == 0 && (p == null || p.Length == 0);
  }
}
