// Stand-in for the Unity engine, written for this project: own code from the game's callers, not Unity's source.
using System;

namespace UnityEngine
{
  /// <summary>
  /// float 数学函数
  /// </summary>
  public static class Mathf
  {
    public const float Deg2Rad = (float)(Math.PI / 180);
    public const float Rad2Deg = (float)(180 / Math.PI);

    public static float Abs(float f) => Math.Abs(f);
    public static float Min(float a, float b) => a < b ? a : b;
    public static float Max(float a, float b) => a > b ? a : b;
    public static float Sin(float f) => (float)Math.Sin(f);
    public static float Cos(float f) => (float)Math.Cos(f);
    public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
    /// <summary>
    /// 0 也返回 1
    /// </summary>
    public static float Sign(float f) => f >= 0 ? 1 : -1;
    public static int CeilToInt(float f) => (int)Math.Ceiling(f);

    public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
    public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
    public static float Clamp01(float value) => Clamp(value, 0, 1);

    /// <summary>
    /// t 限制在 0..1
    /// </summary>
    public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);

    /// <summary>
    /// 向目标移动至多 maxDelta，最后一步返回目标本身
    /// </summary>
    public static float MoveTowards(float current, float target, float maxDelta)
    {
      if (Math.Abs(target - current) <= maxDelta) return target;
      return current + Math.Sign(target - current) * maxDelta;
    }

    /// <summary>
    /// 四舍六入五取偶
    /// </summary>
    public static float Round(float f) => (float)Math.Round(f);
  }
}
