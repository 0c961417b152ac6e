// Stand-in for the Unity engine, written for this project: own code from the game's callers, not Unity's source.
using System.Collections.Generic;

namespace UnityEngine
{
  /// <summary>
  /// 关键帧曲线，关键帧之间线性插值，两端之外取端点的值
  /// </summary>
  public class AnimationCurve
  {
    readonly List<float> times = new List<float>();
    readonly List<float> values = new List<float>();

    /// <summary>
    /// 按时间顺序插入关键帧，返回其序号；同一时间已有关键帧时不加入，返回 -1
    /// </summary>
    public int AddKey(float time, float value)
    {
      int i = times.BinarySearch(time);
      if (i >= 0) return -1;
      i = ~i;
      times.Insert(i, time);
      values.Insert(i, value);
      return i;
    }

    public float Evaluate(float time)
    {
      if (times.Count == 0) return 0;
      if (time <= times[0]) return values[0];
      int last = times.Count - 1;
      if (time >= times[last]) return values[last];
      int i = times.BinarySearch(time);
      if (i >= 0) return values[i];
      i = ~i;
      float t = (time - times[i - 1]) / (times[i] - times[i - 1]);
      return values[i - 1] + (values[i] - values[i - 1]) * t;
    }
  }
}
