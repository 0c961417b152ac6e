// Stand-in for the Unity engine, written for this project: own code from the game's callers, not Unity's source.

namespace UnityEngine
{
  /// <summary>
  /// 窗口大小，默认 1920x1080 窗口模式；显示器为 1920x1080
  /// </summary>
  public static class Screen
  {
    public static int width { get; private set; } = 1920;
    public static int height { get; private set; } = 1080;
    public static bool fullScreen { get; set; }

    /// <summary>
    /// 显示器的分辨率
    /// </summary>
    public static Resolution currentResolution => new Resolution { width = 1920, height = 1080 };

    public static void SetResolution(int width, int height, bool fullscreen)
    {
      Screen.width = width;
      Screen.height = height;
      fullScreen = fullscreen;
    }
  }

  public struct Resolution
  {
    public int width { get; set; }
    public int height { get; set; }
  }
}
