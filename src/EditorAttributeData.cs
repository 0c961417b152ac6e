/// <summary>
/// 编辑器属性数据
/// </summary>
public class EditorAttributeData
{
  /// <summary>
  /// 是编辑器关卡(游戏世界中可编辑的关卡)
  /// </summary>
  [Info(Name = "是编辑器关卡")]
  public bool isEditorLevel;
  /// <summary>
  /// 可使用的单位数据("id"或"id:附加信息")
  /// </summary>
  [Info(Name = "可使用的单位数据")]
  public string[] canUseUnitData = new string[0];
  /// <summary>
  /// 可使用的技能数据("id"或"id:附加信息")
  /// </summary>
  [Info(Name = "可使用的技能数据")]
  public string[] canUseSkillData = new string[0];
  [Info(Name = "可设置对象技能")]
  public bool canSetObjectSkill = true;
  [Info(Name = "可设置对象属性")]
  public bool canSetObjectAttribute = true;
}
