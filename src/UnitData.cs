/*
 * Describes one placeable unit type: editor-labelled fields for appearance, size, physics, skills
 * and placement, with runtime-only placement state marked JsonIgnore. Several getters resolve a
 * string reference through GameData and cache the result together with the key it came from,
 * reloading when that key changes. GetSprite prefers the linked animation's sprite over the icon.
 * GetSize falls back on that sprite for non-positive dimensions. Placement hooks decide whether a
 * unit may be placed and, for origin-like units, remove the already placed unit of the same type.
 */
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Profiling;
using UnityEngine.UI;

[System.Serializable]
public class UnitData : ObjectData {
    /// <summary>
    /// unitType names this class as its SetType; valueArray lists the strings offered.
    /// </summary>
    public class UnitType : EnumValue {
        public UnitType() {
            valueArray = new string[] {
                "U",
                "PU",
                "CU"
            };
        }
    }

    public enum Test {
        haha, wawa
    }

    /// <summary>
    /// Optional placement check; while unset, PlaceDetection allows placement.
    /// </summary>
    public delegate bool D_PlaceDetection();

    [JsonIgnore]
    public int placeDepth;

    [JsonIgnore]
    public string layer;

    [Info(Name = "目标类型")]
    public string targetType;

    [Info(Name = "默认方向角度")]
    [JsonProperty(PropertyName = "dda")]
    public float defDirectionAngle;

    [Info(Name = "动画路径", SetType = typeof(AnimationData))]
    public string animationPath;

    [Info(Name = "深度")]
    public int sortingOrder;

    [Info(Name = "关联单位数据", SetType = typeof(UnitData))]
    public string associatedUnitData;

    /// <summary>
    /// Cached unit resolved from associatedUnitData; its id is compared with that string, so
    /// changing the string forces a new lookup.
    /// </summary>
    private UnitData associatedUnitData_ = null;

    [Info(Name = "中心点", SetType = typeof(Vector2))]
    public VectorData pivot;

    public ObjectAttributesDataArray oada;

    public D_PlaceDetection De_PlaceDetection = null;

    [JsonIgnore]
    public UI_PlaceObjectPanel.PlaceMode placeMode = UI_PlaceObjectPanel.PlaceMode.All;

    [JsonIgnore]
    public UI_PlaceObjectPanel.PlaceMode initPlaceMode = UI_PlaceObjectPanel.PlaceMode.Common;

    [JsonIgnore]
    public bool usePlaceCollision = true;

    [JsonIgnore]
    public bool canSetSize = true;

    [Info(Name = "游戏中显示")]
    public bool active = true;

    [Info(Name = "图标", SetType = typeof(Sprite))]
    public string iconPath = string.Empty;

    public string path = string.Empty;

    [Info(Name = "帮助信息")]
    public string helpText = string.Empty;

    [Info(Name = "单位介绍")]
    public string describe = string.Empty;

    /// <summary>
    /// A value of 0 or below makes GetSize take the sprite's size on this axis.
    /// </summary>
    [Info(Name = "初始宽度")]
    public int width = 64;

    [Info(Name = "初始高度")]
    public int height = 64;


    [JsonIgnore]
    [Info(Serialized = false)]
    public string[] skill = new string[0];

    [Info(Name = "技能")]
    public SkillAssociationData[] sads = new SkillAssociationData[0];

    [Info(Name = "碰撞数据")]
    public ColliderData colliderData = new ColliderData();

    [Info(Name = "刚体数据")]
    public RigidbodyData rigidbodyData = new RigidbodyData();

    /// <summary>
    /// Defaults to opaque white, so SetImage and SetSpriteRenderer apply no visible tint.
    /// </summary>
    [Info(Name = "颜色数据")]
    public ColorData colorData = new ColorData(255, 255, 255, 255);

    [Info(Name = "单位类型", SetType = typeof(UnitType),
        Explain = "RU =\n角色单位(如玩家使用的人物，游戏中的怪物)\nMU =\n运动单位(如一块会移动的平台)\n空 =\n普通单位(如墙壁)")]
    public string unitType = "U";

    /// <summary>
    /// -1 until SetMaxPlaceNumber stores a value; here it is only stored and returned.
    /// </summary>
    private int maxPlaceNumber = -1;

    private Sprite sprite;

    /// <summary>
    /// spritePath and adID record the keys the cached sprite and ad were loaded from.
    /// </summary>
    private string spritePath;

    private AnimationData ad;

    private string adID;

    public UnitData() {
        name = "自定义单位";
    }

    [JsonIgnore]
    public string Layer {
        get {
            // Only null reads as "Unit"; an empty string is returned unchanged.
            if (layer == null) return "Unit";
            return layer;
        }
    }

