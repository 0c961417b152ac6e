/*
 * Wraps one attributed member behind a single interface. Methods and property getters go through
 * methodInfo, fields are read through fieldInfo, and events are subscribed through eventInfo.
 * FunctionManager builds these objects, and FunctionData matches and runs them. For event
 * functions, the TriggerData is kept out of the editable parameters and is supplied only at
 * Invoke.
 */
using System;
using System.Reflection;

/// <summary>
/// 函数信息
/// 一个带FunctionInfoAttribute的成员:方法、事件、字段或属性(属性以其get方法作为methodInfo)
/// </summary>
public class FunctionInfo
{
  public MemberInfo memberInfo;
  public MethodInfo methodInfo;
  public EventInfo eventInfo;
  public FieldInfo fieldInfo;
  public FunctionInfoAttribute fia;

  public FunctionInfo(MemberInfo memberInfo)
  {
    this.memberInfo = memberInfo;
    methodInfo = memberInfo as MethodInfo;
    eventInfo = memberInfo as EventInfo;
    fieldInfo = memberInfo as FieldInfo;
    if (memberInfo is PropertyInfo)
    {
      // GetGetMethod(true) also accepts a non-public getter.
      methodInfo = ((PropertyInfo)memberInfo).GetGetMethod(true);
    }
    fia = (FunctionInfoAttribute)Attribute.GetCustomAttribute(memberInfo, typeof(FunctionInfoAttribute));
  }

  public Type DeclaringType
  {
    get { return memberInfo.DeclaringType; }
  }

  public string Name
  {
    get { return memberInfo.Name; }
  }

  /// <summary>
  /// 是静态成员(不需要实例)
  /// </summary>
  public bool IsStatic
  {
    get
    {
      if (methodInfo != null)
      {
        return methodInfo.IsStatic;
      }
      if (fieldInfo != null)
      {
        return fieldInfo.IsStatic;
      }
      // Reached when there is neither a method nor a field, so the event's add accessor decides.
      return eventInfo.GetAddMethod(true).IsStatic;
    }
  }

  /// <summary>
  /// 是事件函数:静态事件,或Type为"E"的方法(其开头的TriggerData参数在运行时传入)
  /// </summary>
  public bool IsEvent
  {
    get { return eventInfo != null || (methodInfo != null && fia.Type == FunctionType.Event); }
  }

  /// <summary>
  /// 有返回值:字段、属性、返回类型不为void的方法
  /// </summary>
  public bool IsReturn
  {
    get { return fieldInfo != null || (methodInfo != null && methodInfo.ReturnType != typeof(void)); }
  }

  /// <summary>
  /// 需要编辑的参数(不含实例和事件函数开头的TriggerData)
  /// </summary>
  public ParameterInfo[] GetParameters()
  {
    if (methodInfo == null)
    {
      return new ParameterInfo[0];
    }
    ParameterInfo[] pis = methodInfo.GetParameters();
    // Only a leading TriggerData is dropped; for example, an E method (TriggerData td, int n)
    // shows one parameter, n.
    if (IsEvent && pis.Length > 0 && pis[0].ParameterType == typeof(TriggerData))
    {
      ParameterInfo[] pis_ = new ParameterInfo[pis.Length - 1];
      Array.Copy(pis, 1, pis_, 0, pis_.Length);
      return pis_;
    }
    return pis;
  }

  /// <summary>
  /// 运行
  /// args为GetParameters对应的参数;事件函数把td加入事件或作为开头的参数
  /// </summary>
  public object Invoke(object instance, object[] args, TriggerData td)
  {
    if (eventInfo != null)
    {
      // The event is not raised here: td subscribes to it, and null is returned.
      td.AddEventHandler(eventInfo);
      return null;
    }
    if (fieldInfo != null)
    {
      return fieldInfo.GetValue(instance);
    }
    // More declared parameters than given arguments means a hidden leading TriggerData, so td goes
    // first; for example, two declared and one given gives (td, arg).
    if (methodInfo.GetParameters().Length > args.Length)
    {
      object[] args_ = new object[args.Length + 1];
      args_[0] = td;
      args.CopyTo(args_, 1);
      args = args_;
    }
    return methodInfo.Invoke(instance, args);
  }
}
