// Stand-in for the Unity engine, written for this project: own code from the game's callers, not Unity's source.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
  /// <summary>
  /// 开关：isOn 改变时调用 onValueChanged，点击切换
  /// </summary>
  public class Toggle : Selectable, IPointerClickHandler
  {
    public class ToggleEvent : UnityEvent<bool> { }

    [SerializeField]
    bool m_IsOn;

    public ToggleEvent onValueChanged = new ToggleEvent();

    public bool isOn
    {
      get { return m_IsOn; }
      set
      {
        if (m_IsOn == value) return;
        m_IsOn = value;
        onValueChanged.Invoke(value);
      }
    }

    public virtual void OnPointerClick(PointerEventData eventData)
    {
      if (!IsActive() || !IsInteractable()) return;
      isOn = !isOn;
    }
  }
}
