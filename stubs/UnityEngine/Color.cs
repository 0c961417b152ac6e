// Stand-in for the Unity engine, written for this project: own code from the game's callers, not Unity's source.

namespace UnityEngine
{
  /// <summary>
  /// 颜色，分量 0..1
  /// </summary>
  public struct Color
  {
    public float r;
    public float g;
    public float b;
    public float a;

    public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public Color(float r, float g, float b) : this(r, g, b, 1) { }

    public static Color red => new Color(1, 0, 0, 1);
    public static Color green => new Color(0, 1, 0, 1);
    public static Color blue => new Color(0, 0, 1, 1);
    public static Color white => new Color(1, 1, 1, 1);
    public static Color black => new Color(0, 0, 0, 1);
    public static Color yellow => new Color(1, 0.92f, 0.016f, 1);
    public static Color cyan => new Color(0, 1, 1, 1);
    public static Color gray => new Color(0.5f, 0.5f, 0.5f, 1);

    /// <summary>
    /// t 限制在 0..1
    /// </summary>
    public static Color Lerp(Color a, Color b, float t)
    {
      t = Mathf.Clamp01(t);
      return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
    }
  }
}
