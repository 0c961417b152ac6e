// Stand-in for the Unity engine, written for this project: own code from the game's callers, not Unity's source.
using System;
using System.Globalization;

namespace UnityEngine
{
  /// <summary>
  /// 二维向量。== 为近似比较（距离平方小于 1e-10）。
  /// 只有字段 x、y 是实例数据，Newtonsoft 序列化时只写出这两个值。
  /// </summary>
  public struct Vector2
  {
    /// <summary>
    /// Unity's Vector2 also has public properties such as normalized and magnitude, which
    /// Newtonsoft would write as well; this struct has none, so x and y are the whole JSON.
    /// </summary>
    public float x;
    public float y;

    public Vector2(float x, float y) { this.x = x; this.y = y; }

    public static Vector2 zero => new Vector2(0, 0);
    public static Vector2 one => new Vector2(1, 1);
    public static Vector2 up => new Vector2(0, 1);
    public static Vector2 left => new Vector2(-1, 0);

    /// <summary>
    /// 归一化为长度 1；长度接近 0 时变为零向量
    /// </summary>
    public void Normalize()
    {
      float m = (float)Math.Sqrt(x * x + y * y);
      this = m > 1e-5f ? new Vector2(x / m, y / m) : zero;
    }

    public static float Distance(Vector2 a, Vector2 b)
    {
      float dx = a.x - b.x, dy = a.y - b.y;
      return (float)Math.Sqrt(dx * dx + dy * dy);
    }

    /// <summary>
    /// 向目标移动至多 maxDistanceDelta；最后一步返回目标本身
    /// </summary>
    public static Vector2 MoveTowards(Vector2 current, Vector2 target, float maxDistanceDelta)
    {
      float d = Distance(current, target);
      if (d <= maxDistanceDelta || d == 0) return target;
      return current + (target - current) / d * maxDistanceDelta;
    }

    public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
    public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
    public static Vector2 operator -(Vector2 a) => new Vector2(-a.x, -a.y);
    public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
    public static Vector2 operator *(float d, Vector2 a) => new Vector2(a.x * d, a.y * d);
    public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);

    public static bool operator ==(Vector2 a, Vector2 b)
    {
      float dx = a.x - b.x, dy = a.y - b.y;
      return dx * dx + dy * dy < 1e-10f;
    }
    public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);

    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

    public override bool Equals(object o) => o is Vector2 v && x.Equals(v.x) && y.Equals(v.y);
    public override int GetHashCode() => HashCode.Combine(x, y);
    public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y);
  }
}
