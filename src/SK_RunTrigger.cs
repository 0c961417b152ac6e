/*
 * Runs ada, if set, each time any unit enters, with no filter or count.
 */
using UnityEngine;

[Info(Name="运行触发器")]
public class SK_RunTrigger : Skill
{
    [Info(Name = "动作")]
    public ActionDataArray ada;

    public override void OnEnter_Unit(Unit targetUnit)
    {
        base.OnEnter_Unit(targetUnit);
        if (ada != null)
        {
            ada.Run();
        }
    }
}
