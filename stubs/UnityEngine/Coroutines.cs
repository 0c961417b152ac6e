// Stand-in for the Unity engine, written for this project: own code from the game's callers, not Unity's source.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
  public class YieldInstruction
  {
  }

  /// <summary>
  /// 运行中的协程。yield return null（或其它值）等到下一帧；yield return 一个 IEnumerator
  /// （包括 CustomYieldInstruction，如 WWW）先把它运行完再继续。
  /// </summary>
  public sealed class Coroutine : YieldInstruction
  {
    internal readonly Component owner;
    readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
    /// <summary>
    /// 开始的帧，本帧不再继续
    /// </summary>
    internal int frame;
    internal bool done;

    internal Coroutine(Component owner, IEnumerator routine)
    {
      this.owner = owner;
      stack.Push(routine);
    }

    internal void Step()
    {
      try
      {
        while (stack.Count > 0)
        {
          var e = stack.Peek();
          if (!e.MoveNext()) stack.Pop();
          else if (e.Current is IEnumerator inner) stack.Push(inner);
          else return;
        }
      }
      catch (Exception ex)
      {
        Debug.LogException(ex);
      }
      done = true;
    }
  }

  /// <summary>
  /// 协程在 keepWaiting 为 true 时一直等待
  /// </summary>
  public abstract class CustomYieldInstruction : IEnumerator
  {
    public abstract bool keepWaiting { get; }
    public object Current => null;
    public bool MoveNext() => keepWaiting;
    public void Reset() { }
  }
}
