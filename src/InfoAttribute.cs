using System;
using UnityEngine;

/// <summary>
/// 信息特性
/// 为类、字段、枚举值等提供显示名字、说明和编辑方式
/// </summary>
[AttributeUsage(AttributeTargets.All)]
public class InfoAttribute : Attribute
{
  /// <summary>
  /// 显示的名字
  /// </summary>
  public string Name;
  /// <summary>
  /// 文本模板,每个·为一个参数位置
  /// </summary>
  public string Text;
  /// <summary>
  /// 说明
  /// </summary>
  public string Explain;
  /// <summary>
  /// 编辑时从此类型中选择值(如Sprite、UnitData)
  /// </summary>
  public Type SetType;
  /// <summary>
  /// 快捷键
  /// </summary>
  public KeyCode KeyboardShortcuts = KeyCode.None;
  /// <summary>
  /// 是否序列化(编辑)
  /// </summary>
  public bool Serialized = true;
}
