/*
 * Holds one kind of object data in two parts: the saved array da, and a list of internal data
 * rebuilt on each LoadData. Lookups and full arrays put internal data first, so in GetData an
 * internal item hides a saved one with the same ID. Subclasses fill the internal list through
 * AddInternalData in LoadInternalData and finish in LoadExternalData. The base LoadExternalData
 * reports the end at once, while asynchronous loaders call OnLoadEnd themselves when done.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// 数据集
/// da 为保存到游戏文件中的数据;内部数据(程序自带或从游戏文件夹中的资源加载)另存,不保存。
/// LoadData 先清空内部数据,再 LoadInternalData、LoadExternalData,每次加载结束时调用一次 E_OnLoadDataEnd。
/// </summary>
public class DataArray
{
  public delegate void D_OnLoadDataEnd(DataArray da);

  /// <summary>
  /// 加载数据结束(每次 LoadData 一次)
  /// </summary>
  public event D_OnLoadDataEnd E_OnLoadDataEnd;

  /// <summary>
  /// 保存的数据
  /// </summary>
  public ObjectData[] da;

  /// <summary>
  /// 数据类型
  /// </summary>
  [JsonIgnore]
  public Type dataType;

  /// <summary>
  /// 内部数据
  /// </summary>
  private List<ObjectData> internalDataList = new List<ObjectData>();

  public void SetType<T>() where T : ObjectData
  {
    dataType = typeof(T);
  }

  /// <summary>
  /// 通过ID获得数据(内部数据在前)
  /// </summary>
  public T GetData<T>(string id) where T : ObjectData
  {
    foreach (ObjectData od in GetAll())
    {
      if (od.id == id)
        return od as T;
    }
    return null;
  }

  /// <summary>
  /// 保存的数据
  /// </summary>
  public T[] GetDataArray<T>() where T : ObjectData
  {
    return ToArray<T>(da);
  }

  /// <summary>
  /// 内部数据与保存的数据
  /// </summary>
  public T[] GetAllDataArray<T>() where T : ObjectData
  {
    return ToArray<T>(GetAll());
  }

  /// <summary>
  /// 编辑器中已解锁的数据
  /// </summary>
  public T[] GetAllAvailableDataArray<T>() where T : ObjectData
  {
    return ToArray<T>(GetAllAvailable());
  }

  public ClassifyData[] GetAllClassifyData()
  {
    return ToClassifyData(GetAll());
  }

  public ClassifyData[] GetAllAvailableClassifyData()
  {
    return ToClassifyData(GetAllAvailable());
  }

  /// <summary>
  /// 添加内部数据
  /// </summary>
  /// <param name="isDefault">是默认数据(不可编辑)</param>
  /// <param name="isRepeat">可以与已有数据的ID重复;否则已有该ID时不添加</param>
  public void AddInternalData(ObjectData od, bool isDefault = true, bool isRepeat = false)
  {
    // With isRepeat false, the check covers both internal and saved data, so the first item
    // holding an ID wins.
    if (!isRepeat && GetData<ObjectData>(od.id) != null)
      return;
    od.IsInternalData = true;
    od.CanEdit = !isDefault;
    internalDataList.Add(od);
  }

  public void AddData(ObjectData od)
  {
    // 保存的数据不是内部数据(如内部数据的副本)
    od.IsInternalData = false;
    List<ObjectData> list = new List<ObjectData>(da);
    list.Add(od);
    da = list.ToArray();
    EventManager.OnAddData(od);
  }

  public void RemoveData(ObjectData od)
  {
    List<ObjectData> list = new List<ObjectData>(da);
    list.Remove(od);
    da = list.ToArray();
    // The remove event fires even when od was not in da and the array is unchanged.
    EventManager.OnRemoveData(od);
  }

  /// <summary>
  /// 加载数据
  /// </summary>
  public void LoadData()
  {
    // Clearing first keeps a repeated LoadData from doubling the internal data.
    internalDataList.Clear();
    LoadInternalData();
    LoadExternalData();
  }

  /// <summary>
  /// 加载内部数据
  /// </summary>
  public virtual void LoadInternalData()
  {
  }

  /// <summary>
  /// 加载外部数据,没有要异步加载的外部数据时立即结束
  /// </summary>
  public virtual void LoadExternalData()
  {
    OnLoadEnd();
  }

  /// <summary>
  /// 加载结束
  /// </summary>
  public void OnLoadEnd()
  {
    if (E_OnLoadDataEnd != null)
      E_OnLoadDataEnd(this);
  }

  List<ObjectData> GetAll()
  {
    List<ObjectData> list = new List<ObjectData>(internalDataList);
    // AddRange throws on null, so da must hold an array, empty at least, before any lookup.
    list.AddRange(da);
    return list;
  }

  List<ObjectData> GetAllAvailable()
  {
    // dataType, set through SetType, tells the editor check which kind of data it is filtering.
    return GetAll().FindAll(od => EditorManager.IsAvailableData(dataType, od));
  }

  static T[] ToArray<T>(IEnumerable<ObjectData> list) where T : ObjectData
  {
    List<T> result = new List<T>();
    foreach (ObjectData od in list)
    {
      if (od is T)
        result.Add((T)od);
    }
    return result.ToArray();
  }

  /// <summary>
  /// 不重复的分类(按出现的先后)
  /// </summary>
  static ClassifyData[] ToClassifyData(List<ObjectData> list)
  {
    List<ClassifyData> result = new List<ClassifyData>();
    foreach (ObjectData od in list)
    {
      // Items without a classify are skipped, and the classify text serves as both ID and name;
      // for example, classifies A, null, A, B give A and then B.
      if (od.classify != null && !result.Exists(cd => cd.id == od.classify))
        result.Add(new ClassifyData { id = od.classify, name = od.classify });
    }
    return result.ToArray();
  }
}
