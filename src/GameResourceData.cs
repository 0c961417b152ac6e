using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// 游戏资源数据(金币、钻石、星星、死亡次数、保存次数、时间、竞速模式中玩家的分数)
/// </summary>
public class GameResourceData
{
  /// <summary>
  /// 在游戏世界中保存的方式
  /// </summary>
  public enum WorldSaveMode
  {
    /// <summary>
    /// 不保存到世界
    /// </summary>
    Neutral,
    /// <summary>
    /// 只加上比该关卡最好记录多出的部分
    /// </summary>
    Extra,
    /// <summary>
    /// 每次通关都累加
    /// </summary>
    Cumulative,
  }

  /// <summary>
  /// 显示方式
  /// </summary>
  public enum ShowMode
  {
    Common,
    /// <summary>
    /// 按 分:秒 显示
    /// </summary>
    Time,
  }

  /// <summary>
  /// 资源显示的名字
  /// </summary>
  static Dictionary<string, string> nameDic = new Dictionary<string, string>()
  {
    { "Gold", "金币" }, { "Diamond", "钻石" }, { "Star", "星星" },
    { "Death", "死亡次数" }, { "Save", "保存次数" }, { "Time", "时间" },
  };

  public string name;

  /// <summary>
  /// 图标(不保存)
  /// </summary>
  [JsonIgnore]
  public Sprite icon;

  public float value;

  /// <summary>
  /// 目标值(评分用),大于0时显示
  /// </summary>
  public float baseValue;

  /// <summary>
  /// 最大值,大于0时有效
  /// </summary>
  public float maxValue;

  /// <summary>
  /// 每个资源的分数(竞速模式)
  /// </summary>
  public float score;

  public bool isShow = true;
  public bool useIcon = true;
  public bool useAnimation = true;
  public bool canOverstepMaxValue = false;

  public Color defaultColor = Color.white;
  public Color OverstepBaseValueColor = Color.green;
  public Color OverstepMaxValueColor = Color.red;

  public WorldSaveMode wsm = WorldSaveMode.Neutral;
  public ShowMode sm = ShowMode.Common;

  /// <summary>
  /// 显示的名字(没有对应的显示名字时为 name)
  /// </summary>
  [JsonIgnore]
  public string Name
  {
    get
    {
      string result;
      if (name != null && nameDic.TryGetValue(name, out result))
        return result;
      return name;
    }
  }
}
