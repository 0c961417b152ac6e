// Stand-in for the Unity engine, written for this project: own code from the game's callers, not Unity's source.

namespace UnityEngine.UI
{
  /// <summary>
  /// 显示一张精灵图
  /// </summary>
  public class Image : Graphic
  {
    public Sprite sprite;
  }
}
