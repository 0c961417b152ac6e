// Stand-in for the Unity engine, written for this project: own code from the game's callers, not Unity's source.

namespace UnityEngine
{
  /// <summary>
  /// 矩形：左下角 (x, y) 与宽高
  /// </summary>
  public struct Rect
  {
    public float x;
    public float y;
    public float width;
    public float height;

    public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    public Rect(Vector2 position, Vector2 size) : this(position.x, position.y, size.x, size.y) { }

    public Vector2 position
    {
      get => new Vector2(x, y);
      set { x = value.x; y = value.y; }
    }

    /// <summary>
    /// 设置尺寸时左下角不变
    /// </summary>
    public Vector2 size
    {
      get => new Vector2(width, height);
      set { width = value.x; height = value.y; }
    }

    /// <summary>
    /// 设置中心时尺寸不变
    /// </summary>
    public Vector2 center
    {
      get => new Vector2(x + width / 2, y + height / 2);
      set { x = value.x - width / 2; y = value.y - height / 2; }
    }

    public float xMin => x;
    public float yMin => y;
    public float xMax => x + width;
    public float yMax => y + height;

    /// <summary>
    /// 包含左、下边，不含右、上边
    /// </summary>
    public bool Contains(Vector2 p) => p.x >= xMin && p.x < xMax && p.y >= yMin && p.y < yMax;
  }
}
