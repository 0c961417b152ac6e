/*
 * Groups function classes in the picker and orders those groups.
 */
using System;

/// <summary>
/// 函数类信息特性
/// Name为函数选择器中的分类,Index为分类的顺序(未设置的排在最后)
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class FunctionClassInfoAttribute : Attribute
{
  public string Name;
  public int Index = int.MaxValue;
}
