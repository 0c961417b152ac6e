/*
 * Keeps one static list of every placed unit in the editor and routes creating and deleting
 * through it, so the list, the level data and the listeners stay in step. Place appends each
 * PlaceUnitData to the level's data array, then calls CreatePlaceUnit, which adds the unit to the
 * list and raises E_OnCreatePlaceUnit. A batch ends with E_OnCreatePlaceUnitEnd. DeletePlaceUnit
 * removes the data, then goes through OnDeletePlaceUnit before destroying the object. The lookup
 * and count methods scan the list after destroyed entries are pruned.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 放置单位管理
/// 编辑器中放置单位的创建、删除和查找;放置单位的创建必须通过这里(关卡靠创建、删除事件维护自己的puList)
/// </summary>
public static class PlaceUnitManager
{
  public delegate void D_OnPlaceUnit(PlaceUnit pu);
  public delegate void D_OnPlaceUnitArray(PlaceUnit[] puArray);

  /// <summary>
  /// 创建了一个放置单位
  /// </summary>
  public static event D_OnPlaceUnit E_OnCreatePlaceUnit;
  /// <summary>
  /// 删除了一个放置单位(关卡删除时也会对其中每个放置单位调用)
  /// </summary>
  public static event D_OnPlaceUnit E_OnDeletePlaceUnit;
  /// <summary>
  /// 一次放置结束,参数为这次创建的所有放置单位
  /// </summary>
  public static event D_OnPlaceUnitArray E_OnCreatePlaceUnitEnd;

  /// <summary>
  /// 所有放置单位(所有关卡);创建时先加入、删除时先移除,再发出事件,所以事件中的数量已经是新的
  /// </summary>
  private static List<PlaceUnit> puList = new List<PlaceUnit>();

  /// <summary>
  /// 创建放置单位
  /// 单位类型不存在时不创建并返回空
  /// </summary>
  public static PlaceUnit CreatePlaceUnit(PlaceUnitData pud, Level level)
  {
    // Nothing is created or registered when the type has no unit data. The error is logged and
    // null is returned.
    if (pud.GetUnitData() == null)
    {
      Debug.LogError("放置单位的单位数据不存在:" + pud.type);
      return null;
    }
    PlaceUnit pu = PlaceUnit.Create(pud, level);
    GetPlaceUnitList().Add(pu);
    if (E_OnCreatePlaceUnit != null)
    {
      E_OnCreatePlaceUnit(pu);
    }
    return pu;
  }

  /// <summary>
  /// 放置:把放置单位数据加入关卡数据并创建放置单位,最后发出E_OnCreatePlaceUnitEnd
  /// </summary>
  public static PlaceUnit[] Place(PlaceUnitData[] pudArray, Level level)
  {
    List<PlaceUnit> list = new List<PlaceUnit>();
    // The level's data container and array are created on first use.
    if (level.ld.puda == null)
    {
      level.ld.puda = new PlaceUnitDataArray();
    }
    if (level.ld.puda.pudArray == null)
    {
      level.ld.puda.pudArray = new PlaceUnitData[0];
    }
    for (int i = 0; i < pudArray.Length; i++)
    {
      // ArrayAddObject returns a new array, so the field is reassigned on each append.
      level.ld.puda.pudArray = level.ld.puda.pudArray.ArrayAddObject(pudArray[i]);
      PlaceUnit pu = CreatePlaceUnit(pudArray[i], level);
      if (pu)
      {
        list.Add(pu);
      }
    }
    // Only units that were actually created go into the end event and the return value.
    PlaceUnit[] puArray = list.ToArray();
    if (E_OnCreatePlaceUnitEnd != null)
    {
      E_OnCreatePlaceUnitEnd(puArray);
    }
    return puArray;
  }

  /// <summary>
  /// 删除放置单位:从关卡数据中移除它的数据并销毁它
  /// </summary>
  public static void DeletePlaceUnit(PlaceUnit pu)
  {
    Level level = pu.GetLevel();
    if (level.ld.puda != null && level.ld.puda.pudArray != null)
    {
      // The data is removed by matching pu.pud. This is skipped when the level has no data array.
      level.ld.puda.pudArray = level.ld.puda.pudArray.ArrayDeleteObject(pu.pud);
    }
    // Listeners are notified before Destroy is called on the object.
    OnDeletePlaceUnit(pu);
    Object.Destroy(pu.gameObject);
  }

  /// <summary>
  /// 放置单位将被删除(只发出通知,不改变数据,不销毁;关卡删除时由关卡调用)
  /// </summary>
  public static void OnDeletePlaceUnit(PlaceUnit pu)
  {
    GetPlaceUnitList().Remove(pu);
    if (E_OnDeletePlaceUnit != null)
    {
      E_OnDeletePlaceUnit(pu);
    }
  }

  /// <summary>
  /// 获得该单位数据的第一个放置单位
  /// </summary>
  public static PlaceUnit GetPlaceUnit(UnitData ud)
  {
    List<PlaceUnit> list = GetPlaceUnitList();
    for (int i = 0; i < list.Count; i++)
    {
      // Compared by reference to the unit data. List order decides which unit counts as first.
      if (list[i].UD == ud)
      {
        return list[i];
      }
    }
    return null;
  }

  /// <summary>
  /// 获得该类型(单位数据id)的第一个放置单位
  /// </summary>
  public static PlaceUnit GetPlaceUnit_Type(string type)
  {
    List<PlaceUnit> list = GetPlaceUnitList();
    for (int i = 0; i < list.Count; i++)
    {
      if (list[i].pud.type == type)
      {
        return list[i];
      }
    }
    return null;
  }

  /// <summary>
  /// 与该放置单位同一单位数据的放置单位数量(含自身)
  /// </summary>
  public static int GetPlaceUnitCount(PlaceUnit pu)
  {
    return GetPlaceUnitCount(pu.UD);
  }

  /// <summary>
  /// 该单位数据的放置单位数量
  /// </summary>
  public static int GetPlaceUnitCount(UnitData ud)
  {
    List<PlaceUnit> list = GetPlaceUnitList();
    int count = 0;
    for (int i = 0; i < list.Count; i++)
    {
      if (list[i].UD == ud)
      {
        count++;
      }
    }
    return count;
  }

  /// <summary>
  /// 单位数据修改后更新它所有的放置单位
  /// </summary>
  public static void UpdatePlaceUnit(UnitData ud)
  {
    List<PlaceUnit> list = GetPlaceUnitList();
    for (int i = 0; i < list.Count; i++)
    {
      if (list[i].UD == ud)
      {
        list[i].UpdatePlaceUnit();
      }
    }
  }

  /// <summary>
  /// 以center为中心、size为大小的区域是否与图层layer、深度z上的放置单位重叠(不计self)
  /// 深度范围与框选相同:(z - 0.99, z];区域每边缩小0.025,只相接的不算重叠
  /// </summary>
  public static bool IsCollision(Vector2 center, Vector2 size, float z, string layer, PlaceUnit self)
  {
    // A cast of zero length in direction zero works as an overlap test at center. A 1×1 area is
    // checked as 0.95×0.95, on the one physics layer named by layer.
    RaycastHit2D[] hitArray = Physics2D.BoxCastAll(center, size - new Vector2(0.05f, 0.05f), 0, Vector2.zero, 0, 1 << LayerMask.NameToLayer(layer), z - 0.99f, z);
    for (int i = 0; i < hitArray.Length; i++)
    {
      PlaceUnit pu = hitArray[i].collider.GetComponentInParent<PlaceUnit>();
      // Hits whose colliders have no PlaceUnit parent are ignored, as is self.
      if (pu && pu != self)
      {
        return true;
      }
    }
    return false;
  }

  /// <summary>
  /// 场景切换时销毁的放置单位不经过删除,在这里去掉
  /// </summary>
  private static List<PlaceUnit> GetPlaceUnitList()
  {
    // Destroyed Unity objects compare as false, so they are dropped here before any read.
    puList.RemoveAll(pu => !pu);
    return puList;
  }
}
