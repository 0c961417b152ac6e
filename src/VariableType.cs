using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 变量类型(函数参数的类型,编辑时从类型名字中选择)
/// 同一函数中VarData类型的参数按此类型编辑
/// </summary>
public class VariableType
{
  /// <summary>
  /// 类型名字对应的类型
  /// </summary>
  public static Dictionary<string, Type> typeDic = new Dictionary<string, Type>()
  {
    { "整数", typeof(int) },
    { "小数", typeof(float) },
    { "布尔", typeof(bool) },
    { "文本", typeof(string) },
    { "坐标", typeof(Vector2) },
    { "单位", typeof(Unit) },
    { "关卡", typeof(Level) },
    { "玩家", typeof(Player) },
  };

  /// <summary>
  /// 类型名字
  /// </summary>
  public string Value = "整数";
}
