/*
 * Keeps at most one of its panels active by remembering the current one. OpenPanel hides a
 * different panel that was open; ClosePanel hides the given panel but clears the current one only
 * if they match.
 */
using UnityEngine;

/// <summary>
/// 属性面板
/// 编辑器右侧的属性栏,同一时间显示其中一个面板:路径属性、放置单位属性、放置精灵(将要放置的单位)属性
/// </summary>
public class UI_AttributePanel : MonoBehaviour
{
  public UI_PathAttributePanel pap;
  public UI_PlaceUnitAttributePanel puap;
  public UI_PlaceUnitSpriteAttributePanel pusap;

  private GameObject currentPanel;

  /// <summary>
  /// 显示面板,并关闭之前显示的面板
  /// </summary>
  public void OpenPanel(GameObject panel)
  {
    if (currentPanel && currentPanel != panel)
    {
      currentPanel.SetActive(false);
    }
    currentPanel = panel;
    panel.SetActive(true);
  }

  public void ClosePanel(GameObject panel)
  {
    panel.SetActive(false);
    if (currentPanel == panel)
    {
      currentPanel = null;
    }
  }
}
