/*
 * Blocks jumping for units inside this skill's area. Entering sets the unit's control skill's jump
 * count to 100 and turns jumping off, and leaving turns it back on. targetUnitList records who
 * entered, so only those units get jumping restored.
 */
using UnityEngine;
using System.Collections.Generic;

[SkillInfo(Name = "禁止跳跃")]
public class SK_NoJumping : Skill
{
    private List<Unit> targetUnitList = new List<Unit>();

    public override void OnEnter_Unit(Unit targetUnit)
    {
        base.OnEnter_Unit(targetUnit);  
        targetUnitList.Add(targetUnit);
        SK_PlayerControl sk = (SK_PlayerControl)targetUnit.GetSkill(typeof(SK_PlayerControl));
        if (sk)
        {
            sk.SetCurrentJumpCount(100);
            sk.SetJumpActive(false);
        }
    }

    public override void OnExit_Unit(Unit targetUnit)
    {
        base.OnExit_Unit(targetUnit);
        // Each unit that entered gets jumping back when it leaves.
        if (targetUnitList.Remove(targetUnit))
        {
            SK_PlayerControl sk = (SK_PlayerControl)targetUnit.GetSkill(typeof(SK_PlayerControl));
            if (sk)
            {
                sk.SetJumpActive(true);
            }
        }
    }
}
