/*
 * Runs the action list each time any unit enters, with no filter or limit.
 */
using UnityEngine;

public class SK_RunFunction : Skill
{
    public FunctionDataArray action;

    public FunctionData function;

    protected override void OnInit()
    {

    }

    public override void OnEnter_Unit(Unit unit)
    {
        base.OnEnter_Unit(unit);

        action.Run();
    }
}
