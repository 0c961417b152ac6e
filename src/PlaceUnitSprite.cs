/*
 * Builds the sprite child that shows a placed unit or the placing preview: a SpriteRenderer plus a
 * BoxCollider2D on the unit's physics layer. SetSpriteSize and SetSpriteDrawMode both end in
 * UpdateSize, which either scales the object (simple mode) or sets the renderer's size (tiled or
 * sliced). Either way the collider matches what is drawn. GetWorldSize and RotateSize turn the
 * pixel size into a world footprint, swapping width and height for quarter turns.
 */
using UnityEngine;

/// <summary>
/// 放置单位的精灵
/// 编辑器中放置单位(或放置预览)的子物体,拥有精灵渲染器和矩形碰撞器(框选、放置碰撞检测用)
/// 精灵大小(spriteSize)以像素计,与UnitData的宽高、PlaceUnitData的size相同;世界大小为像素/100
/// </summary>
public class PlaceUnitSprite : MonoBehaviour
{
  /// <summary>
  /// 每个世界单位的像素数
  /// </summary>
  public const float PixelsPerUnit = 100f;

  public SpriteRenderer sr;
  public BoxCollider2D bc;
  /// <summary>
  /// 精灵大小(像素),请用SetSpriteSize设置
  /// </summary>
  public Vector2 spriteSize;

  /// <summary>
  /// Captured after the unit data sets the renderer, so SetColor scales the unit's own tint, not
  /// white.
  /// </summary>
  private Color initColor = Color.white;
  /// <summary>
  /// Native size used by UpdateSize when the renderer has no sprite.
  /// </summary>
  private Vector2 initSpriteSize;

  /// <summary>
  /// 创建精灵,大小为单位数据的大小
  /// 物体的层为单位的图层(Unit、Decoration…),框选按层筛选
  /// </summary>
  public static PlaceUnitSprite Create(Transform parent, UnitData ud)
  {
    GameObject go = new GameObject("PlaceUnitSprite");
    go.transform.SetParent(parent, false);
    PlaceUnitSprite pus = go.AddComponent<PlaceUnitSprite>();
    pus.sr = go.AddComponent<SpriteRenderer>();
    pus.bc = go.AddComponent<BoxCollider2D>();
    // SetUnitData must come first: it sets the sprite and layer that UpdateSize and the collider
    // depend on.
    pus.SetUnitData(ud);
    pus.SetSpriteSize(ud.GetSize());
    return pus;
  }

  /// <summary>
  /// 设置单位数据:图片、颜色、深度、图层(保持当前大小)
  /// </summary>
  public void SetUnitData(UnitData ud)
  {
    ud.SetSpriteRenderer(sr);
    initColor = sr.color;
    sr.sortingOrder = ud.sortingOrder;
    gameObject.layer = LayerMask.NameToLayer(ud.Layer);
    initSpriteSize = ud.GetSize();
    UpdateSize();
  }

  /// <summary>
  /// 设置精灵大小(像素)
  /// </summary>
  public void SetSpriteSize(Vector2 size)
  {
    spriteSize = size;
    UpdateSize();
  }

  public void SetSpriteDrawMode(SpriteDrawMode sdm)
  {
    sr.drawMode = sdm;
    UpdateSize();
  }

  /// <summary>
  /// 世界中的大小(计入物体的旋转,旋转90°、270°时宽高交换)
  /// </summary>
  public Vector2 GetWorldSize()
  {
    return RotateSize(spriteSize / PixelsPerUnit, transform.eulerAngles.z);
  }

  /// <summary>
  /// 旋转angle度后的宽高:90°、270°时宽高交换(只按90°的倍数计算)
  /// </summary>
  public static Vector2 RotateSize(Vector2 size, float angle)
  {
    // -90 gives Round(-1) = -1, and (-1 % 4 + 4) % 4 = 3, which is odd, so the sides swap. 180
    // gives 2 and no swap. Angles such as 30 round to the nearest quarter turn.
    int q = ((int)Mathf.Round(angle / 90f) % 4 + 4) % 4;
    if (q % 2 == 1)
    {
      return new Vector2(size.y, size.x);
    }
    return size;
  }

  /// <summary>
  /// 按单位颜色的比例设置颜色(白色即单位本来的颜色)
  /// </summary>
  public void SetColor(Color c)
  {
    sr.color = new Color(initColor.r * c.r, initColor.g * c.g, initColor.b * c.b, initColor.a * c.a);
  }

  /// <summary>
  /// 普通显示时缩放物体,平铺、九宫格时设置渲染大小;碰撞器与显示大小相同
  /// </summary>
  private void UpdateSize()
  {
    // In simple mode the scale is target over native pixels. A 64-pixel sprite set to 128 scales
    // by 2. The collider's local size, 0.64, scales with it to 1.28 in the world.
    Vector2 native = sr.sprite ? sr.sprite.rect.size : initSpriteSize;
    if (sr.drawMode == SpriteDrawMode.Simple)
    {
      transform.localScale = new Vector3(spriteSize.x / native.x, spriteSize.y / native.y, 1);
      bc.size = native / PixelsPerUnit;
    }
    else
    {
      // Tiled and sliced modes draw at sr.size, so the object keeps unit scale and the collider
      // takes that same size.
      transform.localScale = Vector3.one;
      sr.size = spriteSize / PixelsPerUnit;
      bc.size = sr.size;
    }
  }
}
