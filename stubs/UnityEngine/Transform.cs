// Stand-in for the Unity engine, written for this project: own code from the game's callers, not Unity's source.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
  /// <summary>
  /// 位置、绕 z 轴的旋转与缩放（负缩放即翻转）组成的层级。世界坐标由父级逐级算出。
  /// </summary>
  public class Transform : Component
  {
    internal Transform p;
    internal readonly List<Transform> ch = new List<Transform>();
    /// <summary>
    /// 本地位置；RectTransform 中 x、y 是 anchoredPosition
    /// </summary>
    internal Vector3 lp;
    /// <summary>
    /// 本地绕 z 轴的角度（度）
    /// </summary>
    internal float angle;

    internal Transform() { }

    /// <summary>
    /// 二维仿射变换：线性部分 [a b; c d]，平移 (x, y)；z 只平移与缩放
    /// </summary>
    struct M
    {
      public float a, b, c, d, x, y, z, s;
    }

    M Local()
    {
      var q = localPosition;
      double r = angle * Math.PI / 180;
      float cos = (float)Math.Cos(r), sin = (float)Math.Sin(r);
      return new M { a = cos * localScale.x, b = -sin * localScale.y, c = sin * localScale.x, d = cos * localScale.y, x = q.x, y = q.y, z = q.z, s = localScale.z };
    }

    M World()
    {
      var l = Local();
      if (p is null) return l;
      var w = p.World();
      return new M
      {
        a = w.a * l.a + w.b * l.c, b = w.a * l.b + w.b * l.d,
        c = w.c * l.a + w.d * l.c, d = w.c * l.b + w.d * l.d,
        x = w.a * l.x + w.b * l.y + w.x, y = w.c * l.x + w.d * l.y + w.y,
        z = w.z + w.s * l.z, s = w.s * l.s
      };
    }

    float WorldAngle() => p is null ? angle : angle + p.WorldAngle();

    /// <summary>
    /// RectTransform 的本地位置相对于锚点；普通 Transform 相对于父级原点
    /// </summary>
    internal virtual Vector2 Offset() => Vector2.zero;

    public Vector3 localPosition
    {
      get { var o = Offset(); return new Vector3(lp.x + o.x, lp.y + o.y, lp.z); }
      set { var o = Offset(); lp = new Vector3(value.x - o.x, value.y - o.y, value.z); }
    }

    public Vector3 localScale { get; set; } = Vector3.one;

    /// <summary>
    /// 父级缩放为 0 的那一轴保持原来的本地值
    /// </summary>
    public Vector3 position
    {
      get { var w = World(); return new Vector3(w.x, w.y, w.z); }
      set { localPosition = p is null ? value : Inverse(p.World(), value, localPosition); }
    }

    /// <summary>
    /// 世界坐标中的点在本物体坐标系中的位置
    /// </summary>
    public Vector3 InverseTransformPoint(Vector3 position) => Inverse(World(), position, Vector3.zero);

    /// <summary>
    /// 用变换 w 的逆变换 v；w 在 xy 或 z 上不可逆时那部分取 q 的值
    /// </summary>
    static Vector3 Inverse(M w, Vector3 v, Vector3 q)
    {
      float det = w.a * w.d - w.b * w.c, dx = v.x - w.x, dy = v.y - w.y;
      if (det != 0)
      {
        q.x = (w.d * dx - w.b * dy) / det;
        q.y = (w.a * dy - w.c * dx) / det;
      }
      if (w.s != 0) q.z = (v.z - w.z) / w.s;
      return q;
    }

    /// <summary>
    /// 只有 z 有意义，读出时在 0..360 之间
    /// </summary>
    public Vector3 eulerAngles
    {
      get { float a = WorldAngle() % 360; return new Vector3(0, 0, a < 0 ? a + 360 : a); }
      set { angle = value.z - (p is null ? 0 : p.WorldAngle()); }
    }

    public Vector3 lossyScale
    {
      get
      {
        if (p is null) return localScale;
        var s = p.lossyScale;
        return new Vector3(s.x * localScale.x, s.y * localScale.y, s.z * localScale.z);
      }
    }

    public Vector3 right => TransformDirection(new Vector3(1, 0, 0));

    /// <summary>
    /// 按世界旋转与缩放变换向量
    /// </summary>
    public Vector3 TransformVector(Vector3 v)
    {
      var w = World();
      return new Vector3(w.a * v.x + w.b * v.y, w.c * v.x + w.d * v.y, w.s * v.z);
    }

    /// <summary>
    /// 只按世界旋转变换方向
    /// </summary>
    public Vector3 TransformDirection(Vector3 v) => Rotate(v, WorldAngle());

    public Vector3 InverseTransformDirection(Vector3 v) => Rotate(v, -WorldAngle());

    static Vector3 Rotate(Vector3 v, float deg)
    {
      double r = deg * Math.PI / 180;
      float cos = (float)Math.Cos(r), sin = (float)Math.Sin(r);
      return new Vector3(cos * v.x - sin * v.y, sin * v.x + cos * v.y, v.z);
    }

    public void Rotate(Vector3 eulers)
    {
      // Only eulers.z is used and x and y are ignored, whereas Unity also rotates about those
      // axes.
      angle += eulers.z;
    }

    /// <summary>
    /// 绕世界中的点 point 转 angle 度，轴只看 z 的正负
    /// </summary>
    public void RotateAround(Vector3 point, Vector3 axis, float angle)
    {
      if (axis.z < 0) angle = -angle;
      var d = Rotate(position - point, angle);
      position = point + d;
      this.angle += angle;
    }

    /// <summary>
    /// 沿自身方向移动（不受缩放影响）
    /// </summary>
    public void Translate(Vector3 translation)
    {
      position += TransformDirection(translation);
    }

    public void Translate(float x, float y, float z)
    {
      Translate(new Vector3(x, y, z));
    }

    public Transform parent => p;

    public void SetParent(Transform parent)
    {
      SetParent(parent, true);
    }

    /// <summary>
    /// worldPositionStays 为 true 时保持世界位置、角度与缩放，否则保持本地值。
    /// 挂到未激活的父级下即停用，反之激活。
    /// </summary>
    public void SetParent(Transform parent, bool worldPositionStays)
    {
      bool was = go.activeInHierarchy;
      Vector3 wp = position, ws = lossyScale;
      float wa = WorldAngle();
      p?.ch.Remove(this);
      p = null;
      if (!(parent is null)) Attach(parent);
      if (worldPositionStays)
      {
        position = wp;
        eulerAngles = new Vector3(0, 0, wa);
        var ps = p is null ? Vector3.one : p.lossyScale;
        var ls = localScale;
        localScale = new Vector3(ps.x == 0 ? ls.x : ws.x / ps.x, ps.y == 0 ? ls.y : ws.y / ps.y, ps.z == 0 ? ls.z : ws.z / ps.z);
      }
      if (!was && go.activeInHierarchy) Engine.Activate(go);
      else if (was && !go.activeInHierarchy) Engine.Deactivate(go);
    }

    /// <summary>
    /// 挂到 parent 的最后，不改本地值、不发消息
    /// </summary>
    internal void Attach(Transform parent)
    {
      p = parent;
      parent.ch.Add(this);
    }

    internal void CopyFrom(Transform o)
    {
      lp = o.lp;
      angle = o.angle;
      localScale = o.localScale;
      if (this is RectTransform r && o is RectTransform s)
      {
        r.anchorMin = s.anchorMin;
        r.anchorMax = s.anchorMax;
        r.pivot = s.pivot;
        r.sizeDelta = s.sizeDelta;
      }
    }

    public Transform root => p is null ? this : p.root;
    public int childCount => ch.Count;
    /// <summary>
    /// An index out of range throws the list's ArgumentOutOfRangeException, whereas Unity throws
    /// its own "child out of bounds" exception.
    /// </summary>
    public Transform GetChild(int index) => ch[index];

    /// <summary>
    /// 按名字找子物体（含未激活的），"A/B" 为子物体 A 的子物体 B
    /// </summary>
    public Transform Find(string n)
    {
      var t = this;
      foreach (var part in n.Split('/'))
      {
        t = t.ch.Find(c => c.go.name == part);
        if (t is null) return null;
      }
      return t;
    }

    /// <summary>
    /// 自己也算
    /// </summary>
    public bool IsChildOf(Transform parent)
    {
      for (var t = this; !(t is null); t = t.p)
        if (ReferenceEquals(t, parent)) return true;
      return false;
    }

    /// <summary>
    /// 在兄弟中的次序；根物体按场景中根物体的次序
    /// </summary>
    public int GetSiblingIndex() => Siblings().IndexOf(this);

    public void SetSiblingIndex(int index)
    {
      var list = Siblings();
      list.Remove(this);
      list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
      if (p is null)
      {
        int k = 0;
        var objs = Engine.objects;
        for (int i = 0; i < objs.Count; i++)
          if (objs[i].tr.p is null && !objs[i].destroyed) objs[i] = list[k++].go;
      }
    }

    List<Transform> Siblings()
    {
      if (!(p is null)) return p.ch;
      return Engine.objects.FindAll(g => g.tr.p is null && !g.destroyed).ConvertAll(g => g.tr);
    }
  }

  /// <summary>
  /// UI 的矩形变换。锚点重合时 rect 的大小就是 sizeDelta，否则再加上父矩形在两锚点间的部分；
  /// anchoredPosition 是轴心相对锚点参考点的位置。
  /// </summary>
  public sealed class RectTransform : Transform
  {
    internal RectTransform() { }

    public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
    public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
    public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
    public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);

    public Vector2 anchoredPosition
    {
      get { return new Vector2(lp.x, lp.y); }
      set { lp = new Vector3(value.x, value.y, lp.z); }
    }

    /// <summary>
    /// 左下角相对左下锚点的偏移；设置时右上角不动
    /// </summary>
    public Vector2 offsetMin
    {
      get { return new Vector2(lp.x - sizeDelta.x * pivot.x, lp.y - sizeDelta.y * pivot.y); }
      set
      {
        var o = offsetMin;
        float dx = value.x - o.x, dy = value.y - o.y;
        sizeDelta = new Vector2(sizeDelta.x - dx, sizeDelta.y - dy);
        anchoredPosition = new Vector2(lp.x + dx * (1 - pivot.x), lp.y + dy * (1 - pivot.y));
      }
    }

    /// <summary>
    /// 本地坐标中的矩形，原点在轴心
    /// </summary>
    public Rect rect
    {
      get
      {
        var ps = p is RectTransform r ? r.rect.size : Vector2.zero;
        float w = sizeDelta.x + ps.x * (anchorMax.x - anchorMin.x), h = sizeDelta.y + ps.y * (anchorMax.y - anchorMin.y);
        return new Rect(-pivot.x * w, -pivot.y * h, w, h);
      }
    }

    /// <summary>
    /// 锚点参考点：父矩形中两锚点之间按轴心比例取的点
    /// </summary>
    internal override Vector2 Offset()
    {
      if (!(p is RectTransform r)) return Vector2.zero;
      var pr = r.rect;
      return new Vector2(pr.x + pr.width * (anchorMin.x + (anchorMax.x - anchorMin.x) * pivot.x),
        pr.y + pr.height * (anchorMin.y + (anchorMax.y - anchorMin.y) * pivot.y));
    }
  }
}
