/*
 * Turns a unit into a pickup or shop entry for one item. On start it loads the ItemData by id and
 * shows its sprite; when no purchase is needed, the cost is set to zero. A trade gives the item to
 * the trading unit's SK_ItemControl and lowers a limited stock. The stock is saved in the unit's
 * archive data, and the unit is deleted permanently when it runs out. While a matching unit stands
 * on it, an info panel line shows the item text and remaining stock.
 */
using UnityEngine;

[SkillInfo(Name = "物品")]
public class SK_Item : TradeSkill
{
    [Info(Name = "物品数据", SetType = typeof(ItemData))]
    public string itemID;

    [Info(Name = "需要购买")]
    public bool needBuy;

    [Info(Name = "库存")]
    public int stock = 1;

    // 剩余的库存
    public string StockText
    {
        // Stock above 0 is a count, 0 means sold out, and any negative value means unlimited.
        get
        {
            if (stock > 0) return stock.ToString();
            else if (stock == 0) return "无";
            else return "无限";
        }
    }

    [Info(Name = "可获得目标类型")]
    public string availableTargetType = "HostPlayer";

    private ItemData item;

    protected override void OnStart()
    {
        base.OnStart();

        interactiveUnitTargetType = availableTargetType;
        item = GameData.GetInstance().ida.GetItemData(itemID);

        if (item != null)
        {
            promptTextOffset = new Vector2(0, 0.5f);
            unit.SetSize(new Vector2(0.64f, 0.64f));
            unit.SetSprite(item.GetSprite());
            unit.SetScale(new Vector2(0.6f, 0.6f));

            if (!needBuy)
            {
                needResourceCount = 0;
            }

            if (c2d)
            {
                c2d.isTrigger = true;
            }

            PrefabManager.CreatePrefab("SE_Item", transform);
        }

        // Stock archived by OnSuccessTrade under the class name overrides the inspector value, so
        // a sold-out pickup stays at 0 after reload.
        if (unit.ContainsArchiveData(GetType().Name))
        {
            stock = unit.GetArchiveData<int>(GetType().Name);
        }
    }

    public override bool Check(GameResourceData grd)
    {
        if (needBuy)
        {
            return base.Check(grd);
        }
        else
        {
            // A free item is refused only when sold out; negative (unlimited) stock passes.
            if (stock == 0)
            {
                return false;
            }

            return true;
        }
    }

    public override void OnSuccessTrade(GameResourceData grd)
    {
        base.OnSuccessTrade(grd);

        // Only limited stock is counted down and archived. For example, stock 1 becomes 0, the
        // unit is deleted permanently and 0 is saved. Unlimited stock is left unchanged.
        if (stock > 0)
        {
            if (stock > 0) stock--;

            if (stock == 0)
            {
                unit.PermanentlyDelete();
            }

            unit.AddArchiveData(GetType().Name, stock);
        }

        // targetUnit is the unit recorded by OnEnter_Unit when it passed TargetDetection.
        SK_ItemControl ic = targetUnit.GetSkill(typeof(SK_ItemControl)) as SK_ItemControl;
        if (ic != null)
        {
            ic.Add(item);
        }

        UpdateItemTextInfo();
    }

    public override string GetPromptText()
    {
        if (needBuy)
        {
            return "购买 <color=yellow>[" + item.name + "]</color>\n" + base.GetPromptText();
        }

        return "@<InteractionItem>";
    }

    public override string GetSuccessTradeText()
    {
        if (needBuy)
        {
            return base.GetSuccessTradeText();
        }

        return "获取物品";
    }

    public override string GetFailureTradeText()
    {
        if (stock == 0)
        {
            return "库存不足！";
        }

        return base.GetFailureTradeText();
    }

    private UI_InfoPanel.UI_TextInfo itemTI;
    private Unit targetUnit;

    public override void OnEnter_Unit(Unit targetUnit)
    {
        // Without loaded item data, the skill shows nothing and skips base enter handling.
        if (item == null) return;

        base.OnEnter_Unit(targetUnit);

        if (TargetDetection(targetUnit))
        {
            UI_InfoPanel.ClearInfo();
            itemTI = UI_InfoPanel.AddInfo(string.Empty);

            UpdateItemTextInfo();

            this.targetUnit = targetUnit;
        }
    }

    private void UpdateItemTextInfo()
    {
        if (itemTI)
        {
            itemTI.SetText("<color=yellow>[物品效果]</color>\n" + item.text + "\n\n库存 - " + StockText);
        }
    }

    public override void OnExit_Unit(Unit targetUnit)
    {
        base.OnExit_Unit(targetUnit);

        // Clears the panel only when the unit leaving is the one whose info is shown.
        if (this.targetUnit == targetUnit)
        {
            UI_InfoPanel.ClearInfo();
            itemTI = null;
        }
    }
}
