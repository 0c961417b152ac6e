// Stand-in for the Unity engine, written for this project: own code from the game's callers, not Unity's source.
namespace UnityEngine
{
  /// <summary>
  /// 刚体类型（数值与 Unity 相同，RigidbodyData 以整数存档）
  /// </summary>
  public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }

  /// <summary>
  /// 刚体约束（标志位，数值与 Unity 相同）
  /// </summary>
  [System.Flags]
  public enum RigidbodyConstraints2D { FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4, FreezeAll = 7 }

  /// <summary>
  /// 碰撞检测模式（只保存，不改变模拟）
  /// </summary>
  public enum CollisionDetectionMode2D { Discrete = 0, Continuous = 1 }

  /// <summary>
  /// 施力方式：Force 在下一物理步按 F*dt 计入速度，Impulse 立即计入
  /// </summary>
  public enum ForceMode2D { Force = 0, Impulse = 1 }

  /// <summary>
  /// 二维刚体：由 Physics2D.Step 按速度与重力移动它的 Transform（质量取 1）
  /// </summary>
  public class Rigidbody2D : Component
  {
    public Vector2 velocity;
    public float gravityScale = 1;
    public float drag;
    public RigidbodyType2D bodyType;
    public RigidbodyConstraints2D constraints;
    /// <summary>
    /// 为 false 时不移动，也不参与碰撞、触发与查询
    /// </summary>
    public bool simulated = true;
    public CollisionDetectionMode2D collisionDetectionMode;
    /// <summary>
    /// Kinematic 刚体与 Static、Kinematic 之间也产生碰撞消息
    /// </summary>
    public bool useFullKinematicContacts;

    /// <summary>
    /// 累计到下一物理步的力
    /// </summary>
    internal Vector2 force;

    public bool isKinematic
    {
      get { return bodyType == RigidbodyType2D.Kinematic; }
      set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
    }

    public bool freezeRotation
    {
      get { return (constraints & RigidbodyConstraints2D.FreezeRotation) != 0; }
      set
      {
        if (value) constraints |= RigidbodyConstraints2D.FreezeRotation;
        else constraints &= ~RigidbodyConstraints2D.FreezeRotation;
      }
    }

    /// <summary>
    /// 刚体所在 Transform 的世界坐标（设置时保留 z）
    /// </summary>
    public Vector2 position
    {
      get { return transform.position; }
      set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
    }

    public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
    {
      if (mode == ForceMode2D.Impulse) velocity += force;
      else this.force += force;
    }
  }
}
