/*
 * A select frame for one UnitData with a shrink button. Clicks on that button are passed out
 * through E_OnClickShrinkButton with the frame itself. The associated-unit list and the expanded
 * flag are only held here, for the listener to read and set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 单位数据选择框
/// 放置对象面板中的一个单位;有关联单位(AssociatedUnitDataList)时显示收缩按钮,点击它展开或收起关联单位
/// </summary>
public class UI_UnitDataSelectFrame : UI_SelectFrame
{
  public delegate void D_OnClickShrinkButton(UI_UnitDataSelectFrame udsf);
  public event D_OnClickShrinkButton E_OnClickShrinkButton;

  public Button shrinkButton;

  /// <summary>
  /// 关联该单位的单位数据(没有时为空)
  /// </summary>
  public List<UnitData> AssociatedUnitDataList { get; set; }

  /// <summary>
  /// 关联单位是否已展开
  /// </summary>
  public bool IsOpenAssociatedUnitData { get; set; }

  /// <summary>
  /// 创建选择框,obj为单位数据
  /// </summary>
  public static UI_UnitDataSelectFrame Create(UnitData ud, Transform parent)
  {
    UI_UnitDataSelectFrame udsf = OBJ.CreateUI("UI/GameEditor/UnitDataSelectFrame", parent).GetComponent<UI_UnitDataSelectFrame>();
    // obj holds the UnitData so listeners can tell which unit this frame stands for.
    udsf.obj = ud;
    return udsf;
  }

  public override void OnAwake()
  {
    base.OnAwake();
    // The listener is added after the base setup, once for each frame object.
    shrinkButton.onClick.AddListener(OnClickShrinkButton);
  }

  public void SetShrinkButtonActive(bool be)
  {
    shrinkButton.gameObject.SetActive(be);
  }

  public void SetNameTextColor(Color c)
  {
    SetTextColor(c);
  }

  private void OnClickShrinkButton()
  {
    if (E_OnClickShrinkButton != null)
    {
      E_OnClickShrinkButton(this);
    }
  }
}
