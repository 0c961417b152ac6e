// Stand-in for the Unity engine, written for this project: own code from the game's callers, not Unity's source.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
  /// <summary>
  /// 简化的二维物理：每个碰撞体都是世界轴对齐包围盒。Step 移动刚体、把动态刚体推出实体碰撞体，
  /// 并发出 OnTrigger*2D / OnCollision*2D 的 Enter/Stay/Exit 消息；查询同样只测包围盒。
  /// 遍历顺序即 FindObjectsOfType 的顺序，结果是确定的。
  /// </summary>
  public static class Physics2D
  {
    public static Vector2 gravity = new Vector2(0, -9.81f);

    /// <summary>
    /// 接触偏移：间隙不超过它也算接触，静止在地面上的物体因此保持接触
    /// </summary>
    const float Skin = 0.01f;

    /// <summary>
    /// 浮点舍入：重叠不超过它的两个盒子只是相接
    /// </summary>
    internal const float Rounding = 0.0001f;

    /// <summary>
    /// 轴对齐包围盒（中心与半宽高）
    /// </summary>
    internal struct Box
    {
      public float cx, cy, hx, hy;

      public Box(float cx, float cy, float hx, float hy)
      {
        this.cx = cx; this.cy = cy; this.hx = hx; this.hy = hy;
      }

      /// <summary>
      /// 两轴上的重叠量（负数为间隙）
      /// </summary>
      public float OverlapX(Box o) { return hx + o.hx - Mathf.Abs(cx - o.cx); }
      public float OverlapY(Box o) { return hy + o.hy - Mathf.Abs(cy - o.cy); }

      public bool Touches(Box o) { return OverlapX(o) >= -Skin && OverlapY(o) >= -Skin; }

      public Box Shift(Vector2 d) { return new Box(cx + d.x, cy + d.y, hx, hy); }
    }

    /// <summary>
    /// 一对接触中的碰撞体（a 在遍历顺序中先于 b），normal 从 b 指向 a
    /// </summary>
    class Pair
    {
      public Collider2D a, b;
      public Rigidbody2D ra, rb;
      public bool trigger;
      public Vector2 normal, point;
    }

    /// <summary>
    /// 上一物理步正在接触的对
    /// </summary>
    static List<Pair> pairs = new List<Pair>();

    /// <summary>
    /// 因碰撞体被禁用或销毁而结束、尚未发出 Exit 的对
    /// </summary>
    static List<Pair> ended = new List<Pair>();

    // ---------- 查询 ----------

    /// <summary>
    /// 第一个命中；direction 为零时检测 origin 点
    /// </summary>
    public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -1, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
    {
      // The default mask -1 also hits the Ignore Raycast layer, which Unity's default
      // DefaultRaycastLayers mask leaves out.
      List<RaycastHit2D> hits = Cast(origin, 0, 0, direction, distance, layerMask, minDepth, maxDepth, null);
      return hits.Count > 0 ? hits[0] : new RaycastHit2D();
    }

    public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -1, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
    {
      return Cast(origin, 0, 0, direction, distance, layerMask, minDepth, maxDepth, null).ToArray();
    }

    /// <summary>
    /// 盒子投射；angle 只按 90° 的倍数交换宽高；direction 为零时是盒子重叠检测
    /// </summary>
    public static RaycastHit2D[] BoxCastAll(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -1, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
    {
      if (((int)Mathf.Round(angle / 90f)) % 2 != 0) size = new Vector2(size.y, size.x);
      return Cast(origin, Mathf.Abs(size.x) * 0.5f, Mathf.Abs(size.y) * 0.5f, direction, distance, layerMask, minDepth, maxDepth, null).ToArray();
    }

    /// <summary>
    /// 圆投射（圆按其外接正方形计算）
    /// </summary>
    public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -1, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
    {
      return Cast(origin, radius, radius, direction, distance, layerMask, minDepth, maxDepth, null).ToArray();
    }

    /// <summary>
    /// 半宽高为 (hx, hy) 的盒子从 origin 沿 direction 移动 distance，按距离排序返回命中（含触发器），
    /// 起点已重叠的距离为 0
    /// </summary>
    internal static List<RaycastHit2D> Cast(Vector2 origin, float hx, float hy, Vector2 direction, float distance, int layerMask, float minDepth, float maxDepth, Collider2D skip)
    {
      float len = (float)System.Math.Sqrt(direction.x * direction.x + direction.y * direction.y);
      float ux = len > 0 ? direction.x / len : 0, uy = len > 0 ? direction.y / len : 0;
      var hits = new List<RaycastHit2D>();
      foreach (Collider2D c in LiveColliders())
      {
        float z = c.transform.position.z;
        if (ReferenceEquals(c, skip) || (layerMask & (1 << c.gameObject.layer)) == 0 || z < minDepth || z > maxDepth) continue;
        Box b = c.WorldBox();
        float t0 = 0, t1 = len > 0 ? distance : 0;
        // Each target box is widened by Skin on every side, so a ray from x 0 toward a face at x 2
        // reports distance 1.99, and a box missed by up to 0.01 still counts as a hit; Unity
        // reports the distance to the surface itself.
        if (Slab(origin.x, ux, b.cx - b.hx - hx - Skin, b.cx + b.hx + hx + Skin, ref t0, ref t1)
          && Slab(origin.y, uy, b.cy - b.hy - hy - Skin, b.cy + b.hy + hy + Skin, ref t0, ref t1))
          hits.Add(new RaycastHit2D { collider = c, distance = t0 });
      }
      return hits.OrderBy(h => h.distance).ToList();
    }

    /// <summary>
    /// 一个轴上的射线区间裁剪：把 [t0, t1] 裁到 o + u*t 在 [min, max] 内的部分
    /// </summary>
    static bool Slab(float o, float u, float min, float max, ref float t0, ref float t1)
    {
      if (u == 0) return o >= min && o <= max;
      float a = (min - o) / u, b = (max - o) / u;
      if (a > b) { float s = a; a = b; b = s; }
      t0 = System.Math.Max(t0, a);
      t1 = System.Math.Min(t1, b);
      return t0 <= t1;
    }

    /// <summary>
    /// 参与物理的碰撞体：启用、在激活的物体上、未销毁（FindObjectsOfType 已筛掉后两者），且刚体（若有）在模拟中
    /// </summary>
    internal static IEnumerable<Collider2D> LiveColliders()
    {
      foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
      {
        if (!c.enabled) continue;
        Rigidbody2D r = c.attachedRigidbody;
        if (r == null || r.simulated) yield return c;
      }
    }

    /// <summary>
    /// 碰撞体在上一物理步的接触点，法线指向它
    /// </summary>
    internal static List<ContactPoint2D> ContactsOf(Collider2D c)
    {
      var list = new List<ContactPoint2D>();
      foreach (Pair p in pairs)
      {
        if (p.trigger) continue;
        if (ReferenceEquals(p.a, c)) list.Add(new ContactPoint2D { normal = p.normal, point = p.point, collider = p.b, otherCollider = p.a });
        else if (ReferenceEquals(p.b, c)) list.Add(new ContactPoint2D { normal = -p.normal, point = p.point, collider = p.a, otherCollider = p.b });
      }
      return list;
    }

    // ---------- 模拟 ----------

    static bool IsDynamic(Rigidbody2D r) { return r != null && r.bodyType == RigidbodyType2D.Dynamic; }

    /// <summary>
    /// 一个物理步：积分刚体，解决穿透，然后发出 Exit，再发出 Enter/Stay 消息
    /// </summary>
    internal static void Step(float dt)
    {
      // 1. 积分：动态刚体受重力、累计的力和阻尼；Kinematic 只按速度移动
      var moved = new Dictionary<Rigidbody2D, Vector2>(ReferenceEqualityComparer.Instance);
      foreach (Rigidbody2D r in Object.FindObjectsOfType<Rigidbody2D>())
      {
        if (!r.simulated) continue;
        if (r.bodyType == RigidbodyType2D.Dynamic)
        {
          r.velocity += (gravity * r.gravityScale + r.force) * dt;
          r.velocity *= 1f / (1f + r.drag * dt);
        }
        r.force = Vector2.zero;
        if (r.bodyType == RigidbodyType2D.Static) continue;
        if ((r.constraints & RigidbodyConstraints2D.FreezePositionX) != 0) r.velocity.x = 0;
        if ((r.constraints & RigidbodyConstraints2D.FreezePositionY) != 0) r.velocity.y = 0;
        Vector2 d = r.velocity * dt;
        moved[r] = d;
        // Only position is integrated: bodies never turn, whereas Unity also applies angular
        // velocity and torque.
        if (d.x != 0 || d.y != 0) r.transform.position += new Vector3(d.x, d.y, 0);
      }

      // 2. 收集碰撞体、当前与本步开始时的包围盒
      Collider2D[] cols = LiveColliders().ToArray();
      int n = cols.Length;
      var rbs = new Rigidbody2D[n];
      var box = new Box[n];
      var prev = new Box[n];
      var oneWay = new PlatformEffector2D[n];
      for (int i = 0; i < n; i++)
      {
        rbs[i] = cols[i].attachedRigidbody;
        box[i] = cols[i].WorldBox();
        prev[i] = rbs[i] != null && moved.TryGetValue(rbs[i], out Vector2 d) ? box[i].Shift(-d) : box[i];
        PlatformEffector2D e = cols[i].usedByEffector ? cols[i].GetComponent<PlatformEffector2D>() : null;
        if (e != null && e.enabled && e.useOneWay) oneWay[i] = e;
      }

      // 3. 逐对检测接触，动态刚体被推出实体碰撞体
      var now = new List<Pair>();
      for (int i = 0; i < n; i++)
      {
        // Each pair is resolved once per step in list order with no further passes, so a body
        // pushed out of one collider can end the step overlapping another, whereas Unity's solver
        // iterates over all contacts.
        for (int j = i + 1; j < n; j++)
        {
          Rigidbody2D ra = rbs[i], rb = rbs[j];
          if ((ra == null && rb == null) || ReferenceEquals(ra, rb)) continue;
          bool trigger = cols[i].isTrigger || cols[j].isTrigger;
          if (trigger)
          {
            // 触发至少需要一方是非 Static 刚体
            if ((ra == null || ra.bodyType == RigidbodyType2D.Static) && (rb == null || rb.bodyType == RigidbodyType2D.Static)) continue;
          }
          else if (!IsDynamic(ra) && !IsDynamic(rb) && !FullKinematic(ra) && !FullKinematic(rb)) continue;

          float ox = box[i].OverlapX(box[j]), oy = box[i].OverlapY(box[j]);
          // 间隙超过接触偏移，或只在角上相碰，都不算接触
          if (ox < -Skin || oy < -Skin || (ox <= Skin && oy <= Skin)) continue;

          // 法线（从 j 指向 i）：按本步开始时哪一轴是分开的选轴，都重叠时取穿透较浅的轴
          float px = prev[i].OverlapX(prev[j]), py = prev[i].OverlapY(prev[j]);
          bool vertical = py <= Skin && px > Skin ? true : px <= Skin && py > Skin ? false : oy < ox;
          Vector2 normal = vertical ? new Vector2(0, prev[i].cy >= prev[j].cy ? 1 : -1) : new Vector2(prev[i].cx >= prev[j].cx ? 1 : -1, 0);

          if (!trigger)
          {
            // 单向平台：只有本步开始时位于表面一侧的对方才被挡住，否则穿过（无接触、无消息）
            if (oneWay[j] != null && !OnSurfaceSide(prev[i], prev[j], oneWay[j].Surface(), ref normal)) continue;
            if (oneWay[i] != null && !OnSurfaceSide(prev[j], prev[i], oneWay[i].Surface(), ref normal, -1)) continue;

            float depth = normal.x != 0 ? ox : oy;
            if (depth > 0) Separate(cols, rbs, box, i, j, normal, depth);
          }

          Box bi = box[i], bj = box[j];
          float x0 = System.Math.Max(bi.cx - bi.hx, bj.cx - bj.hx), x1 = System.Math.Min(bi.cx + bi.hx, bj.cx + bj.hx);
          float y0 = System.Math.Max(bi.cy - bi.hy, bj.cy - bj.hy), y1 = System.Math.Min(bi.cy + bi.hy, bj.cy + bj.hy);
          now.Add(new Pair { a = cols[i], b = cols[j], ra = ra, rb = rb, trigger = trigger, normal = normal, point = new Vector2((x0 + x1) * 0.5f, (y0 + y1) * 0.5f) });
        }
      }

      // 4. 消息：先 Exit（被禁用或销毁而结束的、不再接触的），再 Enter/Stay
      List<Pair> old = pairs, gone = ended;
      pairs = now;
      ended = new List<Pair>();
      foreach (Pair p in gone) Send(p, "Exit", false);
      foreach (Pair p in old)
      {
        if (Find(now, p) == null) Send(p, "Exit", false);
      }
      // 消息处理中被禁用的碰撞体（EndContacts）会从 now 中移除，故遍历副本
      foreach (Pair p in now.ToArray())
      {
        Send(p, Find(old, p) == null ? "Enter" : "Stay", true);
      }
    }

    /// <summary>
    /// 碰撞体被禁用或销毁：它所在的对不再接触，下一物理步先向双方（那时激活的）发出 Exit，
    /// 所以只在这一刻未激活的物体（如正被移入未激活关卡的玩家）也收到
    /// </summary>
    internal static void EndContacts(Collider2D c)
    {
      List<Pair> mine = pairs.FindAll(p => ReferenceEquals(p.a, c) || ReferenceEquals(p.b, c));
      pairs.RemoveAll(mine.Contains);
      ended.AddRange(mine);
    }

    static bool FullKinematic(Rigidbody2D r)
    {
      return r != null && r.bodyType == RigidbodyType2D.Kinematic && r.useFullKinematicContacts;
    }

    /// <summary>
    /// 单向平台 plat 是否挡住 other：other 本步开始时在表面 s 一侧（间隙不小于 -Skin）。
    /// 挡住时法线改为表面方向（sign 为 -1 表示法线应指向平台）
    /// </summary>
    static bool OnSurfaceSide(Box other, Box plat, Vector2 s, ref Vector2 normal, float sign = 1)
    {
      float gap = s.x != 0 ? (other.cx - plat.cx) * s.x - other.hx - plat.hx : (other.cy - plat.cy) * s.y - other.hy - plat.hy;
      if (gap < -Skin) return false;
      normal = s * sign;
      return true;
    }

    /// <summary>
    /// 沿法线把可移动的一方（两方都可移动时各一半）推出 depth，并去掉朝向对方的速度分量
    /// </summary>
    static void Separate(Collider2D[] cols, Rigidbody2D[] rbs, Box[] box, int i, int j, Vector2 normal, float depth)
    {
      RigidbodyConstraints2D axis = normal.x != 0 ? RigidbodyConstraints2D.FreezePositionX : RigidbodyConstraints2D.FreezePositionY;
      // Mass plays no part: any movable dynamic body gets weight 1, so two such bodies each move
      // half the depth, for example 0.1 each for depth 0.2; Unity's solver weights the push by
      // mass.
      float wa = IsDynamic(rbs[i]) && (rbs[i].constraints & axis) == 0 ? 1 : 0;
      float wb = IsDynamic(rbs[j]) && (rbs[j].constraints & axis) == 0 ? 1 : 0;
      if (wa + wb == 0) return;
      if (wa > 0) Push(cols, rbs, box, rbs[i], normal * (depth * wa / (wa + wb)), normal);
      if (wb > 0) Push(cols, rbs, box, rbs[j], normal * (-depth * wb / (wa + wb)), -normal);
    }

    static void Push(Collider2D[] cols, Rigidbody2D[] rbs, Box[] box, Rigidbody2D r, Vector2 d, Vector2 normal)
    {
      r.transform.position += new Vector3(d.x, d.y, 0);
      for (int k = 0; k < cols.Length; k++)
      {
        if (ReferenceEquals(rbs[k], r)) box[k] = box[k].Shift(d);
      }
      // Approaching velocity is just zeroed, with no bounciness and no friction, so a body sliding
      // along a surface keeps its tangential speed, unlike Unity, which applies the physics
      // material.
      if (normal.x * r.velocity.x < 0) r.velocity.x = 0;
      if (normal.y * r.velocity.y < 0) r.velocity.y = 0;
    }

    static Pair Find(List<Pair> list, Pair p)
    {
      foreach (Pair q in list)
      {
        if (ReferenceEquals(q.a, p.a) && ReferenceEquals(q.b, p.b) && q.trigger == p.trigger) return q;
      }
      return null;
    }

    /// <summary>
    /// 把消息发给双方：各自的碰撞体物体，以及（不同时）各自刚体的物体；参数描述的是对方
    /// </summary>
    static void Send(Pair p, string phase, bool withContacts)
    {
      string name = (p.trigger ? "OnTrigger" : "OnCollision") + phase + "2D";
      Deliver(p.a, p.ra, name, p.trigger ? (object)p.b : Collision(p.b, p.a, p.rb, p.normal, p.point, withContacts));
      Deliver(p.b, p.rb, name, p.trigger ? (object)p.a : Collision(p.a, p.b, p.ra, -p.normal, p.point, withContacts));
    }

    static Collision2D Collision(Collider2D other, Collider2D self, Rigidbody2D otherBody, Vector2 normal, Vector2 point, bool withContacts)
    {
      return new Collision2D
      {
        collider = other,
        otherCollider = self,
        rigidbody = otherBody,
        gameObject = otherBody != null ? otherBody.gameObject : other.gameObject,
        contacts = withContacts ? new[] { new ContactPoint2D { normal = normal, point = point, collider = other, otherCollider = self } } : new ContactPoint2D[0]
      };
    }

    static void Deliver(Collider2D c, Rigidbody2D r, string name, object arg)
    {
      GameObject g = c.gameObject;
      if (g && g.activeInHierarchy) g.Message(name, arg);
      if (r != null && !ReferenceEquals(r.gameObject, g) && r.gameObject && r.gameObject.activeInHierarchy) r.gameObject.Message(name, arg);
    }
  }
}
