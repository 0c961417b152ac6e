/*
 * Skill record derived from ObjectData, holding an icon path and a target type string. GetSprite
 * loads the icon again only when iconPath has changed since the last load or no sprite is cached.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;

public class SkillData : ObjectData
{
    public string type;
    [Info(Name = "图标", SetType = typeof(Sprite))]
    public string iconPath = string.Empty;
    [Info(Name = "影响目标类型")]
    public string affectTargetType;

    private Sprite sp;
    private string lastIconPath;
    [JsonIgnore]
    public SkillInfoAttribute sia;
    [JsonIgnore]
    public InfoAttribute ia;

    public SkillData()
    {
        this.name = "自定义技能";

    }

    public Sprite GetSprite()
    {
        if (iconPath != lastIconPath || sp == null)
        {
            sp = SpriteManager.GetSprite(iconPath, false);
            lastIconPath = iconPath;
        }
        return sp;
    }

    /// <summary>
    /// Bit flags, where All is its own bit (1) and not the union of the other five values.
    /// </summary>
    [Flags]
    public enum TargetType
    {
        [Info(Name = "全部")]
        All = 1,
        [Info(Name = "玩家单位")]
        PlayerUnit = 1 << 1,
        [Info(Name = "非玩家单位")]
        NonPlayerUnit = 1 << 2,
        [Info(Name = "边界墙")]
        BoundaryWall = 1 << 3,
        [Info(Name = "实体")]
        Entity = 1 << 4,
        [Info(Name = "触发器")]
        Trigger = 1 << 5
    }
}
