// Stand-in for the Unity engine, written for this project: own code from the game's callers, not Unity's source.
namespace UnityEngine
{
  /// <summary>
  /// 效应器基类（碰撞体的 usedByEffector 为 true 时生效）
  /// </summary>
  public class Effector2D : Behaviour
  {
    public bool useColliderMask = true;
  }

  /// <summary>
  /// 单向平台：只挡住从表面一侧（向上旋转 eulerAngles.z + rotationalOffset，取最近的轴向）来的物体，
  /// 从其他方向穿过时没有接触也没有消息
  /// </summary>
  public class PlatformEffector2D : Effector2D
  {
    public bool useOneWay = true;
    /// <summary>
    /// 表面弧度（只保存：包围盒只有一个表面方向）
    /// </summary>
    public float surfaceArc = 180;
    public float rotationalOffset;

    /// <summary>
    /// 表面朝向的单位轴向量
    /// </summary>
    internal Vector2 Surface()
    {
      int q = (((int)Mathf.Round((transform.eulerAngles.z + rotationalOffset) / 90f)) % 4 + 4) % 4;
      return q == 0 ? new Vector2(0, 1) : q == 1 ? new Vector2(-1, 0) : q == 2 ? new Vector2(0, -1) : new Vector2(1, 0);
    }
  }
}
