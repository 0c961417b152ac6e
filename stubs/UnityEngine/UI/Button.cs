// Stand-in for the Unity engine, written for this project: own code from the game's callers, not Unity's source.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
  /// <summary>
  /// 按钮：左键点击时（激活且可交互）调用 onClick
  /// </summary>
  public class Button : Selectable, IPointerClickHandler
  {
    public class ButtonClickedEvent : UnityEvent { }

    public ButtonClickedEvent onClick = new ButtonClickedEvent();

    public virtual void OnPointerClick(PointerEventData eventData)
    {
      if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
      onClick.Invoke();
    }
  }
}
