/*
 * Links this unit to the target as a doubly linked path node. Each gets a PathNode if it has none;
 * this one's Next points to the target, and the target's Last points back.
 */
using UnityEngine;

[SkillInfo(Name = "路径节点")]
public class SK_PathNode : Skill,IPointing 
{
    [Info(Name = "目标")]
    public Unit target;

    public void OnPointing(Unit unit)
    {
        target = unit;
    }

    protected override void OnStart()
    {
        base.OnStart();
        if (target)
        {
            PathNode pn1 = gameObject.GetComponent<PathNode>();
            if (!pn1)
            {
                pn1 = gameObject.AddComponent<PathNode>();
            }
            PathNode pn2 = target.gameObject.GetComponent<PathNode>();
            if (!pn2)
            {
                pn2 = target.gameObject.AddComponent<PathNode>();
            }
            pn1.Next = pn2;
            pn2.Last = pn1;
        }
    }
}
