/*
 * Holds a unit's inventory. Items with an id already held are merged; new ones may bring related
 * skills, which are created on the unit and run when the item is used. For the unit matching
 * targetType, the list is loaded on start from the world archive if it has items, otherwise from
 * the cache archive. The cache is updated on each add outside of loading, and the list is written
 * back on destroy. The switch key opens a panel that pauses the unit and captures its keys; full
 * axis moves change the selection, and the use key uses the selected item and closes the panel.
 * Using an item runs its related skills and action, then lowers a positive use count.
 */
using UnityEngine;
using System.Collections.Generic;

[SkillInfo(Name = "物品控制")]
public class SK_ItemControl : Skill
{
    [Info(Name = "目标类型")]
    public string targetType = "HostPlayer";

    [Info(Name = "开关按键")]
    public ControlKey switchCK = ControlKey.Item;
    [Info(Name = "使用按键")]
    public ControlKey useCK = ControlKey.Interaction;

    // 获得的物品表
    public List<ItemData> list = new List<ItemData>();
    // 获得的 物品相关技能
    private Dictionary<string, Skill> skDic = new Dictionary<string, Skill>();

    [FunctionInfo(Name = "从单位上获取物品控制", Text = "·上的物品控制")]
    public static SK_ItemControl GetItemControlFromUnit(Unit unit)
    {
        return unit.GetSkill(typeof(SK_ItemControl)) as SK_ItemControl;
    }

    protected override void SetControlKey()
    {
        base.SetControlKey();

        AddControlKey(switchCK);
        AddControlKey(useCK);
    }

    private ItemData currentItemData;
    /// <summary>
    /// The getter selects the first item when none is selected; with an empty list it stays null.
    /// </summary>
    private ItemData CurrentItemData
    {
        get
        {
            if (currentItemData == null && list.Count > 0)
            {
                currentItemData = list[0];
            }
            return currentItemData;
        }
        set
        {
            currentItemData = value;
        }
    }

    public string GetItemDataSkillKey(ItemData id, SkillAssociationData sad)
    {
        return id.id + "_" + sad.id;
    }

    protected override void OnInit()
    {
        base.OnInit();

        canSetEnabled = false;
    }

    protected override void OnStart()
    {
        base.OnStart();

        LoadItemDataArchive();
    }

    // 保存物品数据
    private void SaveItemDataArchive()
    {
        // Skipped while LoadItemDataArchive runs, so re-adding archived items does not rewrite the
        // cache mid-load.
        if (TargetDetection(unit, targetType) && !(isLoadItemDataArchive))
        {
            Game.CacheGameArchiveData.ids = list.ToArray();
        }
    }

    private bool isLoadItemDataArchive;
    private bool useWorldItemData;
    // 读取物品数据
    private void LoadItemDataArchive()
    {
        if (TargetDetection(unit, targetType) == false) return;

        isLoadItemDataArchive = true;

        // World archive data takes priority; useWorldItemData records this so OnDestroy writes the
        // list back to the same archive.
        if (Game.WorldGameArchiveData != null && Game.WorldGameArchiveData.ids != null)
        {
            for (int i = 0; i < Game.WorldGameArchiveData.ids.Length; i++)
            {
                Add(Game.WorldGameArchiveData.ids[i]);
            }

            useWorldItemData = true;
        }
        else
        {
            if (Game.CacheGameArchiveData.ids != null)
            {
                for (int i = 0; i < Game.CacheGameArchiveData.ids.Length; i++)
                {
                    Add(Game.CacheGameArchiveData.ids[i]);
                }
            }
        }

        isLoadItemDataArchive = false;
    }

    /// <summary>
    /// Saves the final list, including changed use counts, to whichever archive it was loaded from.
    /// </summary>
    private void OnDestroy()
    {
        if (TargetDetection(unit, targetType) == false) return;

        if (Game.WorldGameArchiveData != null && useWorldItemData)
        {
            Game.WorldGameArchiveData.ids = list.ToArray();
        }
        else
        {
            Game.CacheGameArchiveData.ids = list.ToArray();
        }
    }

