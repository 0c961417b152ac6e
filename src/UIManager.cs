/*
 * Tracks open UI objects in order of activation, with the last one current. AddUI removes before
 * adding, so re-adding an open UI moves it to the top without making a duplicate. Removing a UI
 * that is not the top leaves the current UI unchanged.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 界面管理
/// 打开的界面按打开顺序排列,最后打开的为当前界面(接收按键)
/// </summary>
public static class UIManager
{
  private static List<GameObject> uiList = new List<GameObject>();

  /// <summary>
  /// 当前界面,没有时为null
  /// </summary>
  public static GameObject CurrentUI
  {
    get
    {
      if (uiList.Count <= 0)
      {
        return null;
      }
      return uiList[uiList.Count - 1];
    }
  }

  /// <summary>
  /// 添加界面,成为当前界面
  /// </summary>
  public static void AddUI(GameObject ui)
  {
    uiList.Remove(ui);
    uiList.Add(ui);
  }

  public static void RemoveUI(GameObject ui)
  {
    uiList.Remove(ui);
  }

  public static int GetUICount()
  {
    return uiList.Count;
  }
}
