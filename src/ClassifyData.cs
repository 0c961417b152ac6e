/// <summary>
/// 分类数据
/// </summary>
public class ClassifyData
{
  public string id;
  public string name;
}
