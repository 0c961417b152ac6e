// Stand-in for the Unity engine, written for this project: own code from the game's callers, not Unity's source.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
  /// <summary>
  /// 引擎对象的基类。被销毁后与 null 比较为相等、转 bool 为 false，C# 引用仍可用。
  /// </summary>
  public class Object
  {
    static int lastID;
    readonly int id = ++lastID;
    string nm = "";
    internal bool destroyed;

    /// <summary>
    /// 组件的名字就是其物体的名字
    /// </summary>
    public string name
    {
      get { return this is Component c ? c.gameObject.name : nm; }
      set { if (this is Component c) c.gameObject.name = value; else nm = value; }
    }

    /// <summary>
    /// 每个对象唯一
    /// </summary>
    public int GetInstanceID() => id;

    /// <summary>
    /// "名字 (完整类型名)"；已销毁的对象为 "null"
    /// </summary>
    public override string ToString() => destroyed ? "null" : name + " (" + GetType().FullName + ")";

    public override bool Equals(object o) => o is Object x && this == x;
    public override int GetHashCode() => id;

    public static bool operator ==(Object a, Object b)
    {
      if (a is null) return b is null || b.destroyed;
      if (b is null) return a.destroyed;
      return ReferenceEquals(a, b);
    }

    public static bool operator !=(Object a, Object b) => !(a == b);

    public static implicit operator bool(Object o) => !(o == null);

    /// <summary>
    /// 在本帧末销毁（物体连同子物体，或单个组件）
    /// </summary>
    public static void Destroy(Object obj)
    {
      Engine.doomed.Add(obj);
    }

    /// <summary>
    /// 切换场景时保留 target 所在的根物体
    /// </summary>
    public static void DontDestroyOnLoad(Object target)
    {
      // A child object or a component marks its root as kept here, whereas Unity only accepts root
      // objects and warns otherwise.
      var g = target as GameObject ?? ((Component)target).gameObject;
      g.transform.root.gameObject.keep = true;
    }

    /// <summary>
    /// 第一个处于激活物体上的 T 组件
    /// </summary>
    public static T FindObjectOfType<T>() where T : Object
    {
      foreach (var c in Engine.comps)
        if (c is T t && !c.destroyed && c.gameObject.activeInHierarchy) return t;
      return null;
    }

    public static T[] FindObjectsOfType<T>() where T : Object
    {
      var list = new List<T>();
      foreach (var c in Engine.comps)
        if (c is T t && !c.destroyed && c.gameObject.activeInHierarchy) list.Add(t);
      return list.ToArray();
    }

    /// <summary>
    /// 复制物体（或组件所在的物体）及其整棵子树：组件的可序列化字段一并复制，
    /// 指向树内对象的引用改指复制品。有 parent 时保持本地坐标挂到其下。
    /// 复制品激活时立即收到 Awake、OnEnable。返回与 original 对应的复制品。
    /// </summary>
    public static T Instantiate<T>(T original, Transform parent = null) where T : Object
    {
      var go = original as GameObject ?? ((Component)(Object)original).gameObject;
      var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
      GameObject copy;
      Engine.building++;
      try
      {
        copy = Clone(go, map);
        var pairs = new List<KeyValuePair<object, object>>(map);
        foreach (var p in pairs)
          if (p.Key is Component c && !(c is Transform)) CopyFields(c, (Component)p.Value, map);
      }
      finally
      {
        Engine.building--;
      }
      copy.name = go.name + "(Clone)";
      if (!(parent is null)) copy.transform.Attach(parent);
      Engine.Live(copy);
      Engine.Activate(copy);
      return (T)map[original];
    }

    static GameObject Clone(GameObject o, Dictionary<object, object> map)
    {
      var g = new GameObject(o.name) { tag = o.tag, layer = o.layer };
      g.SetActive(o.activeSelf);
      if (o.transform is RectTransform) g.ToRect();
      g.transform.CopyFrom(o.transform);
      map[o] = g;
      map[o.transform] = g.transform;
      foreach (var c in o.comps) map[c] = g.AddRaw(c.GetType());
      foreach (var t in o.transform.ch) Clone(t.gameObject, map).transform.Attach(g.transform);
      return g;
    }

    /// <summary>
    /// 游戏的组件只复制 public 或 [SerializeField] 字段；引擎自己的组件复制全部字段（它们的状态都在字段里）。
    /// 委托（事件）不复制。
    /// </summary>
    static void CopyFields(Component s, Component d, Dictionary<object, object> map)
    {
      if (s is Behaviour b) ((Behaviour)d).en = b.en;
      for (var t = s.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
      {
        bool engine = IsEngineType(t);
        foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
        {
          if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
          // Fields are copied whatever their type, including dictionaries, readonly fields and
          // instances of classes without [Serializable], all of which Unity's serializer leaves
          // out.
          if (engine || f.IsPublic || f.IsDefined(typeof(SerializeField)))
            f.SetValue(d, CopyValue(f.GetValue(s), map));
        }
      }
    }

    internal static bool IsEngineType(Type t) => t.Namespace != null && t.Namespace.StartsWith("UnityEngine");

    static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

    /// <summary>
    /// 引擎对象：树内的换成复制品，树外的（贴图、场景里的其它物体）照旧引用；
    /// 数组、列表与普通类的实例深复制。
    /// </summary>
    static object CopyValue(object v, Dictionary<object, object> map)
    {
      if (v == null || v is string || v is Delegate || v is MemberInfo || v.GetType().IsValueType) return v;
      if (map.TryGetValue(v, out var m)) return m;
      if (v is Object) return v;
      if (v is UnityEventBase e) return map[v] = e.Copy(x => CopyValue(x, map));
      if (v is Array a)
      {
        var n = (Array)a.Clone();
        map[v] = n;
        if (!a.GetType().GetElementType().IsValueType)
          for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map), i);
        return n;
      }
      var o = memberwiseClone.Invoke(v, null);
      // Through map, a plain object reached from two fields stays one shared instance in the copy,
      // whereas Unity's serializer gives each field its own instance unless it uses
      // [SerializeReference].
      map[v] = o;
      for (var t = v.GetType(); t != null; t = t.BaseType)
        foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
          if (!f.FieldType.IsValueType) f.SetValue(o, CopyValue(f.GetValue(v), map));
      return o;
    }
  }
}
