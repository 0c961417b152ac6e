/// <summary>
/// 感应信息
/// 感应技能感应到的单位
/// </summary>
public class InductiveInfo
{
  public Unit unit;
  /// <summary>
  /// 与感应到的单位的距离
  /// </summary>
  public float distance;
}
