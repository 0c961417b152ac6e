/*
 * Lazily creates a single manager object that survives scene loads and records when the
 * application is quitting.
 */
using UnityEngine;

/// <summary>
/// 游戏管理器(跨场景保留的单例)
/// </summary>
public class GameManager : MonoBehaviour
{
  static GameManager instance;

  /// <summary>
  /// 程序是否正在退出
  /// </summary>
  public static bool IsQuit { get; private set; }

  public static GameManager GetInstance()
  {
    if (!instance)
    {
      instance = new GameObject("GameManager").AddComponent<GameManager>();
      // Without this the manager would be destroyed on the next scene load, and GetInstance would
      // create a fresh one.
      DontDestroyOnLoad(instance.gameObject);
    }
    return instance;
  }

  private void OnApplicationQuit()
  {
    IsQuit = true;
  }
}
