using UnityEngine;

/// <summary>
/// 右键菜单：在鼠标处显示一列选项，选中一项或点击菜单外后关闭
/// </summary>
public class UI_MiniSelectPanel : MonoBehaviour
{
  /// <summary>
  /// 选项列表
  /// </summary>
  public UI_SelectPanel sp;
  /// <summary>
  /// 列表所在的框，放到鼠标处
  /// </summary>
  public RectTransform frameRt;

  public UI_SelectPanel.D_OnSelect De_OnSelect;

  void Awake()
  {
    sp.autoSelect = false;
    sp.E_OnSelect += OnSelect;
  }

  /// <summary>
  /// The root is a full-screen button wired to Close, so a click outside the list closes the menu.
  /// </summary>
  public static UI_MiniSelectPanel Create()
  {
    UI_MiniSelectPanel msp = OBJ.CreateUI("UI/GameEditor/MiniSelectPanel").GetComponent<UI_MiniSelectPanel>();
    msp.frameRt.position = Input.mousePosition;
    return msp;
  }

  /// <summary>
  /// 添加选项，选项的值与文本相同
  /// </summary>
  public UI_SelectFrame Add(string text)
  {
    return sp.Add(text);
  }

  private void OnSelect(UI_SelectFrame sf)
  {
    Close();
    if (De_OnSelect != null) De_OnSelect(sf);
  }

  public void Close()
  {
    Destroy(gameObject);
  }
}
