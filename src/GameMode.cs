/// <summary>
/// 游戏模式
/// </summary>
public enum GameMode
{
  /// <summary>
  /// 普通
  /// </summary>
  None,
  /// <summary>
  /// 世界
  /// </summary>
  World,
  /// <summary>
  /// 竞技
  /// </summary>
  Competitive,
}
