/*
 * Serializable description of one placed unit: transform, flips, layer, edit permissions,
 * attribute groups, skills and a pointer to another object. Several fields use short JSON keys.
 * The rotate, size and Skill properties store null whenever a value equals its default, so only
 * overrides reach the saved data. Defaults come from the unit's UnitData, which is looked up
 * through GameData by the type string t and cached in ud. The pointer is kept twice: pointer holds
 * the serialized VarData form and pointerObj the live object, which GetPointer rebuilds on demand.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

[Serializable]
public class PlaceUnitData
{
    /// <summary>
    /// 类型
    /// </summary>
    public string ID = string.Empty;
    public string t = "Null";
    /// <summary>
    /// 是否可以在世界模式中编辑
    /// </summary>
    [JsonProperty(PropertyName = "wmce")]
    public bool worldModeCanEdit;
    /// <summary>
    /// 不能移动
    /// </summary>
    [JsonProperty(PropertyName = "cnm")]
    public bool cannotMove;
    /// <summary>
    /// 不能缩放
    /// </summary>
    [JsonProperty(PropertyName = "cns")]
    public bool cannotScale;
    /// <summary>
    /// 不能旋转
    /// </summary>
    [JsonProperty(PropertyName = "cnr")]
    public bool cannotRotate;
    /// <summary>
    /// 不能删除
    /// </summary>
    [JsonProperty(PropertyName = "cnd")]
    public bool cannotDelete;
    /// <summary>
    /// 在世界模式中锁定
    /// </summary>
    [JsonProperty(PropertyName = "wml")]
    public bool worldModeLock;
    /// <summary>
    /// 位置
    /// </summary>
    public VectorData p;
    /// <summary>
    /// 旋转
    /// </summary>
    public VectorData r;
    /// <summary>
    /// 翻转精灵的X轴
    /// </summary>
    public bool flipX;
    /// <summary>
    /// 翻转精灵的Y轴
    /// </summary>
    public bool flipY;
    /// <summary>
    /// 图层
    /// </summary>
    [JsonProperty(PropertyName = "l")]
    public string layer;
    /// <summary>
    /// 大小
    /// </summary>
    public VectorData wh;
    public SpriteDrawMode sdm;
    [JsonIgnore]
    public string[] skill;
    [JsonIgnore]
    public ObjectAttributesDataArray sa;
    /// <summary>
    /// 对象属性数据组
    /// </summary>
    [HideInInspector]
    public ObjectAttributesDataArray oada;
    /// <summary>
    /// 指针
    /// </summary>
    [JsonProperty(PropertyName ="po")]
    public VarData pointer;

    private object pointerObj;

    #region 编辑使用
    /// <summary>
    /// These inverted views read and write the cannot* fields. All four also carry JsonIgnore, so
    /// only the cannot* fields are saved.
    /// </summary>
    [JsonProperty(PropertyName = "cm")]
    [JsonIgnore]
    public bool canMove
    {
        get { return !cannotMove; }
        set { cannotMove = !value; }
    }
    [JsonProperty(PropertyName = "cs")]
    [JsonIgnore]
    public bool canScale
    {
        get { return !cannotScale; }
        set { cannotScale = !value; }
    }
    [JsonProperty(PropertyName = "cr")]
    [JsonIgnore]
    public bool canRotate
    {
        get { return !cannotRotate; }
        set { cannotRotate = !value; }
    }
    [JsonProperty(PropertyName = "cd")]
    [JsonIgnore]
    public bool canDelete
    {
        get { return !cannotDelete; }
        set { cannotDelete = !value; }
    }
    [JsonIgnore]
    //单位类型
    public string type
    {
        get
        {
            return t;
        }
        set
        {
            t = value;
        }
    }
    [JsonIgnore]
    public VectorData pos
    {
        get { return p; }
        set { p = value; }
    }
    [JsonIgnore]
    public VectorData rotate
    {
        set
        {
            // A rotation of exactly (0,0,0) is stored as null, so an unrotated unit keeps r empty.
            r = value;
            if (r.x == 0 && r.y == 0 && r.z == 0)
            {
                r = null;
            }
        }
        get
        {
            // After a null store, a read refills r with a zero vector, so callers never get null
            // here.
            if (r == null)
            {
                r = VectorData.Create(Vector3.zero);
            }
            return r;
        }
    }

    [JsonIgnore]
    public VectorData size
    {
        get
        {
            // Without an override, the size comes from UnitData.GetSize with z set to 0, and wh
            // stays non-null from then on.
            if (wh == null)
            {
                wh = VectorData.Create(new Vector3(GetUnitData().GetSize().x, GetUnitData().GetSize().y, 0));
            }

            return wh;
        }
        set
        {
            wh = value;
            // A size that equals the UnitData width and height with z 0 is stored as null. For
            // example, setting 2×1 on a unit defined as 2×1 clears wh.
            if (
                wh.x == GetUnitData().width &&
                wh.y == GetUnitData().height &&
                wh.z == 0)
            {
                wh = null;
            }
        }
    }

    #region 设置
    [JsonIgnore]
    public string[] Skill
    {
        get
        {
            // A null skill means the unit uses its UnitData skill list unchanged.
            return skill == null ? GetUnitData().skill : skill;
        }

        set
        {
            // The new list counts as default only if it matches the UnitData list in length and
            // element by element in order. The same ids in a different order are therefore stored
            // as an override.
            bool isDefault = true;

            if (value.Length != GetUnitData().skill.Length)
            {
                isDefault = false;
            }
            else
            {
                for (int i = 0; i < value.Length; i++)
                {
                    if (value[i] != GetUnitData().skill[i])
                    {
                        isDefault = false;
                        break;
                    }
                }
            }

            if (isDefault)
            {
                skill = null;
            }
            else skill = value;
        }
    }

    /// <summary>
    /// 对象属性数据组
    /// </summary>
    [JsonIgnore]
    public ObjectAttributesDataArray Oada
    {
        get
        {
            if (oada == null)
            {
                oada = new ObjectAttributesDataArray();
            }
            return oada;
        }
    }

    /// <summary>
    /// End of Set
    /// </summary>
    public void OnSave()
    {
        //此方法暂无功能
    }
    #endregion
    #endregion

    public delegate void D_OnSetPointer(object obj);
    //指针设置时执行
    public event D_OnSetPointer E_OnSetPointer;
    /// <summary>
    /// 设置指针
    /// </summary>
    /// <param name="obj"></param>
    public void SetPointer(object obj)
    {
        // pointerObj is set even for null, so a later GetPointer with no VarData returns null.
        this.pointerObj = obj;
        if (obj == null)
        {
            pointer = null;
        }
        else
        {
            if (pointer == null)
            {
                pointer = new VarData();
            }
            // The VarData records the runtime type before the value so it can restore the object
            // later. The event fires only for non-null objects.
            pointer.SetType(obj.GetType());
            pointer.Set(obj);

            if (E_OnSetPointer != null)
            {
                E_OnSetPointer(obj);
            }
        }
    }

    /// <summary>
    /// 获取指针的数据
    /// </summary>
    /// <returns></returns>
    public object GetPointer()
    {
        // When no live object is held, or its ToString gives "null", the object is rebuilt from
        // the VarData as a PlaceUnit and cached in pointerObj.
        if (pointerObj == null || pointerObj.ToString() == "null")
        {
            if (pointer != null)
            {
                pointerObj = pointer.Get(typeof(PlaceUnit));
            }
        }
        return pointerObj ;
    }

    /// <summary>
    /// 指针比较
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public bool PointerComparison(object obj)
    {
        // Compares by reference, after GetPointer may have restored the object.
        if (GetPointer() == obj)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 对象属性数据组
    /// </summary>
    [JsonIgnore]
    public ObjectAttributesDataArray sadArray
    {
        get
        {
            if (sa == null)
            {
                sa = new ObjectAttributesDataArray();
            }
            return sa;
        }
    }
    /// <summary>
    /// 是否存在对象属性组
    /// </summary>
    /// <returns></returns>
    public bool IsUseObjectAttributesDataArray()
    {
        // True only when oada exists and holds at least one entry.
        if (oada != null && oada.oadArray.Length > 0)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 获取自身的UnitData
    /// </summary>
    /// <returns></returns>
    UnitData ud;

    /// <summary>
    /// The lookup by type runs once and is cached in ud, so changing type later does not refresh
    /// it. A lookup that returns null leaves ud null, so it is retried on the next call.
    /// </summary>
    public UnitData GetUnitData()
    {
        if (ud == null)
        {
            ud = GameData.GetInstance().uda.GetUnitData(type);
        }
        return ud;
    }

    public string GetPath()
    {
        // Falls back to "Sprite" when the unit data collection is not loaded or has no entry for
        // this type.
        if (GameData.GetInstance().uda != null && GameData.GetInstance().uda.GetUnitData(type) != null)
        {
            return GameData.GetInstance().uda.GetUnitData(type).path;
        }
        return "Sprite";
    }

    public SkillData[] GetAllSkill()
    {
        List<SkillData> sdList = new List<SkillData>();

        // Reads the Skill property, so unit defaults apply when there is no override. Ids with no
        // SkillData are dropped.
        for (int i = 0; i < Skill.Length; i++)
        {
            SkillData sd = GameData.GetInstance().sda.GetSkillData(Skill[i]);
            if (sd != null)
            {
                sdList.Add(sd);
            }
        }

        return sdList.ToArray();
    }

}
