/*
 * Skill base for movement behaviors: AddEvent hooks RunMoveBehavior to the unit's RunMoveBehavior
 * event and OnAddForce to pu's E_OnAddForce, RemoveEvent unhooks both, and subclasses override the
 * two empty virtual handlers.
 */
using UnityEngine;

public class BehaviorSkill : Skill {

    public BehaviorSkill()
    {
    }

    protected override void OnInit()
    {
        base.OnInit();
    }

    protected override void AddEvent()
    {
 	    base.AddEvent();
        unit.AddUnitEventCallback(UnitEvent.RunMoveBehavior, RunMoveBehavior);
        if (pu)
            pu.E_OnAddForce += OnAddForce;
    }
    protected override void RemoveEvent()
    {
 	    base.RemoveEvent();
        unit.RemoveUnitEventCallback(UnitEvent.RunMoveBehavior, RunMoveBehavior);
        if (pu)
            pu.E_OnAddForce -= OnAddForce;
    }

    protected virtual void OnAddForce(Vector2 f, ForceMode2D fm)
    {
 	    
    }

    protected virtual void RunMoveBehavior()
    {
    }
}
