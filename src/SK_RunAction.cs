/*
 * Runs an action list when a unit of targetType enters, at most maxRunNumber times. A negative
 * maxRunNumber removes the limit: the count still rises but never blocks. After the run only
 * Player.triggerPlayer is cleared; the unit fields keep their values.
 */
using UnityEngine;

[SkillInfo(Name = "运行动作")]
public class SK_RunAction : Skill
{
    [Info(Name = "触发目标类型")]
    public string targetType = "Player";

    [Info(Name = "动作")]
    public ActionDataArray action;

    private int currentRunNumber;

    [Info(Name = "最大运行次数")]
    public int maxRunNumber = 1;

    protected override void OnInit()
    {

    }

    public override void OnEnter_Unit(Unit unit)
    {
        base.OnEnter_Unit(unit);

        if (!TargetDetection(unit, targetType))
        {
            return;
        }

        if(currentRunNumber >= maxRunNumber && maxRunNumber >= 0)
        {
            return;
        }
        currentRunNumber++;

        // Static context that the actions read: the entering unit, its player (scores) and this owner.
        Unit.triggerUnit = unit;
        Unit.thisUnit = this.unit;
        Player.triggerPlayer = unit.GetPlayer();

        if (action != null)
        {
            action.Run();
        }
        Player.triggerPlayer = null;
    }
}
