// Stand-in for the Unity engine, written for this project: own code from the game's callers, not Unity's source.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
  public struct Scene
  {
    public string name { get; internal set; }
  }

  public enum LoadSceneMode
  {
    Single = 0,
    Additive = 1
  }

  /// <summary>
  /// 场景切换。场景的内容由宿主登记的建造函数给出；LoadScene 在本帧末生效：
  /// 销毁没有 DontDestroyOnLoad 的根物体，运行建造函数（新物体随建随 Awake、OnEnable），再发出 sceneLoaded。
  /// </summary>
  public static class SceneManager
  {
    static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
    static string pending;

    public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

    /// <summary>
    /// 宿主登记场景 name 的建造函数；没登记的场景是空的
    /// </summary>
    public static void RegisterScene(string name, Action build)
    {
      scenes[name] = build;
    }

    public static void LoadScene(string sceneName)
    {
      pending = sceneName;
    }

    internal static void LoadPending()
    {
      if (pending == null) return;
      string name = pending;
      pending = null;
      Engine.KillRoots(false);
      if (scenes.TryGetValue(name, out var build)) build();
      sceneLoaded?.Invoke(new Scene { name = name }, LoadSceneMode.Single);
    }

    internal static void Clear()
    {
      pending = null;
    }
  }
}
