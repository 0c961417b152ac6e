/*
 * Turns the three mouse buttons into touch events each frame, giving buttons 0, 1 and 2 the ids
 * -1, -2 and -3. A TouchInfo created on button-down is stored in a dictionary by id, updated with
 * the mouse position while held, and removed on release, firing the start, touch and end events.
 * GetInstance creates the component on a new GameObject when none exists, which starts its Update
 * calls.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 触摸
/// 把鼠标按键转为触摸事件:左键为-1,右键为-2,中键为-3
/// 同一次按下从开始到结束使用同一个TouchInfo
/// </summary>
public class XTouch : MonoBehaviour
{
  public delegate void D_Touch(TouchInfo ti);

  /// <summary>
  /// 按下的一帧
  /// </summary>
  public static event D_Touch E_TouchStart;
  /// <summary>
  /// 按住的之后每一帧
  /// </summary>
  public static event D_Touch E_Touch;
  /// <summary>
  /// 松开的一帧
  /// </summary>
  public static event D_Touch E_TouchEnd;

  private static XTouch instance;

  private Dictionary<int, TouchInfo> touchDic = new Dictionary<int, TouchInfo>();

  public static XTouch GetInstance()
  {
    if (!instance)
    {
      instance = new GameObject("XTouch").AddComponent<XTouch>();
    }
    return instance;
  }

  void Update()
  {
    for (int button = 0; button < 3; button++)
    {
      int id = -(button + 1);
      if (Input.GetMouseButtonDown(button))
      {
        TouchInfo ti = new TouchInfo();
        ti.touchID = id;
        ti.touchPos = Input.mousePosition;
        ti.initTouchPos = ti.touchPos;
        // Assigning by index replaces any leftover entry for the same id instead of throwing.
        touchDic[id] = ti;
        if (E_TouchStart != null)
        {
          E_TouchStart(ti);
        }
      }
      else if (Input.GetMouseButton(button) && touchDic.ContainsKey(id))
      {
        TouchInfo ti = touchDic[id];
        ti.touchPos = Input.mousePosition;
        if (E_Touch != null)
        {
          E_Touch(ti);
        }
      }
      else if (Input.GetMouseButtonUp(button) && touchDic.ContainsKey(id))
      {
        TouchInfo ti = touchDic[id];
        // Removing before the end event means handlers see the touch already gone; a release with
        // no recorded start fails the ContainsKey check and is ignored.
        touchDic.Remove(id);
        ti.touchPos = Input.mousePosition;
        if (E_TouchEnd != null)
        {
          E_TouchEnd(ti);
        }
      }
    }
  }
}
