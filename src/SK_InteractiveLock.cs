/*
 * Gates the other interactive skills on this unit behind requirements: stars on a chain of level
 * units, held items, global resource values and a condition list. At start, after a 0.01 s timer,
 * only the level chain is checked, because no interacting unit is known yet. When an interacting
 * unit first enters, all four checks run against that unit. SetLockState then switches
 * interaction. While locked, every other InteractiveSkill on the unit is disabled and this one is
 * enabled; when unlocked, the reverse holds.
 */
using UnityEngine;

[Info(Name = "交互锁定")]
public class SK_InteractiveLock : InteractiveSkill, IPointing
{
    [Info(Name = "前置关卡")]
    public Unit leadLevel;
    private SK_LoadGame leadLevelSK;

    [Info(Name = "检测全部")]
    public bool checkAll;

    [Info(Name = "需求物品")]
    public ItemData[] needItem;
    [Info(Name = "需求物品数量")]
    public int[] needItemCount;

    [Info(Name = "需求资源名字")]
    public string[] needResource;
    [Info(Name = "需求资源数量")]
    public int[] needResourceCount;

    [Info(Name = "需求条件")]
    public ConditionDataArray needCondition;

    [Info(Name = "星星需求数量")]
    public int starNeedCount = -1;

    /// <summary>
    /// Stores the picked unit as the lead level. OnStart_ resolves its SK_LoadGame once, so a call
    /// after start does not change leadLevelSK.
    /// </summary>
    public void OnPointing(Unit target)
    {
        leadLevel = target;
    }

    protected override void OnStart_()
    {
        if (leadLevel != null)
            leadLevelSK = leadLevel.GetSkill(typeof(SK_LoadGame)) as SK_LoadGame;

        Timer.Create(SetLockInitState, 0.01f);
    }

    public override void OnFirstEnter_InteractiveUnit(Unit interactiveUnit)
    {
        base.OnFirstEnter_InteractiveUnit(interactiveUnit);

        // The unit is locked when any check fails. The || chain short-circuits, so a failed
        // LevelCheck skips the resource, item and condition checks.
        SetLockState(!LevelCheck() || !ResourceCheck(interactiveUnit) || !ItemCheck(interactiveUnit) || !ConditionCheck(interactiveUnit));
    }



    /// <summary>
    /// Walks from the lead level's SK_LoadGame. Each one needs cd set and cd.star at least
    /// starNeedCount, or the result is false. With checkAll it follows each level's own leadLevel
    /// until one has none; otherwise only the first is checked. No lead level passes. With the
    /// default starNeedCount of -1, any star value passes.
    /// </summary>
    private bool LevelCheck()
    {
        bool state = true;

        SK_LoadGame sk_LoadGame = leadLevelSK;

        while (sk_LoadGame != null)
        {
            if (sk_LoadGame != null && sk_LoadGame.cd != null && sk_LoadGame.cd.star >= starNeedCount)
            {
                if (checkAll && sk_LoadGame.leadLevel != null)
                    sk_LoadGame = sk_LoadGame.leadLevel.GetSkill(typeof(SK_LoadGame)) as SK_LoadGame;
                else sk_LoadGame = null;
            }
            else return false;
        }

        return state;
    }

    /// <summary>
    /// Every needed item must be held by the unit's SK_ItemControl with canUseCount at least the
    /// count at the same index. A missing SK_ItemControl, an item that is not held, or an item with
    /// no paired count fails. For example, two needed items with needItemCount {1} fail on the
    /// second. An empty or null needItem passes.
    /// </summary>
    private bool ItemCheck(Unit unit)
    {
        bool state = true;

        if (needItem != null && needItem.Length > 0)
        {
            SK_ItemControl ic = unit.GetSkill(typeof(SK_ItemControl)) as SK_ItemControl;
            if (ic == null) return false;

            for (int i = 0; i < needItem.Length; i++)
            {
                ItemData id = ic.GetItem(needItem[i]);
                if (id == null)
                {
                    return false;
                }

                if (needItemCount != null && i < needItemCount.Length)
                {
                    if (id.canUseCount >= needItemCount[i])
                    {
                        state = true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else return false;
            }
        }

        return state;
    }

    /// <summary>
    /// Reads global values from GameResourceManager, so the unit argument is not used. An empty or
    /// null needResource passes.
    /// </summary>
    private bool ResourceCheck(Unit unit)
    {
        bool state = true;

        // An unknown resource name or a missing count fails.
        if (needResource != null && needResource.Length > 0)
        {
            for (int i = 0; i < needResource.Length; i++)
            {
                GameResourceData grd = GameResourceManager.GetResourceData(needResource[i]);
                if (grd == null)
                {
                    return false;
                }

                if (needResourceCount != null && i < needResourceCount.Length)
                {
                    if (grd.value >= needResourceCount[i])
                    {
                        state = true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else return false;
            }
        }

        return state;
    }

    private bool ConditionCheck(Unit unit)
    {
        if (needCondition == null) return true;

        // The condition reads the lock's unit as trigger and the entering unit as target through
        // static fields. These are cleared right after so later code does not see stale units.
        Unit.triggerUnit = this.unit;
        Unit.targetUnit = unit;
        bool state = needCondition.CheckingCondition();
        Unit.triggerUnit = null;
        Unit.targetUnit = null;
        return state;
    }

    private void SetLockInitState()
    {
        SetLockState(!LevelCheck());
    }

    /// <summary>
    /// be true means locked: other interactive skills get CanInteractive false and this skill gets
    /// true. be false gives the reverse.
    /// </summary>
    private void SetLockState(bool be)
    {
        Skill[] sks = unit.GetAllSkill();

        for (int i = 0; i < sks.Length; i++)
        {
            if (sks[i] != this && sks[i] is InteractiveSkill)
            {
                (sks[i] as InteractiveSkill).CanInteractive = !be;
            }
        }

        CanInteractive = be;
    }
}
