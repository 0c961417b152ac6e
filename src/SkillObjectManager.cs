using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// 技能对象管理器
/// </summary>
public class SkillObjectManager : MonoBehaviour {
    private static SkillObjectManager instance;
    /// <summary>
    /// Unlike SkillManager, this does not search the scene; it creates a new object when the cached
    /// one is gone.
    /// </summary>
    private static SkillObjectManager GetInstance() {
        if (instance == null) {
            instance = new GameObject("SkillObjectManager").AddComponent<SkillObjectManager>();
        }
        return instance;
    }
    private List<Skill> list = new List<Skill>();
    private List<Skill> initList = new List<Skill>();
    /// <summary>
    /// The init skill of a name is created once, kept in initList (not in list, whose skills GetSkill
    /// hands out) and returned again.
    /// </summary>
    public static Skill GetInitSkill(string skillName) {
        for (int i = 0; i < GetInstance().initList.Count; i++) {
            // Matches on the skill data id that the skill was created from.
            if (GetInstance().initList[i].sd != null && GetInstance().initList[i].sd.id == skillName) {
                return GetInstance().initList[i];
            }
        }
        Skill skill = SkillManager.CreateSkill(GetInstance().gameObject, skillName);
        GetInstance().initList.Add(skill);
        return skill;
    }
    public static Skill GetSkill(string skillName,ObjectAttributesDataArray oada = null) {
        for (int i = 0; i < GetInstance().list.Count; i++) {
            if (GetInstance().list[i].sd != null && GetInstance().list[i].sd.id == skillName) {
                return GetInstance().list[i];
            }
        }
        return AddSkill(skillName,oada);
    }
    /// <summary>
    /// 添加一个技能
    /// </summary>
    /// <param name="skillName"></param>
    /// <returns></returns>
    private static Skill AddSkill(string skillName,ObjectAttributesDataArray oada = null) {
        //创建
        Skill skill = SkillManager.CreateSkill(GetInstance().gameObject, skillName, oada);
        //添加到list
        GetInstance().list.Add(skill);
        return skill;
    }
}
