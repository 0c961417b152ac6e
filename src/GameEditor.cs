// 游戏文件(游戏包)的格式
//
// 一个游戏是一个文件夹 AG_<名字>(前缀 Data.GameFilePrefix),放在任意目录下
// (用户的游戏在 Data.GameFileSavePath,即 <GameFile>/我的游戏;官方的在 <GameFile>/官方/...):
//
//   AG_<名字>/
//     GameInfoData.AG                   gid   名字、作者、版本(路径与文件名不保存,由文件夹位置得出)
//     ExtendedGameInfoData.AG           egid  游戏ID、描述、图标、星级评比
//     IDData.AG                         idd   各类数据的ID计数
//     OriginData.AG                     od    地图原点(originPos: 没有存档时玩家的出生位置)
//     GameAttributeData.AG              gatd  游戏属性
//     AttributeAssociationDataArray.AG  aada  对象属性
//     UnitDataArray.AG                  uda   单位数据
//     AnimationDataArray.AG             ada   动画数据
//     LevelDataArray.AG                 lda   关卡(放置的单位 puda、路径 pda)
//     SpriteDataArray.AG                spda  图片数据(添加的图片以 data 字节保存在其中)
//     SkillDataArray.AG                 sda   技能数据
//     ItemDataArray.AG                  ida   物品数据
//     GameBackgroundDataArray.AG        gbda  背景数据
//     TriggerDataArray.AG               tda   触发器
//     AudioDataArray.AG                 auda  声音数据
//     Sprite/   图片文件(png、jpg),子文件夹名为分类;加载为ID "ES_<文件名>" 的图片数据
//     Audio/    声音文件(ogg、wav、mp3),子文件夹名为分类;文件名为声音数据的ID
//
// 每个 .AG 文件是 GameData 中一个未标 [JsonIgnore] 的字段(文件名为字段类型名 + Data.GameFileSuffix),
// 内容为 XJson 写出的 UTF-8 Json 文本;字段声明为基类而存放子类处(如 DataArray.da 的元素)带有 "$type"。
// 数据集只保存 da 中的数据,内部数据(程序自带的与 Sprite/、Audio/ 中的文件)每次加载时重新得到。
// 读取时缺少任何一个 .AG 文件(或无法读取)即视为游戏文件不完整。

using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// 游戏编辑器
/// 静态部分: 读写游戏文件;实例部分(编辑器场景中): 新建、载入游戏并建立编辑器中的关卡与放置的单位。
/// </summary>
public class GameEditor : MonoBehaviour
{
  #region 静态
  /// <summary>
  /// 载入游戏结束(编辑器中的关卡建立后)
  /// </summary>
  public static event Data.D_Void E_OnLoadGameEnd;

  /// <summary>
  /// 保存游戏结束(保存后的下一帧)
  /// </summary>
  public static event Data.D_Void E_OnSaveGameEnd;

  /// <summary>
  /// 放置深度
  /// </summary>
  public static float Depth = 0;

  /// <summary>
  /// 当前显示的层
  /// </summary>
  public static string Layer = "Unit";

  /// <summary>
  /// 正在测试游戏
  /// </summary>
  public static bool isTestMode = false;

  /// <summary>
  /// 最后载入到游戏场景或在编辑器中打开的游戏文件名(AG_名字),跨场景保留
  /// </summary>
  public static string loadFileName;

  /// <summary>
  /// 从游戏返回编辑器时所在的关卡ID与位置: 编辑器打开时选择该关卡并把镜头移到该位置(使用后清除)
  /// </summary>
  public static string useLevelId;
  public static Vector2 usePos = Data.NullVector2;

  /// <summary>
  /// 游戏文件中保存的部分: GameData 中未标 JsonIgnore 的字段
  /// </summary>
  static List<FieldInfo> Parts
  {
    get
    {
      List<FieldInfo> list = new List<FieldInfo>();
      foreach (FieldInfo fi in typeof(GameData).GetFields(BindingFlags.Public | BindingFlags.Instance))
      {
        if (!fi.IsDefined(typeof(JsonIgnoreAttribute), false))
          list.Add(fi);
      }
      return list;
    }
  }

