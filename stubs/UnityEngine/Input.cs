// Stand-in for the Unity engine, written for this project: own code from the game's callers, not Unity's source.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
  /// <summary>
  /// 输入。宿主随时设置按键、鼠标键与轴的状态，每帧开始时取一次快照：
  /// GetKey 在按住的帧为 true，GetKeyDown / GetKeyUp 只在按下 / 松开后的第一帧为 true。
  /// 鼠标键 n 即 KeyCode.Mouse0 + n。
  /// </summary>
  public static class Input
  {
    static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
    static HashSet<KeyCode> now = new HashSet<KeyCode>();
    static HashSet<KeyCode> before = new HashSet<KeyCode>();
    static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

    public static Vector3 mousePosition { get; set; }

    public static void SetKey(KeyCode key, bool down)
    {
      if (down) held.Add(key);
      else held.Remove(key);
    }

    public static void SetMouseButton(int button, bool down) => SetKey(KeyCode.Mouse0 + button, down);

    public static void SetAxis(string axisName, float value)
    {
      // Only axes set through here exist; any other name reads as 0, where Unity's GetAxis throws
      // for an axis missing from its input settings.
      axes[axisName] = value;
    }

    internal static void NextFrame()
    {
      before = now;
      now = new HashSet<KeyCode>(held);
    }

    internal static void Clear()
    {
      held.Clear();
      now.Clear();
      before.Clear();
      axes.Clear();
      mousePosition = Vector3.zero;
    }

    public static bool GetKey(KeyCode key) => now.Contains(key);
    public static bool GetKeyDown(KeyCode key) => now.Contains(key) && !before.Contains(key);
    public static bool GetKeyUp(KeyCode key) => before.Contains(key) && !now.Contains(key);
    public static bool GetKeyDown(string name) => GetKeyDown(Key(name));
    public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
    public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
    public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);

    /// <summary>
    /// 没设置过的轴为 0
    /// </summary>
    public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0;

    /// <summary>
    /// Unity 的按键名："0".."9" 为数字键，"up" 等为方向键，"left ctrl" 为 LeftControl，其余按 KeyCode 名（不分大小写、不计空格）
    /// </summary>
    static KeyCode Key(string name)
    {
      if (name.Length == 1 && char.IsDigit(name[0])) return KeyCode.Alpha0 + (name[0] - '0');
      switch (name)
      {
        case "up": return KeyCode.UpArrow;
        case "down": return KeyCode.DownArrow;
        case "left": return KeyCode.LeftArrow;
        case "right": return KeyCode.RightArrow;
      }
      // Any KeyCode member name passes here, ignoring case and spaces, so strings like "UpArrow"
      // work although Unity's key-name lookup rejects them.
      string s = name.Replace(" ", "").Replace("ctrl", "control");
      if (s.Length > 0 && char.IsLetter(s[0]) && Enum.TryParse(s, true, out KeyCode k)) return k;
      throw new ArgumentException("Input Key named: " + name + " is unknown");
    }
  }
}
