// Stand-in for the Unity engine, written for this project: own code from the game's callers, not Unity's source.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
  /// <summary>
  /// 网格布局：格子尺寸、间距、列数只存值（替身不排布子物体）
  /// </summary>
  [RequireComponent(typeof(RectTransform))]
  public class GridLayoutGroup : UIBehaviour
  {
    public Vector2 cellSize = new Vector2(100, 100);
    public Vector2 spacing;
    public int constraintCount = 2;
  }
}
