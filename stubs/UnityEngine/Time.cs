// Stand-in for the Unity engine, written for this project: own code from the game's callers, not Unity's source.

namespace UnityEngine
{
  /// <summary>
  /// 帧时间。一帧 0.02 秒；deltaTime 受 timeScale 影响，在 FixedUpdate 中等于 fixedDeltaTime。
  /// </summary>
  public static class Time
  {
    internal static bool fixedStep;

    public static float timeScale { get; set; } = 1;
    public static float fixedDeltaTime => 0.02f;
    public static float deltaTime => fixedStep ? fixedDeltaTime : Engine.FrameTime * timeScale;
    public static float unscaledDeltaTime => Engine.FrameTime;

    /// <summary>
    /// 本帧开始时的游戏时间（受 timeScale 影响）
    /// </summary>
    public static float time { get; internal set; }
    public static float unscaledTime { get; internal set; }
    public static int frameCount { get; internal set; }

    internal static void Reset()
    {
      timeScale = 1;
      time = unscaledTime = 0;
      frameCount = 0;
      fixedStep = false;
    }
  }
}
