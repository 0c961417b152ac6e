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

  public UnitData GetUnitData(string id)
  {
    return GetData<UnitData>(id);
  }

  public UnitData[] GetAllUnitDataArray()
  {
    return GetAllDataArray<UnitData>();
  }
}
