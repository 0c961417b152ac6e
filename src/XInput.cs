/*
 * Answers key-state queries by checking Unity's keyboard input first and then every registered
 * virtual key, where state 0, 1 and 2 mean pressed this frame, held, and released this frame.
 * Virtual keys join and leave one shared list through AddVirtualKey and RemoveVirtualKey. A
 * counter of close requests gates IsPressKey_Control, so each CloseControlInput must be matched by
 * an OpenControlInput before control keys answer again.
 */
using System;
using System.Collections.Generic;
using CL;
using UnityEngine;

/// <summary>
/// 输入
/// 按键状态:0 按下(本帧) 1 按住 2 松开(本帧)
/// 键盘与已启用的虚拟按键(UI_VirtualKey)一起判断
/// </summary>
public static class XInput
{
  private static List<UI_VirtualKey> virtualKeyList = new List<UI_VirtualKey>();

  /// <summary>
  /// 关闭控制输入的次数(打开与关闭成对调用),大于0时控制输入关闭
  /// </summary>
  private static int closeControlInputCount;

  /// <summary>
  /// 按键是否处于state状态
  /// </summary>
  public static bool IsPressKey(KeyCode kc, int state = 0)
  {
    if (state == 0 && Input.GetKeyDown(kc) || state == 1 && Input.GetKey(kc) || state == 2 && Input.GetKeyUp(kc))
    {
      return true;
    }
    // One matching virtual key is enough: for Escape with state 2, the result is true if any
    // listed virtual key reports Escape in state 2.
    for (int i = 0; i < virtualKeyList.Count; i++)
    {
      if (virtualKeyList[i].GetKeyCode() == kc && virtualKeyList[i].GetState() == state)
      {
        return true;
      }
    }
    return false;
  }

  /// <summary>
  /// 按键名(KeyCode的名字,如"F2")本帧是否按下
  /// </summary>
  public static bool IsPressKey(string key)
  {
    // Enum.Parse throws when the name is not a KeyCode member, and it compares names
    // case-sensitively.
    return IsPressKey((KeyCode)Enum.Parse(typeof(KeyCode), key), 0);
  }

  /// <summary>
  /// 控制输入关闭时(如打开菜单、输入文字)总为false
  /// </summary>
  public static bool IsPressKey_Control(KeyCode kc, int state = 0)
  {
    if (closeControlInputCount > 0)
    {
      return false;
    }
    return IsPressKey(kc, state);
  }

  public static void OpenControlInput()
  {
    // The guard keeps the count at zero or above, so an extra open leaves no credit that would
    // cancel a later close.
    if (closeControlInputCount > 0)
    {
      closeControlInputCount--;
    }
  }

  public static void CloseControlInput()
  {
    closeControlInputCount++;
  }

  /// <summary>
  /// 确认键(回车)
  /// </summary>
  public static bool IsPressConfirmKey(int state = 0)
  {
    return IsPressKey(KeyCode.Return, state) || IsPressKey(KeyCode.KeypadEnter, state);
  }

  /// <summary>
  /// 返回键(Esc,手机上的返回键)
  /// </summary>
  public static bool IsPressReturnKey(int state = 0)
  {
    return IsPressKey(KeyCode.Escape, state);
  }

  /// <summary>
  /// Same check as IsPressReturnKey with its default state 0.
  /// </summary>
  public static bool IsPressEscKey()
  {
    return IsPressKey(KeyCode.Escape, 0);
  }

  /// <summary>
  /// 左或右Ctrl键是否按住
  /// </summary>
  public static bool IsPressControlKey(LeftOrRight lor)
  {
    if (lor == LeftOrRight.Left)
    {
      return IsPressKey(KeyCode.LeftControl, 1);
    }
    return IsPressKey(KeyCode.RightControl, 1);
  }

  public static void AddVirtualKey(UI_VirtualKey vk)
  {
    virtualKeyList.Add(vk);
  }

  public static void RemoveVirtualKey(UI_VirtualKey vk)
  {
    virtualKeyList.Remove(vk);
  }
}
