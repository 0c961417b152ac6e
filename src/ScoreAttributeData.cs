/// <summary>
/// 分数属性数据
/// </summary>
public class ScoreAttributeData
{
  /// <summary>
  /// Each field carries an Info name; all three hold float values.
  /// </summary>
  [Info(Name = "基本时间")]
  public float baseTime;
  [Info(Name = "基本死亡次数")]
  public float baseDeath;
  [Info(Name = "基本存档次数")]
  public float baseSave;
}
