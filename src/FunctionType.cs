/// <summary>
/// 函数类型
/// </summary>
public static class FunctionType
{
  /// <summary>
  /// 事件
  /// </summary>
  public const string Event = "E";
  /// <summary>
  /// 条件
  /// </summary>
  public const string Condition = "C";
  /// <summary>
  /// 动作
  /// </summary>
  public const string Action = "A";
  /// <summary>
  /// 返回值
  /// </summary>
  public const string Return = "R";
  /// <summary>
  /// 参数(取值函数,同返回值)
  /// </summary>
  public const string Argument = Return;
}
