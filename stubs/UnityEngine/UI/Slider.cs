// Stand-in for the Unity engine, written for this project: own code from the game's callers, not Unity's source.
using UnityEngine.Events;

namespace UnityEngine.UI
{
  /// <summary>
  /// 滑动条：value 限制在 minValue..maxValue，改变时调用 onValueChanged
  /// </summary>
  public class Slider : Selectable
  {
    public class SliderEvent : UnityEvent<float> { }

    public float minValue = 0;
    public float maxValue = 1;

    [SerializeField]
    float m_Value;

    public SliderEvent onValueChanged = new SliderEvent();

    public float value
    {
      get { return m_Value; }
      set
      {
        float v = Mathf.Clamp(value, minValue, maxValue);
        if (m_Value == v) return;
        m_Value = v;
        onValueChanged.Invoke(v);
      }
    }
  }
}
