/*
 * Refills jumps when OnJump is called with a player's control skill. It zeroes the jump count,
 * adds number one frame later and plays a short scale bounce.
 */
using UnityEngine;

[SkillInfo(Name = "跳跃重置次数")]
public class SK_ResetJumpTimes : Skill
{
    [Info(Name = "重置跳跃次数为")]
    public int number;

    private SK_PlayerControl pc;

    protected override void OnInit()
    {
        base.OnInit();

        if (c2d)
        {
            c2d.isTrigger = true;
        }
        unit.SetDepth(1);
    }

    public void OnJump(SK_PlayerControl pc)
    {
        this.pc = pc;

        if (pc != null)
        {
            pc.SetCurrentJumpCount(0);
            // Example: with number 2 the count goes 0, then 0 + 2 = 2 after the frame delay.
            Timer.Create_DelayFrame(SetJumpCount);
            XTween xt = XTween.Create(transform.gameObject);

            xt.AddAnimationCurve("Scale", 0.3f, new XTween.TV(0, 1), new XTween.TV(0.6f, 0.8f), new XTween.TV(0.8f, 1.1f), new XTween.TV(1f, 1));
        }
    }

    private void SetJumpCount()
    {
        if (pc != null)
        {
            pc.SetCurrentJumpCount(pc.GetCurrentJumpCount() + number);
        }
    }
}
