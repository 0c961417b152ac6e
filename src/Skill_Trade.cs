/*
 * Trade skills for interactive objects. TradeSkill.OnInteraction looks up the required game
 * resource and runs Trade: OnStartTrade, then Check compares the resource value with
 * needResourceCount, then OnSuccessTrade or OnFailureTrade, and finally OnEndTrade, which removes
 * the prompt text. A success deducts the resource, shows floating text, plays a sound and
 * increments a TradeInfo count stored in the unit's archive data; OnInit reads that record back.
 * Subclasses act on success by giving an item, unlocking a level's SK_LoadGame, or permanently
 * deleting the unit.
 */
using UnityEngine;
/// <summary>
/// 物品购买
/// </summary>
[SkillInfo(Name = "物品购买", TargetType = SkillData.TargetType.PlayerUnit)]
public class SK_ItemPurchase : TradeSkill {
    [Info(Name = "物品数据", SetType = typeof(ItemData))]
    public string itemID;
    [Info(Name = "可重复购买")]
    public bool canRePurchase;
    ItemData itemData;
    Unit targetUnit;
    protected override void OnStart() {
        base.OnStart();
        itemData = GameData.GetInstance().ida.GetItemData(itemID);
        // Without matching item data the sprite is left alone, and OnEnter_Unit ignores every
        // unit.
        if (itemData != null) {
            unit.SetSprite(itemData.GetSprite(), true);
            if (c2d) {
                c2d.isTrigger = true;
            }
        }
    }
    public override void OnSuccessTrade(GameResourceData grd) {
        base.OnSuccessTrade(grd);
        // A single-purchase item removes its unit after the trade; in world mode the removal is
        // permanent.
        if (!canRePurchase) {
            if (GameWorld.IsWorldMode) {
                unit.PermanentlyDelete();
            } else {
                unit.Delete();
            }
        }
        // The buyer is the last unit recorded by OnEnter_Unit; the item goes to its SK_ItemControl
        // if it has one.
        SK_ItemControl itemControl = (SK_ItemControl)targetUnit.GetSkill(typeof(SK_ItemControl));
        if (itemControl != null) {
            itemControl.Add(itemData);
        }
    }
    public override string GetPromptText() {
        return "购买 <color=yellow>[" + itemData.name + "]</color>\n" + base.GetPromptText();
    }
    public override void OnEnter_Unit(Unit targetUnit) {
        // Returning before base.OnEnter_Unit skips the base handling as well.
        if (itemData == null) {
            return;
        }
        base.OnEnter_Unit(targetUnit);
        // Only units that pass the skill data's target type see the item text and become the
        // buyer.
        if (TargetDetection(targetUnit)) {
            UI_InfoPanel.ClearInfo();
            UI_InfoPanel.AddInfo("<color=yellow>[物品效果]</color>\n" + itemData.text, 0f);
            this.targetUnit = targetUnit;
        }
    }
    public override void OnExit_Unit(Unit targetUnit) {
        base.OnExit_Unit(targetUnit);
        // Only the recorded buyer's exit clears the panel, so another unit leaving does not hide
        // the text.
        if (this.targetUnit == targetUnit) {
            UI_InfoPanel.ClearInfo();
        }
    }
}
/// <summary>
/// 关卡解锁
/// </summary>
[SkillInfo(Name = "关卡解锁")]
public class SK_LevelUnlock : TradeSkill {
    [Info(Name = "解锁的关卡")]
    public Unit unlockLevel;
    SK_LoadGame sk;
    public override string GetPromptText() {
        return "解锁关卡\n" + base.GetPromptText();
    }
    protected override void OnStart() {
        base.OnStart();
        // When this unit has the load skill itself, that skill is made non-interactive until
        // unlocked; otherwise the load skill of unlockLevel is the one unlocked.
        sk = (SK_LoadGame)unit.GetSkill(typeof(SK_LoadGame));
        if (sk) {
            sk.CanInteractive = false;
        } else if (unlockLevel != null) {
            sk = (SK_LoadGame)unlockLevel.GetSkill(typeof(SK_LoadGame));
        }
        // ti is the archived trade record loaded in TradeSkill.OnInit, so a level paid for earlier
        // unlocks again at start without a new trade.
        if (ti != null) {
            Unlock();
        }
    }
    public override void OnSuccessTrade(GameResourceData grd) {
        base.OnSuccessTrade(grd);
        Unlock();
    }
    private void Unlock() {
        // With no load skill found nothing happens, and this skill stays on the unit.
        if (sk != null) {
            sk.initLock = false;
            sk.CanInteractive = true;
            sk.SetLockStatus(false);
            // The unlock skill removes itself from the unit once done.
            unit.RemoveSkill(this);
            unit.SetCollisionEnabled(false);
            unit.SetCollisionEnabled(true);
        }
    }
}
public class SK_TradeDelete : TradeSkill {
    public override void OnSuccessTrade(GameResourceData grd) {
        base.OnSuccessTrade(grd);
        unit.PermanentlyDelete();
    }
}
public class TradeSkill : InteractiveSkill {

