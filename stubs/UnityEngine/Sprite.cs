// Stand-in for the Unity engine, written for this project: own code from the game's callers, not Unity's source.

namespace UnityEngine
{
  /// <summary>
  /// 精灵：贴图上的一个矩形区域
  /// </summary>
  public class Sprite : Object
  {
    public Texture2D texture { get; private set; }
    /// <summary>
    /// 贴图上的区域（像素，左下角为原点）
    /// </summary>
    public Rect rect { get; private set; }
    /// <summary>
    /// 轴心（像素，相对 rect 左下角）
    /// </summary>
    Vector2 pivot;

    /// <summary>
    /// 世界单位（100 像素为 1）的包围盒，原点在轴心
    /// </summary>
    public Bounds bounds => new Bounds((rect.size * 0.5f - pivot) / 100, rect.size / 100);

    /// <summary>
    /// pivot 为 0..1 的相对位置
    /// </summary>
    public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
    {
      return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height) };
    }
  }
}
