// Stand-in for the Unity engine, written for this project: own code from the game's callers, not Unity's source.

namespace UnityEngine
{
  /// <summary>
  /// 字体：只有名字
  /// </summary>
  public class Font : Object
  {
    public Font(string name) { this.name = name; }
  }
}
