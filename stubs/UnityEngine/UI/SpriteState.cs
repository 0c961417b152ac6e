// Stand-in for the Unity engine, written for this project: own code from the game's callers, not Unity's source.

namespace UnityEngine.UI
{
  /// <summary>
  /// 可选控件各状态的精灵图（只存值）
  /// </summary>
  public struct SpriteState
  {
    public Sprite highlightedSprite;
    public Sprite disabledSprite;
  }
}
