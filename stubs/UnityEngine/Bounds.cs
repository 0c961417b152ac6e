// Stand-in for the Unity engine, written for this project: own code from the game's callers, not Unity's source.

namespace UnityEngine
{
  /// <summary>
  /// 轴对齐包围盒：中心与尺寸
  /// </summary>
  public struct Bounds
  {
    public Vector3 center;
    public Vector3 size;

    public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
  }
}
