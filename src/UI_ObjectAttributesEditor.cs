/*
 * Builds a tree of rows from an object's [Info] fields, turning a class-typed field into a group
 * of its sub-object's fields. Clicking a row hands its ObjectAttributesData to the VarData editor,
 * and the edit's callback writes the value into the object and refreshes the row. When valueSave
 * is set, the value is also added to the row's attribute array and E_OnAttributesSaveEnd fires.
 * Call SetInit before Set so that rows can be compared against initial values, and call Set before
 * SetObjectAttributesDataArray or FindAttributeValue, which read only the rows Set built.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// 对象属性编辑器
/// 把单位数据带[Info]的字段列为属性行(类类型的字段展开为一组,列出其中的字段),点击一行用VarData的编辑器修改它;
/// 修改直接写入被编辑的对象,valueSave为true时同时记入对象属性数据组(oada)并发出E_OnAttributesSaveEnd;
/// 与初始对象(SetInit)不同的行以另一种颜色显示
/// </summary>
public class UI_ObjectAttributesEditor : MonoBehaviour
{
  public delegate void D_OnAttributesSaveEnd(ObjectAttributesData oad);
  /// <summary>
  /// 一个属性修改并记入属性数据组后
  /// </summary>
  public event D_OnAttributesSaveEnd E_OnAttributesSaveEnd;
  /// <summary>
  /// 编辑结束(关闭编辑器)时,调用一次后清空
  /// </summary>
  public event Data.D_Void E_OnAttributesEditEnd;

  /// <summary>
  /// 属性树的根节点(UI_ButtonNode)
  /// </summary>
  public RectTransform rootNodeRt;
  /// <summary>
  /// 修改时是否记入属性数据组
  /// </summary>
  public bool valueSave;

  static readonly Color ReviseColor = new Color(1f, 0.85f, 0.5f, 1f);

  private UI_ButtonNode root;
  /// <summary>
  /// Source of initial values. When it is null, no row gets an initial value and no row is
  /// coloured.
  /// </summary>
  private object init;
  private ObjectAttributesDataArray oada;
  /// <summary>
  /// Rows in creation order for FindAttributeValue, which returns the first row with a matching
  /// field name.
  /// </summary>
  private List<ObjectAttributesData> oadList = new List<ObjectAttributesData>();
  /// <summary>
  /// Maps each row node to its data for clicks and refreshes. Group header nodes are not in it, so
  /// clicking a header does nothing.
  /// </summary>
  private Dictionary<UI_ButtonNode, ObjectAttributesData> nodeDic = new Dictionary<UI_ButtonNode, ObjectAttributesData>();

  /// <summary>
  /// Lazily fetches the node and subscribes OnClickNode once. Code should go through Root so the
  /// subscription exists.
  /// </summary>
  private UI_ButtonNode Root
  {
    get
    {
      if (!root)
      {
        root = rootNodeRt.GetComponent<UI_ButtonNode>();
        root.E_OnClick += OnClickNode;
      }
      return root;
    }
  }

  /// <summary>
  /// 设置初始对象(属性的初始值取自它)
  /// </summary>
  public void SetInit(object original)
  {
    init = original;
  }

  /// <summary>
  /// 编辑单位数据(或技能等带[Info]字段的对象),修改记入oada
  /// </summary>
  public void Set(object ud, ObjectAttributesDataArray oada)
  {
    this.oada = oada;
    Root.Delete(true);
    nodeDic.Clear();
    oadList.Clear();
    // Only public fields are considered. At the top level, a field also needs [Info] marked as
    // serialized.
    FieldInfo[] fiArray = ud.GetType().GetFields();
    for (int i = 0; i < fiArray.Length; i++)
    {
      FieldInfo fi = fiArray[i];
      InfoAttribute via = (InfoAttribute)Attribute.GetCustomAttribute(fi, typeof(InfoAttribute));
      if (via == null || !via.Serialized)
      {
        continue;
      }
      if (fi.FieldType.IsClass && fi.FieldType != typeof(string) && !fi.FieldType.IsArray &&
        !typeof(UnityEngine.Object).IsAssignableFrom(fi.FieldType) && !typeof(FunctionDataArray).IsAssignableFrom(fi.FieldType))
      {
        // A class field is a group; its own public fields are the rows, saved under its type name.
        // Units, levels and function lists are values that VarData edits, so they are rows.
        object sub = fi.GetValue(ud);
        // A null sub-object produces no group node at all.
        if (sub == null)
        {
          continue;
        }
        // The same field is read from init, so group rows compare against the matching initial
        // sub-object.
        object subInit = init == null ? null : fi.GetValue(init);
        UI_ButtonNode node = Root.Add();
        node.text.text = via.Name;
        node.isClassify = true;
        FieldInfo[] subArray = sub.GetType().GetFields();
        for (int j = 0; j < subArray.Length; j++)
        {
          InfoAttribute sia = (InfoAttribute)Attribute.GetCustomAttribute(subArray[j], typeof(InfoAttribute));
          // Inside a group, fields without [Info] still become rows, and only fields marked not
          // serialized are skipped.
          if (sia == null || sia.Serialized)
          {
            AddRow(node, sub, subArray[j], sia, subInit);
          }
        }
      }
      else
      {
        AddRow(Root, ud, fi, via, init);
      }
    }
  }

  /// <summary>
  /// 编辑单位数据(或技能)并先把oada的值赋给它(修改单位类型、放置单位的技能的属性);修改记入oada
  /// </summary>
  public void SetAndAssignment(object ud, ObjectAttributesDataArray oada)
  {
    gameObject.SetActive(true);
    transform.localScale = Vector3.one;
    // The copy is taken before the saved values are applied, so rows changed by oada are coloured
    // as revised.
    SetInit(Tool.CopyOjbect(ud));
    oada.SetObjectAttributes(ud);
    valueSave = true;
    Set(ud, oada);
  }

  /// <summary>
  /// 显示属性数据组中保存的值
  /// </summary>
  public void SetObjectAttributesDataArray(ObjectAttributesDataArray oada)
  {
    for (int i = 0; i < oada.oadArray.Length; i++)
    {
      ObjectAttributesData saved = oada.oadArray[i];
      foreach (KeyValuePair<UI_ButtonNode, ObjectAttributesData> kv in nodeDic)
      {
        // Matches by type name and field name. One saved entry can update several rows that share
        // those names.
        if (kv.Value.objectName == saved.objectName && kv.Value.vd.name == saved.vd.name)
        {
          kv.Value.vd.Copy(saved.vd);
          UpdateNode(kv.Key, kv.Value);
        }
      }
    }
  }

  /// <summary>
  /// 按变量名(字段名)查找属性
  /// </summary>
  public ObjectAttributesData FindAttributeValue(string varName)
  {
    for (int i = 0; i < oadList.Count; i++)
    {
      if (oadList[i].vd.name == varName)
      {
        return oadList[i];
      }
    }
    return null;
  }

  /// <summary>
  /// 属性的值已修改:写入对象,valueSave时记入属性数据组(rowOada为该行所属的,默认为正在编辑的)并发出E_OnAttributesSaveEnd
  /// </summary>
  public void OnSetObjectAttributesData(ObjectAttributesData oad, ObjectAttributesDataArray rowOada = null)
  {
    // The value goes into the object first, then every node showing this data is refreshed.
    object obj = oad.GetObject();
    ObjectAttributesEditor.SetObjectAttributes(obj, oad);
    foreach (KeyValuePair<UI_ButtonNode, ObjectAttributesData> kv in nodeDic)
    {
      if (kv.Value == oad)
      {
        UpdateNode(kv.Key, oad);
      }
    }
    if (valueSave)
    {
      (rowOada ?? oada).Add(obj.GetType(), oad.vd.name, obj.GetType().GetField(oad.vd.name).GetValue(obj));
      if (E_OnAttributesSaveEnd != null)
      {
        E_OnAttributesSaveEnd(oad);
      }
    }
  }

  /// <summary>
  /// [按钮] 关闭:结束编辑
  /// </summary>
  public void Close()
  {
    gameObject.SetActive(false);
    // The handlers are cleared before they are invoked, so a handler that subscribes again during
    // the callback stays for the next Close.
    Data.D_Void callback = E_OnAttributesEditEnd;
    E_OnAttributesEditEnd = null;
    if (callback != null)
    {
      callback();
    }
  }

  /// <summary>
  /// 添加obj的字段fi为一行;字符串字段指定了选择类型(Info.SetType)时按该类型编辑(值为id)
  /// </summary>
  private void AddRow(UI_ButtonNode parent, object obj, FieldInfo fi, InfoAttribute via, object initObj)
  {
    ObjectAttributesData oad = new ObjectAttributesData();
    oad.objectName = obj.GetType().Name;
    oad.via = via;
    oad.helpText = via == null ? null : via.Explain;
    object value = fi.GetValue(obj);
    // For a string with a selection type, the type is set before the value, and the value is
    // assigned as a string.
    if (fi.FieldType == typeof(string) && via != null && via.SetType != null)
    {
      oad.vd.name = fi.Name;
      oad.vd.SetType(via.SetType);
      oad.vd.Value = (string)value;
    }
    else
    {
      oad.vd.Set(fi.Name, fi.FieldType, value);
    }
    if (initObj != null)
    {
      oad.SetInitValue(fi.GetValue(initObj));
    }
    oad.SetObject(obj);
    UI_ButtonNode node = parent.Add();
    nodeDic[node] = oad;
    oadList.Add(oad);
    UpdateNode(node, oad);
  }

  private void UpdateNode(UI_ButtonNode node, ObjectAttributesData oad)
  {
    node.text.text = oad.varName + "：" + oad.varValue;
    // A row is coloured only when it has an initial value and IsRevise reports a change. Otherwise
    // it is white.
    node.SetColor(oad.initValue != null && oad.IsRevise ? ReviseColor : Color.white);
  }

  private void OnClickNode(UI_ButtonNode node)
  {
    ObjectAttributesData oad;
    if (!nodeDic.TryGetValue(node, out oad))
    {
      return;
    }
    // 编辑可能在编辑器改去编辑别的对象后才结束(如技能数组面板中编辑一个技能),仍记入该行所属的属性数据组
    ObjectAttributesDataArray rowOada = oada;
    // The callback is set before the editor opens, so finishing the edit runs
    // OnSetObjectAttributesData for this row.
    oad.vd.SetCallback(() => OnSetObjectAttributesData(oad, rowOada));
    oad.vd.Set();
  }
}
