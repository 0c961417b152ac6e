/*
 * Attribute that can be put on a method several times, each pairing a parameter position with an
 * initial value object.
 */
using System;

/// <summary>
/// 变量数据默认值特性
/// Index为方法参数的下标(不计实例),Value为该参数的初始值
/// </summary>
[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
public class VarDataDefaultValueAttribute : Attribute
{
  public int Index;
  public object Value;
}
