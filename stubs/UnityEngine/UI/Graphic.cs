// Stand-in for the Unity engine, written for this project: own code from the game's callers, not Unity's source.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
  /// <summary>
  /// 可见的 UI 元素：颜色是存下的值。加上它会把物体的 Transform 变成 RectTransform
  /// </summary>
  [RequireComponent(typeof(RectTransform))]
  public abstract class Graphic : UIBehaviour
  {
    public Color color = Color.white;

    public RectTransform rectTransform
    {
      get { return transform as RectTransform; }
    }
  }
}
