/*
 * Creates one UnitManager object on the first GetInstance and keeps the live unit list. Registered
 * event infos are stored, so they apply to units already listed when they are registered and to
 * units added later through AddUnit. Each physics step it drops destroyed units, then runs
 * UMFixedUpdate on every active unit before any UMLateFixedUpdate. That order means late updates
 * see every unit's main update for that step.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 单位管理
/// 记录游戏中的所有单位,每个物理帧驱动它们的物理更新,
/// 并把注册的(玩家)单位事件挂到现有和以后创建的单位上
/// </summary>
public class UnitManager : MonoBehaviour
{
  private static UnitManager instance;

  private List<Unit> unitList = new List<Unit>();

  /// <summary>
  /// 任意单位事件
  /// </summary>
  private List<Unit.RegisteredUnitEventInfo> unitEventInfoList = new List<Unit.RegisteredUnitEventInfo>();

  /// <summary>
  /// 玩家单位事件
  /// </summary>
  private List<Unit.RegisteredUnitEventInfo> playerUnitEventInfoList = new List<Unit.RegisteredUnitEventInfo>();

  public static UnitManager GetInstance()
  {
    // Unity's bool test treats a destroyed manager as missing, so a new one is made.
    if (!instance)
    {
      instance = new GameObject("UnitManager").AddComponent<UnitManager>();
    }
    return instance;
  }

  public List<Unit> UnitList
  {
    get { return unitList; }
  }

  public void AddUnit(Unit unit)
  {
    unitList.Add(unit);
    // AddUnit does not check for duplicates; adding the same unit twice hooks every registered
    // event on it twice.
    for (int i = 0; i < unitEventInfoList.Count; i++)
    {
      AddUnitEvent(unit, unitEventInfoList[i]);
    }
    for (int i = 0; i < playerUnitEventInfoList.Count; i++)
    {
      AddPlayerUnitEvent(unit, playerUnitEventInfoList[i]);
    }
  }

  public void RemoveUnit(Unit unit)
  {
    unitList.Remove(unit);
  }

  /// <summary>
  /// 根据ID获得单位
  /// </summary>
  public Unit GetUnit(string id)
  {
    for (int i = 0; i < unitList.Count; i++)
    {
      // Destroyed entries are skipped, and the first unit with a matching ID is returned.
      if (unitList[i] && unitList[i].ID == id)
      {
        return unitList[i];
      }
    }
    return null;
  }

  /// <summary>
  /// 注册任意单位事件
  /// </summary>
  public void AddRegisteredUnitEventInfo(Unit.RegisteredUnitEventInfo info)
  {
    unitEventInfoList.Add(info);
    for (int i = 0; i < unitList.Count; i++)
    {
      if (unitList[i])
      {
        AddUnitEvent(unitList[i], info);
      }
    }
  }

  /// <summary>
  /// 注册玩家单位事件
  /// 单位在创建后才被设为玩家单位,所以事件挂到每个单位上,发生时再判断是否为玩家单位
  /// </summary>
  public void AddRegisteredPlayerUnitEventInfo(Unit.RegisteredUnitEventInfo info)
  {
    playerUnitEventInfoList.Add(info);
    for (int i = 0; i < unitList.Count; i++)
    {
      if (unitList[i])
      {
        AddPlayerUnitEvent(unitList[i], info);
      }
    }
  }

  private void AddUnitEvent(Unit unit, Unit.RegisteredUnitEventInfo info)
  {
    unit.AddUnitEventCallback(info.ue, info.td.Run);
  }

  private void AddPlayerUnitEvent(Unit unit, Unit.RegisteredUnitEventInfo info)
  {
    unit.AddUnitEventCallback(info.ue, delegate
    {
      if (unit.IsPlayerUnit)
      {
        info.td.Run();
      }
    });
  }

  /// <summary>
  /// 先更新所有单位,再进行所有单位的后期更新;只更新激活的单位,去掉已销毁的单位
  /// </summary>
  void FixedUpdate()
  {
    unitList.RemoveAll(u => !u);
    // The loop runs over a copy, so units added or removed during an update do not disturb it.
    // Entries are re-checked because one can be destroyed mid-step.
    Unit[] units = unitList.ToArray();
    for (int i = 0; i < units.Length; i++)
    {
      if (units[i] && units[i].enabled && units[i].gameObject.activeInHierarchy)
      {
        units[i].UMFixedUpdate();
      }
    }
    for (int i = 0; i < units.Length; i++)
    {
      if (units[i] && units[i].enabled && units[i].gameObject.activeInHierarchy)
      {
        units[i].UMLateFixedUpdate();
      }
    }
  }
}
