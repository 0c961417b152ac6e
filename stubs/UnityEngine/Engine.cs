// Stand-in for the Unity engine, written for this project: own code from the game's callers, not Unity's source.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
  /// <summary>
  /// 帧循环，由宿主驱动。一帧 0.02 秒，依次：取输入快照（本帧的按下、松开边沿）→ 新组件的 Start
  /// → FixedUpdate（每步后 Physics2D.Step，timeScale 为 0 时没有）→ Update → 协程 → 到期的 Invoke（按调用先后）
  /// → LateUpdate → 延迟的销毁 → 待切换的场景。
  /// 消息出错时记为异常日志，其余组件照常运行。
  /// </summary>
  public static class Engine
  {
    /// <summary>
    /// Each frame advances the clocks by this fixed amount, so time here depends only on how many
    /// times Tick is called. In Unity, the frame time follows the real time that has passed.
    /// </summary>
    internal const float FrameTime = 0.02f;

    /// <summary>
    /// 场景中的物体，按创建顺序
    /// </summary>
    internal static readonly List<GameObject> objects = new List<GameObject>();
    /// <summary>
    /// 场景中的组件（Transform 除外），按添加顺序
    /// </summary>
    internal static readonly List<Component> comps = new List<Component>();
    internal static readonly List<Object> doomed = new List<Object>();
    /// <summary>
    /// 大于 0 时新建的物体不进入场景（视图模板与复制中的物体）
    /// </summary>
    internal static int building;
    static List<Component> starting = new List<Component>();
    static readonly List<Coroutine> routines = new List<Coroutine>();
    static readonly List<Delayed> calls = new List<Delayed>();
    static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
    static double fixedTime;

    class Delayed
    {
      public MonoBehaviour mb;
      public string name;
      public float due;
      public int frame;
    }

    /// <summary>
    /// Application.Quit() 被调用过
    /// </summary>
    public static bool QuitRequested { get; private set; }

    /// <summary>
    /// Application.Quit() 被调用时
    /// </summary>
    public static event Action QuitRequest;

    internal static void RequestQuit()
    {
      QuitRequested = true;
      QuitRequest?.Invoke();
    }

    /// <summary>
    /// 运行一帧
    /// </summary>
    public static void Tick()
    {
      Time.frameCount++;
      Time.unscaledTime += FrameTime;
      Time.time += FrameTime * Time.timeScale;
      Input.NextFrame();

      var list = starting;
      starting = new List<Component>();
      foreach (var c in list)
      {
        if (!c.on || c.started || c.destroyed) continue;
        c.started = true;
        if (Call(c, "Start") is IEnumerator e) StartCoroutine(c, e);
      }

      fixedTime += FrameTime * Time.timeScale;
      while (fixedTime >= Time.fixedDeltaTime - 1e-6)
      {
        fixedTime -= Time.fixedDeltaTime;
        Time.fixedStep = true;
        Send("FixedUpdate");
        Physics2D.Step(Time.fixedDeltaTime);
        Time.fixedStep = false;
      }

      Send("Update");

      foreach (var co in routines.ToArray())
        if (!co.done && co.frame < Time.frameCount) co.Step();
      routines.RemoveAll(co => co.done);

      foreach (var call in calls.ToArray())
      {
        if (call.frame >= Time.frameCount || Time.time < call.due) continue;
        calls.Remove(call);
        if (call.mb.destroyed) continue;
        var m = Method(call.mb.GetType(), call.name, 0);
        if (m == null) Debug.LogError("Trying to Invoke method: " + call.mb.GetType().Name + "." + call.name + " couldn't be called.");
        else Call(call.mb, m, null);
      }

      Send("LateUpdate");

      while (doomed.Count > 0)
      {
        var d = new List<Object>(doomed);
        doomed.Clear();
        Kill(d);
      }

      SceneManager.LoadPending();
    }

    public static void Frames(int n)
    {
      for (int i = 0; i < n; i++) Tick();
    }

    /// <summary>
    /// 销毁所有物体（收到 OnDisable、OnDestroy），清空计划中的调用、协程、时间、输入与场景状态；登记的场景保留。供测试用。
    /// </summary>
    public static void Reset()
    {
      KillRoots(true);
      doomed.Clear();
      starting.Clear();
      routines.Clear();
      calls.Clear();
      fixedTime = 0;
      QuitRequested = false;
      Time.Reset();
      Input.Clear();
      SceneManager.Clear();
    }

    /// <summary>
    /// 退出：所有激活物体上的组件收到 OnApplicationQuit，然后销毁所有物体
    /// </summary>
    public static void Quit()
    {
      foreach (var c in comps.ToArray())
        if (!c.destroyed && c.go.activeInHierarchy) Call(c, "OnApplicationQuit");
      KillRoots(true);
    }

    static void Send(string message)
    {
      foreach (var c in comps.ToArray())
        if (c.on && c.started && !c.destroyed) Call(c, message);
    }

    /// <summary>
    /// 类型上（含基类，私有的也算）名为 name、有 argc 个参数的方法，派生类的声明优先
    /// </summary>
    internal static MethodInfo Method(Type type, string name, int argc)
    {
      if (methods.TryGetValue((type, name, argc), out var m)) return m;
      for (var t = type; m == null && t != null; t = t.BaseType)
        foreach (var x in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
          if (x.Name == name && x.GetParameters().Length == argc && !x.IsGenericMethodDefinition)
          {
            m = x;
            break;
          }
      return methods[(type, name, argc)] = m;
    }

    internal static object Call(Component c, string message)
    {
      var m = Method(c.GetType(), message, 0);
      return m == null ? null : Call(c, m, null);
    }

    internal static object Call(Component c, MethodInfo m, object[] args)
    {
      try
      {
        return m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
      }
      catch (Exception e)
      {
        Debug.LogException(e);
        return null;
      }
    }

    /// <summary>
    /// 第一次时 Awake，然后 OnEnable
    /// </summary>
    internal static void Wake(Component c)
    {
      if (!c.awoken)
      {
        c.awoken = true;
        Call(c, "Awake");
      }
      Enable(c);
    }

    internal static void Enable(Component c)
    {
      if (c.on || !c.awoken || c.destroyed || c is Behaviour b && !b.en || !c.go.activeInHierarchy) return;
      c.on = true;
      if (!c.started) starting.Add(c);
      Call(c, "OnEnable");
    }

    internal static void Disable(Component c)
    {
      if (!c.on) return;
      c.on = false;
      Call(c, "OnDisable");
    }

    /// <summary>
    /// 物体变为激活后：它和激活的子物体上的组件依次 Awake、OnEnable
    /// </summary>
    internal static void Activate(GameObject g)
    {
      foreach (var c in g.comps.ToArray())
        if (g.activeInHierarchy) Wake(c);
      foreach (var t in g.tr.ch.ToArray())
        if (t.go.activeInHierarchy) Activate(t.go);
    }

    /// <summary>
    /// 物体变为未激活后：它和子物体上的组件 OnDisable，协程停止
    /// </summary>
    internal static void Deactivate(GameObject g)
    {
      foreach (var c in g.comps.ToArray()) Disable(c);
      foreach (var co in routines)
        if (co.owner.go == g) co.done = true;
      foreach (var t in g.tr.ch.ToArray()) Deactivate(t.go);
    }

    /// <summary>
    /// 复制好的物体树进入场景
    /// </summary>
    internal static void Live(GameObject g)
    {
      g.live = true;
      objects.Add(g);
      comps.AddRange(g.comps);
      foreach (var t in g.tr.ch) Live(t.go);
    }

    internal static void KillRoots(bool all)
    {
      Kill(new List<Object>(objects.FindAll(g => g.tr.p is null && !g.destroyed && (all || !g.keep))));
    }

    /// <summary>
    /// 立即销毁：先全部 OnDisable，再全部 OnDestroy（子物体在前），然后才算作 null
    /// </summary>
    static void Kill(List<Object> list)
    {
      var gos = new List<GameObject>();
      var cs = new List<Component>();
      var seen = new HashSet<Object>(ReferenceEqualityComparer.Instance);
      foreach (var o in list)
      {
        if (o is null || o.destroyed || !seen.Add(o)) continue;
        if (o is GameObject g) Collect(g, gos, seen);
        else if (o is Component c) cs.Add(c);
        else o.destroyed = true;
      }
      foreach (var g in gos)
        foreach (var c in g.comps)
          if (seen.Add(c)) cs.Add(c);
      foreach (var c in cs) Disable(c);
      foreach (var c in cs)
        if (c.awoken) Call(c, "OnDestroy");
      foreach (var c in cs)
      {
        c.destroyed = true;
        c.go.comps.Remove(c);
      }
      foreach (var g in gos)
      {
        g.destroyed = g.tr.destroyed = true;
        g.live = false;
        g.tr.p?.ch.Remove(g.tr);
      }
      foreach (var co in routines)
        if (co.owner.destroyed) co.done = true;
      comps.RemoveAll(c => c.destroyed);
      objects.RemoveAll(g => g.destroyed);
    }

    static void Collect(GameObject g, List<GameObject> gos, HashSet<Object> seen)
    {
      foreach (var t in g.tr.ch)
        if (seen.Add(t.go)) Collect(t.go, gos, seen);
      gos.Add(g);
    }

    internal static void Invoke(MonoBehaviour mb, string name, float delay)
    {
      calls.Add(new Delayed { mb = mb, name = name, due = Time.time + delay, frame = Time.frameCount });
    }

    internal static Coroutine StartCoroutine(Component owner, IEnumerator routine)
    {
      var co = new Coroutine(owner, routine) { frame = Time.frameCount };
      routines.Add(co);
      co.Step();
      return co;
    }
  }
}
