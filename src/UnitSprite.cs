/*
 * Create makes this object as a child of a unit, picks the collider type from the unit's collider
 * data, then applies the unit's sprite, color, order and size. Size is kept in pixels in
 * spriteSize. Every size change goes through UpdateSize, which either scales the transform
 * (Simple) or sizes the renderer (tiled or sliced). While autoUpdateColiderSize is on, it also
 * resizes a box or circle collider to match. Colors are set relative to initColor, the color the
 * data applied. Collision and trigger callbacks raise the four unit events only when the other
 * object belongs to a Unit.
 */
using UnityEngine;

/// <summary>
/// 单位精灵
/// 单位的子物体,拥有精灵渲染器和碰撞器,并把自身的碰撞转为单位事件
/// 精灵大小(SpriteSize)以像素计,与UnitData的宽高相同;世界大小为像素/100(未计算单位的变换)
/// </summary>
public class UnitSprite : MonoBehaviour
{
  public delegate void D_OnCollideUnit(Unit unit);

  public event D_OnCollideUnit E_OnCollisionUnitEnter;
  public event D_OnCollideUnit E_OnCollisionUnitExit;
  public event D_OnCollideUnit E_OnTriggerUnitEnter;
  public event D_OnCollideUnit E_OnTriggerUnitExit;

  /// <summary>
  /// 每个世界单位的像素数(精灵创建时的默认值)
  /// </summary>
  const float PixelsPerUnit = 100f;

  public SpriteRenderer sr;
  /// <summary>
  /// 初始大小(像素),换图不保持大小时按它等比适配
  /// </summary>
  public Vector2 initSpriteSize;
  /// <summary>
  /// 按精灵大小自动更新碰撞器,设置过碰撞数据的单位会关闭它
  /// </summary>
  public bool autoUpdateColiderSize = true;

  private Unit unit;
  private Collider2D c2d;
  private Vector2 spriteSize;
  private Color initColor = Color.white;

  /// <summary>
  /// 为单位创建精灵子物体
  /// 碰撞数据有顶点时使用多边形碰撞器,有半径时使用圆形碰撞器,否则使用矩形碰撞器
  /// </summary>
  public static UnitSprite Create(Transform parent, Unit unit)
  {
    GameObject go = new GameObject("UnitSprite");
    go.transform.SetParent(parent, false);
    SpriteRenderer sr = go.AddComponent<SpriteRenderer>();
    ColliderData cd = unit.UD.colliderData;
    Collider2D c2d;
    // Polygon points take priority over radius, so data that has both gets a polygon collider.
    if (cd.p != null && cd.p.Length > 0)
    {
      c2d = go.AddComponent<PolygonCollider2D>();
    }
    else if (cd.radius != 0)
    {
      c2d = go.AddComponent<CircleCollider2D>();
    }
    else
    {
      c2d = go.AddComponent<BoxCollider2D>();
    }
    UnitSprite us = go.AddComponent<UnitSprite>();
    us.sr = sr;
    us.c2d = c2d;
    // unit must be set before SetUnitData, which reads unit.pud.
    us.unit = unit;
    us.SetUnitData(unit.UD);
    return us;
  }

  /// <summary>
  /// 设置单位数据:图片、颜色、深度、大小
  /// 放置的单位使用放置时的大小和显示类型
  /// </summary>
  public void SetUnitData(UnitData ud)
  {
    ud.SetSpriteRenderer(sr);
    // initColor is taken after the data has set the renderer, so SetColorScale and
    // SetColorToDefault work from the data's color.
    initColor = sr.color;
    sr.sortingOrder = ud.sortingOrder;
    initSpriteSize = ud.GetSize();
    // A placed unit uses its saved size and draw mode. The draw mode is set first so the size is
    // applied in that mode.
    if (unit.pud != null)
    {
      sr.drawMode = unit.pud.sdm;
      SetSpriteSize(unit.pud.size.ToVector2());
    }
    else
    {
      SetSpriteSize(initSpriteSize);
    }
  }

  public void SetSprite(Sprite sp)
  {
    sr.sprite = sp;
    UpdateSize();
  }

  #region 大小

  /// <summary>
  /// 设置精灵大小(像素)
  /// </summary>
  public void SetSpriteSize(Vector2 size)
  {
    spriteSize = size;
    UpdateSize();
  }

  public Vector2 GetSpriteSize()
  {
    return spriteSize;
  }

  public void SetSpriteWorldSize(Vector2 size)
  {
    // World size converts to pixels at 100 per unit, so (1.5, 2) becomes (150, 200) px.
    SetSpriteSize(size * PixelsPerUnit);
  }

