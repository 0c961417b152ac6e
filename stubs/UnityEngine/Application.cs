// Stand-in for the Unity engine, written for this project: own code from the game's callers, not Unity's source.
using System;
using System.IO;

namespace UnityEngine
{
  /// <summary>
  /// 程序环境。路径、平台与是否编辑器由宿主设置。
  /// </summary>
  public static class Application
  {
    public delegate void LogCallback(string condition, string stackTrace, LogType type);

    /// <summary>
    /// 每条 Debug 日志
    /// </summary>
    public static event LogCallback logMessageReceived;

    public static string dataPath { get; set; } = Directory.GetCurrentDirectory();
    public static string persistentDataPath { get; set; } = Directory.GetCurrentDirectory();
    public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
    public static bool isEditor { get; set; }

    /// <summary>
    /// 请宿主退出（见 Engine.QuitRequested）
    /// </summary>
    public static void Quit()
    {
      Engine.RequestQuit();
    }

    /// <summary>
    /// 没有浏览器可开：把地址写到标准输出
    /// </summary>
    public static void OpenURL(string url)
    {
      Console.Out.WriteLine("OpenURL: " + url);
    }

    internal static void Log(object message, string stackTrace, LogType type)
    {
      string text = message == null ? "Null" : message.ToString();
      Console.Out.WriteLine(type == LogType.Exception ? text + "\n" + stackTrace : text);
      logMessageReceived?.Invoke(text, stackTrace, type);
    }
  }

  /// <summary>
  /// 日志写到标准输出，并发给 Application.logMessageReceived
  /// </summary>
  public static class Debug
  {
    public static void Log(object message) => Application.Log(message, "", LogType.Log);
    public static void LogError(object message) => Application.Log(message, "", LogType.Error);
    internal static void LogException(Exception e) => Application.Log(e.GetType().FullName + ": " + e.Message, e.StackTrace, LogType.Exception);
  }

  public enum LogType
  {
    Error = 0,
    Assert = 1,
    Warning = 2,
    Log = 3,
    Exception = 4
  }
}
