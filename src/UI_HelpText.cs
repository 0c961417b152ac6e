using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 帮助文本：指针移到目标上时由助手气泡显示说明，移开后收起
/// </summary>
public class UI_HelpText : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
  public string explain;

  /// <summary>
  /// 给目标加上帮助文本
  /// </summary>
  public static UI_HelpText Create(GameObject target, string explain)
  {
    UI_HelpText ht = target.AddComponent<UI_HelpText>();
    ht.explain = explain;
    return ht;
  }

  public void OnPointerEnter(PointerEventData eventData)
  {
    // Setting Content shows the shared help text in the bubble at once; it has no time limit.
    UI_Belvanex.Instance.HelpTextContent.Content = explain;
  }

  public void OnPointerExit(PointerEventData eventData)
  {
    // Next drops the help text and goes back to any queued text, or hides the bubble.
    if (UI_Belvanex.Instance.CurrentTextContent == UI_Belvanex.Instance.HelpTextContent)
    {
      UI_Belvanex.Instance.Next();
    }
  }
}
