// Stand-in for the Unity engine, written for this project: own code from the game's callers, not Unity's source.
namespace UnityEngine
{
  /// <summary>
  /// 接触点：collider 为对方碰撞体，otherCollider 为接收方自己的，normal 从对方指向接收方
  /// </summary>
  public struct ContactPoint2D
  {
    public Vector2 normal;
    public Vector2 point;
    public Collider2D collider;
    public Collider2D otherCollider;
  }

  /// <summary>
  /// 碰撞消息的参数，描述的是对方
  /// </summary>
  public class Collision2D
  {
    public Collider2D collider;
    public Collider2D otherCollider;
    public Rigidbody2D rigidbody;
    /// <summary>
    /// 对方刚体所在的物体，没有刚体时为对方碰撞体所在的物体
    /// </summary>
    public GameObject gameObject;
    public ContactPoint2D[] contacts;
  }

  /// <summary>
  /// 射线或投射的命中；没有 == 运算符，比较与 if 都经由隐式 bool（collider 不为空）
  /// </summary>
  public struct RaycastHit2D
  {
    public Collider2D collider;
    public float distance;

    public Transform transform
    {
      get { return collider != null ? collider.transform : null; }
    }

    public static implicit operator bool(RaycastHit2D hit)
    {
      return hit.collider != null;
    }
  }

  /// <summary>
  /// 查询过滤：层、深度（transform.position.z）；useTriggers 为 false 时不含触发器
  /// </summary>
  public struct ContactFilter2D
  {
    public bool useTriggers;
    public bool useLayerMask;
    public LayerMask layerMask;
    public bool useDepth;
    public float minDepth;
    public float maxDepth;

    internal bool Pass(Collider2D c)
    {
      if (!useTriggers && c.isTrigger) return false;
      if (useLayerMask && ((int)layerMask & (1 << c.gameObject.layer)) == 0) return false;
      float z = c.transform.position.z;
      return !useDepth || (z >= minDepth && z <= maxDepth);
    }
  }
}
