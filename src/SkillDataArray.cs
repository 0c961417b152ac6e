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
        // Every type assignable to Skill becomes an internal skill entry, found by reflection over
        // the executing assembly.
        Assembly ass = Assembly.GetExecutingAssembly();
        Type[] types = ass.GetTypes();
        for (int i = 0; i < types.Length; i++)
        {
            if (typeof(Skill).IsAssignableFrom(types[i]))
            {
                SkillData ud = new SkillData();
                // id and type are the class name, so skill classes need distinct names.
                ud.id = types[i].Name;
                InfoAttribute[] ism = (InfoAttribute[])types[i].GetCustomAttributes(typeof(InfoAttribute), false);
                if (ism != null && ism.Length > 0)
                {
                    ud.name = ism[0].Name;
                    ud.ia = ism[0];
                }
                else
                {
                    ud.name = types[i].Name;
                }
                ud.type = types[i].Name;
                SkillInfoAttribute[] us = (SkillInfoAttribute[])types[i].GetCustomAttributes(typeof(SkillInfoAttribute), false);
                if (us != null && us.Length > 0)
                {
                    // A non-null SkillInfo name overrides the Info name and the class name.
                    if (us[0].Name != null)
                    {
                        ud.name = us[0].Name;
                    }
                    ud.affectTargetType = us[0].AffectTargetType;
                    ud.sia = us[0];
                }
                // isRepeat false is passed here.
                AddInternalData(ud, isDefault: true, isRepeat: false);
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
