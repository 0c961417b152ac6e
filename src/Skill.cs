/*
 * Base component for skills bound to a Unit. SetUnit captures the unit's transform, physics,
 * collider and sprite references, subscribes the skill's virtual hooks to the unit's update,
 * input, collision, death and revive events, and calls Init, which enables the component. Two
 * subscription sets share the unit. The internal set follows the skill's own active flag
 * (enabled_, switched by SetEnabled), while the permanent set follows only the component's
 * OnEnable and OnDisable. Boolean flags guard both sets, so a repeated add or remove call does
 * nothing. Subclasses override the empty virtual methods to add behaviour.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

[FunctionClassInfo(Name = "技能")]
public class Skill : MonoBehaviour {
    #region 属性
    /// <summary>
    /// Hides Component.transform; SetUnit_Base points it at the bound unit's transform instead of
    /// this skill's own object.
    /// </summary>
    public new Transform transform;
    public Rigidbody2D r2d;
    public UnitCollider uc;
    public Collider2D c2d;
    public UnitSprite us;
    public Unit unit;

    public PhysicsUnit pu;
    public CharacterUnit cu;
    public SkillData sd;
    
    #endregion
    /// <summary>
    /// Static, so one value is shared by every skill instance.
    /// </summary>
    public static ItemData relatedItemData;
    /// <summary>
    /// Filter used by the collision dispatchers (OnEnter_UnitD and the rest) instead of
    /// sd.affectTargetType; nothing in this class assigns it.
    /// </summary>
    protected string collisionUnitTargetType;//当前的碰撞检测类型
    private List<ControlKey> controlKeyList;//关联的控制键列表
    /// <summary>
    /// True while the internal event set is subscribed to unit; AddInternalEvent and
    /// RemoveInternalEvent check it so each takes effect once per subscription.
    /// </summary>
    private bool isAddInternalEventEnd;
    /// <summary>
    /// Same guard for the permanent set: the _IC update hooks and Game.E_PlayerRevive.
    /// </summary>
    private bool isAddInternalEventEnd_Permanent;

    [FunctionInfoAttribute(Name = "技能使用成功")]
    public static bool isRunSuccess;//技能释放状态

    /// <summary>
    /// Skill-level active state, separate from MonoBehaviour.enabled. It decides whether the
    /// internal events are subscribed; the permanent ones ignore it.
    /// </summary>
    private bool enabled_ = true;

    public bool canSetEnabled = true;//这是一个开关，如果设置成false，enable将无法设置
    /// <summary>
    /// 关卡引用
    /// </summary>
    public Level level {
        get {
            // Null until a unit has been assigned; the player property below follows the same
            // rule.
            if (unit == null) {
                return null;
            } else {
                return unit.Level;
            }
        }
    }
    /// <summary>
    /// 玩家引用
    /// </summary>
    public Player player {
        get {
            if (unit == null) {
                return null;
            } else {
                return unit.GetPlayer();
            }
        }
    }
    /// <summary>
    /// 根据技能数据创建一个技能对象
    /// </summary>
    /// <param name="sd">技能数据</param>
    /// <returns></returns>
    public static Skill Create (SkillData sd) {
        // A MonoBehaviour must be added to a GameObject (not made with new), so it gets its own.
        Skill s = new GameObject("Skill").AddComponent<Skill>();
        // The skill data is stored only; no unit is bound, so Awake has already disabled the
        // component.
        s.SetSkillData(sd);
        return s;
    }
    /// <summary>
    /// 设置技能数据
    /// </summary>
    /// <param name="sd"></param>
    public void SetSkillData (SkillData sd) {
        this.sd = sd;
    }
    /// <summary>
    /// 碰撞检测的类型
    /// </summary>
    /// <returns></returns>
    public string CollisionUnitTargetType {
        get { return collisionUnitTargetType; }
    }
    /// <summary>
    /// 根据技能的内部设置数据检测目标是否是设置的目标类型
    /// </summary>
    /// <param name="unit"></param>
    /// <returns></returns>
    public bool TargetDetection (Unit unit) {
        // Uses the skill data's affectTargetType; with no skill data the two-argument overload
        // returns false.
        return TargetDetection (unit,sd.affectTargetType);
    }
    /// <summary>
    /// 添加控制键
    /// </summary>
    /// <param name="ck"></param>
    public void AddControlKey(ControlKey ck)
    {
        if (controlKeyList == null)
        {
            // The list is created on the first add. The same key can be added twice, and
            // RemoveControlKey then removes only one occurrence.
            controlKeyList = new List<ControlKey>();
        }
        controlKeyList.Add(ck);
    }
    /// <summary>
    /// 删除控制键
    /// </summary>
    /// <param name="ck"></param>
    public void RemoveControlKey(ControlKey ck)
    {
        // Removing before any key was added is a no-op.
        if (controlKeyList == null) { return; }
        controlKeyList.Remove(ck);
    }
    /// <summary>
    /// 控制键检测
    /// </summary>
    /// <param name="ck"></param>
    /// <returns></returns>
    public bool ControlKeyDetection(ControlKey ck)
    {
        if (controlKeyList == null)
        {
            return false;
        }
        // Linear search by reference equality, so this is true only for a key that was added and
        // not yet removed.
        for (int i = 0; i < controlKeyList.Count; i++)
        {
            if (controlKeyList[i] == ck)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 检测Unit与affectTargetType目标类型是否相同
    /// </summary>
    /// <param name="unit"></param>
    /// <param name="affectTargetType"></param>
    /// <returns></returns>
    public bool TargetDetection (Unit unit,string affectTargetType) {
        // A null unit never matches.
        if (unit == null) { return false; }
        if (sd != null) {
            // The unit's own target type from its data is matched against the requested type; sd
            // only has to exist, and its fields are not read here.
            return TargetTypeManager.Detection(unit.UD.targetType, affectTargetType);
        }
        return false;
    }
    /// <summary>
    /// 旧的接口
    /// </summary>
    /// <param name="unit"></param>
    /// <returns></returns>
    public bool TargetDetection_X(Unit unit) {
        if (unit == null) { return false; }
        if (sd != null) {
            string text =string.Empty;
            if (text.IndexOf(SkillData.TargetType.NonPlayerUnit.ToString()) >= 0) {
                if (unit.IsPlayerUnit) { return false; }
            } else if (text.IndexOf(SkillData.TargetType.PlayerUnit.ToString()) >= 0) {
                if (!unit.IsPlayerUnit) { return false; }
            }
            if (text.IndexOf(SkillData.TargetType.Entity.ToString()) >= 0) {
                if (unit.uc && unit.uc.c2d && unit.uc.c2d.isTrigger) {
                    return false;
                }
            }
        }
        return true;
    }
    void Awake() {
        if (unit == null) {
            // A skill added without a unit starts disabled, so OnEnable subscribes nothing until
            // Init turns it on.
            enabled = false;
        }
    }
    void OnEnable() {
        //内部技能事件(技能未激活时不添加,由SetEnabled(true)添加)
        if (enabled_) AddInternalEvent();
        // Permanent events are subscribed even while the skill itself is deactivated.
        AddInternalEvent_Permanent();
    }
    void OnDisable() {
        // Disabling the component drops both sets, whatever enabled_ holds.
        RemoveInternalEvent();
        RemoveInternalEvent_Permanent();
    }

    public void Init() {
        OnInit();
        // A skill that can't be switched off is active, though SetUnit_Base found its unit paused.
        if (!canSetEnabled) enabled_ = true;
        // If the component was off, this fires OnEnable; its add calls find the flags already set
        // by SetUnit and return at once.
        enabled = true;
    }
    /// <summary>
    /// Unity calls Start once, before the first Update after the component is first enabled, so for
    /// a skill created without a unit it runs only after Init.
    /// </summary>
    public void Start() {
        //启动
        SetControlKey();
        OnStart();
        // OnStart_ is handed to Timer.Create instead of being called here, so it runs when that
        // timer fires and not within this call.
        Timer.Create(OnStart_, 0);
    }

    public void SetUnit_Base(Unit unit) {
        this.transform = unit.transform;
        //cu
        if (unit as CharacterUnit) {
            this.cu = unit as CharacterUnit;
        }
        //pu
        if (unit as PhysicsUnit) {
            this.pu = unit as PhysicsUnit;
        }
        // Read from the unit's GameObject; null when it has no Rigidbody2D.
        this.r2d = unit.GetComponent<Rigidbody2D>();
        this.uc = unit.uc;
        if (uc) {
            this.c2d = uc.c2d;
        }
        this.us = unit.us;
        // unit is stored before SetEnabled below, so AddInternalEvent, if called there, subscribes
        // to this unit.
        this.unit = unit;
        //设置激活状态
        SetEnabled(!unit.IsPause());
    }
    /// <summary>
    /// 设置技能激活状态
    /// </summary>
    [FunctionInfoAttribute(Name = "设置技能激活状态", Text = "设置·的激活状态为·")]
    public void SetEnabled(bool be) {
        // When switching is locked, enabled_ and the subscriptions stay as they are.
        if (!canSetEnabled) {
            return;
        }
        // Only a real change adds or removes the internal events and fires a hook. OnSKDisable
        // runs after unsubscribing and OnSKEnable after subscribing. Passing the current value
        // just stores it again.
        if (enabled_ != be) {
            if (!be) {
                //内部技能事件
                RemoveInternalEvent();
                OnSKDisable();
            } else {
                //内部技能事件
                AddInternalEvent();
                OnSKEnable();
            }
        }
        enabled_ = be;
    }
    [FunctionInfoAttribute(Name = "技能激活状态", Text = "·的激活状态")]
    public bool GetEnabled() {
        return enabled_;
    }
    /// <summary>
    /// 内部技能事件
    /// </summary>
    private void AddInternalEvent() {
        if (isAddInternalEventEnd) {
            return;
        }
        // With no unit nothing is subscribed and the flag stays false, so a later call can still
        // subscribe.
        if (unit != null) {
            // Subclass events are added first here and removed first in RemoveInternalEvent.
            AddEvent();
            //碰撞器
            if (unit.uc) {
                unit.uc.E_OnEnter_Unit += OnEnter_UnitD;
                unit.uc.E_OnStay_Unit += OnStay_UnitD;
                unit.uc.E_OnExit_Unit += OnExit_UnitD;
                unit.uc.E_OnEnter_CollisionInfo += OnEnter_CollisionInfoD;
                unit.uc.E_OnStay_CollisionInfo += OnStay_CollisionInfoD;
                unit.uc.E_OnExit_CollisionInfo += OnExit_CollisionInfoD;
            }
            //键盘输入事件
            unit.E_AxisMotion += AxisMotion;
            unit.E_AxisMotion_IgnoreCondition += AxisMotion_IgnoreCondition;
            unit.E_LateUpdate += OnLateUpdate;
            unit.E_Update += OnUpdate;
            unit.E_FixedUpdate += OnFixedUpdate;
            unit.E_LateFixedUpdate += OnLateFixedUpdate;
            unit.E_UnitInteraction += OnUnitInteraction;
            // Death and revive go through the unit's callback registry rather than C# events.
            unit.AddUnitEventCallback(UnitEvent.Death, OnDeath);
            unit.AddUnitEventCallback(UnitEvent.Revive, OnRevive);
            isAddInternalEventEnd = true;
        }
    }
    private void RemoveInternalEvent() {
        if (!isAddInternalEventEnd) {
            return;
        }
        // Unsubscribing uses the current unit field, so this must run before unit is replaced.
        if (unit != null) {
            RemoveEvent();
            if (unit.uc) {
                unit.uc.E_OnEnter_Unit -= OnEnter_UnitD;
                unit.uc.E_OnStay_Unit -= OnStay_UnitD;
                unit.uc.E_OnExit_Unit -= OnExit_UnitD;
                unit.uc.E_OnEnter_CollisionInfo -= OnEnter_CollisionInfoD;
                unit.uc.E_OnStay_CollisionInfo -= OnStay_CollisionInfoD;
                unit.uc.E_OnExit_CollisionInfo -= OnExit_CollisionInfoD;
            }
            //键盘输入事件
            unit.E_AxisMotion -= AxisMotion;
            unit.E_AxisMotion_IgnoreCondition -= AxisMotion_IgnoreCondition;
            unit.E_LateUpdate -= OnLateUpdate;
            unit.E_Update -= OnUpdate;
            unit.E_FixedUpdate -= OnFixedUpdate;
            unit.E_LateFixedUpdate -= OnLateFixedUpdate;
            unit.E_UnitInteraction -= OnUnitInteraction;
            unit.RemoveUnitEventCallback(UnitEvent.Death, OnDeath);
            unit.RemoveUnitEventCallback(UnitEvent.Revive, OnRevive);
            isAddInternalEventEnd = false;
        }
    }
    /// <summary>
    /// 内部永久性技能事件
    /// </summary>
    private void AddInternalEvent_Permanent() {
        if (isAddInternalEventEnd_Permanent) {
            return;
        }
        if (unit != null) {
            // These hooks receive the same unit update events as the internal ones, so a subclass
            // overriding both kinds gets both calls while active.
            unit.E_Update += OnUpdate_IC;
            unit.E_LateUpdate += OnLateUpdate_IC;
            unit.E_FixedUpdate += OnFixedUpdate_IC;
            unit.E_LateFixedUpdate += OnLateFixedUpdate_IC;
            // Game.E_PlayerRevive is static, so it keeps a reference to this skill until removed.
            Game.E_PlayerRevive += OnReGame;
            isAddInternalEventEnd_Permanent = true;
        }
    }
    private void RemoveInternalEvent_Permanent() {
        if (!isAddInternalEventEnd_Permanent) {
            return;
        }
        if (unit != null) {
            unit.E_Update -= OnUpdate_IC;
            unit.E_LateUpdate -= OnLateUpdate_IC;
            unit.E_FixedUpdate -= OnFixedUpdate_IC;
            unit.E_LateFixedUpdate -= OnLateFixedUpdate_IC;
            Game.E_PlayerRevive -= OnReGame;
            isAddInternalEventEnd_Permanent = false;
        }

    }
    /// <summary>
    /// 设置一个对象给技能
    /// </summary>
    /// <param name="unit"></param>
    public void SetUnit(Unit unit) {
        // Both remove methods act on the stored unit, so they must run before SetUnit_Base
        // replaces it with the new one.
        RemoveInternalEvent();
        RemoveInternalEvent_Permanent();
        if (unit == null) {
            // A null unit destroys this skill component instead of leaving it unbound.
            GameObject.Destroy(this);
            return;
        }
        SetUnit_Base(unit);
        // Repeats the OnEnable subscriptions for a component that is already enabled, where
        // OnEnable will not fire again.
        if (enabled_) AddInternalEvent();
        AddInternalEvent_Permanent();
        //初始化
        this.Init();
    }
    /// <summary>
    /// 设置控制键
    /// </summary>
    protected virtual void SetControlKey()
    {

    }
    /// <summary>
    /// 添加事件
    /// </summary>
    protected virtual void AddEvent()
    {

    }
    /// <summary>
    /// 删除事件
    /// </summary>
    protected virtual void RemoveEvent()
    {

    }
    /// <summary>
    /// 初始化
    /// </summary>
    protected virtual void OnInit()
    {

    }
    protected virtual void OnStart()
    {

    }
    protected virtual void OnStart_()
    {

    }
    /// <summary>
    /// 键盘输入事件，在读取到对象玩家输入一帧中执行
    /// </summary>
    public virtual void KeyInputStart() {

    }
    /// <summary>
    /// 忽略条件的键盘输入事件，在读取到对象玩家输入一帧中执行
    /// </summary>
    public virtual void KeyInputStart_IgnoreCondition() {

    }
    /// <summary>
    /// 键盘输入事件，在读取到对象玩家输入一帧中持续执行
    /// </summary>
    public virtual void KeyInput() {

    }
    /// <summary>
    /// 忽略条件的键盘输入事件，在读取到对象玩家输入一帧中持续执行
    /// </summary>
    public virtual void KeyInput_IgnoreCondition() {

    }
    /// <summary>
    /// 键盘输入事件，在读取到对象玩家输入一帧中结束执行
    /// </summary>
    public virtual void KeyInputEnd() {

    }
    /// <summary>
    /// 忽略条件的键盘输入事件，在读取到对象玩家输入一帧中结束执行
    /// </summary>
    public virtual void KeyInputEnd_IgnoreCondition() {

    }
    /// <summary>
    /// Subscribed to unit.E_AxisMotion only while the skill is active; the _IgnoreCondition variant
    /// below follows the same rule.
    /// </summary>
    public virtual void AxisMotion(Vector2 axis) {

    }
    public virtual void AxisMotion_IgnoreCondition(Vector2 axis) {

    }

    public void Run() {
        // Set before OnRun, so code run from OnRun sees true unless it changes the flag.
        isRunSuccess = true;
        OnRun();
    }
    public virtual void OnRun() {

    }
    /// <summary>
    /// Each collision dispatcher forwards to the matching hook without the D suffix only when the
    /// other unit passes TargetDetection with collisionUnitTargetType; a null unit is always
    /// dropped.
    /// </summary>
    public virtual void OnEnter_UnitD(Unit targetUnit) {
        if (TargetDetection(targetUnit, collisionUnitTargetType)) {
            OnEnter_Unit(targetUnit);
        }
    }
    public virtual void OnStay_UnitD(Unit targetUnit) {
        if (TargetDetection(targetUnit, collisionUnitTargetType)) {
            OnStay_Unit(targetUnit);
        }
    }
    public virtual void OnExit_UnitD(Unit targetUnit) {
        if (TargetDetection(targetUnit, collisionUnitTargetType)) {
            OnExit_Unit(targetUnit);
        }
    }
    public virtual void OnEnter_CollisionInfoD(UnitCollider.CollisionInfo ci) {
        if (TargetDetection(ci.unit, collisionUnitTargetType)) {
            OnEnter_CollisionInfo(ci);
        }
    }
    public virtual void OnStay_CollisionInfoD(UnitCollider.CollisionInfo ci) {
        if (TargetDetection(ci.unit, collisionUnitTargetType)) {
            OnStay_CollisionInfo(ci);
        }
    }
    public virtual void OnExit_CollisionInfoD(UnitCollider.CollisionInfo ci) {
        if (TargetDetection(ci.unit, collisionUnitTargetType)) {
            OnExit_CollisionInfo(ci);
        }
    }
    public virtual void OnEnter_Unit(Unit targetUnit) {

    }
    public virtual void OnStay_Unit(Unit targetUnit) {

    }
    public virtual void OnExit_Unit(Unit targetUnit) {

    }
    public virtual void OnEnter_CollisionInfo(UnitCollider.CollisionInfo ci) {

    }
    public virtual void OnStay_CollisionInfo(UnitCollider.CollisionInfo ci) {

    }
    public virtual void OnExit_CollisionInfo(UnitCollider.CollisionInfo ci) {

    }
    /// <summary>
    /// Called only while the skill is active, because it belongs to the internal set.
    /// </summary>
    public virtual void OnUpdate() {

    }
    public virtual void OnLateUpdate() {

    }
    public virtual void OnFixedUpdate() {

    }
    public virtual void OnLateFixedUpdate() {

    }
    /// <summary>
    /// Called whenever the component is enabled and bound, even while the skill is deactivated
    /// through SetEnabled.
    /// </summary>
    public virtual void OnUpdate_IC() {

    }
    public virtual void OnLateUpdate_IC() {

    }
    public virtual void OnFixedUpdate_IC() {

    }
    public virtual void OnLateFixedUpdate_IC() {

    }
    /// <summary>
    /// Called from the static Game.E_PlayerRevive event while the permanent set is subscribed.
    /// </summary>
    public virtual void OnReGame() {

    }
    public virtual void OnSKEnable() {

    }
    public virtual void OnSKDisable() {

    }
    /// <summary>
    /// 当技能绑定的对象复活时
    /// </summary>
    public virtual void OnRevive () {

    }
    /// <summary>
    /// 当技能绑定的对象死亡时
    /// </summary>
    public virtual void OnDeath () {

    }
    /// <summary>
    /// 对象交互动作
    /// </summary>
    public virtual void OnUnitInteraction (Unit target) {

    }
}
