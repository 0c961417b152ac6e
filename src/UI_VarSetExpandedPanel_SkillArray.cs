/*
 * Keeps a working list of SkillAssociationData that mirrors the rows. SetVarType must come before
 * any change, because OnRevise builds the outgoing array from varType's element type.
 * SetVarInitValue copies the incoming array's entries into the list, so adding or removing entries
 * does not change the caller's array. Every add, delete or finished skill edit rebuilds the rows
 * and sends a new array with isEnd true.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 变量设置展开面板(技能数组)
/// 编辑技能关联数据数组(SkillAssociationData[],如单位数据的sads):列出技能,可删除、添加;每次修改后调用Callback
/// 点击一个技能在对象属性编辑器中编辑它的属性(记入该技能关联数据的oada),关闭编辑器后调用Callback
/// </summary>
public class UI_VarSetExpandedPanel_SkillArray : MonoBehaviour
{
  /// <summary>
  /// 值,是否编辑结束
  /// </summary>
  public delegate void D_Callback(object value, bool isEnd);

  /// <summary>
  /// 修改后调用,参数为新的数组
  /// </summary>
  public D_Callback Callback;

  /// <summary>
  /// 技能列表
  /// </summary>
  public UI_SelectPanel sp;

  private Type varType;
  private List<SkillAssociationData> list = new List<SkillAssociationData>();

  /// <summary>
  /// 设置变量的类型(数组类型)
  /// </summary>
  public void SetVarType(Type type)
  {
    varType = type;
  }

  /// <summary>
  /// 设置初始值并列出
  /// </summary>
  public void SetVarInitValue(object value)
  {
    list.Clear();
    if (value != null)
    {
      // The value is cast as a SkillAssociationData array; a null value starts an empty list.
      list.AddRange((SkillAssociationData[])value);
    }
    UpdateList();
  }

  /// <summary>
  /// [按钮] 添加技能:从可用的技能中选择一个
  /// </summary>
  public void AddSkill()
  {
    SkillData[] sdArray;
    // In world mode only available skills are offered; otherwise all skills are offered.
    if (EditorManager.GetEditorMode() == EditorManager.EditorMode.World)
    {
      sdArray = GameData.GetInstance().sda.GetAllAvailableDataArray<SkillData>();
    }
    else
    {
      sdArray = GameData.GetInstance().sda.GetAllDataArray<SkillData>();
    }
    string[] items = new string[sdArray.Length];
    for (int i = 0; i < sdArray.Length; i++)
    {
      items[i] = sdArray[i].name + " (" + sdArray[i].id + ")";
    }
    UI_SelectPanel.Create(items, sf =>
    {
      // The picked text is mapped back to its skill by position in items, which were built as
      // "name (id)".
      list.Add(SkillAssociationData.Create(sdArray[Array.IndexOf(items, sf.value)]));
      OnRevise();
    }, true);
  }

  private void UpdateList()
  {
    sp.Clear();
    for (int i = 0; i < list.Count; i++)
    {
      SkillData sd = list[i].SD;
      SkillAssociationData sad = list[i];
      // A skill whose data is missing is listed by its id. sad is a per-iteration local, so each
      // row edits its own entry.
      UI_SelectFrame sf = sp.Add(sd == null ? sad.id : sd.name, () => EditSkill(sad));
      sf.obj = sad;
      sf.E_DeleteCallback += OnDelete;
    }
  }

  /// <summary>
  /// 在对象属性编辑器中编辑技能的属性,关闭时保存
  /// </summary>
  private void EditSkill(SkillAssociationData sad)
  {
    // The Skill is created only for the editor and destroyed when editing ends. OnRevise then
    // resends the array.
    Skill skill = SkillManager.CreateSkill(null, sad.id);
    UI_ObjectAttributesEditor oae = UI_GameEditor.GetInstance().oae;
    oae.SetAndAssignment(skill, sad.Oada);
    oae.E_OnAttributesEditEnd += () =>
    {
      Destroy(skill.gameObject);
      OnRevise();
    };
  }

  private void OnDelete(UI_SelectFrame sf)
  {
    list.Remove((SkillAssociationData)sf.obj);
    OnRevise();
  }

  private void OnRevise()
  {
    UpdateList();
    // The element type comes from varType. For example, SkillAssociationData[] with 3 entries
    // sends a 3-element SkillAssociationData array.
    Array a = Array.CreateInstance(varType.GetElementType(), list.Count);
    for (int i = 0; i < list.Count; i++)
    {
      a.SetValue(list[i], i);
    }
    if (Callback != null)
    {
      Callback(a, true);
    }
  }
}
