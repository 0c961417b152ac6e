/*
 * Makes the collider a one-way platform when penetrable by adding a PlatformEffector2D with the
 * set arc and offset. With useUnitRotate, the unit's rotation is added to the offset every frame.
 */
using UnityEngine;

[SkillInfo(Name="平台")]
public class SK_Platform : Skill
{
    [Info(Name = "旋转偏移")]
    public float rotationalOffset = 0;

    [Info(Name = "可以穿透")]
    public bool penetrable = true;

    [Info(Name = "表面弧度")]
    public float surfaceArc = 120;

    [Info(Name = "根据单位角度旋转")]
    public bool useUnitRotate;

    private PlatformEffector2D pe2d;

    public override void OnUpdate()
    {
        base.OnUpdate();
        if (pe2d != null && useUnitRotate)
        {
            pe2d.rotationalOffset = unit.GetRotate() + rotationalOffset;
        }
    }

    protected override void OnInit()
    {
        base.OnInit();
        if(c2d && penetrable)
        { 
            pe2d = c2d.gameObject.AddComponent<PlatformEffector2D>();
            c2d.usedByEffector = true;
            pe2d.useColliderMask = false;
            pe2d.rotationalOffset = rotationalOffset;
            pe2d.surfaceArc = surfaceArc;
        }
    }
}
