/// <summary>
/// 事件数据集
/// </summary>
public class EventDataArray : FunctionDataArray
{
  public override void Set()
  {
    base.Set();
    // Set after base.Set so the empty array exists before the array is marked as events.
    type = FunctionType.Event;
  }
}
