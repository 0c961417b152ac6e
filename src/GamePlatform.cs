/// <summary>
/// 游戏平台
/// </summary>
public enum GamePlatform
{
  PC,
  /// <summary>
  /// 手机(Android、iPhone)
  /// </summary>
  Phone,
}
