using UnityEngine;

/// <summary>
/// 函数变量
/// </summary>
public static class FunctionVar
{
  /// <summary>
  /// 最后按下的快捷键
  /// </summary>
  public static KeyCode lastKey;
}
