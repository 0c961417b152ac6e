// Stand-in for the Unity engine, written for this project: own code from the game's callers, not Unity's source.

namespace UnityEngine
{
  /// <summary>
  /// 窗口大小，第一次运行为 1920x1080 窗口模式；显示器为 1920x1080。
  /// 如同 Unity 由它自己恢复窗口，宽高与全屏保存在 PlayerPrefs 中，下次运行时沿用
  /// </summary>
  public static class Screen
  {
    const string Width = "[Screen]width", Height = "[Screen]height", Full = "[Screen]fullScreen";

    public static int width => (int)PlayerPrefs.GetFloat(Width, 1920);
    public static int height => (int)PlayerPrefs.GetFloat(Height, 1080);

    public static bool fullScreen
    {
      get { return PlayerPrefs.GetFloat(Full) != 0; }
      set { PlayerPrefs.SetFloat(Full, value ? 1 : 0); }
    }

    /// <summary>
    /// 显示器的分辨率
    /// </summary>
    public static Resolution currentResolution => new Resolution { width = 1920, height = 1080 };

    public static void SetResolution(int width, int height, bool fullscreen)
    {
      PlayerPrefs.SetFloat(Width, width);
      PlayerPrefs.SetFloat(Height, height);
      fullScreen = fullscreen;
    }
  }

  public struct Resolution
  {
    public int width { get; set; }
    public int height { get; set; }
  }
}
