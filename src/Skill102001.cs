/*
 * Skill components attached to a unit, each reacting to the base Skill's collision callbacks
 * (OnEnter, OnStay and OnExit for units or CollisionInfo) and to per-frame or fixed-step updates.
 * They damage, kill, delete, fade, move, drop or spawn units, or open dialog and info UI. Values
 * tagged with Info are configured per skill, and the matching fields ending in an underscore are
 * runtime timers or progress counters measured against those values. Several skills keep a list of
 * units now inside and act only when that list fills or empties, so each enter must be paired with
 * an exit. Effects on the owner go through `unit` and its r2d, c2d and sprite helpers, while the
 * touching unit arrives as the callback argument.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 碰撞对玩家造成伤害
/// </summary>
[SkillInfo(
    Name = "碰撞伤害",
    AffectTargetType = "Player,Destructable",
    TargetType = SkillData.TargetType.PlayerUnit
    )]
public class SK_CollisionDamage : Skill
{
    /// <summary>
    /// Amount put into a new DamageData for character units; other matching units are killed
    /// instead.
    /// </summary>
    [Info(Name = "伤害值")]
    public float damage;

    protected override void OnInit()
    {
        base.OnInit();

        canSetEnabled = false;
    }

    public override void OnEnter_Unit(Unit targetUnit)
    {
        base.OnEnter_Unit(targetUnit);

        Damage(targetUnit);
    }

    /// <summary>
    /// 伤害
    /// </summary>
    void Damage(Unit unit)
    {
        // Only units passing the configured target check are affected: a CharacterUnit takes
        // damage, while any other matching unit, such as a destructable, is killed outright.
        if (TargetDetection(unit))
        {
            if (unit is CharacterUnit)
            {
                ((CharacterUnit)unit).Damage(new DamageData(damage));
            }
            else
            {
                unit.Kill();
            }
        }
    }
}

/// <summary>
/// 怪物碰撞伤害
/// </summary>
public class SK_CollisionDamage_Monster : Skill
{
    [Info(Name = "伤害值")]
    public float damage;
    [Info(Name = "可否踩头顶")]
    public bool canTread = true;
    /// <summary>
    /// Multiplied by the contact normal when a unit treads on the monster; with normal (0,1) and
    /// the default 300 the push is (0,300), applied as ForceMode2D.Force.
    /// </summary>
    [Info(Name = "反弹力")]
    public float force = 300;

    public override void OnEnter_CollisionInfo(UnitCollider.CollisionInfo ci)
    {
        // Non-matching units return before base is notified, so the base class never sees their
        // contacts.
        if (!TargetDetection(ci.unit))
            return;

        base.OnEnter_CollisionInfo(ci);

        if (ci.unit)
        {
            // A positive normal y with canTread on counts as landing on top: the monster's own
            // unit takes the damage, and the treading unit's forces are cleared first so the
            // bounce does not stack with its momentum.
            if (canTread && ci.normal.y > 0)
            {
                Damage(unit);
                if (ci.unit.cu)
                {
                    ci.unit.cu.ClearForce();
                    ci.unit.cu.AddForce(ci.normal * force, ForceMode2D.Force);
                }
            }
            else
            {
                // Any other contact, or any contact when canTread is off, damages the touching
                // unit.
                Damage(ci.unit);
            }
        }
    }

    /// <summary>
    /// 伤害
    /// </summary>
    void Damage(Unit unit)
    {
        // Units with a cu take the configured damage through it; a unit without one is killed.
        if (unit.cu)
        {
            unit.cu.Damage(new DamageData(damage));
        }
        else
        {
            unit.Kill();
        }
    }
}

/// <summary>
/// 碰撞死亡
/// </summary>
[SkillInfo(
    Name = "碰撞死亡")]
public class SK_CollisionDeath : Skill
{
    /// <summary>
    /// Type string given to TargetDetection; only touching units of this type end the owner.
    /// </summary>
    [Info(Name = "目标类型")]
    public string targetType = "Obstacle";

    public override void OnEnter_Unit(Unit targetUnit)
    {
        base.OnEnter_Unit(targetUnit);

        if (TargetDetection(targetUnit, targetType))
        {
            // Kills the owner, not the touching unit, and shortens its death vanish time to 0.1
            // seconds.
            unit.Kill();
            unit.SetDeathVanishTime(0.1f);
        }
    }
}
/// <summary>
/// 碰撞删除
/// </summary>
[SkillInfo(
    Name = "碰撞删除")]
public class SK_CollisionDelete : Skill
{
    [Info(Name = "目标类型")]
    public string targetType = "Player";

    protected override void OnInit()
    {
        base.OnInit();

        // The collider becomes a trigger, so units pass through instead of being blocked before
        // the delete fires.
        if (c2d)
        {
            c2d.isTrigger = true;
        }
    }

    public override void OnEnter_Unit(Unit targetUnit)
    {
        base.OnEnter_Unit(targetUnit);

        if (TargetDetection(targetUnit, targetType))
        {
            // Removes the owner itself when a unit of targetType enters.
            unit.Delete();
        }
    }
}
/// <summary>
/// 碰撞坠落
/// </summary>
[SkillInfo(
    Name = "碰撞坠落")]
public class SK_CollisionFall : Skill
{
    /// <summary>
    /// Seconds the body falls under physics before FallEnd puts it back.
    /// </summary>
    [Info(Name = "坠落持续时间")]
    public float time = 3;

    /// <summary>
    /// Stops a second fall, and a second timer, from starting while one is under way.
    /// </summary>
    bool isFall;
    Vector2 initPos;

    protected override void OnInit()
    {
        base.OnInit();

        if (r2d)
        {
            // The body starts kinematic, and its starting position is stored so FallEnd can
            // restore both.
            r2d.isKinematic = true;
            initPos = r2d.position;
        }
    }

    public override void OnStay_CollisionInfo(UnitCollider.CollisionInfo ci)
    {
        if (isFall || !r2d)
            return;

        base.OnStay_CollisionInfo(ci);

        // Only a contact whose direction equals Vector2.up triggers the fall: the body turns
        // dynamic so gravity pulls it, and Timer.Create schedules the reset after time seconds.
        if(ci.cdv == Vector2.up)
        {
            r2d.isKinematic = false;
            isFall = true;
            Timer.Create(FallEnd, time);
        }
    }

    void FallEnd()
    {
        // Velocity is cleared before the body turns kinematic again, so no speed from the fall
        // carries into the next one.
        isFall = false;
        r2d.position = initPos;
        r2d.velocity = Vector2.zero;
        r2d.isKinematic = true;
    }
}
/// <summary>
/// 碰撞隐藏
/// </summary>
[SkillInfo(
    Name = "碰撞隐藏",
    AffectTargetType = "Player",
    TargetType = SkillData.TargetType.PlayerUnit)]
public class SK_CollisionHide : Skill
{
    /// <summary>
    /// Seconds for one fade; fadeTime_ runs from 1 to 0 over this span, so 0.75 gives a 0.75 second
    /// fade.
    /// </summary>
    [Info(Name = "渐变所需时间")]
    public float fadeTime = 0.75f;
    private float fadeTime_;
    [Info(Name = "恢复所需时间")]
    public float resetTime = 2;
    private float resetTime_;
    /// <summary>
    /// The animation is looked up by this ID and copied, so changing its Idle play time leaves the
    /// shared data untouched.
    /// </summary>
    [Info(Name = "使用动画", SetType = typeof(AnimationData))]
    public string adID = "Brick_Danger";
    AnimationData ad;

    /// <summary>
    /// True while the running fade goes toward invisible; false while fading back in after Show.
    /// </summary>
    private bool isHide = true;
    private Sprite defSp;
    SpriteRenderer sr;

    protected override void OnInit()
    {
        sr = unit.us.sr;

        ad = GameData.GetInstance().ada.GetAnimationData(adID);
        if (ad != null)
            ad = (AnimationData)Tool.CopyOjbect(ad);
        // The starting sprite is saved so Hide can restore it after clearing the animation.
        defSp = sr.sprite;
    }

    public override void OnEnter_Unit(Unit targetUnit)
    {
        base.OnEnter_Unit(targetUnit);

        if (sr && TargetDetection(targetUnit))
        {
            // The animation is applied only when the unit has none, with its Idle play time
            // matched to the fade length.
            if(ad != null && unit.GetUnitAnimation() == null)
            {
                var idleInfo = ad.GetAnimationInfoData("Idle");
                if (idleInfo != null)
                {
                    idleInfo.playTime = fadeTime;
                }
                unit.SetUnitAnimation(ad);
            }

            // With no fade running, a touch starts one; a touch during a fade-in switches it to a
            // fade-out.
            if (fadeTime_ <= 0)
            {
                fadeTime_ = 1;

                if (fadeTime_ <= 0)
                {
                    Hide();
                }
            }
            else
            {
                isHide = true;
            }
        }
    }

    public override void OnUpdate()
    {
        // While hidden, resetTime_ counts down, and Show runs when it crosses zero, after 2
        // seconds by default.
        if(resetTime_ > 0)
        {
            resetTime_ -= Time.deltaTime;
            if (resetTime_ <= 0)
            {
                Show();
            }
        }

        if (fadeTime_ > 0)
        {
            fadeTime_ -= Time.deltaTime / fadeTime;

            // Fading out, alpha equals the counter (1 down to 0); fading in, alpha is one minus it
            // (0 up to 1).
            if (isHide)
            {
                SetSpriteAlpha(Mathf.Lerp(0, 1, fadeTime_));
            }
            else
            {
                SetSpriteAlpha(Mathf.Lerp(1, 0, fadeTime_));
            }

            // A finished fade-out hides the brick; a finished fade-in only re-arms isHide, so the
            // next touch fades out.
            if (fadeTime_ <= 0)
            {
                if (isHide)
                {
                    Hide();
                }
                else
                {
                    isHide = true;
                }
            }
        }
    }

    void SetSpriteAlpha(float value)
    {
        if (sr)
        {
            Color color = sr.color;
            color.a = value;
            sr.color = color;
        }
    }

    /// <summary>
    /// Disables the collider so units fall through, hides the sprite and starts the resetTime
    /// countdown; when an animation is in use it is cleared and the default sprite put back.
    /// </summary>
    void Hide()
    {
        fadeTime_ = 0;
        resetTime_ = resetTime;

        c2d.enabled = false;

        SetSpriteAlpha(0);

        if(ad != null)
        {
            unit.SetUnitAnimation(null);
            unit.SetSprite(defSp);
        }
    }

    /// <summary>
    /// Re-enables the collider and starts a fade-in; alpha is set to 1 here, but the next OnUpdate
    /// lerps it from near 0.
    /// </summary>
    void Show()
    {
        resetTime_ = 0;

        c2d.enabled = true;

        SetSpriteAlpha(1);
        fadeTime_ = 1;
        isHide = false;
    }
}

/// <summary>
/// 碰撞移动
/// </summary>
[SkillInfo(
    Name = "碰撞移动")]
public class SK_CollisionMove : Skill
{
    [Info(Name = "移动速度")]
    public float moveSpeed = 3;
    /// <summary>
    /// Speed, in units per second, of the return to initPos once no rider remains.
    /// </summary>
    [Info(Name = "复位速度")]
    public float resetSpeed = 1.5f;
    [Info(Name = "移动方向")]
    public Vector2 dir = new Vector2(0, -1);
    Vector2 dir_;
    [Info(Name = "碰撞障碍类型")]
    public string collisionObstacleType = "Obstacle";
    [Info(Name = "触发目标类型")]
    public string targetType = "Player";
    bool isFall;
    Vector2 initPos;

    [Info(Name = "图标", SetType = typeof(Sprite))]
    public string iconID = "Brick_MovePlatform";
    [Info(Name = "运行时图标", SetType = typeof(Sprite))]
    public string runIconID = "Brick_MovePlatform_Run";

    /// <summary>
    /// Number of open obstacle contacts; while above zero the platform stops moving forward.
    /// </summary>
    int collisionObstacleCount;
    /// <summary>
    /// Riders now on top; the platform moves while this list is non-empty.
    /// </summary>
    List<Unit> list = new List<Unit>();

    protected override void OnInit()
    {
        base.OnInit();

        if (r2d)
        {
            initPos = r2d.position;
            // Position and rotation are frozen on the body, so physics never moves it and
            // OnFixedUpdate moves the transform directly.
            r2d.constraints = RigidbodyConstraints2D.FreezeRotation |
                RigidbodyConstraints2D.FreezePositionX |
                RigidbodyConstraints2D.FreezePositionY;
        }
    }

    protected override void OnStart()
    {
        base.OnStart();

        PlatformEffector2D ped = unit.GetComponentInChildren<PlatformEffector2D>();
        if (ped != null)
        {
            // Sets the child platform effector's rotational offset to the negative of the unit's
            // rotation.
            ped.rotationalOffset = -unit.GetRotate();
        }
    }

    public override void OnFixedUpdate()
    {
        if (!r2d)
            return;

        if (isFall)
        {
            // Forward motion pauses while any obstacle contact is open.
            if (collisionObstacleCount <= 0)
                transform.position += (Vector3)dir_ * moveSpeed * Time.deltaTime;
        }
        else
        {
            // With no riders the platform eases back; at the default 1.5 and a 0.02 s step it
            // closes at most 0.03 units per step.
            transform.position = Vector2.MoveTowards(transform.position, initPos, resetSpeed * Time.deltaTime);
        }
    }

    void SetFall(bool isFall)
    {
        this.isFall = isFall;

        if (isFall)
        {
            // Swaps between the running and idle icon sprites to show whether the platform is
            // moving.
            unit.SetSprite_ID(runIconID);
        }
        else
        {
            unit.SetSprite_ID(iconID);
        }
    }

    public override void OnEnter_CollisionInfo(UnitCollider.CollisionInfo ci)
    {
        base.OnEnter_CollisionInfo(ci);
        // Only a targetType unit touching with direction Vector2.up counts as a rider; repeated
        // enters by the same unit are not added twice.
        if (ci.cdv == Vector2.up && TargetDetection(ci.unit, targetType))
        {
            if (!list.Contains(ci.unit))
            {
                list.Add(ci.unit);
            }
            SetFall(true);
        }
        if (TargetDetection(ci.unit, collisionObstacleType))
        {
            collisionObstacleCount++;
        }
        // The move direction is recomputed on every contact as the opposite of the unit's current
        // direction.
        dir_ = -unit.GetDirection();
    }

    public override void OnExit_CollisionInfo(UnitCollider.CollisionInfo ci)
    {
        base.OnExit_CollisionInfo(ci);
        // Movement stops only when the last rider leaves; obstacle exits decrement the count
        // opened in OnEnter_CollisionInfo.
        if (list.Contains(ci.unit))
        {
            list.Remove(ci.unit);
            if (list.Count <= 0)
            {
                SetFall(false);
            }
        }
        if (TargetDetection(ci.unit, collisionObstacleType))
        {
            collisionObstacleCount--;
        }
    }
}
/// <summary>
/// 碰撞显示
/// </summary>
[SkillInfo(
    Name = "碰撞显示")]
public class SK_CollisionShow : Skill
{
    /// <summary>
    /// Seconds to fade out again after the last unit leaves; at zero or below, including the
    /// default -1, the unit stays visible.
    /// </summary>
    [Info(Name = "重新隐藏所需时间")]
    public float fadeTime = -1;
    private float fadeTime_;
    SpriteRenderer sr;

    protected override void OnInit()
    {
        // The sprite starts fully transparent until something touches it.
        sr = unit.us.sr;

        if (sr)
        {
            Color color = sr.color;
            color.a = 0;
            sr.color = color;
        }
    }

    public override void OnEnter_Unit(Unit targetUnit)
    {
        base.OnEnter_Unit(targetUnit);

        if (sr)
        {
            Color color = sr.color;
            color.a = 1;
            sr.color = color;
            // Cancels any fade-out, so a returning unit finds it solid.
            fadeTime_ = 0;
        }
    }

    public override void OnExit_Unit(Unit targetUnit)
    {
        base.OnExit_Unit(targetUnit);

        // The fade-out starts only when the collider reports no units left touching.
        if(uc != null && uc.GetCollisionUnitCount() <= 0)
        {
            fadeTime_ = 1;
        }
    }

    public override void OnUpdate()
    {
        if (fadeTime_ > 0 && fadeTime > 0)
        {
            fadeTime_ -= Time.deltaTime / fadeTime;

            if (sr)
            {
                Color color = sr.color;
                // Alpha follows the counter, falling from 1 to 0 over fadeTime seconds.
                color.a = Mathf.Lerp(0, 1, fadeTime_);
                sr.color = color;
            }
        }
    }
}
/// <summary>
/// 隐藏
/// </summary>
[Info(Name = "隐藏")]
public class SK_Hide : Skill
{
    protected override void OnInit()
    {
        base.OnInit();

        // Only alpha is cleared; colliders and other skills keep working, so the unit is invisible
        // but still present.
        if (us)
        {
            Color c = us.GetColor();
            c.a = 0;
            us.SetColor(c);
        }
    }
}
/// <summary>
/// 冰
/// 站在上面的玩家单位(SK_PlayerControl)水平速度逐渐改变,松开方向键后继续滑行
/// </summary>
[SkillInfo(Name = "冰")]
public class SK_Ice : Skill
{
    /// <summary>
    /// 从当前水平速度v向目标速度target改变,每秒最多改变rate
    /// </summary>
    public float Slide(float v, float target, float rate)
    {
        // Scaled by the fixed timestep, so callers should run in the fixed step; for example, v=0,
        // target=5, rate=10 and a 0.02 s step give 0.2, and repeated calls reach 5 after 25 steps.
        return Mathf.MoveTowards(v, target, rate * Time.fixedDeltaTime);
    }
}
/// <summary>
/// 下落
/// </summary>
[SkillInfo(Name = "下落")]
public class SK_Drop : Skill
{
    /// <summary>
    /// Seconds before the shake cycle first runs; the field itself is counted down, so the wait
    /// happens only once per instance.
    /// </summary>
    [Info(Name = "掉落延迟")]
    public float delay = 0;

    [Info(Name = "碰撞目标")]
    public string collisionTarget = "Obstacle";
    [Info(Name = "掉落开始时间")]
    public float dropStartTime = 2;
    /// <summary>
    /// Time spent shaking; dropping starts once it reaches dropStartTime, and it resets to zero
    /// after each return.
    /// </summary>
    float dropStartTime_;

    [Info(Name = "抖动间隔")]
    public float jitterInterval = 0.1f;
    float jitterInterval_;

    [Info(Name = "抖动幅度")]
    public float jitterSpeed = 0.5f;

    [Info(Name = "掉落速度")]
    public float dropSpeed = 5;
    [Info(Name = "重置时间")]
    public float reTime = 0.25f;
    float reTime_;

    private bool isDrop;
    private Vector2 initPos;

    private float initAlpha = 1;

    private bool isCollision;
    private float initScale;

    protected override void OnInit()
    {
        base.OnInit();

        initPos = unit.GetPos();
        initAlpha = unit.GetAlpha();
        unit.SetDepth(unit.GetDepth() + 0.01f);
    }

    public override void OnFixedUpdate()
    {
        base.OnFixedUpdate();

        if(delay > 0)
        {
            delay -= Time.fixedDeltaTime;
            return;
        }

        if (dropStartTime_ < dropStartTime)
        {
            if (isDrop == false)
            {
                jitterInterval_ += Time.fixedDeltaTime;
                // Every jitterInterval seconds the unit hops to the other side of initPos, offset
                // by jitterSpeed times one fixed step; 0.5 and a 0.02 s step give 0.01 units.
                if (jitterInterval_ >= jitterInterval)
                {
                    if (unit.GetPos().x < initPos.x)
                    {
                        unit.SetPos(initPos + new Vector2(1, 0) * jitterSpeed * Time.fixedDeltaTime);
                    }
                    else
                    {
                        unit.SetPos(initPos + new Vector2(-1, 0) * jitterSpeed * Time.fixedDeltaTime);
                    }
                    jitterInterval_ = 0;
                }

                dropStartTime_ += Time.fixedDeltaTime;
                if (dropStartTime_ >= dropStartTime)
                {
                    // The unit snaps back to initPos so the fall starts from its exact start
                    // point.
                    unit.SetPos(initPos);
                    isDrop = true;
                }
            }
        }
        
        if(isDrop)
        {
            // While dropping, the unit moves along its local y axis by dropSpeed per second.
            transform.Translate(0, dropSpeed * Time.fixedDeltaTime, 0);
        }

        if (isCollision)
        {
            // reTime_ climbs from 0 to 1 over reTime seconds while alpha lerps to 0; at 1 the unit
            // is restored and collision turns back on, which restarts the shake cycle.
            reTime_ += Time.fixedDeltaTime / reTime;
            unit.SetAlpha(Mathf.Lerp(initAlpha, 0, reTime_));
            if (reTime_ >= 1)
            {
                dropStartTime_ = 0;

                unit.SetAlpha(initAlpha);
                unit.SetPos(initPos);

                reTime_ = 0;
                isCollision = false;
                unit.SetCollisionEnabled(true);
            }
        }
    }

    public override void OnEnter_Unit(Unit targetUnit)
    {
        // Contacts count only while dropping and only against collisionTarget; collision is then
        // switched off so the fading unit cannot be hit again.
        if (!isDrop)
            return;

        if (!TargetDetection(targetUnit, collisionTarget))
            return;

        base.OnEnter_Unit(targetUnit);

        isCollision = true;
        isDrop = false;

        unit.SetCollisionEnabled(false);
    }
}
/// <summary>
/// 虚假单位
/// </summary>
[SkillInfo(
    Name = "虚假单位"
    )]
public class SK_FalseUnit : Skill
{
    /// <summary>
    /// When true, the unit stays see-through after players leave instead of returning to full
    /// opacity.
    /// </summary>
    [Info(Name = "永久显示")]
    public bool permanentDisplay = false;
    [Info(Name = "透明度")]
    public float alpha = 0.2f;
    string targetType = "Player";

    /// <summary>
    /// Players now inside; the unit stays see-through while this list is non-empty.
    /// </summary>
    private List<Unit> targetUnitList = new List<Unit>();

    protected override void OnInit()
    {
        base.OnInit();

        if (c2d)
        {
            // A trigger collider lets players walk through the false unit.
            c2d.isTrigger = true;
        }

        unit.SetSortingOrder(100);
    }

    public override void OnEnter_Unit(Unit targetUnit)
    {
        base.OnEnter_Unit(targetUnit);

        if (TargetDetection(targetUnit, targetType))
        {
            if (!targetUnitList.Contains(targetUnit))
            {
                targetUnitList.Add(targetUnit);
            }
        }

        if (targetUnitList.Count >= 1)
        {
            Show();
        }
    }

    public void Show()
    {
        // Show and Hide both replace the whole color with white, so any earlier tint is lost; only
        // alpha differs.
        unit.SetColor(new Color(1, 1, 1, alpha));
    }

    public void Hide()
    {
        unit.SetColor(new Color(1, 1, 1, 1));
    }

    public override void OnExit_Unit(Unit targetUnit)
    {
        base.OnExit_Unit(targetUnit);
        if (targetUnitList.Contains(targetUnit))
        {
            targetUnitList.Remove(targetUnit);
        }

        // permanentDisplay skips only the restore; the list is still kept up to date.
        if(permanentDisplay)
            return;

        if (targetUnitList.Count <= 0)
        {
            Hide();
        }
    }
}
/// <summary>
/// 显示区域
/// </summary>
[SkillInfo(
    Name = "显示区域",
    AffectTargetType = "Player"
    )]
public class SK_DisplayArea : Skill
{
    /// <summary>
    /// Distinct players now inside; duplicate enters are ignored.
    /// </summary>
    List<Unit> enterUnitList = new List<Unit>();

    public bool IsContainAllPlayer()
    {
        // True once the count reaches the player count; with two players, the area registers when
        // the second one enters.
        if (enterUnitList.Count >= PlayerManager.GetPlayerCount())
        {
            return true;
        }
        return false;
    }

    public override void OnEnter_Unit(Unit targetUnit)
    {
        base.OnEnter_Unit(targetUnit);

        if (!TargetDetection(targetUnit))
            return;

        if (!enterUnitList.Contains(targetUnit))
        {
            enterUnitList.Add(targetUnit);

            if (IsContainAllPlayer())
            {
                GameCamera.GetInstance().AddDisplayAreaSK(this);
            }
        }
        else
        {
            return;
        }
    }

    public override void OnExit_Unit(Unit targetUnit)
    {
        base.OnExit_Unit(targetUnit);

        if (enterUnitList.Contains(targetUnit))
        {
            enterUnitList.Remove(targetUnit);

            // Unregisters only when the last player leaves, so one player leaving after all have
            // entered keeps it registered.
            if(enterUnitList.Count <= 0)
            {
                GameCamera.GetInstance().RemoveDisplayAreaSK(this);
            }
        }
    }
}
/// <summary>
/// 创建元素
/// </summary>
public class SK_CreateUnit : Skill
{
    [Info(Name = "单位类型", SetType = typeof(UnitData))]
    public string unitType;
    /// <summary>
    /// Seconds between spawns; createTime_ counts down and resets to this after each spawn.
    /// </summary>
    [Info(Name = "创建时间")]
    public float createTime;
    float createTime_;
    /// <summary>
    /// Cap on spawns; zero or below means no limit.
    /// </summary>
    [Info(Name = "最大创建数量")]
    public int maxCreateNumber = 0;
    int createNumber = 0;

    UnitData ud;

    [Info(Name = "初始创建")]
    public bool initCreate = true;
    protected override void OnInit()
    {
        if (!initCreate)
        {
            // Without initCreate the counter starts at createTime, so the first spawn waits one
            // interval; otherwise it starts at 0 and the first update spawns.
            createTime_ = createTime;
        }
        ud = GameData.GetInstance().uda.GetUnitData(unitType);
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        // For example, createTime 3 and maxCreateNumber 2 spawn at about 0 s and 3 s, then
        // counting stops.
        if ((maxCreateNumber > 0 && createNumber < maxCreateNumber) || maxCreateNumber <= 0)
        {
            createTime_ -= Time.deltaTime;
            if (createTime_ <= 0)
            {
                // Uses the unit data looked up once in OnInit and spawns at the owner's current
                // position.
                Unit.Create(ud, transform.position);
                createTime_ = createTime;
                createNumber++;
            }
        }
    }
}
/// <summary>
/// 循环移动
/// </summary>
[Info(Name = "循环移动")]
[SkillInfo(TargetType = SkillData.TargetType.NonPlayerUnit | SkillData.TargetType.Entity)]
public class SK_CyclicMove : Skill
{
    [Info(Name = "移动角度")]
    public float angle = 90;
    [Info(Name = "移动速度")]
    public float moveSpeed = 1.5f;
    /// <summary>
    /// Blocks a second reversal until one fixed step has moved the unit, so several enter events in
    /// the same step flip direction only once.
    /// </summary>
    bool canTurn;

    protected override void OnInit()
    {
        base.OnInit();

        if (r2d)
        {
            // The body is kinematic so code moves it, and full kinematic contacts let it still
            // report contacts with kinematic and static bodies.
            r2d.bodyType = RigidbodyType2D.Kinematic;
            r2d.useFullKinematicContacts = true;
        }
    }

    public override void OnFixedUpdate()
    {
        base.OnFixedUpdate();

        // Moves moveSpeed units per second along the direction given by angle.
        transform.position += (Vector3)Tool.AngleToVector(angle) * (moveSpeed) * Time.fixedDeltaTime;

        if (!canTurn)
        {
            canTurn = true;
        }  
    }

    public override void OnEnter_Unit(Unit targetUnit)
    {
        base.OnEnter_Unit(targetUnit);

        if (TargetDetection(targetUnit) && canTurn)
        {
            // Adding 180 reverses the direction, so 90 becomes 270; angle keeps growing with each
            // turn.
            angle += 180;
            canTurn = false;
        }
    }
}
/// <summary>
/// 对话框
/// </summary>
[Info(Name = "对话框")]
[SkillInfo(TargetType = SkillData.TargetType.PlayerUnit)]
public class SK_DialogBox : Skill
{
    [Info(Name = "内容")]
    public string content = "上面什么也没写！";
    public Vector2 posOffset = new Vector2(0, 0.5f);

    public float showSpeed;
    public float showTime;
    /// <summary>
    /// First matching unit in range; later units are ignored until it leaves.
    /// </summary>
    private Unit interactionUnit;

    UI_FloatingText ft;

    protected override void OnInit()
    {
        if (c2d)
        {
            c2d.isTrigger = true;
        }

        transform.position += new Vector3(0, 0, 0.01f);
    }

    public override void OnEnter_Unit(Unit targetUnit)
    {
        base.OnEnter_Unit(targetUnit);

        if (TargetDetection(targetUnit))
        {
            if (interactionUnit == null)
            {
                interactionUnit = targetUnit;

                // An existing floating text is revived by clearing isDelete rather than creating
                // another one; a new one is created only the first time.
                if (ft != null)
                {
                    ft.isDelete = false;
                }
                else
                {
                    ft = UI_FloatingTextManager.CreateFloatingText(content, transform);
                    ft.SetOffset(posOffset);
                }

            }
        }
    }

    public override void OnExit_Unit(Unit targetUnit)
    {
        base.OnExit_Unit(targetUnit);

        if (targetUnit == interactionUnit)
        {
            interactionUnit = null;

            if (ft != null)
            {
                // Flags the text for deletion but keeps the reference, so the next entry can
                // revive it.
                ft.isDelete = true;
            }
        }
    }

    public override void OnUnitInteraction(Unit target)
    {
        base.OnUnitInteraction(target);

        // The first interaction opens a dialog box for this unit with the configured speed and
        // time; while one is open, each further interaction advances it.
        if (!UI_DialogBox.IsOpen())
        {
            interactionUnit = target;
            UI_DialogBox ddb = UI_DialogBox.Create_Unit(unit, content);
            ddb.SetShowTime(showTime);
            ddb.SetShowSpeed(showSpeed);
        }
        else
        {
            UI_DialogBox.Next();
        }
    }
}
/// <summary>
/// 闪烁
/// </summary>
[SkillInfo(Name = "闪烁")]
public class SK_Flash : Skill
{
    [Info(Name = "初始隐藏")]
    public bool initHide = false;
    [Info(Name = "延迟时间")]
    public float delay = 0;

    /// <summary>
    /// Length of the visible phase: while shown, hideTime_ counts up to this before the unit hides.
    /// </summary>
    [Info(Name = "隐藏时间")]
    public float hideTime = 1.5f;
    private float hideTime_;

    /// <summary>
    /// Length of the hidden phase: while hidden, displayTime_ counts up to this before the unit
    /// shows.
    /// </summary>
    [Info(Name = "显示时间")]
    public float displayTime = 1.5f;
    private float displayTime_;

    [Info(Name = "透明度渐变时间")]
    public float fadeTime = 0.25f;
    private float fadeTime_ = 0;

    /// <summary>
    /// In this mode the timed cycle stops and each player jump toggles the state; hiding fades only
    /// down to jumpInductionMinAlpha.
    /// </summary>
    [Info(Name = "使用跳跃感应模式")]
    public bool useJumpInduction;
    [Info(Name = "跳跃感应模式最小透明度")]
    public float jumpInductionMinAlpha = 0.25f;

    bool isFade;
    private bool isHide;


    protected override void OnInit()
    {
        base.OnInit();

        Set(initHide);
    }

    /// <summary>
    /// Starts a transition: it resets fade progress, then either fades over fadeTime or, when
    /// fadeTime is zero or less, applies collision and alpha at once through KeyInputStart. In jump
    /// mode, collision switches at the start of the fade rather than at its end.
    /// </summary>
    private void Set(bool isHide = false)
    {
        this.isHide = isHide;

        fadeTime_ = 0;

        if (fadeTime > 0)
        {
            isFade = true;

            if (useJumpInduction)
            {
                KeyInputStart();
            }
        }
        else
        {
            KeyInputStart();
        }
    }

    void SetFade()
    {

    }

    /// <summary>
    /// Applies the current state: collision is on only when shown, and alpha is set to 0 or 1
    /// unless jump mode controls the alpha.
    /// </summary>
    public override void KeyInputStart()
    {
        base.KeyInputStart();

        if (unit.uc)
        {
            unit.SetCollisionEnabled(!isHide);
        }

        if (!useJumpInduction)
        {
            unit.SetAlpha(isHide ? 0 : 1);
        }
    }

    public void Update()
    {
        if (delay > 0)
        {
            delay -= Time.deltaTime;
            // The delay holds the flash cycle; a fade under way still ends.
            if (!isFade) return;
        }

        if (isFade)
        {
            // fadeTime_ climbs from 0 to 1 over fadeTime seconds; the default 0.25 ends the fade
            // in a quarter second.
            fadeTime_ += Time.deltaTime / fadeTime;

            if (isHide)
            {
                // Jump mode stops at jumpInductionMinAlpha (0.25 by default), so hidden platforms
                // stay faintly visible.
                if (useJumpInduction)
                {
                    unit.SetAlpha(Mathf.Lerp(1, jumpInductionMinAlpha, fadeTime_));
                }
                else
                {
                    unit.SetAlpha(Mathf.Lerp(1, 0, fadeTime_));
                }
            }
            else
            {
                if (useJumpInduction)
                {
                    unit.SetAlpha(Mathf.Lerp(jumpInductionMinAlpha, 1, fadeTime_));
                }
                else
                {
                    unit.SetAlpha(Mathf.Lerp(0, 1, fadeTime_));
                }
            }

            // Finishing the fade applies the final collision and alpha.
            if (fadeTime_ >= 1)
            {
                isFade = false;
                KeyInputStart();
            }
        }
        else
        {
            // Jump mode has no timed cycle; only OnPlayerJump changes the state.
            if (useJumpInduction)
                return;

            if (isHide)
            {
                displayTime_ += Time.deltaTime;
                if (displayTime_ >= displayTime)
                {
                    Set();
                    displayTime_ = 0;
                }
            }
            else
            {
                hideTime_ += Time.deltaTime;
                if (hideTime_ >= hideTime)
                {
                    Set(true);
                    hideTime_ = 0;
                }
            }
        }
    }

    /// <summary>
    /// Subscribes to the player jump event; RemoveEvent detaches the same handler.
    /// </summary>
    protected override void AddEvent()
    {
        Game.E_PlayerJump += OnPlayerJump;
    }

    protected override void RemoveEvent()
    {
        Game.E_PlayerJump -= OnPlayerJump;
    }
 
    void OnPlayerJump()
    {
        if (useJumpInduction)
        {
            // Each jump flips the state and starts a fresh transition.
            Set(!isHide);
        }
    }
}
/// <summary>
/// 跟随移动
/// </summary>
[SkillInfo(
    Name = "跟随移动",
    TargetType = SkillData.TargetType.PlayerUnit
    )]
public class SK_FollowMove : Skill
{
    [Info(Name = "移动速度")]
    public float moveSpeed = 2;
    [Info(Name = "跟随距离")]
    public float distance = 1;

    /// <summary>
    /// 距玩家单位超过跟随距离时朝它移动:有刚体时只设置水平速度(同玩家控制),否则直接移动
    /// </summary>
    public override void OnFixedUpdate()
    {
        base.OnFixedUpdate();
        Unit target = Unit.GetPlayerUnit();
        if (!target) return;
        Vector2 targetPos = target.GetPos(0), offset = targetPos - unit.GetPos(0);
        // Vertical velocity is kept, so gravity and jumps still act; a target 3 units to the left
        // with distance 1 gives an x velocity of -2, and within 1 unit horizontally the x velocity
        // is 0.
        if (r2d) r2d.velocity = new Vector2(Mathf.Abs(offset.x) > distance ? Mathf.Sign(offset.x) * moveSpeed : 0, r2d.velocity.y);
        else if (Vector2.Distance(targetPos, unit.GetPos(0)) > distance) unit.SetPos(Vector2.MoveTowards(unit.GetPos(0), targetPos, moveSpeed * Time.fixedDeltaTime), 0);
    }
}
/// <summary>
/// 感应下落
/// </summary>
[SkillInfo(Name = "感应下落")]
public class SK_InductiveDrop : InductiveSkill
{
    [Info(Name = "碰撞目标")]
    public string collisionTarget = "Obstacle";
    [Info(Name = "掉落速度")]
    public float dropSpeed = 6;
    /// <summary>
    /// Speed of the return to initPos after hitting collisionTarget.
    /// </summary>
    [Info(Name = "返回速度")]
    public float reSpeed = 2;

    private bool isDrop;
    private Vector2 initPos;

    private float initAlpha = 1;
    private bool isCollision;
    private float initScale;

    public override void OnReGame()
    {
        base.OnReGame();

        // Resets only when every player has died: the unit returns to its start and both the drop
        // and return states clear.
        if (Game.isAllPlayerDeath)
        {
            unit.SetPos(initPos);
            SetActive(true);
            isCollision = false;
            isDrop = false;
        }
    }

    protected override void OnInit()
    {
        base.OnInit();

        initPos = unit.GetPos();
        initAlpha = unit.GetAlpha();
        unit.SetDepth(unit.GetDepth() + 0.01f);
    }

    public override void OnFixedUpdate()
    {
        base.OnFixedUpdate();

        if (isDrop)
        {
            // Once triggered, the unit moves along its local y axis by dropSpeed per second.
            transform.Translate(0, dropSpeed * Time.fixedDeltaTime, 0);
        }

        if (isCollision)
        {
            unit.SetPos(Vector2.MoveTowards(unit.GetPos(), initPos, reSpeed * Time.fixedDeltaTime));
            // MoveTowards lands exactly on initPos on its last step, so this equality ends the
            // return.
            if(unit.GetPos() == initPos)
            {
                SetActive(true);
                isCollision = false;
            }
        }
    }

    public override void OnEnter_Unit(Unit targetUnit)
    {
        // Only contacts made while dropping and with collisionTarget stop the drop and start the
        // return.
        if (!isDrop)
            return;

        if (!TargetDetection(targetUnit, collisionTarget))
            return;

        base.OnEnter_Unit(targetUnit);

        isCollision = true;
        isDrop = false;
    }

    protected override void OnInductive(InductiveInfo ii)
    {
        base.OnInductive(ii);

        // The base inductive trigger starts the drop.
        isDrop = true;
    }
}
/// <summary>
/// 信息框
/// </summary>
[SkillInfo(Name = "信息框")]
public class SK_InfoBox : InteractiveSkill
{
    [Info(Name = "标题")]
    public string label;
    [Info(Name = "内容")]
    public string content;

    /// <summary>
    /// The info box now open; while it is set, further interactions do nothing.
    /// </summary>
    UI_InfoBox ib;

    protected override void OnInit()
    {
        base.OnInit();

        if (c2d)
        {
            c2d.isTrigger = true;
        }
    }

    public override string GetPromptText()
    {
        return "@<InteractionInfoBox>";
    }

    public override void OnInteraction(Unit target)
    {
        base.OnInteraction(target);

        if (ib)
            return;
        ib = UI_InfoBox.Create(label, content);
        // Closing the box clears the reference, so the next interaction can open a new one.
        ib.E_OnClose += OnClose;
    }

    void OnClose()
    {
        ib = null;
    }
}
/// <summary>
/// 初始隐藏
/// </summary>
[SkillInfo(
    Name = "初始隐藏"
    )]
public class SK_InitialHiding : Skill
{
    protected override void OnInit()
    {
        // Deactivates the whole GameObject at init, so the unit, its colliders and its updates
        // stop until something reactivates it.
        unit.gameObject.SetActive(false);
    }
}
/// <summary>
/// 玩家交互
/// </summary>
[SkillInfo(
    Name = "玩家交互"
    )]
public class SK_Interaction : Skill
{
    [Info(Name = "交互按键")]
    public ControlKey interactionCK = ControlKey.Interaction;
    string promptText = "@<InteractionHelp>";

    /// <summary>
    /// Unit whose interactive skill is now selected; only one is tracked at a time.
    /// </summary>
    Unit targetUnit;
    InteractiveSkill isk;

    protected override void SetControlKey()
    {
        base.SetControlKey();

        AddControlKey(interactionCK);
    }

    public override void KeyInputStart()
    {
        base.KeyInputStart();

        // No interaction happens while the game is paused with a time scale of zero.
        if (Time.timeScale == 0)
            return;
        // Every unit touched hears the interaction (signs with SK_DialogBox are not InteractiveSkills).
        foreach (Unit u in unit.uc.GetAllCollisionUnit()) if (u) u.OnUnitInteraction(unit);

        // The selected skill runs only if it still accepts this unit and can interact.
        if (isk != null && isk.TargetDetection(unit, isk.InteractiveUnitTargetType) && isk.CanInteractive)
        {
            isk.OnInteraction(unit);
            // The static trigger and target are set around each Interaction event, first with this
            // unit as trigger, then swapped for the other unit's event, and cleared afterwards so
            // later events see no leftover values.
            Unit.triggerUnit = unit;
            if (isk != null && isk.unit != null)
                Unit.targetUnit = isk.unit;
            unit.RunUnitEvnet(UnitEvent.Interaction);
            if(isk != null && isk.unit != null)
            {
                Unit.triggerUnit = isk.unit;
                Unit.targetUnit = unit;
                isk.unit.RunUnitEvnet(UnitEvent.Interaction);
            }
            Unit.triggerUnit = null;
            Unit.targetUnit = null;
        }
    }

    public override void OnEnter_Unit(Unit targetUnit)
    {
        base.OnEnter_Unit(targetUnit);

        // While a unit is tracked, other units that enter are ignored.
        if (this.targetUnit != null)
            return;
        Skill[] sks = targetUnit.GetAllSkill();
        for (int i = 0; i < sks.Length; i++)
        {
            // Every interactive skill on the entered unit hears the first entry, whether or not it
            // can interact now.
            if (sks[i] is InteractiveSkill)
            {
                ((InteractiveSkill)sks[i]).OnFirstEnter_InteractiveUnit(unit);
            }
        }
        for (int i = 0; i < sks.Length; i++)
        {
            // When several interactive skills can interact, the last one in the array is selected.
            if (sks[i] is InteractiveSkill && ((InteractiveSkill)sks[i]).CanInteractive)
            {
                isk = (InteractiveSkill)sks[i];
            }
        }

        if (isk != null)
        {
            this.targetUnit = targetUnit;
            isk.OnEnter_InteractiveUnit(unit);
        }
    }

    public override void OnExit_Unit(Unit targetUnit)
    {
        base.OnExit_Unit(targetUnit);

        // Only the tracked unit leaving ends the interaction and releases the selected skill.
        if (this.targetUnit == targetUnit)
        {
            this.targetUnit = null;
            if (isk != null)
            {
                isk.OnExit_InteractiveUnit(unit);
                isk = null;
            }
        }
    }
}
