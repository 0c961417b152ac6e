/*
 * Makes a barrier that opens once a condition holds; opening makes its collider a trigger. Target
 * units come from the pointer and from IDs resolved in OnStart. A short timer after start runs
 * Check, and a unit touching a still-closed barrier runs it again. Check passes when any target's
 * chain of entrances meets the level star rule, or else when the Star resource reaches
 * starNeedCount.
 */
using UnityEngine;

[SkillInfo(Name = "通行检测")]
public class SK_PassInspection : Skill, IPointing
{
    [Info(Name = "检测全部")]
    public bool checkAll;

    [Info(Name = "目标单位", SetType = typeof(Unit[]))]
    public string[] targetUnitID;
    private Unit[] targetUnit;

    private SK_LoadGame leadLevelSK;

    [Info(Name = "星星需求数量")]
    public int starNeedCount = -1;

    [Info(Name = "星星需求数量(关卡)")]
    public int starNeedCount_Level = -1;

    public void OnPointing(Unit unit)
    {
        targetUnit = targetUnit.ArrayAddObject(unit);
    }

    protected override void OnStart()
    {
        base.OnStart();
        if (targetUnitID != null)
        {
            for (int i = 0; i < targetUnitID.Length; i++)
            {
                Unit u = UnitManager.GetInstance().GetUnit(targetUnitID[i]);

                if (u)
                {
                    targetUnit = targetUnit.ArrayAddObject(u);
                }
            }
        }
    }

    protected override void OnStart_()
    {
        base.OnStart_();
        Timer.Create(Check, 0.02f);
    }

    private bool CheckCondition(Unit leadLevel)
    {
        bool be = false;
        if (leadLevel != null)
        {
            leadLevelSK = (SK_LoadGame)leadLevel.GetSkill(typeof(SK_LoadGame));
        }
        else
        {
            leadLevel = null;
        }
        // Walks back through the chain of entrances. Each cleared entrance is tested against
        // starNeedCount_Level. With checkAll, a passing entrance moves on to its own leadLevel, so
        // every entrance in the chain must pass; without it only the first is tested. An uncleared
        // entrance ends the walk with false. Example: A then B, B cleared with 3 stars, need 2,
        // checkAll set: B passes, then A is tested, and A with a null cd gives false.
        while (leadLevelSK)
        {
            if (leadLevelSK && leadLevelSK.cd != null)
            {
                if (starNeedCount_Level <= 0 || leadLevelSK.cd.star >= starNeedCount_Level)
                {
                    be = true;
                }
                else
                {
                    be = false;
                }
                if (checkAll && be)
                {
                    if (leadLevelSK.leadLevel != null)
                    {
                        leadLevelSK = (SK_LoadGame)leadLevelSK.leadLevel.GetSkill(typeof(SK_LoadGame));
                    }
                    else
                    {
                        leadLevelSK = null;
                    }
                }
                else
                {
                    leadLevelSK = null;
                }
            }
            else
            {
                be = false;
                leadLevelSK = null;
            }
        }
        return be;
    }

    private bool CheckStar()
    {
        if (starNeedCount >= 0)
        {
            GameResourceData rd = GameResourceManager.GetResourceData("Star");

            if (rd != null && rd.value >= starNeedCount)
            {
                return true;
            }
        }
        return false;
    }

    private void Check()
    {
        bool be = false;

        if (targetUnit != null)
        {
            for (int i = 0; i < targetUnit.Length; i++)
            {
                // A single target that meets the condition is enough.
                be = CheckCondition(targetUnit[i]);
                if (be)
                {
                    break;
                }
            }
        }

        if (be == false)
        {
            be = CheckStar();
        }

        SetPass(be);
    }

    private void SetPass(bool be)
    {
        if (c2d)
        {
            if (be)
            {
                c2d.isTrigger = true;
                if (us)
                {
                    us.SetAlpha(0.25f);
                }
            }
            else
            {
                c2d.isTrigger = false;
            }
        }
    }

    private bool GetPass()
    {
        if (c2d)
        {
            return c2d.isTrigger;
        }
        return false;
    }

    public override void OnEnter_Unit(Unit targetUnit)
    {
        base.OnEnter_Unit(targetUnit);
        // Rechecks only while closed; once the barrier is passable nothing here closes it again.
        if (GetPass() == false)
        {
            Check();
        }
    }
}
