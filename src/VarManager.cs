using System.Collections.Generic;

/// <summary>
/// 变量管理器
/// 全局变量,游戏开始时清空
/// </summary>
public static class VarManager
{
  public static Dictionary<string, object> varDataDic = new Dictionary<string, object>();
}
