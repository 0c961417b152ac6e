using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 确认框：标题、内容、确定和取消，确定时调用回调
/// </summary>
public class UI_Confirmed : MonoBehaviour
{
  public Text labelText;
  public Text contentText;

  private Data.D_Void callback;

  void Awake()
  {
    // Esc (through the node manager) counts as cancel.
    GetComponent<UI_NodeManager>().E_OnClose += OnClickNoButton;
  }

  /// <summary>
  /// 创建确认框
  /// </summary>
  /// <param name="label">标题</param>
  /// <param name="content">内容</param>
  /// <param name="callback">确定时调用</param>
  public static UI_Confirmed Create(string label, string content, Data.D_Void callback)
  {
    UI_Confirmed c = OBJ.CreateUI("UI/UI_Confirmed").GetComponent<UI_Confirmed>();
    c.labelText.text = TextData.GetText(label);
    c.contentText.text = TextData.GetText(content);
    c.callback = callback;
    UI_Panel.Create(c.transform, UI_Panel.PanelMode.Common);
    return c;
  }

  public void OnClickYesButton()
  {
    // Closed first, so a callback that loads a scene or opens another box finds this one gone.
    Close();
    if (callback != null) callback();
  }

  public void OnClickNoButton()
  {
    Close();
  }

  void Close()
  {
    Destroy(gameObject);
  }
}
