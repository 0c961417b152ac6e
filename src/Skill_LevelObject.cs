/*
 * Skills for level objects. TerrainSkill narrows ContactSkill's contact test to collisions from
 * above. The climbable, conveyor and hot-trap skills react to the contacting units kept in the
 * inherited list, which OnAdd and OnRemove change. SK_CanClimb2 toggles climbing on interaction
 * instead. Climbing acts through the touching unit's SK_PlayerControl, the conveyor moves units
 * directly, and the trap damages their CharacterUnit.
 */
using UnityEngine;

/// <summary>
/// 可攀爬的地形:玩家单位从侧面贴住时进入攀爬状态(方向键上下移动),离开时结束
/// </summary>
[SkillInfo(Name = "可攀爬")]
public class SK_CanClimb : TerrainSkill {
    /// <summary>
    /// Only side contacts count, overriding TerrainSkill's top-only test, so standing on the object
    /// does not start climbing.
    /// </summary>
    public override bool ContactCondition(UnitCollider.CollisionInfo ci) {
        return ci.cd == UnitCollider.CollisionInfo.CollisionDirection.Left || ci.cd == UnitCollider.CollisionInfo.CollisionDirection.Right;
    }
    public override void OnAdd(UnitCollider.CollisionInfo ci) {
        base.OnAdd(ci);
        // A unit without SK_PlayerControl is ignored.
        SK_PlayerControl pc = ci.unit ? (SK_PlayerControl)ci.unit.GetSkill(typeof(SK_PlayerControl)) : null;
        if (pc) pc.SetClimbingState(true);
    }
    public override void OnRemove(UnitCollider.CollisionInfo ci) {
        base.OnRemove(ci);
        SK_PlayerControl pc = ci.unit ? (SK_PlayerControl)ci.unit.GetSkill(typeof(SK_PlayerControl)) : null;
        // The state is cleared only if it is still set.
        if (pc && pc.GetClimbingState()) pc.SetClimbingState(false);
    }
}
public class SK_CanClimb2 : InteractiveSkill {
    SK_PlayerControl pc;
    public override void OnInteraction(Unit target) {
        base.OnInteraction(target);
        pc = (SK_PlayerControl)target.GetSkill(typeof(SK_PlayerControl));
        if (pc) {
            // Each interaction flips the current climbing state: the first turns it on, the next
            // turns it off.
            pc.SetClimbingState(!pc.GetClimbingState());
        }
    }
    public override void OnExit_Unit(Unit targetUnit) {
        base.OnExit_Unit(targetUnit);
        // Leaving turns climbing off for the unit that is exiting.
        pc = (SK_PlayerControl)targetUnit.GetSkill(typeof(SK_PlayerControl));
        if (pc) {
            if (pc.GetClimbingState()) {
                pc.SetClimbingState(false);
            }
            // pc only holds the control between lines; it is cleared after use.
            pc = null;
        }
    }
}

/// <summary>
/// 传送带的效果
/// </summary>
[SkillInfo(Name ="传送带")]
public class SK_ConveyerBelt : TerrainSkill {
    [Info(Name = "反向运动")]
    public bool reverseMotion;
    Vector2 dir;

    [Info(Name = "图标", SetType = typeof(Sprite))]
    public string iconID = "ConveyerBelt";

    [Info(Name = "运行时图标", SetType = typeof(Sprite))]
    public string runIconID = "ConveyerBelt_Run";

    [Info(Name = "移动速度")]
    public float moveSpeed = 2;

    public override void OnAdd(UnitCollider.CollisionInfo ci) {
        base.OnAdd(ci);
        UpdateSprite();
    }
    public override void OnRemove(UnitCollider.CollisionInfo ci) {
        base.OnRemove(ci);
        UpdateSprite();
    }
    private void UpdateSprite() {
        // The running sprite shows while at least one unit is in contact.
        if (list.Count > 0) {
            unit.SetSprite(SpriteManager.GetSprite(runIconID, false), true);
        } else {
            unit.SetSprite(SpriteManager.GetSprite(iconID, false), true);
        }
    }

    public override void OnFixedUpdate() {
        base.OnFixedUpdate();
        // The direction is read from the unit on every step, so turning the belt changes where it
        // pushes.
        dir = unit.GetDirection();
        if (reverseMotion) {
            dir *= -1;
        }
        for (int i = 0; i < list.Count; i++) {
            // Example: moveSpeed 2, direction (1,0) and fixedDeltaTime 0.02 shift each unit on the
            // belt by 0.04 per physics step.
            list[i].unit.SetPos(list[i].unit.GetPos(0) + moveSpeed * dir * Time.fixedDeltaTime, 0);
        }
    }
}
/// <summary>
/// 炙热陷阱
/// </summary>
[SkillInfo(Name = "炙热陷阱")]
public class SK_HotTrap : TerrainSkill {
    [Info(Name = "烧灼时间")]
    public float burningTime = 1;
    float burningTime_;
    Color initColor;
    public Color c=Color.red;
    protected override void OnInit() {
        base.OnInit();
        initColor = unit.GetColor();
    }
    public override void OnUpdate() {
        base.OnUpdate();
        // A non-positive time switches the trap off, which also keeps the divisions below from
        // using zero.
        if (burningTime <= 0) {
            return;
        }
        if (list.Count > 0) {
            // burningTime_ is progress from 0 to 1. With burningTime 0.5 it rises by 2 per second,
            // so units on the trap take 1 damage about every 0.5 s, and progress restarts at 0
            // after each hit.
            burningTime_ += Time.deltaTime /burningTime;
            if (burningTime_ >= 1) {
                burningTime_ = 0;
                for (int i = 0; i < list.Count; i++) {
                    if (list[i].unit.cu) {
                        list[i].unit.cu.Damage(new DamageData(1));
                    }
                }
            }
        } else if (burningTime_ > 0) {
            // When the trap is empty, heat falls at the same rate. It can dip below 0 for one
            // frame, and Color.Lerp clamps that to initColor.
            burningTime_ -= Time.deltaTime /burningTime;
        }
        // The tint follows progress and nears c just before each hit.
        unit.SetColor(Color.Lerp(initColor, c, burningTime_), false);
    }
}
public class TerrainSkill : ContactSkill {
    public override bool ContactCondition(UnitCollider.CollisionInfo ci) {
        // Only contacts from above count as touching the terrain.
        if (ci.cd == UnitCollider.CollisionInfo.CollisionDirection.Up) {
            return true;
        }
        return false;
    }
}
