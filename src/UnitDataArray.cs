/*
 * Holds UnitData entries, starting from an empty array. LoadInternalData adds the built-in units
 * and then replaces the placement check of the two origin units. This relies on both ids being
 * present in the loaded file.
 */
using UnityEngine;

/// <summary>
/// 单位数据集
/// </summary>
public class UnitDataArray : DataArray
{
  public UnitDataArray()
  {
    SetType<UnitData>();
    da = new UnitData[0];
  }

  /// <summary>
  /// 加载内部数据:程序自带的单位(Resources 下 Data.UnitPath 的数据文件,单位数据的数组),
  /// 再设置放置时的检测与数量限制(不保存在数据文件中)
  /// </summary>
  public override void LoadInternalData()
  {
    base.LoadInternalData();

    UnitData[] udArray = XJson.ToObject<UnitData[]>(Resources.Load<TextAsset>(Data.UnitPath).text);
    for (int i = 0; i < udArray.Length; i++)
    {
      AddInternalData(udArray[i]);
    }

    // 测试起点:每个游戏只有一个,放置新的时删除已放置的
    UnitData ud = GetUnitData("Origin_Test");
    // The lookup result is used without a check, so the data file must contain this id.
    ud.De_PlaceDetection = ud.PlaceOrigin_Test;

    // 起始点:每个游戏只有一个,只能放置在初始关卡
    ud = GetUnitData("Origin");
    ud.De_PlaceDetection = ud.PlaceOrigin;
  }

  public UnitData GetUnitData(string id)
  {
    return GetData<UnitData>(id);
  }

  public UnitData[] GetAllUnitDataArray()
  {
    return GetAllDataArray<UnitData>();
  }
}