  /// <summary>
  /// 读取游戏文件的一部分
  /// </summary>
  /// <param name="name">为 null 时 path 即游戏文件夹</param>
  /// <returns>缺少或无法读取时为 null</returns>
  public static T GameFileToData<T>(string path, string name = null) where T : class
  {
    return (T)ReadPart(GetFolder(path, name), typeof(T));
  }

  /// <summary>
  /// 读取整个游戏文件,并设置游戏信息的路径与文件名
  /// </summary>
  /// <param name="name">为 null 时 path 即游戏文件夹</param>
  /// <returns>缺少任何一部分时为 null</returns>
  public static GameData GameFileToGameData(string path, string name = null)
  {
    string folder = GetFolder(path, name);
    GameData gd = GameData.Create();
    foreach (FieldInfo fi in Parts)
    {
      object part = ReadPart(folder, fi.FieldType);
      if (part == null)
        return null;
      fi.SetValue(gd, part);
    }

    int i = folder.LastIndexOf('/');
    gd.gid.SetFilePath(folder.Substring(0, i));
    gd.gid.SetFileName(folder.Substring(i + 1));
    return gd;
  }

  /// <summary>
  /// 保存当前游戏为 savePath/AG_name
  /// 先把编辑器中的放置单位与路径写回关卡数据;保存到新位置时带上原来的 Sprite、Audio 文件夹。
  /// </summary>
  /// <param name="savePath">为 null 时为 Data.GameFileSavePath</param>
  public static void SaveGame(string name, string savePath = null)
  {
    if (savePath == null)
      savePath = Data.GameFileSavePath;

    GameData gd = GameData.GetInstance();
    string oldFolder = gd.gid.GetFileFullPath();

    gd.lda.Save();
    // 放置的起始点即没有存档时玩家的出生位置
    PlaceUnit origin = PlaceUnitManager.GetPlaceUnit_Type("Origin");
    if (origin)
      gd.od.originPos = VectorData.Create(origin.transform.position);
    Level[] la = LevelManager.GetAllLevel();
    for (int i = 0; i < la.Length; i++)
    {
      la[i].ld.pda = PathDataArray.Create(la[i]);
    }

    gd.gid.SetFilePath(savePath);
    gd.gid.SetFileName(name);
    string folder = gd.gid.GetFileFullPath();
    Directory.CreateDirectory(folder);
    foreach (FieldInfo fi in Parts)
    {
      File.WriteAllText(GetPartFile(folder, fi.FieldType), XJson.ToJson(fi.GetValue(gd)));
    }

    if (oldFolder != null && oldFolder != folder)
    {
      CopyDirectory(oldFolder + "/Sprite", folder + "/Sprite");
      CopyDirectory(oldFolder + "/Audio", folder + "/Audio");
    }
    foreach (AudioData ad in gd.auda.GetDataArray<AudioData>())
      ad.SaveKept();

    loadFileName = gd.gid.GetFileName();
    Debug.Log("保存游戏 - " + folder);
    // 调用者在保存后才注册结束事件(UI_GameEditor.TestGame),所以下一帧再通知
    Timer.Create_DelayFrame(OnSaveGameEnd, 0);
  }

  static void OnSaveGameEnd()
  {
    if (E_OnSaveGameEnd != null)
      E_OnSaveGameEnd();
  }

  static string GetFolder(string path, string name)
  {
    if (name != null)
      path = path + "/" + name;
    return path.Replace("\\", "/").TrimEnd('/');
  }

  static string GetPartFile(string folder, Type type)
  {
    return folder + "/" + type.Name + Data.GameFileSuffix;
  }

  static object ReadPart(string folder, Type type)
  {
    string file = GetPartFile(folder, type);
    if (!File.Exists(file))
      return null;
    try
    {
      return XJson.ToObject(File.ReadAllText(file), type);
    }
    catch (Exception e)
    {
      Debug.LogError("无法读取游戏文件 - " + file + " : " + e.Message);
      return null;
    }
  }

  static void CopyDirectory(string from, string to)
  {
    if (!Directory.Exists(from))
      return;
    Directory.CreateDirectory(to);
    foreach (string file in Directory.GetFiles(from))
    {
      File.Copy(file, to + "/" + System.IO.Path.GetFileName(file), true);
    }
    foreach (string dir in Directory.GetDirectories(from))
    {
      CopyDirectory(dir, to + "/" + System.IO.Path.GetFileName(dir));
    }
  }

