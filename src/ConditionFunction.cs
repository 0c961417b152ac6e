/// <summary>
/// 条件函数
/// </summary>
[FunctionClassInfo(Name = "条件")]
public static class ConditionFunction
{
  [FunctionInfo(Name = "布尔比较", Text = "···", Type = FunctionType.Condition)]
  public static bool BooleanComparison(bool a, ComparisonOperator2 co2, bool b)
  {
    // a == b is the raw result, which co2 keeps or inverts; for example, true, !=, false returns
    // true.
    return co2.Get(a == b);
  }
}
