/*
 * Attribute limited to classes, holding a skill's name override and affected-target types.
 */
using System;

/// <summary>
/// 技能信息特性
/// 非空的Name覆盖技能的名字,AffectTargetType为技能的影响目标类型
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class SkillInfoAttribute : Attribute
{
  public string Name;
  public string AffectTargetType;
  public SkillData.TargetType TargetType;
}
