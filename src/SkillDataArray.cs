/*
 * Collection of SkillData built on DataArray with SkillData as its element type. Internal entries
 * come from reflection: each type in the running assembly that is assignable to Skill becomes one
 * default record. Lookups by id go through the base GetData.
 */
using System;
using UnityEngine;
using System.Reflection;
using Newtonsoft.Json;

public class SkillDataArray : DataArray
{
    /// <summary>
    /// 构造函数
    /// </summary>
    public SkillDataArray()
    {
        dataType = typeof(SkillData);
        da = new SkillData[0];
    }

    private SkillData[] asdArray
    {
        get
        {
            return GetAllDataArray<SkillData>();
        }
    }



    /// <summary>
    /// 所有的技能数据
    /// </summary>
    [JsonIgnore]
    public SkillData[] sdArray
    {
        get
        {
            return GetDataArray<SkillData>();
        }

    }
    /// <summary>
    /// 加载内部数据
    /// </summary>
    public override void LoadInternalData()
    {
        Debug.Log("加载内部技能数据");
        Assembly assembly = Assembly.GetExecutingAssembly();
        Type[] types = assembly.GetTypes();
        for (int i = 0; i < types.Length; i++)
        {
            // IsAssignableFrom also matches Skill itself and any abstract subtypes.
            if (typeof(Skill).IsAssignableFrom(types[i]))
            {
                SkillData sd = new SkillData();
                // id and type are both the class name, so a class FireBall gives the id
                // "FireBall". The display name comes from InfoAttribute, or from the class name
                // when that attribute is absent.
                sd.id = types[i].Name;
                InfoAttribute[] infos = (InfoAttribute[])types[i].GetCustomAttributes(typeof(InfoAttribute), false);
                if (infos != null && infos.Length > 0)
                {
                    sd.name = infos[0].Name;
                    sd.ia = infos[0];
                }
                else
                {
                    sd.name = types[i].Name;
                }
                sd.type = types[i].Name;
                SkillInfoAttribute[] skillInfos = (SkillInfoAttribute[])types[i].GetCustomAttributes(typeof(SkillInfoAttribute), false);
                if (skillInfos != null && skillInfos.Length > 0)
                {
                    // A non-null SkillInfoAttribute name overrides the InfoAttribute name because
                    // it is applied last.
                    if (skillInfos[0].Name != null)
                    {
                        sd.name = skillInfos[0].Name;
                    }
                    sd.affectTargetType = skillInfos[0].AffectTargetType;
                    sd.sia = skillInfos[0];
                }
                AddInternalData(sd, isDefault: true, isRepeat: false);
            }
        }
    }

    public SkillData[] GetAllSkillData()
    {
        return asdArray;
    }
    /// <summary>
    /// 通过id获得技能数据
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public SkillData GetSkillData(string id)
    {
        return GetData<SkillData>(id);
    }
}
