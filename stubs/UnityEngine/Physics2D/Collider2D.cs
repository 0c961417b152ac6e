// Stand-in for the Unity engine, written for this project: own code from the game's callers, not Unity's source.
using System.Collections.Generic;

namespace UnityEngine
{
  /// <summary>
  /// 二维碰撞体：物理中一律按它在世界中的轴对齐包围盒计算
  /// </summary>
  public abstract class Collider2D : Behaviour
  {
    public bool isTrigger;
    public Vector2 offset;
    /// <summary>
    /// 为 true 时同物体上的 PlatformEffector2D 生效
    /// </summary>
    public bool usedByEffector;

    /// <summary>
    /// 自身或父物体上的刚体
    /// </summary>
    public Rigidbody2D attachedRigidbody
    {
      get { return GetComponentInParent<Rigidbody2D>(); }
    }

    /// <summary>
    /// 形状在本地空间的包围盒（中心不含 offset）
    /// </summary>
    internal abstract void Shape(out Vector2 center, out Vector2 size);

    /// <summary>
    /// 世界轴对齐包围盒：计入 offset 与 lossyScale，旋转只按 90° 的倍数交换宽高
    /// </summary>
    internal Physics2D.Box WorldBox()
    {
      Shape(out Vector2 c, out Vector2 s);
      Transform t = transform;
      Vector3 ls = t.lossyScale;
      c = new Vector2((c.x + offset.x) * ls.x, (c.y + offset.y) * ls.y);
      s = new Vector2(Mathf.Abs(s.x * ls.x), Mathf.Abs(s.y * ls.y));
      // An angle between quarter turns snaps to the nearest one, so a box at 30 degrees is tested
      // as if unrotated, whereas Unity uses the rotated shape.
      int q = (((int)Mathf.Round(t.eulerAngles.z / 90f)) % 4 + 4) % 4;
      if (q == 1) c = new Vector2(-c.y, c.x);
      else if (q == 2) c = new Vector2(-c.x, -c.y);
      else if (q == 3) c = new Vector2(c.y, -c.x);
      if (q % 2 == 1) s = new Vector2(s.y, s.x);
      Vector3 p = t.position;
      return new Physics2D.Box(p.x + c.x, p.y + c.y, s.x * 0.5f, s.y * 0.5f);
    }

    /// <summary>
    /// 从碰撞体中心发射射线（方向为零时检测中心点），忽略自身；返回写入 results 的数量
    /// </summary>
    public int Raycast(Vector2 direction, RaycastHit2D[] results, float distance = float.PositiveInfinity)
    {
      Physics2D.Box b = WorldBox();
      return Fill(Physics2D.Cast(new Vector2(b.cx, b.cy), 0, 0, direction, distance, -1, float.NegativeInfinity, float.PositiveInfinity, this), results);
    }

    /// <summary>
    /// 与本碰撞体包围盒真正重叠（仅边相接的不算）的其他碰撞体，按过滤条件筛选
    /// </summary>
    public int OverlapCollider(ContactFilter2D contactFilter, Collider2D[] results)
    {
      Physics2D.Box b = WorldBox();
      int n = 0;
      foreach (Collider2D c in Physics2D.LiveColliders())
      {
        if (n == results.Length) break;
        if (ReferenceEquals(c, this) || !contactFilter.Pass(c)) continue;
        Physics2D.Box o = c.WorldBox();
        if (b.OverlapX(o) <= Physics2D.Rounding || b.OverlapY(o) <= Physics2D.Rounding) continue;
        results[n++] = c;
      }
      return n;
    }

    /// <summary>
    /// 禁用或销毁时结束它的接触：下一物理步双方收到 Exit，重新启用后的物理步再 Enter
    /// </summary>
    void OnDisable()
    {
      Physics2D.EndContacts(this);
    }

    /// <summary>
    /// 上一物理步的接触点（只有非触发碰撞），法线指向本碰撞体
    /// </summary>
    public int GetContacts(ContactPoint2D[] contacts)
    {
      // Each touching pair yields a single point at the centre of the overlap, where Unity can
      // report two points along a shared edge.
      return Fill(Physics2D.ContactsOf(this), contacts);
    }

    static int Fill<T>(List<T> list, T[] results)
    {
      int n = System.Math.Min(list.Count, results.Length);
      list.CopyTo(0, results, 0, n);
      return n;
    }
  }

  public class BoxCollider2D : Collider2D
  {
    public Vector2 size = new Vector2(1, 1);

    internal override void Shape(out Vector2 center, out Vector2 size)
    {
      center = Vector2.zero;
      size = this.size;
    }
  }

  public class CircleCollider2D : Collider2D
  {
    public float radius = 0.5f;

    internal override void Shape(out Vector2 center, out Vector2 size)
    {
      center = Vector2.zero;
      // The circle becomes its bounding square, so its corners register hits and contacts that
      // Unity's round collider would not.
      size = new Vector2(radius * 2, radius * 2);
    }
  }

  public enum CapsuleDirection2D { Vertical = 0, Horizontal = 1 }

  /// <summary>
  /// 胶囊碰撞体：包围盒即 size（direction 只保存）
  /// </summary>
  public class CapsuleCollider2D : Collider2D
  {
    public Vector2 size = new Vector2(0.5f, 1);
    public CapsuleDirection2D direction;

    internal override void Shape(out Vector2 center, out Vector2 size)
    {
      center = Vector2.zero;
      size = this.size;
    }
  }

  /// <summary>
  /// 多边形碰撞体：包围盒为顶点的包围盒（默认一个单位正方形）
  /// </summary>
  public class PolygonCollider2D : Collider2D
  {
    public Vector2[] points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };

    internal override void Shape(out Vector2 center, out Vector2 size)
    {
      float x0 = 0, y0 = 0, x1 = 0, y1 = 0;
      for (int i = 0; i < points.Length; i++)
      {
        Vector2 p = points[i];
        if (i == 0 || p.x < x0) x0 = p.x;
        if (i == 0 || p.y < y0) y0 = p.y;
        if (i == 0 || p.x > x1) x1 = p.x;
        if (i == 0 || p.y > y1) y1 = p.y;
      }
      center = new Vector2((x0 + x1) * 0.5f, (y0 + y1) * 0.5f);
      size = new Vector2(x1 - x0, y1 - y0);
    }
  }
}
