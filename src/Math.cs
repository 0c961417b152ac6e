using UnityEngine;

namespace QuareTor
{
  public static class Math
  {
    /// <summary>
    /// 向量夹角
    /// 从b看向a时的z轴旋转角度(单位默认朝上,逆时针为正),范围0~360
    /// </summary>
    public static float GetVecotrIncludedAngle(Vector2 a, Vector2 b)
    {
      Vector2 d = a - b;
      float angle = (float)(System.Math.Atan2(d.y, d.x) * 180 / System.Math.PI) - 90;
      if (angle < 0)
      {
        angle += 360;
      }
      return angle;
    }
  }
}
