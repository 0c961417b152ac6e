/// <summary>
/// 单位状态
/// </summary>
public class UnitState
{
  public UnitStateType type;

  /// <summary>
  /// 最后添加的状态
  /// </summary>
  public static UnitState lastAddState;
  /// <summary>
  /// 最后删除的状态
  /// </summary>
  public static UnitState lastRemoveState;

  public static UnitState Create(UnitStateType type)
  {
    UnitState us = new UnitState();
    us.type = type;
    return us;
  }
}
