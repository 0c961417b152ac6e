/*
 * Builds a level's background from its background data and keeps floating sprites drifting inside
 * the level's bounds. Set_Level clears the previous children and resolves the data: the level's
 * own id first, then the game's default. It then creates, as children of one lazily created
 * object, the background image or camera colour, a bottom strip, ornaments along that strip, and
 * floating sprites. The level rectangle stored by Set_Level is shared with Update, which moves the
 * registered floating sprites each frame and wraps them across that rectangle.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 游戏背景
/// 按关卡的背景数据铺满关卡:背景图片(或纯色)、浮动精灵、底部图片和底部装饰
/// 精灵数量按关卡大小与数量基数的比例增减
/// </summary>
public class GameBackground : MonoBehaviour
{
  /// <summary>
  /// 背景模式
  /// </summary>
  public enum BGMode
  {
    /// <summary>
    /// 等比放大铺满关卡
    /// </summary>
    [Info(Name = "默认")]
    Default,
    /// <summary>
    /// 平铺
    /// </summary>
    [Info(Name = "平铺")]
    Tiled,
  }

  /// <summary>
  /// 浮动模式
  /// </summary>
  public enum FOMode
  {
    /// <summary>
    /// 向随机方向飘动
    /// </summary>
    [Info(Name = "默认")]
    Default,
    /// <summary>
    /// 水平平移
    /// </summary>
    [Info(Name = "平移")]
    Translation,
  }

  /// <summary>
  /// Every sprite is drawn at this base plus a layer offset: background 0, floating 1, bottom 2,
  /// ornaments 3. Ornaments therefore sit in front of the strip, and floating sprites sit behind
  /// it.
  /// </summary>
  private const int SortingOrder = -1000;

  private static GameBackground instance;

  private List<FloatingOrnament> foList = new List<FloatingOrnament>();
  private Rect rect;

  public static GameBackground GetInstance()
  {
    if (!instance)
    {
      instance = new GameObject("GameBackground").AddComponent<GameBackground>();
    }
    return instance;
  }

  public void SetActive(bool be)
  {
    gameObject.SetActive(be);
  }

  /// <summary>
  /// 按关卡的背景数据(没有时使用游戏默认背景)重建背景
  /// </summary>
  public void Set_Level(Level level)
  {
    // Clearing happens before the data lookup, so when neither data set is found the level is left
    // with no background sprites.
    Clear();
    GameData gd = GameData.GetInstance();
    GameBackgroundData gbd = null;
    if (!string.IsNullOrEmpty(level.ld.gbdID))
    {
      gbd = gd.gbda.GetGameBackgroundData(level.ld.gbdID);
    }
    if (gbd == null)
    {
      gbd = gd.gbda.GetGameBackgroundData(gd.Gatd.defBG);
    }
    if (gbd == null)
    {
      return;
    }

    Vector2 size = level.GetSize();
    rect = new Rect(level.GetCenter() - size * 0.5f, size);
    // Counts scale with level size relative to the base size. For example, base (20,10) and level
    // (40,10) give (2,1). Ornaments then use only the x factor (3 becomes ceil(6)=6), while
    // floating sprites use x·y (5 becomes ceil(10)=10).
    Vector2 countScale = new Vector2(size.x / gbd.countBaseSize.x, size.y / gbd.countBaseSize.y);

    if (gbd.useSolidColorBG)
    {
      Camera.main.backgroundColor = gbd.cameraBGColor.ToColor();
    }
    else if (gbd.useBG && !string.IsNullOrEmpty(gbd.bgSprite))
    {
      SpriteRenderer sr = CreateSprite("BG", gbd.GetBGSprite(), 0);
      sr.transform.position = rect.center;
      if (gbd.bgMode == BGMode.Tiled)
      {
        sr.drawMode = SpriteDrawMode.Tiled;
        sr.size = size;
      }
      else
      {
        Vector2 s = sr.sprite.bounds.size;
        // The larger ratio makes the image cover the whole rectangle. For example, level (40,10)
        // and sprite (20,20) give max(2,0.5)=2, and the 40×40 image overflows vertically.
        float scale = System.Math.Max(size.x / s.x, size.y / s.y);
        sr.transform.localScale = new Vector3(scale, scale, 1);
      }
    }

    // bottom is the height that ornaments stand on: the level floor, raised by the strip's height
    // when a strip exists.
    float bottom = rect.yMin;
    if (gbd.useBottom && !string.IsNullOrEmpty(gbd.bottomSprite))
    {
      SpriteRenderer sr = CreateSprite("Bottom", gbd.GetBottomSprite(), 2);
      float h = sr.sprite.bounds.size.y;
      sr.drawMode = SpriteDrawMode.Tiled;
      // The strip tiles horizontally across the full level width at the sprite's own height, and
      // its centre is lifted half that height so it rests on the floor.
      sr.size = new Vector2(size.x, h);
      sr.transform.position = new Vector2(rect.center.x, bottom + h * 0.5f);
      bottom += h;
    }

    if (gbd.useOrnament && gbd.oSprtie != null && gbd.oSprtie.Length > 0)
    {
      Sprite[] sps = gbd.GetOSprite();
      int count = (int)System.Math.Ceiling(gbd.ornamentCreateCount * countScale.x);
      for (int i = 0; i < count; i++)
      {
        SpriteRenderer sr = CreateSprite("Ornament", sps[Random.Range(0, sps.Length)], 3);
        // Each ornament is centred half its own height above the strip, so its lower edge touches
        // the strip's top.
        sr.transform.position = new Vector2(Random.Range(rect.xMin, rect.xMax), bottom + sr.sprite.bounds.size.y * 0.5f);
      }
    }

    if (gbd.useFo && gbd.foSprite != null && gbd.foSprite.Length > 0)
    {
      Sprite[] sps = gbd.GetFOSprite();
      int count = (int)System.Math.Ceiling(gbd.foCreateCount * countScale.x * countScale.y);
      // The minimum height applies only if it still lies inside the level; otherwise floating
      // sprites may start anywhere from the floor up.
      float minY = rect.yMin + gbd.foMinHeight < rect.yMax ? rect.yMin + gbd.foMinHeight : rect.yMin;
      for (int i = 0; i < count; i++)
      {
        SpriteRenderer sr = CreateSprite("FO", sps[Random.Range(0, sps.Length)], 1);
        float scale = Random.Range(gbd.foMinSize, gbd.foMaxSize);
        sr.transform.localScale = new Vector3(scale, scale, 1);
        sr.transform.position = new Vector2(Random.Range(rect.xMin, rect.xMax), Random.Range(minY, rect.yMax));
        FloatingOrnament fo = sr.gameObject.AddComponent<FloatingOrnament>();
        fo.sr = sr;
        fo.moveSpeed = Random.Range(gbd.foMinMoveSpeed, gbd.foMaxMoveSpeed);
        if (gbd.foMode == FOMode.Translation)
        {
          // Translation mode moves every floating sprite left, and Update wraps each one back in
          // at the right edge.
          fo.moveDir = new Vector2(-1, 0);
        }
        else
        {
          fo.moveDir = Tool.AngleToVector_New(Random.Range(0f, 360f));
        }
        foList.Add(fo);
      }
    }
  }

  /// <summary>
  /// 浮动精灵移动,离开关卡范围时从另一边回来
  /// </summary>
  void Update()
  {
    for (int i = 0; i < foList.Count; i++)
    {
      Vector2 p = (Vector2)foList[i].transform.position + foList[i].moveDir * foList[i].moveSpeed * Time.deltaTime;
      // Wrapping jumps to the opposite edge rather than clamping. For example, x just below xMin
      // becomes xMax, so sprites circulate indefinitely.
      if (p.x < rect.xMin) p.x = rect.xMax;
      else if (p.x > rect.xMax) p.x = rect.xMin;
      if (p.y < rect.yMin) p.y = rect.yMax;
      else if (p.y > rect.yMax) p.y = rect.yMin;
      foList[i].transform.position = p;
    }
  }

  private SpriteRenderer CreateSprite(string name, Sprite sprite, int order)
  {
    GameObject go = new GameObject(name);
    go.transform.SetParent(transform, false);
    SpriteRenderer sr = go.AddComponent<SpriteRenderer>();
    sr.sprite = sprite;
    sr.sortingOrder = SortingOrder + order;
    return sr;
  }

  private void Clear()
  {
    foList.Clear();
    for (int i = 0; i < transform.childCount; i++)
    {
      // Destroy takes effect at the end of the frame, so childCount stays constant while this loop
      // removes every child.
      Destroy(transform.GetChild(i).gameObject);
    }
  }
}
