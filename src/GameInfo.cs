using UnityEngine;

/// <summary>
/// 游戏信息(游戏文件选择面板选中的游戏)
/// </summary>
public class GameInfo
{
  public GameInfoData gid;
  public ExtendedGameInfoData egid;
  /// <summary>
  /// 游戏属性数据(注意: 不是游戏存档)
  /// </summary>
  public GameAttributeData gad;
  public Sprite icon;
}
