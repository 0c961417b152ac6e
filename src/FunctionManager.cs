/*
 * Builds, on first use, the list of every member in this assembly that carries
 * FunctionInfoAttribute, and caches it for the rest of the run. GetFunctionInfos filters that list
 * by function type, and FunctionData searches the unfiltered list to find a saved function again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

/// <summary>
/// 函数管理器
/// 找出游戏中所有带FunctionInfoAttribute的成员
/// </summary>
public static class FunctionManager
{
  private static List<FunctionInfo> functionInfoList;

  /// <summary>
  /// 所有函数,按类的FunctionClassInfoAttribute.Index排序,同一类中按声明顺序
  /// </summary>
  private static List<FunctionInfo> FunctionInfoList
  {
    get
    {
      if (functionInfoList == null)
      {
        List<FunctionInfo> list = new List<FunctionInfo>();
        // DeclaredOnly keeps an inherited member from being listed again for each subclass.
        BindingFlags bf = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance | BindingFlags.DeclaredOnly;
        foreach (Type t in typeof(FunctionManager).Assembly.GetTypes())
        {
          // OrderBy is stable, so the later sort by class index keeps this member order within
          // each class.
          foreach (MemberInfo mi in t.GetMembers(bf).OrderBy(m => m.MetadataToken))
          {
            if (mi.IsDefined(typeof(FunctionInfoAttribute), false))
            {
              list.Add(new FunctionInfo(mi));
            }
          }
        }
        // Classes without FunctionClassInfoAttribute get int.MaxValue and go last; for example,
        // indexes 2, none and 0 sort as 0, 2, none.
        functionInfoList = list.OrderBy(fi => GetClassIndex(fi.DeclaringType)).ToList();
      }
      return functionInfoList;
    }
  }

  private static int GetClassIndex(Type t)
  {
    FunctionClassInfoAttribute fcia = (FunctionClassInfoAttribute)Attribute.GetCustomAttribute(t, typeof(FunctionClassInfoAttribute), false);
    if (fcia == null)
    {
      return int.MaxValue;
    }
    return fcia.Index;
  }

  /// <summary>
  /// 获得函数
  /// "E"事件(Type为"E"的方法和静态事件),"R"或"C"有返回值的(字段、属性、有返回值的方法),
  /// "A"动作(Type不为"R"、"C"的方法),null为全部
  /// </summary>
  public static FunctionInfo[] GetFunctionInfos(string filter)
  {
    List<FunctionInfo> list = new List<FunctionInfo>();
    foreach (FunctionInfo fi in FunctionInfoList)
    {
      // isReturnType is used only by the action filter.
      bool isReturnType = fi.fia.Type == FunctionType.Return || fi.fia.Type == FunctionType.Condition;
      if (filter == FunctionType.Event)
      {
        if (fi.IsEvent) list.Add(fi);
      }
      else if (filter == FunctionType.Return || filter == FunctionType.Condition)
      {
        if (!fi.IsEvent && fi.IsReturn) list.Add(fi);
      }
      else if (filter == FunctionType.Action)
      {
        // Actions are methods that are not property getters, not events, and whose attribute Type
        // is neither R nor C; fields are left out.
        if (!fi.IsEvent && fi.methodInfo != null && !(fi.memberInfo is PropertyInfo) && !isReturnType) list.Add(fi);
      }
      else
      {
        // Any other filter value, null included, returns every function.
        list.Add(fi);
      }
    }
    return list.ToArray();
  }
}
