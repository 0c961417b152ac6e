/// <summary>
/// Plain data for one player; keyIndex chooses which input PlayerInput.Create sets up.
/// </summary>
public class PlayerInfo
{
  /// <summary>
  /// 输入下标
  /// </summary>
  public int keyIndex;
  /// <summary>
  /// 玩家ID
  /// </summary>
  public int playerID;
  /// <summary>
  /// 名字
  /// </summary>
  public string name = string.Empty;
  /// <summary>
  /// 队伍:1,怪物:2,互相中立:3,
  /// </summary>
  public int team = 1;
}
