/*
 * Stores one configured call of a trigger function in a form that survives serialization: the
 * member and class names, the function type, and one VarData per argument. Set builds all of this
 * from a FunctionInfo. After loading, the FunctionInfo is found again lazily, by matching names
 * and argument types against FunctionManager's list, and then cached. Run reads each VarData and
 * hands the values to FunctionInfo.Invoke, and GetValueText builds display text from the same
 * array.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// 函数数据
/// 保存一次函数调用:函数名、所在类的名字、函数类型和每个参数的变量数据(实例成员的实例在最前)
/// </summary>
public class FunctionData
{
  /// <summary>
  /// 成员名
  /// </summary>
  public string name;
  /// <summary>
  /// 所在类的名字(Type.Name)
  /// </summary>
  public string declaringType;
  /// <summary>
  /// 函数类型 "E"事件 "C"条件 "R"返回值 "A"动作
  /// </summary>
  public string type;
  public VarData[] varDataArray = new VarData[0];

  private FunctionInfo fi;

  public FunctionData()
  {
  }

  public FunctionData(FunctionInfo fi)
  {
    Set(fi);
  }

  /// <summary>
  /// 设置函数,并为实例和每个参数创建变量数据
  /// 参数的默认值和VarDataDefaultValueAttribute的值作为初始值
  /// </summary>
  public void Set(FunctionInfo fi)
  {
    this.fi = fi;
    name = fi.Name;
    declaringType = fi.DeclaringType.Name;
    // An event member gets E whatever its attribute Type says; every other member takes its
    // attribute Type.
    type = fi.IsEvent ? FunctionType.Event : fi.fia.Type;

    List<VarData> list = new List<VarData>();
    if (!fi.IsStatic)
    {
      VarData vd = new VarData();
      vd.name = fi.DeclaringType.Name;
      vd.SetType(fi.DeclaringType);
      list.Add(vd);
    }
    // start skips the instance slot, so attribute indexes count parameters only; for example, on
    // an instance method Index 0 sets varDataArray[1].
    int start = list.Count;
    foreach (ParameterInfo pi in fi.GetParameters())
    {
      VarData vd = new VarData();
      vd.name = pi.Name;
      vd.SetType(pi.ParameterType);
      if (pi.HasDefaultValue && pi.DefaultValue != null)
      {
        vd.Set(pi.DefaultValue);
      }
      list.Add(vd);
    }
    // Attribute values are applied after parameter defaults, so they win over them.
    foreach (VarDataDefaultValueAttribute dva in Attribute.GetCustomAttributes(fi.memberInfo, typeof(VarDataDefaultValueAttribute)))
    {
      list[start + dva.Index].Set(dva.Value);
    }
    varDataArray = list.ToArray();
  }

  /// <summary>
  /// 找到保存的函数:类名、成员名和参数类型都相同
  /// </summary>
  private FunctionInfo GetFunctionInfo()
  {
    if (fi == null)
    {
      foreach (FunctionInfo fi_ in FunctionManager.GetFunctionInfos(null))
      {
        if (fi_.Name == name && fi_.DeclaringType.Name == declaringType && IsSameVarType(fi_))
        {
          fi = fi_;
          break;
        }
      }
    }
    return fi;
  }

  private bool IsSameVarType(FunctionInfo fi_)
  {
    List<Type> types = new List<Type>();
    if (!fi_.IsStatic)
    {
      types.Add(fi_.DeclaringType);
    }
    foreach (ParameterInfo pi in fi_.GetParameters())
    {
      types.Add(pi.ParameterType);
    }
    if (types.Count != varDataArray.Length)
    {
      return false;
    }
    for (int i = 0; i < types.Count; i++)
    {
      // Each type's ToString text must equal the stored type text at the same position, the
      // instance slot included; any difference in count or order means no match.
      if (types[i].ToString() != varDataArray[i].type)
      {
        return false;
      }
    }
    return true;
  }

  public FunctionInfoAttribute GetFunctionInfoAttribute()
  {
    if (GetFunctionInfo() == null)
    {
      return null;
    }
    return fi.fia;
  }

  /// <summary>
  /// 运行函数,返回函数的返回值
  /// 实例从第一个变量数据获得;事件函数把触发器td加入事件(td作为事件方法开头的参数)
  /// </summary>
  public object Run(TriggerData td = null)
  {
    if (GetFunctionInfo() == null)
    {
      Debug.LogError("找不到函数：" + declaringType + "." + name);
      return null;
    }
    // For an instance member, the first VarData is the instance and the rest are arguments; for
    // example, three VarData on an instance method give two arguments.
    int start = fi.IsStatic ? 0 : 1;
    object instance = start == 1 ? varDataArray[0].Get() : null;
    object[] args = new object[varDataArray.Length - start];
    for (int i = 0; i < args.Length; i++)
    {
      args[i] = varDataArray[start + i].Get();
    }
    return fi.Invoke(instance, args, td);
  }

  /// <summary>
  /// 函数的文本:Text中的每个·替换为对应参数的文本(函数数据集参数不显示)
  /// 没有Text时为函数的名字
  /// </summary>
  public string GetValueText()
  {
    FunctionInfoAttribute fia = GetFunctionInfoAttribute();
    if (fia == null)
    {
      return name;
    }
    if (fia.Text == null)
    {
      return fia.Name;
    }
    string[] strArray = Tool.SplitString(fia.Text, '·');
    string str = string.Empty;
    for (int i = 0; i < strArray.Length; i++)
    {
      str += strArray[i];
      // Function-array parameters are left out, as in the editor's link text.
      if (i < varDataArray.Length && !typeof(FunctionDataArray).IsAssignableFrom(varDataArray[i].GetType()))
      {
        // Piece i is followed by the text of VarData i, so for an instance member the instance
        // fills the first slot; the final piece, with no VarData left, is added alone.
        str += varDataArray[i].GetText(false);
      }
    }
    return str;
  }
}