  /// <summary>
  /// 新建游戏数据(每一部分都建立,一个初始关卡),设为当前游戏
  /// </summary>
  static void NewGameData()
  {
    GameData gd = GameData.Create();
    foreach (FieldInfo fi in Parts)
    {
      fi.SetValue(gd, Activator.CreateInstance(fi.FieldType));
    }
    gd.egid.id = Guid.NewGuid().ToString("N");
    gd.gid.id = gd.egid.id;
    gd.od.originPos = new VectorData();
    // 三个星级评比,在游戏信息编辑器中设置
    gd.egid.sdArray = new StarData[] { new StarData(), new StarData(), new StarData() };
    GameData.SetInstance(gd);

    LevelData ld = new LevelData();
    ld.id = Tool.GetID(typeof(LevelData));
    gd.lda.AddData(ld);
    gd.lda.SetInitLevelData();
  }
  #endregion

  #region 编辑器
  static GameEditor instance;

  /// <summary>
  /// 载入游戏开始(已设为当前游戏)
  /// </summary>
  public event Data.D_Void E_OnLoadGameStart;

  /// <summary>
  /// 编辑器中打开的游戏文件名(与 loadFileName 相同: 测试游戏时经 Scene.LoadGameScene 传入)
  /// </summary>
  public string fileName
  {
    get { return loadFileName; }
    set { loadFileName = value; }
  }

  public static GameEditor GetInstance()
  {
    if (!instance)
    {
      instance = new GameObject("GameEditor").AddComponent<GameEditor>();
    }
    return instance;
  }

  /// <summary>
  /// 编辑器打开当前游戏(如从测试返回时),没有时新建一个
  /// </summary>
  private void Awake()
  {
    instance = this;
    GameData gd = GameData.GetInstance();
    if (gd == null || gd.IsNullData())
    {
      NewGameData();
    }
  }

  private void Start()
  {
    Open(GameData.GetInstance());
  }

  /// <summary>
  /// 新建游戏
  /// </summary>
  public void CreateGame()
  {
    NewGameData();
    Open(GameData.GetInstance());
  }

  /// <summary>
  /// 载入游戏文件 path/name 为当前游戏
  /// </summary>
  public void LoadGame(string path, string name)
  {
    GameData gd = GameFileToGameData(path, name);
    if (gd == null)
    {
      Debug.LogError("游戏文件丢失或损坏 - " + GetFolder(path, name));
      return;
    }
    GameData.SetInstance(gd);
    Open(gd);
  }

  /// <summary>
  /// 在编辑器中打开游戏: 加载数据集,加载结束后建立关卡与路径(放置的单位在关卡显示时建立)
  /// </summary>
  void Open(GameData gd)
  {
    fileName = gd.gid.GetFileName();
    if (E_OnLoadGameStart != null)
      E_OnLoadGameStart();

    LevelManager.Delete();

    Data.D_Void onLoadEnd = null;
    onLoadEnd = () =>
    {
      gd.E_OnLoadAllDataEnd -= onLoadEnd;
      CreateLevel(gd);
    };
    gd.E_OnLoadAllDataEnd += onLoadEnd;
    gd.LoadData();
  }

  void CreateLevel(GameData gd)
  {
    LevelData[] ldArray = gd.lda.ldArray;
    for (int i = 0; i < ldArray.Length; i++)
    {
      LevelManager.CreateLevel(ldArray[i]);
    }

    Level selectLevel = null;
    if (useLevelId != null)
      selectLevel = LevelManager.GetLevel(useLevelId);
    if (!selectLevel)
      selectLevel = LevelManager.GetInitLevel();
    if (usePos != Data.NullVector2)
    {
      Transform ct = Camera.main.transform;
      ct.position = new Vector3(usePos.x, usePos.y, ct.position.z);
    }
    // 用过即清除,下次测试时玩家从测试起点或起始点开始
    useLevelId = null;
    usePos = Data.NullVector2;
    LevelManager.SelectLevel(selectLevel);

    if (E_OnLoadGameEnd != null)
      E_OnLoadGameEnd();
  }
  #endregion
}
