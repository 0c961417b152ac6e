/*
 * Singleton sprite registry built from the "Tool/SpriteManager" prefab via OBJ.Create and kept
 * across scene loads. allSpriteList is rebuilt by UpdateSprite from the built-in sprites and the
 * background sets. GetInstance rebuilds it whenever GameData.GetInstance returns a different
 * object than last seen. Lookups by id go to GameData's spda and fall back to nullSprite unless
 * useNull is set.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 精灵管理器
/// </summary>
public class SpriteManager : MonoBehaviour
{
  private GameData currentGameData;
  private static SpriteManager instance;

  /// <summary>
  /// 文件夹图片
  /// </summary>
  public Sprite folder;

  /// <summary>
  /// 艾克斯
  /// </summary>
  public Sprite belvanexSprite;

  /// <summary>
  /// 使用对象属性数据加载Sprite
  /// </summary>
  public Sprite useObjectAttributesDataArraySprite;

  /// <summary>
  /// 空精灵
  /// </summary>
  public Sprite nullSprite;

  /// <summary>
  /// 内置的精灵图
  /// </summary>
  public List<Sprite> spriteList = new List<Sprite>();

  /// <summary>
  /// 精灵图
  /// </summary>
  public List<Sprite> allSpriteList = new List<Sprite>();

  public List<SpriteData> sdList = new List<SpriteData>();

  public List<Sprite> playerJump = new List<Sprite>();
  public List<Sprite> playerJumpD = new List<Sprite>();
  public List<Sprite> playerMove = new List<Sprite>();
  public List<Sprite> playerIdle = new List<Sprite>();

  public List<GameBackgroundSpriteInfo> gbsiList = new List<GameBackgroundSpriteInfo>();
  public List<Sprite> bgList = new List<Sprite>();
  public List<Sprite> foList = new List<Sprite>();
  public List<Sprite> ornamentList = new List<Sprite>();

  /// <summary>
  /// Order is spriteList, then for each background set its first bg sprite, first bottom sprite,
  /// all fo sprites and all ornament sprites. E.g. 3 built-in sprites and one set with 2 bg, 1
  /// bottom, 2 fo and no ornaments give 3 + 1 + 1 + 2 = 7 entries. The first GetInstance call here
  /// may itself trigger a nested rebuild; the Clear that follows discards that result, so the
  /// outcome is the same.
  /// </summary>
  public static void UpdateSprite()
  {
    Debug.Log("精灵图片更新！");
    GetInstance().allSpriteList.Clear();

    for (int i = 0; i < GetInstance().spriteList.Count; i++)
    {
      GetInstance().allSpriteList.Add(GetInstance().spriteList[i]);
    }

    for (int i = 0; i < GetInstance().gbsiList.Count; i++)
    {
      if (GetInstance().gbsiList[i].bgList.Count > 0)
      {
        GetInstance().allSpriteList.Add(GetInstance().gbsiList[i].bgList[0]);
      }

      if (GetInstance().gbsiList[i].bottomList.Count > 0)
      {
        GetInstance().allSpriteList.Add(GetInstance().gbsiList[i].bottomList[0]);
      }

      for (int j = 0; j < GetInstance().gbsiList[i].foList.Count; j++)
      {
        GetInstance().allSpriteList.Add(GetInstance().gbsiList[i].foList[j]);
      }

      for (int j = 0; j < GetInstance().gbsiList[i].ornamentList.Count; j++)
      {
        GetInstance().allSpriteList.Add(GetInstance().gbsiList[i].ornamentList[j]);
      }
    }
  }

  /// <summary>
  /// 获取艾克斯
  /// </summary>
  /// <returns></returns>
  public static Sprite GetBelvanexSprite()
  {
    return GetInstance().belvanexSprite;
  }

  /// <summary>
  /// 获取空精灵
  /// </summary>
  /// <returns></returns>
  public static Sprite GetNullSprite()
  {
    return GetInstance().nullSprite;
  }

  /// <summary>
  /// 获取精灵
  /// </summary>
  /// <param name="id"></param>
  /// <param name="useNull"></param>
  /// <returns></returns>
  public static Sprite GetSprite(string id, bool useNull = false)
  {
    var item = GameData.GetInstance().spda.GetSprite(id);

    if (item != null)
    {
      return item;
    }

    // With useNull the caller gets null instead of the placeholder sprite.
    if (useNull)
    {
      return null;
    }
    return GetNullSprite();
  }

  /// <summary>
  /// 获取若干精灵
  /// </summary>
  /// <param name="ids"></param>
  /// <returns></returns>
  public static Sprite[] GetSprites(string[] ids, bool useNull = false)
  {
    // A null array gives null rather than an empty array; each id is resolved on its own.
    if (ids == null)
    {
      return null;
    }
    var sprites = new Sprite[ids.Length];

    for (int i = 0; i < sprites.Length; i++)
    {
      sprites[i] = GetSprite(ids[i], useNull);
    }
    return sprites;
  }

  /// <summary>
  /// 获取精灵名
  /// </summary>
  /// <param name="sprite"></param>
  /// <returns></returns>
  public static string GetPath(Sprite sprite)
  {
    // Returns the literal "Null" for a missing sprite, otherwise the sprite's name.
    if (sprite == null)
    {
      return "Null";
    }
    return sprite.name;
  }

  public static SpriteManager GetInstance()
  {
    // Unity's Object bool check also treats a destroyed instance as missing, so a new one is
    // created.
    if (!instance)
    {
      instance = OBJ.Create("Tool/SpriteManager").GetComponent<SpriteManager>();
      UpdateSprite();
      DontDestroyOnLoad(instance.gameObject);
    }

    // Reference comparison: any new GameData object causes a clear and a full rebuild.
    if (instance.currentGameData != GameData.GetInstance())
    {
      Debug.Log("图片重新加载！");
      instance.currentGameData = GameData.GetInstance();
      Clear();
      UpdateSprite();
    }
    return instance;
  }

  /// <summary>
  /// Does nothing before an instance exists; spriteList and gbsiList are left untouched.
  /// </summary>
  public static void Clear()
  {
    if (instance)
    {
      instance.sdList.Clear();
      instance.allSpriteList.Clear();
    }
  }

  /// <summary>
  /// 获取内置图片
  /// </summary>
  /// <returns></returns>
  public static Sprite[] GetInternalSprites()
  {
    // ToArray returns a copy, so changing the array does not alter the list.
    return GetInstance().spriteList.ToArray();
  }

  /// <summary>
  /// 获取所有图片
  /// </summary>
  /// <returns></returns>
  public static Sprite[] GetAllSprite()
  {
    return GetInstance().allSpriteList.ToArray();
  }

  /// <summary>
  /// 获取所有的精灵数据
  /// </summary>
  /// <returns></returns>
  public static SpriteData[] GetAllSpriteData()
  {
    // Reads GameData directly without GetInstance, so it never triggers a rebuild.
    return GameData.GetInstance().spda.GetAllSpriteData();
  }
}