    public void AddTargetType(string type) {
        // The comma-joined list is split, so only a whole entry counts as present.
        if (targetType != null && System.Array.IndexOf(targetType.Split(','), type) >= 0)
            return;

        // With targetType "A", adding "B" gives "A,B"; adding "A" again returns early.
        if (targetType == null) targetType = type;
        else targetType += "," + type;
    }

    [JsonIgnore]
    public string type {
        // An alias for id, ignored by JSON so the value is stored once.
        get {
            return id;
        }
        set {
            id = value;
        }
    }
    [JsonIgnore]
    public UnitData AssociatedUnitData {
        get {
            // Reloads when a key exists but nothing is cached, or when the cached unit's id no
            // longer matches. Clearing the key clears the cache. A lookup that returns null is
            // repeated on every access.
            if ((associatedUnitData_ == null && associatedUnitData != null)
            || (associatedUnitData_ != null && associatedUnitData_.id != associatedUnitData)) {
                associatedUnitData_ = GameData.GetInstance().uda.GetUnitData(associatedUnitData);
            }
            else if (associatedUnitData == null) {
                associatedUnitData_ = null;
            }
            return associatedUnitData_;
        }
    }

    public Vector2 GetSize() {
        // Each non-positive axis takes the sprite's pixel size: width 0 and height 32 with a
        // 100×50 sprite give (100, 32). Without a sprite the raw values stay.
        Vector2 size = new Vector2(width, height);
        Sprite spr = GetSprite();
        if (spr) {
            if (width <= 0) size.x = spr.rect.size.x;
            if (height <= 0) size.y = spr.rect.size.y;
        }
        return size;
    }

    public bool PlaceDetection() {
        if (De_PlaceDetection != null)
            return De_PlaceDetection();
        return true;
    }

    public bool PlaceOrigin() {
        // Refuses placement outside the initial level and shows a message instead.
        if (!LevelManager.CurrentLevel.ld.isInit) {
            UI_Belvanex.Instance.AddTextContent("起始点只能放置在初始关卡！", 6f, false);
            return false;
        }
        // 按类型查找:从测试返回编辑器后单位数据是重新加载的,已放置的单位可能还拿着旧的
        PlaceUnit pu = PlaceUnitManager.GetPlaceUnit_Type(id);
        if (pu != null) {
            // Placing a new origin removes the existing unit of this type, so the new one replaces
            // it.
            PlaceUnitManager.DeletePlaceUnit(pu);
        }
        return true;
    }

    public bool PlaceOrigin_Test() {
        // The test variant searches the current level's placed units directly by their data's type
        // and skips the initial-level check.
        PlaceUnit pu = LevelManager.CurrentLevel.puList.Find(p => p.pud.type == id);
        if (pu != null) {
            PlaceUnitManager.DeletePlaceUnit(pu);
        }
        return true;
    }

    public SkillAssociationData GetSkill(System.Type type) {
        for (int i = 0; i < sads.Length; i++) {
            // Matches either the association id or its skill data's type against the class name;
            // returns the first hit, or null.
            if (sads[i].id == type.Name || sads[i].SD.type == type.Name) {
                return sads[i];
            }
        }
        return null;
    }

    public SkillData[] GetSkillArray() {
        // Resolves each id in skill, which is not serialized; the result keeps the same length and
        // order.
        SkillData[] sdArray = new SkillData[skill.Length];
        for (int i = 0; i < skill.Length; i++) {
            sdArray[i] = GameData.GetInstance().sda.GetSkillData(skill[i]);
        }
        return sdArray;
    }

    /// <summary>
    /// Both setters apply the current sprite and the colorData tint, and do nothing for a null
    /// target.
    /// </summary>
    public void SetImage(Image image) {
        if (image != null) {
            image.sprite = GetSprite();
            image.color = colorData.ToColor();
        }
    }
    public void SetSpriteRenderer(SpriteRenderer sr) {
        if (sr != null) {
            sr.sprite = GetSprite();
            sr.color = colorData.ToColor();
        }
    }

    public void SetMaxPlaceNumber(int value) {
        maxPlaceNumber = value;
    }

    public int GetMaxPlaceNumber() {
        return maxPlaceNumber;
    }

    public Sprite GetSprite() {
        // A resolvable animation wins over the icon. The icon sprite is reloaded only when
        // iconPath changed or nothing is cached.
        if (GetAnimationData() != null) {
            return GetAnimationData().GetSprite();
        }
        if (sprite == null || spritePath != iconPath) {
            sprite = SpriteManager.GetSprite(iconPath, false);
            spritePath = iconPath;
        }
        return sprite;
    }

    public AnimationData GetAnimationData() {
        // Re-resolves when nothing is cached or animationPath changed, so a null result keeps
        // triggering lookups.
        if (ad == null || adID != animationPath) {
            ad = GameData.GetInstance().ada.GetAnimationData(animationPath);
            adID = animationPath;
        }
        return ad;
    }
}
