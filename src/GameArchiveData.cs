/*
 * Holds one save: resources, items, start and respawn places, per-unit state and clearance
 * results. Levels are stored by ID and points as VectorData so the save serializes with Json.NET.
 * Properties marked JsonIgnore turn those into live Level and Vector2 values with fallbacks: a
 * missing or unknown level becomes LevelManager's initial level, a missing start point becomes
 * gd's map origin, and an unset respawn becomes the start. Lookup helpers only read, unless create
 * is set, in which case they add an empty entry.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// 游戏存档数据(经 GameArchive 保存在 InternalData 中)
/// 关卡以ID保存,位置以 VectorData 保存。
/// </summary>
public class GameArchiveData
{
  /// <summary>
  /// 所属的游戏数据(每次读取 GameData.Gad 时设置)
  /// </summary>
  [JsonIgnore]
  public GameData gd;

  /// <summary>
  /// 是新建的存档
  /// </summary>
  [JsonIgnore]
  public bool isNewArchiveData = true;

  /// <summary>
  /// 游戏资源
  /// </summary>
  public GameResourceData[] grds;

  /// <summary>
  /// 物品
  /// </summary>
  public ItemData[] ids;

  /// <summary>
  /// 初始关卡ID
  /// </summary>
  public string initLevelID;

  /// <summary>
  /// 初始位置
  /// </summary>
  public VectorData initPoint;

  /// <summary>
  /// 重生关卡ID
  /// </summary>
  public string spawnPointLevelID;

  /// <summary>
  /// 重生点
  /// </summary>
  public VectorData spawnPoint;

  /// <summary>
  /// 单位存档(键为单位ID)
  /// </summary>
  public Dictionary<string, UnitArchiveData> uadDic = new Dictionary<string, UnitArchiveData>();

  /// <summary>
  /// 通关数据(游戏世界中各关卡的)
  /// </summary>
  public List<ClearanceData> cdList = new List<ClearanceData>();

  /// <summary>
  /// 初始关卡,没有设置或找不到时为初始关卡
  /// </summary>
  [JsonIgnore]
  public Level InitLevel
  {
    get { return GetLevel(initLevelID); }
    // Only the ID of the level's data is stored.
    set { initLevelID = value.ld.id; }
  }

  /// <summary>
  /// 初始位置,没有设置时为地图的原点
  /// </summary>
  [JsonIgnore]
  public Vector2 InitPoint
  {
    get
    {
      if (initPoint != null)
        return initPoint.ToVector2();
      // gd must be set before this is read with no saved point, since the origin comes from its
      // od.
      return gd.od.originPos.ToVector2();
    }
    set { initPoint = VectorData.Create(value); }
  }

  /// <summary>
  /// 重生关卡,没有设置时为初始关卡
  /// </summary>
  [JsonIgnore]
  public Level SpawnPointLevel
  {
    get
    {
      // Only a null ID falls back to InitLevel; an ID that no longer exists goes through GetLevel
      // to LevelManager's initial level instead.
      if (spawnPointLevelID == null)
        return InitLevel;
      return GetLevel(spawnPointLevelID);
    }
    set { spawnPointLevelID = value.ld.id; }
  }

  /// <summary>
  /// 重生点,没有设置时为初始位置
  /// </summary>
  [JsonIgnore]
  public Vector2 SpawnPoint
  {
    get
    {
      if (spawnPoint != null)
        return spawnPoint.ToVector2();
      return InitPoint;
    }
    set { spawnPoint = VectorData.Create(value); }
  }

  static Level GetLevel(string id)
  {
    Level level = null;
    if (id != null)
      level = LevelManager.GetLevel(id);
    // The level is tested through its bool conversion, so a failed lookup falls back to the
    // initial level.
    if (!level)
      level = LevelManager.GetInitLevel();
    return level;
  }

  /// <summary>
  /// 获得单位存档数据
  /// </summary>
  /// <param name="create">不存在时创建</param>
  public UnitArchiveData GetUnitArchiveData(string unitID, bool create)
  {
    UnitArchiveData uad;
    // Without create, a missing unit gives null; with create, the new entry goes into uadDic at
    // once, so later reads return the same object.
    if (!uadDic.TryGetValue(unitID, out uad) && create)
    {
      uad = new UnitArchiveData();
      uadDic.Add(unitID, uad);
    }
    return uad;
  }

  /// <summary>
  /// 获得存档中的游戏资源数据
  /// </summary>
  /// <param name="create">不存在时创建</param>
  public GameResourceData GetGameResourcesArchiveData(string name, bool create)
  {
    if (grds != null)
    {
      for (int i = 0; i < grds.Length; i++)
      {
        if (grds[i].name == name)
          return grds[i];
      }
    }
    if (!create)
      return null;
    GameResourceData grd = new GameResourceData();
    grd.name = name;
    // grds is replaced by a longer copy, so a second call with the same name finds the new entry.
    List<GameResourceData> list = grds != null ? new List<GameResourceData>(grds) : new List<GameResourceData>();
    list.Add(grd);
    grds = list.ToArray();
    return grd;
  }

  public ClearanceData GetClearanceData(string gameID)
  {
    return cdList.Find(cd => cd.gameID == gameID);
  }

  /// <summary>
  /// 添加通关数据(替换同一游戏的)
  /// </summary>
  public void AddClearanceData(ClearanceData cd)
  {
    // Every entry for the same game is removed before adding, so adds made here keep one per game
    // ID.
    cdList.RemoveAll(c => c.gameID == cd.gameID);
    cdList.Add(cd);
  }

  /// <summary>
  /// 通关数据
  /// </summary>
  public class ClearanceData
  {
    /// <summary>
    /// 评分
    /// </summary>
    public class Grade
    {
      public string grade;
      public Color color;

      public Grade(string grade, Color color)
      {
        this.grade = grade;
        this.color = color;
      }
    }

    /// <summary>
    /// 星数(下标)对应的评分
    /// </summary>
    static readonly Grade[] gradeArray = new Grade[]
    {
      new Grade("E", new Color(0.5f, 0.5f, 0.5f)),
      new Grade("D", Color.white),
      new Grade("C", new Color(0, 1, 1)),
      new Grade("B", Color.green),
      new Grade("A", Color.yellow),
      new Grade("S", new Color(1, 0.6f, 0)),
      new Grade("SS", new Color(1, 0.3f, 0)),
      new Grade("SSS", Color.red),
    };

    public string gameID;
    public float useTime;
    /// <summary>
    /// 星数(0-7)
    /// </summary>
    public int star;
    public GameResourceData[] grds;

    public GameResourceData GetGameResourceData(string name)
    {
      if (grds == null)
        return null;
      for (int i = 0; i < grds.Length; i++)
      {
        if (grds[i].name == name)
          return grds[i];
      }
      return null;
    }

    /// <summary>
    /// 由星数得到评分
    /// </summary>
    public Grade GetGrade()
    {
      // star is clamped to 0–7 before indexing the eight grades; for example, 9 gives SSS and -1
      // gives E.
      return gradeArray[Mathf.Clamp(star, 0, GetStarMax())];
    }

    /// <summary>
    /// 最大星数: 死亡、金币、时间、钻石、星星、保存、一命通关
    /// </summary>
    public int GetStarMax()
    {
      // Seven, one star per condition listed above, which is also the last index of the grade
      // table.
      return 7;
    }
  }

  /// <summary>
  /// 单位存档数据
  /// </summary>
  public class UnitArchiveData
  {
    /// <summary>
    /// 已被永久删除
    /// </summary>
    public bool isDelete;

    public Dictionary<string, object> dataDic = new Dictionary<string, object>();

    /// <summary>
    /// 添加(替换同键的)
    /// </summary>
    public void Add(string key, object obj)
    {
      // The indexer replaces an existing key where Dictionary.Add would throw.
      dataDic[key] = obj;
    }

    public bool Contains(string key)
    {
      return dataDic.ContainsKey(key);
    }

    /// <summary>
    /// 获得数据,从存档读回的值(如整数读回为 long)转换为 T
    /// </summary>
    public T Get<T>(string key)
    {
      object obj;
      if (!dataDic.TryGetValue(key, out obj) || obj == null)
        return default(T);
      if (obj is T)
        return (T)obj;
      // Other stored types are converted through Json.NET, for example a long 5 read as Get<int>
      // gives 5; a value that cannot convert throws.
      return JToken.FromObject(obj).ToObject<T>();
    }
  }
}
