using UnityEngine;

/// <summary>
/// 触摸信息
/// touchID大于等于0为手指,负数为鼠标按键(-1为左键)
/// </summary>
public class TouchInfo
{
  public int touchID;
  /// <summary>
  /// 当前的屏幕坐标
  /// </summary>
  public Vector3 touchPos;
  /// <summary>
  /// 开始触摸时的屏幕坐标
  /// </summary>
  public Vector3 initTouchPos;

  /// <summary>
  /// 对齐网格的世界坐标
  /// </summary>
  public Vector2 WorldPos_Grid
  {
    get { return Tool.WorldPosToGridWorldPos(Camera.main.ScreenToWorldPoint(touchPos)); }
  }
}