  public Vector2 GetWorldSize()
  {
    return spriteSize / PixelsPerUnit;
  }

  /// <summary>
  /// 显示大小与图片原大小的比例(平铺、九宫格时碰撞数据按它缩放)
  /// </summary>
  public Vector2 GetSpriteScaleSize()
  {
    Vector2 native = GetNativeSize();
    // For example, 200x100 px shown from a 100x100 px sprite gives (2, 1).
    return new Vector2(spriteSize.x / native.x, spriteSize.y / native.y);
  }

  public void SetSpriteDrawMode(SpriteDrawMode sdm)
  {
    sr.drawMode = sdm;
    UpdateSize();
  }

  public SpriteDrawMode GetSpriteDrawMode()
  {
    return sr.drawMode;
  }

  /// <summary>
  /// 图片原大小(像素),没有图片时为初始大小
  /// </summary>
  private Vector2 GetNativeSize()
  {
    if (sr.sprite)
    {
      return sr.sprite.rect.size;
    }
    // Without a sprite the initial size stands in, so Simple mode scales by spriteSize divided by
    // initSpriteSize.
    return initSpriteSize;
  }

  /// <summary>
  /// 普通显示时缩放物体,平铺、九宫格时设置渲染大小
  /// </summary>
  private void UpdateSize()
  {
    Vector2 native = GetNativeSize();
    Vector2 localSize;
    if (sr.drawMode == SpriteDrawMode.Simple)
    {
      // In Simple mode, a 64x32 px sprite shown at 128x32 px gets scale (2, 1, 1). The collider
      // gets the unscaled 0.64x0.32 size, because the transform scale already stretches it.
      transform.localScale = new Vector3(spriteSize.x / native.x, spriteSize.y / native.y, 1);
      localSize = native / PixelsPerUnit;
    }
    else
    {
      // In tiled or sliced mode the scale stays 1 and the renderer itself is sized, so 128x32 px
      // becomes 1.28x0.32.
      transform.localScale = Vector3.one;
      sr.size = spriteSize / PixelsPerUnit;
      localSize = sr.size;
    }

    if (autoUpdateColiderSize)
    {
      // A circle's radius is half the larger side, so a 1.28x0.32 size gives 0.64. A polygon
      // collider is not resized here.
      if (c2d is BoxCollider2D)
      {
        ((BoxCollider2D)c2d).size = localSize;
      }
      else if (c2d is CircleCollider2D)
      {
        ((CircleCollider2D)c2d).radius = (localSize.x > localSize.y ? localSize.x : localSize.y) * 0.5f;
      }
    }
  }

  #endregion

  #region 颜色

  public void SetColor(Color c)
  {
    sr.color = c;
  }

  /// <summary>
  /// 按初始颜色的比例设置颜色
  /// </summary>
  public void SetColorScale(Color c)
  {
    // Each channel multiplies the initial color, so initial (1, 0.5, 1, 1) scaled by (0.5, 1, 1,
    // 0.5) gives (0.5, 0.5, 1, 0.5).
    sr.color = new Color(initColor.r * c.r, initColor.g * c.g, initColor.b * c.b, initColor.a * c.a);
  }

  public Color GetColor()
  {
    return sr.color;
  }

  public Color GetInitColor()
  {
    return initColor;
  }

  public void SetColorToDefault()
  {
    sr.color = initColor;
  }

  public void SetAlpha(float a)
  {
    Color c = sr.color;
    c.a = a;
    sr.color = c;
  }

  public void SetAlphaToDefault()
  {
    SetAlpha(initColor.a);
  }

  #endregion

  #region 碰撞

  void OnCollisionEnter2D(Collision2D c)
  {
    // When Unit.Get finds no unit on the other object, no event is raised.
    Unit u = Unit.Get(c.gameObject);
    if (u && E_OnCollisionUnitEnter != null)
    {
      E_OnCollisionUnitEnter(u);
    }
  }

  void OnCollisionExit2D(Collision2D c)
  {
    Unit u = Unit.Get(c.gameObject);
    if (u && E_OnCollisionUnitExit != null)
    {
      E_OnCollisionUnitExit(u);
    }
  }

  void OnTriggerEnter2D(Collider2D c)
  {
    Unit u = Unit.Get(c.gameObject);
    if (u && E_OnTriggerUnitEnter != null)
    {
      E_OnTriggerUnitEnter(u);
    }
  }

  void OnTriggerExit2D(Collider2D c)
  {
    Unit u = Unit.Get(c.gameObject);
    if (u && E_OnTriggerUnitExit != null)
    {
      E_OnTriggerUnitExit(u);
    }
  }

  #endregion
}
