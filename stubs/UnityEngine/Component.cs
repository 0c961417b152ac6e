// Stand-in for the Unity engine, written for this project: own code from the game's callers, not Unity's source.
using System;
using System.Collections;

namespace UnityEngine
{
  /// <summary>
  /// 挂在物体上的组件。引擎按名字调用它定义的消息（Awake、OnEnable、Start、Update……，私有与继承的也算）。
  /// </summary>
  public class Component : Object
  {
    internal GameObject go;
    /// <summary>
    /// 已收到 Awake
    /// </summary>
    internal bool awoken;
    /// <summary>
    /// 已收到 OnEnable 且还没收到 OnDisable
    /// </summary>
    internal bool on;
    /// <summary>
    /// 已收到 Start
    /// </summary>
    internal bool started;

    public GameObject gameObject => go;
    public Transform transform => go.tr;

    public string tag
    {
      get { return go.tag; }
      set { go.tag = value; }
    }

    public T GetComponent<T>() => go.GetComponent<T>();
    public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
    public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
  }

  /// <summary>
  /// 可启用、禁用的组件：enabled 改变时收到 OnEnable / OnDisable，禁用时不收 Update 类消息
  /// </summary>
  public class Behaviour : Component
  {
    internal bool en = true;

    public bool enabled
    {
      get { return en; }
      set
      {
        if (en == value) return;
        en = value;
        if (value) Engine.Enable(this);
        else Engine.Disable(this);
      }
    }

    /// <summary>
    /// 启用且物体激活
    /// </summary>
    public bool isActiveAndEnabled => en && go.activeInHierarchy;
  }

  /// <summary>
  /// 游戏脚本的基类
  /// </summary>
  public class MonoBehaviour : Behaviour
  {
    /// <summary>
    /// time 秒（受 timeScale 影响）之后、最早下一帧，按名字调用本组件的无参方法；物体已销毁则不调用
    /// </summary>
    public void Invoke(string methodName, float time)
    {
      Engine.Invoke(this, methodName, time);
    }

    /// <summary>
    /// 立即运行到第一个 yield，之后每帧继续；物体停用或销毁时停止
    /// </summary>
    public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
  }
}
