/// <summary>
/// 单位状态类型
/// </summary>
public enum UnitStateType
{
  /// <summary>
  /// 死亡
  /// </summary>
  Death,
  /// <summary>
  /// 暂停
  /// </summary>
  Pause,
  /// <summary>
  /// 移动
  /// </summary>
  Move,
}
