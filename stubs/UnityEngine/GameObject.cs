// Stand-in for the Unity engine, written for this project: own code from the game's callers, not Unity's source.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
  /// <summary>
  /// 场景中的物体：一个 Transform 加若干组件。new 出来即在场景中（视图模板与复制中的物体除外）。
  /// </summary>
  public sealed class GameObject : Object
  {
    internal Transform tr;
    /// <summary>
    /// Transform 以外的组件，按添加顺序
    /// </summary>
    internal readonly List<Component> comps = new List<Component>();
    /// <summary>
    /// 在场景中（模板与复制中的物体不在）
    /// </summary>
    internal bool live;
    /// <summary>
    /// 根物体在切换场景时保留
    /// </summary>
    internal bool keep;
    bool act = true;

    public string tag { get; set; } = "Untagged";
    /// <summary>
    /// Any int is stored here, including values outside 0..31, which Unity rejects for a layer.
    /// </summary>
    public int layer { get; set; }

    public GameObject(string name)
    {
      this.name = name;
      tr = new Transform { go = this };
      if (Engine.building == 0)
      {
        live = true;
        Engine.objects.Add(this);
      }
    }

    public Transform transform => tr;
    public GameObject gameObject => this;
    public bool activeSelf => act;
    public bool activeInHierarchy => live && act && (tr.p is null || tr.p.go.activeInHierarchy);

    /// <summary>
    /// 激活时（含子物体）依次收到 Awake（仅第一次）与 OnEnable，停用时收到 OnDisable 并停止协程
    /// </summary>
    public void SetActive(bool value)
    {
      if (act == value) return;
      bool was = activeInHierarchy;
      act = value;
      if (!was && activeInHierarchy) Engine.Activate(this);
      else if (was && !activeInHierarchy) Engine.Deactivate(this);
    }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    /// <summary>
    /// 先补上 [RequireComponent] 要求的组件（要求 RectTransform 时把 Transform 换成 RectTransform），
    /// 物体激活时新组件立即收到 Awake 与 OnEnable
    /// </summary>
    public Component AddComponent(Type type)
    {
      foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
      {
        if (r.type == typeof(RectTransform)) ToRect();
        else if (GetComponent(r.type) is null) AddComponent(r.type);
      }
      if (type == typeof(RectTransform))
      {
        ToRect();
        return tr;
      }
      var c = AddRaw(type);
      if (activeInHierarchy) Engine.Wake(c);
      return c;
    }

    /// <summary>
    /// 只建组件，不发消息
    /// </summary>
    internal Component AddRaw(Type type)
    {
      var c = (Component)Activator.CreateInstance(type, true);
      c.go = this;
      comps.Add(c);
      if (live) Engine.comps.Add(c);
      return c;
    }

    /// <summary>
    /// 把 Transform 换成 RectTransform，父物体、子物体、兄弟次序与位置不变
    /// </summary>
    internal void ToRect()
    {
      if (tr is RectTransform) return;
      var r = new RectTransform { go = this, p = tr.p };
      if (!(r.p is null)) r.p.ch[r.p.ch.IndexOf(tr)] = r;
      r.ch.AddRange(tr.ch);
      foreach (var c in r.ch) c.p = r;
      r.angle = tr.angle;
      r.localScale = tr.localScale;
      r.localPosition = tr.localPosition;
      tr.destroyed = true;
      tr = r;
    }

    public Component GetComponent(Type type)
    {
      if (type.IsInstanceOfType(tr)) return tr;
      foreach (var c in comps) if (type.IsInstanceOfType(c)) return c;
      return null;
    }

    public T GetComponent<T>()
    {
      if (tr is T t) return t;
      foreach (var c in comps) if (c is T x) return x;
      return default;
    }

    /// <summary>
    /// 自己先，再深度优先找子物体；不含未激活的物体，除非 includeInactive
    /// </summary>
    public T GetComponentInChildren<T>(bool includeInactive = false)
    {
      var list = new List<T>();
      Collect(list, includeInactive, true);
      return list.Count > 0 ? list[0] : default;
    }

    public T[] GetComponentsInChildren<T>(bool includeInactive = false)
    {
      var list = new List<T>();
      Collect(list, includeInactive, false);
      return list.ToArray();
    }

    bool Collect<T>(List<T> list, bool includeInactive, bool first)
    {
      if (!includeInactive && !activeInHierarchy) return false;
      if (tr is T t) list.Add(t);
      foreach (var c in comps) if (c is T x) list.Add(x);
      if (first && list.Count > 0) return true;
      foreach (var ch in tr.ch)
        if (ch.go.Collect(list, includeInactive, first)) return true;
      return false;
    }

    /// <summary>
    /// 自己先，再逐级向上找父物体（跳过未激活的）
    /// </summary>
    public T GetComponentInParent<T>()
    {
      for (var t = tr; !(t is null); t = t.p)
      {
        if (!t.go.activeInHierarchy) continue;
        var c = t.go.GetComponent<T>();
        if (c != null) return c;
      }
      return default;
    }

    /// <summary>
    /// 按名字找激活的物体
    /// </summary>
    public static GameObject Find(string name)
    {
      // A name containing '/' is compared literally here, whereas Unity's GameObject.Find treats
      // it as a hierarchy path.
      foreach (var g in Engine.objects)
        if (g.name == name && g.activeInHierarchy) return g;
      return null;
    }

    /// <summary>
    /// 按标签找激活的物体
    /// </summary>
    public static GameObject FindWithTag(string tag)
    {
      // An unknown tag simply gives null here; Unity throws when the tag is not defined in its tag
      // list.
      foreach (var g in Engine.objects)
        if (g.tag == tag && g.activeInHierarchy) return g;
      return null;
    }

    /// <summary>
    /// 对物体上每个启用的 MonoBehaviour 调用一个单参数消息（如 OnTriggerEnter2D），没有定义的跳过
    /// </summary>
    internal void Message(string methodName, object arg)
    {
      foreach (var c in comps.ToArray())
      {
        // Disabled MonoBehaviours are skipped here, whereas Unity still sends trigger and
        // collision messages to disabled ones.
        if (!(c is MonoBehaviour mb) || !mb.en || mb.destroyed) continue;
        var m = Engine.Method(c.GetType(), methodName, 1);
        if (m != null) Engine.Call(c, m, new[] { arg });
      }
    }
  }
}
