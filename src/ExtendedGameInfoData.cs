/// <summary>
/// 扩展游戏信息数据
/// </summary>
public class ExtendedGameInfoData
{
  /// <summary>
  /// 游戏ID(存档与通关数据以它为键)
  /// </summary>
  public string id;

  /// <summary>
  /// 描述
  /// </summary>
  public string describe;

  /// <summary>
  /// 图标(图片ID)
  /// </summary>
  public string iconPath;

  /// <summary>
  /// 图标使用内部图片
  /// </summary>
  public bool useInternalIconPath;

  /// <summary>
  /// 最大玩家数量
  /// </summary>
  public int maxPlayerNumber;

  /// <summary>
  /// 星级评比条件
  /// </summary>
  public StarData[] sdArray = new StarData[0];

  /// <summary>
  /// 使用小地图作为图标
  /// </summary>
  public bool useMiniMap;
  public int miniMapWidth;
  public int miniMapHeight;
  /// <summary>
  /// 小地图图片(PNG)
  /// </summary>
  public byte[] miniMapData;
}
