/// <summary>
/// 条件数据集
/// </summary>
public class ConditionDataArray : FunctionDataArray
{
  public override void Set()
  {
    base.Set();
    // After base.Set empties the function list, marks this set as conditions.
    type = FunctionType.Condition;
  }
}
