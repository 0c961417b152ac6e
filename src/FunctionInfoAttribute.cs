/*
 * Attribute data read by FunctionInfo and FunctionManager; a member without an explicit Type
 * counts as an action.
 */
using System;

/// <summary>
/// 函数信息特性
/// 标记可在触发器中使用的成员。Text中的每个·为一个参数位置,实例成员的第一个·为实例
/// Type为函数类型(FunctionType)
/// </summary>
[AttributeUsage(AttributeTargets.Method | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Property)]
public class FunctionInfoAttribute : Attribute
{
  public string Name;
  public string Text;
  public string Explain;
  public string Type = FunctionType.Action;
}
