/*
 * Gives the angle from b toward a, in degrees, in the range 0 to 360.
 */
using UnityEngine;

namespace QuareTor
{
  public static class Math
  {
    /// <summary>
    /// 向量夹角
    /// 从b看向a时的z轴旋转角度(单位默认朝左,逆时针为正),范围0~360
    /// 与发射技能相合:旋转加上发射角度偏移90后,Tool.AngleToVector(-角度)指向a
    /// </summary>
    public static float GetVecotrIncludedAngle(Vector2 a, Vector2 b)
    {
      Vector2 d = a - b;
      // Adding 180 rotates the −180..180 result of Atan2. For example, a to the right of b gives
      // 180, and a to the left gives 360 % 360 = 0.
      return ((float)(System.Math.Atan2(d.y, d.x) * 180 / System.Math.PI) + 180) % 360;
    }
  }
}
