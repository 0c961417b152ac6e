using Newtonsoft.Json;

/// <summary>
/// 枚举值
/// 从子类给出的valueArray中选择的一个值,编辑器以下拉框显示
/// </summary>
public class EnumValue
{
  /// <summary>
  /// 可选的值
  /// </summary>
  [JsonIgnore]
  public string[] valueArray;

  /// <summary>
  /// 选择的值
  /// </summary>
  public string value;
}
