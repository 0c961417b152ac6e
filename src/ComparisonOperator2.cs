/// <summary>
/// 比较运算符(等于、不等于)
/// </summary>
public class ComparisonOperator2 : EnumValue
{
  public ComparisonOperator2()
  {
    valueArray = new string[] { "==", "!=" };
    // Defaults to equality; Get treats any value other than "!=" as ==.
    value = "==";
  }

  /// <summary>
  /// 用运算符判断比较结果:==返回b,!=返回!b
  /// </summary>
  public bool Get(bool b)
  {
    if (value == "!=")
    {
      return !b;
    }
    return b;
  }
}