    [FunctionInfo(Name = "添加物品", Text = "为·添加·")]
    public ItemData Add(ItemData id)
    {
        if(id == null)
        {
            return null;
        }

        // An id already held is stacked: its canUseCount is added to the held entry and the method
        // returns. No skills are created, the selection is unchanged and autoUse does not fire.
        // For example, holding 2 and adding 3 gives 5.
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].id == id.id)
            {
                list[i].canUseCount += id.canUseCount;
                return list[i];
            }
        }

        id = (ItemData)Tool.CopyOjbect(id);

        list.Add(id);

        if (id.relatedSkills != null)
        {
            Skill sk;

            for (int i = 0; i < id.relatedSkills.Length; i++)
            {
                // An existing key is not created again. A created skill is bound to this unit and
                // stored by key for OnUseItem.
                if (skDic.ContainsKey(GetItemDataSkillKey(id, id.relatedSkills[i]))) continue;

                sk = SkillManager.CreateSkill(unit.gameObject, id.relatedSkills[i]);
                if (sk != null)
                {
                    sk.SetUnit_Base(unit);
                    skDic.Add(GetItemDataSkillKey(id, id.relatedSkills[i]), sk);
                }
            }
        }

        // A new item becomes the selection, so an autoUse item is used at once through it.
        CurrentItemData = id;

        SaveItemDataArchive();

        if(id.autoUse)
        {
            UseItem();
        }

        return id;
    }

    public void AddAndUse(ItemData id)
    {
        if (id == null)
        {
            return;
        }

        // A new autoUse item is used inside Add already; otherwise the added (or stacked) item is
        // selected and used.
        bool isHeld = HoldItem(id);
        ItemData item = Add(id);
        if (isHeld || !item.autoUse)
        {
            CurrentItemData = item;
            UseItem();
        }
    }

    [FunctionInfo(Name = "持有物品", Text = "·持有·", Type = "R")]
    public bool HoldItem(ItemData id)
    {
        if (GetItem(id) != null)
        {
            return true;
        }

        return false;
    }

    [FunctionInfo(Name = "获取物品", Text = "从·中获取·", Type = "R")]
    public ItemData GetItem(ItemData id)
    {
        return GetItem_ID(id.id);
    }

    [FunctionInfo(Name = "获取物品", Text = "从·中获取·", Type = "R")]
    public ItemData GetItem_ID(string id)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].id == id)
            {
                return list[i];
            }
        }

        return null;
    }

    [FunctionInfo(Name = "删除物品", Text = "从·中删除·")]
    public void Remove(ItemData id)
    {
        // Add stored a copy, so the held entry with the same id is the one removed.
        id = GetItem(id) ?? id;

        // Moves the selection to the following item, wrapping to the first, before the entry is
        // removed.
        if(CurrentItemData == id)
        {
            SelectItem_Next();
        }

        list.Remove(id);

        if (id.relatedSkills != null)
        {
            for (int i = 0; i < id.relatedSkills.Length; i++)
            {
                if (skDic.ContainsKey(GetItemDataSkillKey(id, id.relatedSkills[i])))
                {
                    skDic.Remove(GetItemDataSkillKey(id, id.relatedSkills[i]));
                }
            }
        }
    }

    protected override void AddEvent()
    {
        base.AddEvent();
    }

    protected override void RemoveEvent()
    {
        base.RemoveEvent();
    }

    public override void OnDeath()
    {
        base.OnDeath();

        // A unit dying with the panel open closes it, which also unpauses the unit and releases
        // its keys.
        if (ip != null)
        {
            OpenCloseItem();
        }
    }

    // 开启关闭物品面板
    [FunctionInfo(Name = "物品面板是打开的", Text = "·的物品面板是打开的", Type = "R")]
    public bool IsOpenItemPanel()
    {
        if (ip == null)
        {
            return false;
        }

        return true;
    }

    [FunctionInfo(Name = "打开物品面板", Text = "使·开启物品面板")]
    public void OpenItemPanel()
    {
        if (IsOpenItemPanel() == false)
        {
            OpenCloseItem();
        }
    }

    [FunctionInfo(Name = "关闭物品面板", Text = "使·关闭物品面板")]
    public void CloseItemPanel()
    {
        if (IsOpenItemPanel() == true)
        {
            OpenCloseItem();
        }
    }

    public override void KeyInputStart_IgnoreCondition()
    {
        base.KeyInputStart_IgnoreCondition();

        // Keys do nothing with an empty inventory or a dead unit, so the panel cannot open empty.
        if (list.Count <= 0) return;

        if (unit.IsDeath()) return;

        ControlKey ck;

        ck = Unit.lastInputControlKey;
        if (ck == switchCK)
        {
            OpenCloseItem();
        }
        else if (ck == useCK && ip != null)
        {
            // Reads the currentItemData field, not the property. If nothing is selected yet, or
            // canUse is false, use is blocked and the panel stays open.
            if (currentItemData == null || !currentItemData.canUse)
            {
                return;
            }

            UseItem();
            OpenCloseItem();
        }
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        // When useItemTime is positive, it counts down each frame and uses the item on reaching
        // zero. Releasing the use key or any UseItem call sets it back to 0.
        if(useItemTime > 0)
        {
            useItemTime -= Time.deltaTime;
            if(useItemTime <= 0)
            {
                UseItem();
            }
        }
    }

    private float useItemTime;

    public override void KeyInputEnd_IgnoreCondition()
    {
        base.KeyInputEnd_IgnoreCondition();

        ControlKey ck = Unit.lastInputControlKey;
        if (ck == useCK)
        {
            useItemTime = 0;
        }
    }

    private UI_ItemPanel ip;
    private void OpenCloseItem()
    {
        // Opening selects the current item, makes this skill the unit's lockKeySkill and pauses
        // the unit. Closing undoes each step and removes the selected item's info text.
        if (ip == null)
        {
            ip = UI_ItemPanel.Create(this);
            ip.E_OnSelectItemFrame += OnSelectItemFrame;
            ip.Select(CurrentItemData);
            unit.lockKeySkill = this;
            unit.Pause();
        }
        else
        {
            ip.E_OnSelectItemFrame -= OnSelectItemFrame;
            ip.Close();
            ip = null;
            unit.lockKeySkill = null;
            unit.UnPause();

            if (ti != null)
            {
                ti.Remove(true);
                ti = null;
            }
        }
    }

    private UI_InfoPanel.UI_TextInfo ti;

    private void OnSelectItemFrame(UI_ItemFrame itf)
    {
        CurrentItemData = itf.id;

        UI_InfoPanel.ClearInfo();

        ti = UI_InfoPanel.AddInfo("\n\n<color=yellow>[" + CurrentItemData.name + "]</color>\n" + CurrentItemData.text);
            
    }

    private Vector2 lastAxis;
    private bool isPressDown;

    public override void AxisMotion_IgnoreCondition(Vector2 axis)
    {
        // Releasing the stick resets lastAxis, so the same direction can trigger again.
        if (axis == Vector2.zero)
        {
            lastAxis = axis;
            isPressDown = false;
            return;
        }
        if (axis.y < 0)
        {
            isPressDown = true;
        }
        // Only components at full deflection count. For example, (0.5, 1) becomes (0, 1), and
        // (0.5, 0.8) is ignored. Holding a direction does nothing more until it changes or is
        // released.
        if(Mathf.Abs(axis.x) < 1 && Mathf.Abs(axis.y) < 1)
        {
            return;
        }

        if (Mathf.Abs(axis.x) < 1) axis.x = 0;
        if (Mathf.Abs(axis.y) < 1) axis.y = 0;

        if (axis == lastAxis) return;
        lastAxis = axis;

        base.AxisMotion_IgnoreCondition(axis);

        if (ip)
        {
            SelectItem_Axis(axis);
        }
    }

    private void SelectItem_Next()
    {
        // Steps to the item after the current one, wrapping from last to first; in a list of
        // three, the third selects the first. A single item stays selected.
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] == CurrentItemData)
            {
                if (list.Count <= 1) break;

                if (i >= list.Count - 1)
                {
                    CurrentItemData = list[0];
                }
                else CurrentItemData = list[i + 1];
                break;
            }
        }

        if (ip)
        {
            ip.Select(CurrentItemData);
        }
    }

    public void SelectItem_Axis(Vector2 axis)
    {
        if (ip)
        {
            ip.Select_Offset(axis);
        }
    }
    
    private void UseItem()
    {
        if (CurrentItemData != null)
        {
            useItemTime = 0;
            OnUseItem(CurrentItemData);
        }
    }

    private UI_FloatingText ft;

    /// <summary>
    /// When the level data's unUseItem is set, items without autoUse are refused with a red
    /// floating text. That text object is created once and reused while it exists.
    /// </summary>
    private void OnUseItem(ItemData item)
    {
        if (item == null)
        {
            return;
        }

        if (GameData.GetInstance().Gatd.unUseItem && item.autoUse == false)
        {
            if (ft == null)
            {
                ft = UI_FloatingTextManager.CreateFloatingText(string.Empty, unit.transform);
                ft.SetOffset(unit.GetSize_Scale(new Vector2(0, 0.5f)));
                ft.SetMove(0, 0.25f);
                ft.Delete_I(1);
            }

            ft.SetText("<color=red>当前关卡不允许使用道具！</color>");

            return;
        }
        // A canUseCount of 0 does nothing. Negative counts run but are never lowered, so they act
        // as unlimited.
        if (item.canUseCount != 0)
        {
            Unit.triggerUnit = unit;
            Unit.thisUnit = unit;

            bool isRun = true;

            // relatedItemData exposes the item to each related skill while it runs. isRun turns
            // false once a skill leaves isRunSuccess false, and stays false.
            if (item.relatedSkills != null)
            {
                // 执行技能关联的物品
                for (int i = 0; i < item.relatedSkills.Length; i++)
                {
                    if (skDic.ContainsKey(GetItemDataSkillKey(item, item.relatedSkills[i])))
                    {
                        Skill sk = skDic[GetItemDataSkillKey(item, item.relatedSkills[i])];

                        relatedItemData = item;
                        sk.Run();
                        relatedItemData = null;

                        if (isRun)
                        {
                            isRun = isRunSuccess;
                        }
                    }
                }
            }

            // An item with a useAction always runs it and is consumed. Without one, a failed
            // related skill returns here, so no use is spent.
            if (item.useAction != null)
            {
                Unit.triggerUnit = unit;
                Player.triggerPlayer = unit.GetPlayer();
                item.useAction.Run();
                Unit.triggerUnit = null;
                Player.triggerPlayer = null;
            }
            else if(isRun == false)
            {
                return;
            }

            // For example, canUseCount 1 with useEndDelete drops to 0 and the item is removed,
            // with the selection moved first.
            if (item.canUseCount > 0)
            {
                item.canUseCount--;

                if (item.canUseCount <= 0 && item.useEndDelete)
                {
                    Remove(item);
                }
            }
        }
    }
}
