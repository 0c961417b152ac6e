/*
 * Relays two panel actions to listeners. Clearing the selection raises E_SelectPlaceEnd, and the
 * move button passes its on/off flag through E_OnSwitchMoveButton. Each event fires only when it
 * has a subscriber.
 */
using UnityEngine;

/// <summary>
/// 选择放置单位面板(旧版)
/// 被选中的放置单位的移动开关和扩展属性(ea);取消选择时发出E_SelectPlaceEnd
/// 新版的选择在PlaceUnitArray与UI_PlaceUnitAttributePanel中
/// </summary>
public class UI_SelectPlaceUnit : MonoBehaviour
{
  public delegate void D_SelectPlaceEnd();
  public event D_SelectPlaceEnd E_SelectPlaceEnd;

  public delegate void D_OnSwitchMoveButton(bool openMove);
  public event D_OnSwitchMoveButton E_OnSwitchMoveButton;

  /// <summary>
  /// 扩展属性(编辑单位数据)
  /// </summary>
  public UI_ExtendedAttributes ea;

  /// <summary>
  /// 设置选中的放置单位,为空时取消选择(发出E_SelectPlaceEnd)
  /// </summary>
  public void SetPlaceUnit(PlaceUnit pu)
  {
    // A non-null unit does nothing here; only null raises the end event.
    if (pu == null && E_SelectPlaceEnd != null)
    {
      E_SelectPlaceEnd();
    }
  }

  /// <summary>
  /// [按钮] 移动开关
  /// </summary>
  public void SwitchMoveButton(bool openMove)
  {
    if (E_OnSwitchMoveButton != null)
    {
      E_OnSwitchMoveButton(openMove);
    }
  }
}
