// Stand-in for the Unity engine, written for this project: own code from the game's callers, not Unity's source.

namespace UnityEngine.UI
{
  /// <summary>
  /// 可选控件各状态的颜色（只存值）
  /// </summary>
  public struct ColorBlock
  {
    public Color highlightedColor;
  }
}