    UI_FloatingText tradeFt;
    int tradeCount;
    public TradeInfo ti;//交易信息
    protected override void OnInit() {
        // The record is keyed by the name "TradeSkill" for every subclass, so a unit keeps one
        // trade count shared by all its trade skills.
        ti = unit.GetArchiveData<TradeInfo>(typeof(TradeSkill).Name);
    }
    [Info(Name = "需求资源名字")]
    public string needResourceName = "Gold";
    [Info(Name = "需求资源数量")]
    public int needResourceCount = 1;
    [Info(Name = "完成交易文本")]
    public string successTradeText = "PY成功！";
    [Info(Name = "交易失败文本")]
    public string failureTradeText = "你买不起！";
    public override string GetPromptText() {
        // With no resource name there is no prompt, and OnInteraction does nothing.
        if (needResourceName == null) {
            return null;
        }
        string name = needResourceName;
        // Shows the resource's display name when the resource is known, otherwise the raw name.
        GameResourceData grd = GameResourceManager.GetResourceData(needResourceName);
        if (grd != null) {
            name = grd.Name;
        }
        return TextData.GetText("需要 <color=yellow>[" + name + "]</color> " + needResourceCount + "个");
    }
    public override void OnInteraction(Unit target) {
        base.OnInteraction(target);
        if (needResourceName == null) {
            return;
        }
        GameResourceData grd = GameResourceManager.GetResourceData(needResourceName);
        // An unknown resource name skips the trade entirely, so no failure text appears either.
        if (grd != null) {
            Trade(grd);
        }
    }
    public override void DeletePromptText() {
        if (ft) {
            ft.Delete();
        }
    }
    void Trade(GameResourceData grd) {
        OnStartTrade(grd);
        if (Check(grd)) {
            OnSuccessTrade(grd);
        } else {
            OnFailureTrade(grd);
        }
        // OnEndTrade runs after both outcomes.
        OnEndTrade(grd);
    }
    /// <summary>
    /// 获取交易成功文本
    /// </summary>
    /// <returns></returns>
    public virtual string GetSuccessTradeText() {
        return TextData.GetText(successTradeText);
    }
    /// <summary>
    /// 获取交易失败文本
    /// </summary>
    /// <returns></returns>
    public virtual string GetFailureTradeText() {
        return TextData.GetText(failureTradeText);
    }
    public virtual void OnSuccessTrade(GameResourceData grd) {
        //数量减去
        GameResourceManager.AddResource(grd.name, -needResourceCount);
        if (tradeFt == null) {
            // The floating text is created once at ay and reused by later successes and failures.
            tradeFt = UI_FloatingTextManager.CreateFloatingText(string.Empty, ay);
            tradeCount = 0;
        }
        tradeCount++;
        tradeFt.SetColor(Color.yellow);
        tradeFt.Delete_I(2);
        tradeFt.SetText(GetSuccessTradeText());
        if (ti == null) {
            ti = new TradeInfo();
        }
        ti.tradeCount++;
        // The updated record is written back, so the count stays with the unit's archive data.
        unit.AddArchiveData(typeof(TradeSkill).Name, ti);
        MusicManager.CreateSound(MusicManager.Get("Buy"), false);
    }
    public virtual void OnFailureTrade(GameResourceData grd) {
        // Failure text appears only when ay is set.
        if (ay) {
            if (tradeFt == null) {
                tradeFt = UI_FloatingTextManager.CreateFloatingText(string.Empty, ay);
            }
            tradeFt.SetColor(Color.white);
            tradeFt.Delete_I(2);
            tradeFt.SetText(GetFailureTradeText());
        }
    }
    /// <summary>
    /// 检测交易
    /// </summary>
    /// <param name="grd"></param>
    /// <returns></returns>
    public virtual bool Check(GameResourceData grd) {
        // Example: a value of 5 with needResourceCount 3 passes, an exact 3 also passes, and 2
        // fails.
        if (grd.value >= needResourceCount) {
            return true;
        } 
        return false;
    }
    public virtual void OnStartTrade(GameResourceData grd) {

    }
    public virtual void OnEndTrade(GameResourceData grd) {
        DeletePromptText();
    }
    public class TradeInfo {
        public int tradeCount;
    }
}
