/*
 * Launches units like a timed launcher, but only while a target is in range. The unit turns to
 * face its target each frame and fires every launchInterval seconds.
 */
using UnityEngine;

[SkillInfo(Name = "发射单位_范围感应")]
public class SK_LaunchUnit_RI : RangeInductiveSkill
{
    private UnitData unitData_;

    [Info(Name = "发射延时")]
    public float launchDelay;
    [Info(Name = "单位类型", SetType = typeof(UnitData))]
    public string unitData = "Bullet";
    [Info(Name = "发射间隔")]
    public float launchInterval = 1f;
    private float launchInterval_;
    [Info(Name = "发射角度偏移")]
    public float launchAngleOffset = 90;
    [Info(Name = "单位角度偏移")]
    public float unitAngleOffset = 0;
    [Info(Name = "单位移动速度")]
    public float unitMoveSpeed = 2;

    protected override void OnStart_()
    {
        base.OnStart_();

        unitData_ = GameData.GetInstance().uda.GetUnitData(unitData);   // 子弹Data
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        if (!CurrentTarget) return;

        unit.LookAt(CurrentTarget, 0);

        // launchDelay itself is counted down, so the delay is spent once for the skill's lifetime
        // and is not restored when targets leave.
        if (launchDelay > 0)
        {
            launchDelay -= Time.deltaTime;
            return;
        }

        // The counter starts at 0, so the first launch comes one full interval after the delay. It
        // keeps its value while no target is present.
        launchInterval_ += Time.deltaTime;

        if (launchInterval_ >= launchInterval)
        {
            if (unitData_ != null)
            {
                // 发射单位
                Unit unit_ = Unit.Create(unitData_, unit.GetPos(), null);
                unit_.AddSkill_SD(GameData.GetInstance().sda.GetSkillData("SK_CollisionDeath"));
                unit_.SetDepth(unit.GetDepth() + 0.01f);
                unit_.SetRotate(unit.GetRotate() + launchAngleOffset + unitAngleOffset);
                unit_.LastsMove_SpeedDir(unitMoveSpeed, unit.GetPos() + Tool.AngleToVector(-(unit.GetRotate() + launchAngleOffset)), 0);
            }

            launchInterval_ = 0f;
        }
    }
}
