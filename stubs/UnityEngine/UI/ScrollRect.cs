// Stand-in for the Unity engine, written for this project: own code from the game's callers, not Unity's source.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
  /// <summary>
  /// 滚动视图：内容、视口和速度只存值（替身不做布局和惯性）
  /// </summary>
  [RequireComponent(typeof(RectTransform))]
  public class ScrollRect : UIBehaviour
  {
    public RectTransform content;
    public RectTransform viewport;
    public Vector2 velocity;
  }
}
