// Stand-in for the Unity engine, written for this project: own code from the game's callers, not Unity's source.

namespace UnityEngine
{
  /// <summary>
  /// 渲染器：不绘制，只保存数值
  /// </summary>
  public class Renderer : Component
  {
    Material mat;

    public int sortingOrder { get; set; }

    /// <summary>
    /// 本渲染器自己的材质
    /// </summary>
    public Material material => mat ??= new Material();
  }

  public class SpriteRenderer : Renderer
  {
    Sprite sp;

    /// <summary>
    /// Simple 模式下设置精灵时 size 变为精灵的大小
    /// </summary>
    public Sprite sprite
    {
      get { return sp; }
      set
      {
        sp = value;
        if (drawMode == SpriteDrawMode.Simple && value != null) size = value.bounds.size;
      }
    }

    public Color color { get; set; } = Color.white;
    public SpriteDrawMode drawMode { get; set; }
    /// <summary>
    /// 绘制大小（世界单位），Tiled / Sliced 模式下可设置
    /// </summary>
    public Vector2 size { get; set; }
    public bool flipX { get; set; }
    public bool flipY { get; set; }
  }

  public class MeshRenderer : Renderer
  {
  }

  public class Material : Object
  {
    public Vector2 mainTextureScale { get; set; } = Vector2.one;
  }

  public class TextMesh : Component
  {
  }
}
