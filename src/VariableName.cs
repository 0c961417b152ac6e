/// <summary>
/// 变量名(函数参数的类型,编辑时输入名字)
/// </summary>
public class VariableName
{
  public string Value;
}
