/// <summary>
/// 函数数据集
/// type为"E"事件、"C"条件或"A"动作。经过JSON后字段可能是基类,所以行为只看type
/// </summary>
public class FunctionDataArray
{
  public string type;
  public FunctionData[] fdArray;

  /// <summary>
  /// 初始化(子类设置type)
  /// </summary>
  public virtual void Set()
  {
    // Subclasses call this first and then set type.
    fdArray = new FunctionData[0];
  }

  /// <summary>
  /// 依次运行所有函数
  /// </summary>
  public void Run(TriggerData td = null)
  {
    // The same td is passed to every function in order.
    if (fdArray == null)
    {
      return;
    }
    for (int i = 0; i < fdArray.Length; i++)
    {
      fdArray[i].Run(td);
    }
  }

  /// <summary>
  /// 检查条件:所有函数都返回true时成立(没有函数时成立)
  /// </summary>
  public bool CheckingCondition()
  {
    if (fdArray == null)
    {
      return true;
    }
    for (int i = 0; i < fdArray.Length; i++)
    {
      // Stops at the first false, so later conditions do not run; each function must return a
      // bool, or the cast throws.
      if (!(bool)fdArray[i].Run())
      {
        return false;
      }
    }
    return true;
  }
}
