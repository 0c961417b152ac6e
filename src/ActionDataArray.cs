/// <summary>
/// 动作数据集
/// </summary>
public class ActionDataArray : FunctionDataArray
{
  public override void Set()
  {
    base.Set();
    // After base.Set empties the function list, marks this set as actions.
    type = FunctionType.Action;
  }
}
