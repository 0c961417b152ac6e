/*
 * Spawns a unit of the chosen type at its unit's position every launchInterval seconds, after an
 * initial launchDelay. Each spawn gets the SK_CollisionDeath skill and steady movement.
 */
using UnityEngine;

[SkillInfo(Name = "发射单位")]
public class SK_LaunchUnit : Skill
{
    private UnitData unitData_;

    [Info(Name = "发射延时")]
    public float launchDelay;
    public float launchDelay_;
    [Info(Name = "单位类型", SetType = typeof(UnitData))]
    public string unitData = "Bullet";
    [Info(Name = "发射间隔")]
    public float launchInterval = 1.5f;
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

    public override void OnSKEnable()
    {
        base.OnSKEnable();

        // Enabling fills the interval counter and restarts the delay, so the first launch comes as
        // soon as launchDelay has passed.
        launchInterval_ = launchInterval;
        launchDelay_ = 0;
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        if(launchDelay_ < launchDelay)
        {
            launchDelay_ += Time.deltaTime;
            return;
        }

        launchInterval_ += Time.deltaTime;

        if (launchInterval_ >= launchInterval)
        {
            if (unitData_ != null)
            {
                // 发射单位
                Unit unit_ = Unit.Create(unitData_, unit.GetPos(), null);
                // The spawn faces rotate plus both offsets, but moves toward the point one unit
                // along -(rotate + launchAngleOffset). So unitAngleOffset turns only how it looks,
                // not where it goes.
                unit_.AddSkill_SD(GameData.GetInstance().sda.GetSkillData("SK_CollisionDeath"));
                unit_.SetDepth(unit.GetDepth() + 0.01f);
                unit_.SetRotate(unit.GetRotate() + launchAngleOffset + unitAngleOffset);
                unit_.LastsMove_SpeedDir(unitMoveSpeed, unit.GetPos() + Tool.AngleToVector(-(unit.GetRotate() + launchAngleOffset)), 0);
            }

            launchInterval_ = 0f;
        }
    }
}
