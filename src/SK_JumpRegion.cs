/*
 * Resets a player unit's jump count to 1 when OnJump gets its SK_PlayerControl, and when any unit
 * with one leaves the region.
 */
using UnityEngine;

[SkillInfo(Name = "跳跃区域")]
public class SK_JumpRegion : Skill {

    public void OnJump(SK_PlayerControl pc)
    {
        if (pc != null)
        {
            pc.SetCurrentJumpCount(1);
        }
    }

    public override void OnExit_Unit(Unit targetUnit)
    {
        base.OnExit_Unit(targetUnit);

        SK_PlayerControl pc = targetUnit.GetSkill(typeof(SK_PlayerControl)) as SK_PlayerControl;
        if (pc != null) pc.SetCurrentJumpCount(1); 
    }
}
