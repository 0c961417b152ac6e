/*
 * Fires a beam unit every cd seconds from the left edge of its unit, pointing along
 * -transform.right, and reshapes it each physics step. The beam reaches the first raycast hit that
 * is neither uc's transform nor a child of this transform, and is either a non-unit collider or a
 * unit passing TargetDetection. With no such hit, it is 100 long. It stays thin and translucent
 * while charging for laserDamageTime seconds, then gets full size, full alpha and collision. Each
 * beam is deleted after duration seconds.
 */
using UnityEngine;

[SkillInfo(Name = "激光器", AffectTargetType = "Obstacle", TargetType = SkillData.TargetType.NonPlayerUnit)]
public class SK_Laser : Skill 
{
    [Info(Name = "冷却时间")]
    public float cd = 4;

    [Info(Name = "激光蓄力时间")]
    public float laserDamageTime = 1.5f;
    private float laserDamageTime_;

    [Info(Name = "激光持续时间")]
    public float duration = 2.5f;

    private UnitData laserUD;

    private float cd_;

    protected override void OnInit()
    {
        base.OnInit();

        laserUD = GameData.GetInstance().uda.GetUnitData("Laser_");   // 激光Unit
    }

    private Unit laser;
    private Vector2 initLaserSize;

    private void SetLaser()
    {
        if (laser == null) return;

        Vector2 pos = unit.GetPos_Pivot(new Vector2(-1, 0));

        RaycastHit2D[] hits = Physics2D.RaycastAll(pos, -transform.right);

        RaycastHit2D hit = new RaycastHit2D();

        for (int i = 0; i < hits.Length; i++)
        {
            if (uc == null || hits[i].transform != uc.transform && hits[i].transform.IsChildOf(transform) == false)
            {
                Unit unit = hits[i].transform.GetComponentInParent<Unit>();
                if ((unit && TargetDetection(unit)) || !unit)
                {
                    hit = hits[i];
                    break;
                }
            }
        }

        // laserDamageTime_ rises from 0 to 1 over laserDamageTime seconds; 1.5 s at a 0.02 s step
        // adds about 0.0133 per step. With laserDamageTime 0 or less, it stays at 0.
        if(laserDamageTime_ < 1 && laserDamageTime > 0)
        {
            // 开始计数
            laserDamageTime_ += Time.fixedDeltaTime / laserDamageTime;
        }

        float t = laserDamageTime_;
        // While charging, t is held at 0.25, giving alpha 0.625 and a quarter of the initial
        // height; at 1 or above, both are full.
        if(t < 1)
            t = 0.25f;

        laser.SetAlpha(Mathf.Lerp(0.5f, 1f, t));

        if (hit == new RaycastHit2D()) hit.distance = 100;
        // The pivot (1, 0) keeps the right edge fixed where Shoot placed it, so the length extends
        // from there.
        laser.SetSize_Pivot(new Vector2(hit.distance, Mathf.Lerp(0, initLaserSize.y, t)), new Vector2(1f, 0));


        if (laserDamageTime_ >= 1)
        {
            // 可造成伤害
            laser.SetCollisionEnabled(true);
        }
        else
        {
            // 取消伤害
            laser.SetCollisionEnabled(false);
        }
    }

	public override void OnFixedUpdate()
    {
        base.OnFixedUpdate();

        // CD
        if (cd > 0)
        {
            cd_ += Time.fixedDeltaTime;
            if (cd_ >= cd)
            {
                Shoot();
                cd_ = 0;
            }
        }

        SetLaser();
    }

    private void Shoot()
    {
        Vector2 pos = unit.GetPos_Pivot(new Vector2(-1, 0));

        if (laserUD != null)
        {
            // Parented to this unit so it moves with it. laserDamageTime_ restarts so each beam
            // charges again, and initLaserSize records the full height before SetLaser shrinks it.
            laser = Unit.Create(laserUD);

            laser.SetPos_Pivot(pos, new Vector2(1, 0));
            laser.SetRotate_Pivot(unit.GetRotate(), new Vector2(1, 0));
            laser.SetParent(unit);

            laser.Delete_I(duration);

            laserDamageTime_ = 0;

            initLaserSize = laser.GetSize();

            SetLaser();
        }
    }
}
