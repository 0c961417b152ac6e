// Stand-in for the Unity engine, written for this project: own code from the game's callers, not Unity's source.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
  /// <summary>
  /// UnityEvent below has no RemoveListener, unlike Unity's UnityEvent, so a no-argument listener
  /// added in code stays until the event object is dropped.
  /// </summary>
  public delegate void UnityAction();
  public delegate void UnityAction<T0>(T0 arg0);
  public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

  /// <summary>
  /// 事件：先调用视图里写好的调用（随物体复制，指向复制品），再按添加顺序调用代码加的监听
  /// </summary>
  public abstract class UnityEventBase
  {
    /// <summary>
    /// 视图中写好的调用：target 上的公开方法 method，参数为 arg（hasArg），或无参，或事件自己的参数
    /// </summary>
    class Persistent
    {
      public Object target;
      public MethodInfo method;
      public bool hasArg;
      public object arg;
    }

    List<Persistent> persistent = new List<Persistent>();
    List<Delegate> listeners = new List<Delegate>();

    internal void AddPersistent(Object target, MethodInfo method, bool hasArg, object arg)
    {
      persistent.Add(new Persistent { target = target, method = method, hasArg = hasArg, arg = arg });
    }

    /// <summary>
    /// 复制物体时用：写好的调用经 map 换成复制品，代码加的监听不复制
    /// </summary>
    internal UnityEventBase Copy(Func<object, object> map)
    {
      var e = (UnityEventBase)MemberwiseClone();
      e.listeners = new List<Delegate>();
      e.persistent = persistent.ConvertAll(p => new Persistent { target = (Object)map(p.target), method = p.method, hasArg = p.hasArg, arg = map(p.arg) });
      return e;
    }

    protected void Add(Delegate call)
    {
      listeners.Add(call);
    }

    protected void Remove(Delegate call)
    {
      listeners.RemoveAll(d => d.Equals(call));
    }

    protected void Call(object[] args, Action<Delegate> run)
    {
      foreach (var p in persistent.ToArray())
      {
        if (p.target == null) continue;
        var a = p.hasArg ? new[] { p.arg } : p.method.GetParameters().Length == 0 ? null : args;
        p.method.Invoke(p.target, BindingFlags.DoNotWrapExceptions, null, a, null);
      }
      foreach (var d in listeners.ToArray()) run(d);
    }
  }

  public class UnityEvent : UnityEventBase
  {
    public void AddListener(UnityAction call) => Add(call);
    public void Invoke() => Call(null, d => ((UnityAction)d)());
  }

  public class UnityEvent<T0> : UnityEventBase
  {
    public void AddListener(UnityAction<T0> call) => Add(call);
    public void RemoveListener(UnityAction<T0> call) => Remove(call);
    public void Invoke(T0 arg0) => Call(new object[] { arg0 }, d => ((UnityAction<T0>)d)(arg0));
  }
}
