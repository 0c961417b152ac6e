/*
 * Defines the base game unit and the operations that FunctionInfo attributes expose: creation from
 * unit data, per-unit event callbacks, timed movement and scaling, size, pivot, rotation and flip
 * handling, death and pause states, and skill dispatch from control keys. Create picks a component
 * class from the data's unitType, assigns identity and a copy of the data through SetUnitData,
 * registers the unit with UnitManager and then builds its skills. Callbacks are stored per
 * UnitEvent in unitEventDic, and RunUnitEvnet publishes the firing unit in the static triggerUnit
 * while they run. Move_ and Scale_ calls only record targets and speeds; UpdateBehavior advances
 * them by one fixed step each time UMFixedUpdate is called. The state list sets canControl and
 * canUseSkill, which gate update events, axis input and skill use.
 */
using System.Collections.Generic;
using QuareTor;
using UnityEngine;

[FunctionClassInfo(Name = "单位", Index = 2)]
public class Unit : MonoBehaviour {
    public delegate void D_AxisMotion(Vector2 axis);

    public delegate void D_Callback();

    public delegate void D_UnitInteraction(Unit target);

    public delegate void D_Update();

    public enum DeathMode {
        /// <summary>
        /// 不做任何处理
        /// </summary>
        None,

        /// <summary>
        /// 播放Death动作
        /// </summary>
        Animation
    }

    #region RegisteredUnitEvent

    /// <summary>
    /// Pairs a trigger with the event it listens for, so the static Registered... methods can hand
    /// both to UnitManager as one object.
    /// </summary>
    public class RegisteredUnitEventInfo {
        public TriggerData td;
        public UnitEvent ue;
    }

    #endregion

    #region CreateParameter

    /// <summary>
    /// Options read by Create; passing null there makes Create use the shared static instance cp
    /// instead.
    /// </summary>
    public class CreateParameter {
        public bool copyUnitData;
        public PlaceUnitData pud;
        private Level level;
        public bool createSkill = true;

        public Level Level {
            get {
                // The level is resolved when the property is read, so an unset parameter yields
                // whatever LevelManager.CurrentLevel is at the moment Create runs, not when the
                // parameter was built.
                if (level == null) return LevelManager.CurrentLevel;
                return level;
            }
            set { level = value; }
        }
    }

    #endregion

    #region 静态数据

    /// <summary>
    /// Shared default for every Create call given a null parameter, so changing its fields changes
    /// the defaults for all such later calls.
    /// </summary>
    private static CreateParameter cp = new CreateParameter();

    /// <summary>
    /// RunUnitEvnet sets this to the firing unit before its callbacks and back to null after them.
    /// </summary>
    public static Unit triggerUnit; //触发单位

    public static Unit targetUnit; //目标单位

    public static Unit thisUnit; //自身单位

    /// <summary>
    /// Create assigns this before OnCreateEnd and InitSkill run, so code called from those steps
    /// already sees the new unit here.
    /// </summary>
    public static Unit lastCreatedUnit; //最后创建的单位

    [FunctionInfo(Name = "最后移动的坐标")]
    public static Vector2 lastMovePos;

    [FunctionInfo(Name = "最后输入的控制键")]
    public static ControlKey lastInputControlKey;

    #endregion

    #region 内置数据

    private CharacterUnit cu_;
    private PhysicsUnit pu_;

    public PlaceUnitData pud; //放置单位数据

    [SerializeField]
    protected UnitData ud; //该单位的单位数据

    /// <summary>
    /// Created on first access through StateList; holds at most one entry per UnitStateType because
    /// AddState rejects duplicates.
    /// </summary>
    protected List<UnitState> stateList;

    public string ID; //单位ID

    public VarData pointer; //指针

    public UnitCollider uc; //单位碰撞体

    public UnitSprite us; //单位精灵

    public UnitAnimation ua; //单位动画

    protected Level level; //单位所在关卡

    protected Skill currentUseSkill;

    private bool isPlayerUnit;

    private Dictionary<string, object> varDataDic;

    /// <summary>
    /// Facing angle in the unit's own frame; GetDirection turns it into a world vector, and
    /// SetUnitData reloads it from the unit data.
    /// </summary>
    private float defDirectionAngle;

    /// <summary>
    /// Reused by GetRect on every call, which resets its size and centre before filling it in.
    /// </summary>
    private Rect rect;

    /// <summary>
    /// Death fade progress, counted down from 1 to 0 in Update; 0 means no fade is running.
    /// </summary>
    private float deathVanishTime_;

    protected Player player;

    /// <summary>
    /// Scratch buffer reused by GetSkills; it is cleared on every call, and callers receive a
    /// separate array.
    /// </summary>
    private List<Skill> controlKeySkillList;

    /// <summary>
    /// When this skill matches the pressed key, GetSkills returns it alone and drops every other
    /// matching skill.
    /// </summary>
    public Skill lockKeySkill;

    /// <summary>
    /// Callbacks per event in registration order; a list for an event is created on the first
    /// registration and kept afterwards, even when it becomes empty.
    /// </summary>
    private Dictionary<UnitEvent, List<D_Callback>> unitEventDic = new Dictionary<UnitEvent, List<D_Callback>>();

    protected List<Skill> skillList = new List<Skill>();

    protected bool canUseSkill = true;

    protected bool canControl = true;

    /// <summary>
    /// Desired active flag; Update copies it onto the GameObject, so SetActive(false) takes effect
    /// on the next Update call rather than immediately.
    /// </summary>
    private bool activeSelf = true;

    /// <summary>
    /// Pivot measured in half sizes: (0,0) is the sprite centre and (1,1) lies half the width along
    /// +x and half the height along +y.
    /// </summary>
    private Vector2 pivot = Vector2.zero;

    public DeathMode dm = DeathMode.Animation;

    /// <summary>
    /// Length of the death fade in seconds; Update divides the frame time by it to advance the
    /// fade.
    /// </summary>
    private float deathVanishTime = 1;

    #endregion

    #region 函数方法

    /// <summary>
    /// Looks for the Unit component on the object itself, then on its direct parent only, so it
    /// finds a unit from its sprite or collider child.
    /// </summary>
    public static Unit Get(GameObject g) {
        if (g == null) return null;
        var u = g.GetComponent<Unit>();
        if (u == null) u = g.transform.parent.GetComponent<Unit>();
        return u;
    }

    /// <summary>
    /// Each assignment also adds "CU" or "PU" to the unit data's target types, so UnitComparison by
    /// type matches units given these roles.
    /// </summary>
    public CharacterUnit cu { get { return cu_; } set { cu_ = value; UD.AddTargetType("CU"); } }
    public PhysicsUnit pu { get { return pu_; } set { pu_ = value; UD.AddTargetType("PU"); } }

    [FunctionInfo(Name = "单位事件", Text = "当··", Type = "E", Explain = "请勿使用带X的事件")]
    public void RegisteredUnitEvent(TriggerData td, UnitEvent ue) {
        AddUnitEventCallback(ue, td.Run);
    }

    [FunctionInfo(Name = "玩家单位事件", Text = "当玩家单位·", Type = "E", Explain = "请勿使用带X的事件")]
    public static void RegisteredPlayerUnitEvent(TriggerData td, UnitEvent ue) {
        var info = new RegisteredUnitEventInfo();
        info.td = td;
        info.ue = ue;
        UnitManager.GetInstance().AddRegisteredPlayerUnitEventInfo(info);
    }

    [FunctionInfo(Name = "任意单位事件", Text = "当任意单位·", Type = "E", Explain = "请勿使用带X的事件")]
    public static void RegisteredAnyUnitEvent(TriggerData td, UnitEvent ue) {
        var info = new RegisteredUnitEventInfo();
        info.td = td;
        info.ue = ue;
        UnitManager.GetInstance().AddRegisteredUnitEventInfo(info);
    }

    /// <summary>
    /// The same callback may be added more than once; it is then invoked once per registration when
    /// the event fires.
    /// </summary>
    public void AddUnitEventCallback(UnitEvent ue, D_Callback callback) {
        List<D_Callback> cblist = null;
        if (unitEventDic.ContainsKey(ue)) cblist = unitEventDic[ue];
        else {
            cblist = new List<D_Callback>();
            unitEventDic.Add(ue, cblist);
        }

        cblist.Add(callback);
    }

    /// <summary>
    /// List.Remove drops only the first occurrence, so a callback registered twice needs two calls
    /// to remove it completely.
    /// </summary>
    public void RemoveUnitEventCallback(UnitEvent ue, D_Callback callback) {
        List<D_Callback> cblist = null;
        if (unitEventDic.ContainsKey(ue)) cblist = unitEventDic[ue];
        if (cblist != null && cblist.Contains(callback)) cblist.Remove(callback);
    }

    /// <summary>
    /// Does nothing when no callback was ever registered for the event; otherwise triggerUnit, and
    /// triggetCU for character units, point at this unit while the callbacks run.
    /// </summary>
    public void RunUnitEvnet(UnitEvent ue) {
        if (unitEventDic.ContainsKey(ue)) {
            triggerUnit = this;
            if (this is CharacterUnit) CharacterUnit.triggetCU = (CharacterUnit) this;
            var list = unitEventDic[ue];
            // Count is read on every pass, so a callback that adds another callback for the same
            // event causes it to run in this same dispatch.
            for (var i = 0; i < list.Count; i++) list[i]();
            // These are cleared rather than restored, so if a callback fires another unit's event,
            // triggerUnit is null for the rest of the outer callback.
            triggerUnit = null;
            CharacterUnit.triggetCU = null;
        }
    }

    [FunctionInfo(Name = "触发单位", Type = "R", Explain = "响应事件的触发单位，如事件为[任意单位死亡],则触发单位 = 死亡的单位,事件为[任意单位移动结束],触发单位 = 移动结束的单位")]
    public static Unit GetTriggerUnit() {
        return triggerUnit;
    }

    [FunctionInfo(Name = "目标单位", Type = "R", Explain = "对应事件的目标。如单位被碰撞，则目标单位 = 被碰撞的单位")]
    public static Unit GetTargetUnit() {
        return targetUnit;
    }

    [FunctionInfo(Name = "自身单位", Type = "R", Explain = "通常用来代指技能的拥有者")]
    public static Unit GetThisUnit() {
        return thisUnit;
    }

    [FunctionInfo(Name = "最后创建的单位", Type = "R")]
    public static Unit GetLastCreatedUnit() {
        return lastCreatedUnit;
    }

    [FunctionInfo(Name = "随机玩家单位", Type = "R", Explain = "随机获取一个玩家的单位")]
    public static Unit GetRandomPlayerUnit() {
        // Random.Range with integer arguments excludes the upper bound, so the index stays within
        // the player list; the first unit of that player is returned.
        return PlayerManager.GetInstance().list[Random.Range(0, PlayerManager.GetInstance().list.Count)].uc.GetUnit(0);
    }

    [FunctionInfo(Name = "主机玩家单位", Type = "R", Explain = "注意：这个函数只适用于单人游戏。返回值为第一个玩家所控制的单位")]
    public static Unit GetPlayerUnit() {
        return PlayerManager.GetInstance().list[0].uc.GetUnit(0);
    }

    [FunctionInfo(Name = "指定玩家单位", Type = "R", Explain = "从玩家·中获取单位")]
    public static Unit GetSpecifyPlayerUnit(Player p) {
        return p.uc.GetUnit(0);
    }

    protected List<UnitState> StateList {
        get {
            if (stateList == null) stateList = new List<UnitState>();
            return stateList;
        }
    }

    public object Pointer { get { return pointer != null ? pointer.Get(false) : null; } }

    public event D_AxisMotion E_AxisMotion;
    public event D_AxisMotion E_AxisMotion_IgnoreCondition;
    public event D_Update E_Update;
    public event D_Update E_FixedUpdate;
    public event D_Update E_LateFixedUpdate;
    public event D_Update E_LateUpdate;
    public event D_UnitInteraction E_UnitInteraction;

    /// <summary>
    /// Any assignment, true or false, adds "Player" to the target types.
    /// </summary>
    public bool IsPlayerUnit { get { return isPlayerUnit; } set { isPlayerUnit = value; UD.AddTargetType("Player"); } }

    [FunctionInfo(Name = "是玩家单位", Text = "·是玩家单位", Type = "R")]
    public bool TIsPlayerUnit() {
        return IsPlayerUnit;
    }

    public UnitData UD { get { return ud; } set { ud = value; } }

    [FunctionInfo(Name = "单位数据", Text = "·的单位数据", Type = "R")]
    public UnitData GetUnitData() {
        return UD;
    }

    public Vector2 Pos2D { get { return transform.position; } }

    public Vector2 Pos2D_Local { get { return transform.localPosition; } }
    public Level Level { get { return level; } set { level = value; } }

    public void SetTag(string tag) {
        var trans = gameObject.GetComponentsInChildren<Transform>();
        for (var i = 0; i < trans.Length; i++) trans[i].tag = tag;
    }

    [FunctionInfo(Name = "单位数据类型比较", Text = "如果·的数据类型··", Type = "R")]
    public bool UnitDataComparison(ComparisonOperator2 co2, UnitData ud) {
        // Two unit data objects are treated as the same type when their id fields are equal, and
        // the result is passed through the comparison operator.
        return co2.Get(GetUnitData().id == ud.id);
    }

    [FunctionInfo(Name = "单位类型比较", Text = "如果·的类型··", Type = "R")]
    public bool UnitComparison(ComparisonOperator2 co2, string type) {
        // Only the operator values "==" and "!=" can yield true; any other operator value makes
        // the comparison false.
        if (TargetTypeManager.Detection(UD.targetType, type) && co2.value == "==" ||
            !TargetTypeManager.Detection(UD.targetType, type) && co2.value == "!=")
            return true;
        return false;
    }

    [FunctionInfo(Name = "单位比较", Text = "如果···", Type = "R")]
    public bool UnitComparison(ComparisonOperator2 co2, Unit targetUnit) {
        if (this == targetUnit && co2.value == "==" ||
            this != targetUnit && co2.value == "!=")
            return true;
        return false;
    }

    [FunctionInfo(Name = "创建", Text = "创建一个·在·")]
    public static Unit TCreate(UnitData ud, Vector2 pos) {
        return Create(ud, pos, null);
    }

    [FunctionInfo(Name = "删除", Text = "删除·")]
    public void Delete() {
        // Unity's overloaded equality reports a destroyed component as null, so a delayed Delete
        // on a unit that is already gone returns here.
        if (this == null) return;
        Delete_();
    }

    private void Delete_() {
        // The Delete and DeathOrDelete events run before the collider is disabled and the unit
        // leaves UnitManager, so handlers still see it registered and colliding.
        RunUnitEvnet(UnitEvent.Delete);
        RunUnitEvnet(UnitEvent.DeathOrDelete);
        SetCollisionEnabled(false);
        UnitManager.GetInstance().RemoveUnit(this);
        Destroy(gameObject);
    }

    public Dictionary<string, object> VarDataDic {
        get {
            if (varDataDic == null) varDataDic = new Dictionary<string, object>();
            return varDataDic;
        }
    }

    private void OnDestroy() {
        // Releases the per-unit variable store when Unity destroys the object; VarDataDic would
        // build a fresh empty one if it were read afterwards.
        if (varDataDic != null) {
            varDataDic.Clear();
            varDataDic = null;
        }
    }

    [FunctionInfo(Name = "删除(指定时间)", Text = "删除·，在·秒后")]
    public void Delete_I(float time) {
        // The timer calls the public Delete, whose null check covers a unit that was destroyed
        // before the delay ran out.
        Timer.Create(Delete, time);
    }

    [FunctionInfo(Name = "设置显示状态", Text = "设置·的显示状态为·")]
    public void SetActive(bool be) {
        // Hiding pauses the unit, which disables its skills, zeroes its axis input and adds the
        // Pause state; showing reverses these steps.
        if (!be)
            Pause();
        else
            UnPause();
        activeSelf = be;
        // Only activation happens here; deactivation is left to Update, which compares activeSelf
        // with the GameObject's own flag.
        if (be) gameObject.SetActive(be);
    }

    [FunctionInfo(Name = "是显示的", Text = "·是显示的")]
    public bool GetActive() {
        return gameObject.activeSelf;
    }

    [FunctionInfo(Name = "设置精灵图片", Text = "设置·的精灵图片为·，是否保持当前大小·")]
    public void SetSprite(Sprite sp, bool holdSize = true) {
        if (!us) return;
        us.SetSprite(sp);
        // With holdSize the current displayed size is re-applied to the new sprite; otherwise the
        // size is derived from the sprite and the initial sprite size.
        if (holdSize)
            us.SetSpriteSize(us.GetSpriteSize());
        else
            us.SetSpriteSize(Tool.GetSpriteSize(sp, us.initSpriteSize));
        // lockPos true re-centres the sprite around the pivot without moving the unit's transform.
        UpdatePivot(true);
    }

    [FunctionInfo(Name = "设置精灵图片(ID)", Text = "设置·的精灵图片为·，是否保持当前大小·")]
    public void SetSprite_ID(string id, bool holdSize = true) {
        SetSprite(SpriteManager.GetSprite(id, false), holdSize);
    }

    [Info(Name = "精灵图片", Text = "·的精灵图片")]
    public Sprite GetSprite() {
        if (!us) return null;
        return us.sr.sprite;
    }

    [FunctionInfo(Name = "设置精灵图片显示类型", Text = "设置·的精灵图片显示类型为·")]
    public void SetSpriteDrawMode(SpriteDrawMode sdm) {
        if (us) us.SetSpriteDrawMode(sdm);
    }

    [FunctionInfo(Name = "精灵图片显示类型", Text = "·的精灵图片显示类型")]
    public SpriteDrawMode GetSpriteDrawMode() {
        if (us) return us.GetSpriteDrawMode();
        return SpriteDrawMode.Simple;
    }

    [FunctionInfo(Name = "设置所在关卡", Text = "设置·的所在关卡为·")]
    public void SetLevel(Level level) {
        this.level = level;
        // Reparents under the level's transform; Revive calls this to put a revived unit back
        // under its level.
        transform.SetParent(level.transform);
    }

    [FunctionInfo(Name = "所在关卡", Text = "·的所在关卡", Type = "R")]
    public Level GetLevel() {
        return level;
    }

    public void PermanentlyDelete() {
        // Only placed units (those with pud) get their archive entry flagged as deleted; the flag
        // is keyed by ID before the normal delete path runs.
        if (pud != null) {
            var uad = GameData.GetInstance().Gad.GetUnitArchiveData(ID, true);
            uad.isDelete = true;
        }

        Delete_();
    }

    public void AddArchiveData(string key, object obj) {
        // Writes go to the cache archive, while ContainsArchiveData and GetArchiveData read
        // Game.GameArchiveData, so a value just added is visible to them only once that archive
        // holds it.
        var uad = Game.CacheGameArchiveData.GetUnitArchiveData(ID, true);
        uad.Add(key, obj);
    }

    public bool ContainsArchiveData(string key) {
        var uad = Game.GameArchiveData.GetUnitArchiveData(ID, false);
        if (uad != null) return uad.Contains(key);
        return false;
    }

    public T GetArchiveData<T>(string key) {
        var uad = Game.GameArchiveData.GetUnitArchiveData(ID, false);
        // An absent archive entry yields default(T), so 0, false or null cannot be told apart from
        // a missing key without ContainsArchiveData.
        if (uad != null) return uad.Get<T>(key);
        return default(T);
    }

    [FunctionInfo(Name = "单位之间角度", Text = "·与·之间的角度", Type = "R")]
    public float GetTargetUnitIncludedAngle(Unit target) {
        Debug.Log(Math.GetVecotrIncludedAngle(target.GetPos(0), GetPos(0)));
        return Math.GetVecotrIncludedAngle(target.GetPos(0), GetPos(0));
    }

    [FunctionInfo(Name = "面向单位", Text = "使·面向·，使用偏移·")]
    public void LookAt(Unit target, float offset = 0) {
        LookAt_Pos(target.GetPos(0), offset);
    }

    [FunctionInfo(Name = "面向坐标", Text = "使·面向·，使用偏移·")]
    public void LookAt_Pos(Vector2 pos, float offset = 0) {
        // Only the z rotation changes; x and y Euler angles are kept, and offset is added to the
        // angle from the unit to pos.
        transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, Math.GetVecotrIncludedAngle(pos, GetPos(0)) + offset);
    }

    private void UpdateBehavior() {
        // Movement runs only while a move is active and the speed is non-zero; a speed of 0 pauses
        // movement without ending it or firing MoveEnd.
        if (isMove && moveSpeed != 0) {
            // Distance for one fixed step: speed 2 with a fixed step of 0.02 s moves 0.04 units
            // per call.
            currentMoveDis = moveSpeed * Time.fixedDeltaTime;
            // A positive remaining maximum caps the step, so the unit never travels past the limit
            // in the final step.
            if (maxMoveDis > 0)
                if (currentMoveDis > maxMoveDis)
                    currentMoveDis = maxMoveDis;
            // A real target means a point-to-point move; the null sentinel means a continuous move
            // along moveDirection.
            if (moveTarget != Data.NullVector2) {
                SetPos(Vector2.MoveTowards(GetPos(0), moveTarget, currentMoveDis), moveMode);
                // MoveTowards lands exactly on the target once the remaining distance is within
                // one step, so this equality ends the move, clears the speed and fires MoveEnd.
                if (GetPos(0) == moveTarget) {
                    moveTarget = Data.NullVector2;
                    moveSpeed = 0;
                    IsMove = false;
                }
            }
            else {
                SetPos(GetPos(0) + moveDirection * currentMoveDis, moveMode);
            }

            // The remaining distance shrinks by each step; when it reaches 0 the move ends, e.g. a
            // limit of 0.1 at 0.04 per step ends after 3 calls.
            if (maxMoveDis > 0) {
                maxMoveDis -= currentMoveDis;
                if (maxMoveDis <= 0) IsMove = false;
            }
        }

        // Each step adds speed × fixed step to scaleSize, the total scaled so far, and applies
        // that increment as a size offset.
        if (isScale && scaleSpeed != Vector2.zero) {
            currentScaleSize = scaleSpeed * Time.fixedDeltaTime;
            scaleSize += currentScaleSize;
            if (maxScaleSize != Vector2.zero) {
                // On overshoot the step is trimmed so the total lands exactly on the target:
                // target x 2, total 2.03 after this step, so 0.03 is removed from the increment
                // and that axis stops.
                if (Mathf.Abs(scaleSize.x) >= Mathf.Abs(maxScaleSize.x)) {
                    currentScaleSize.x -= scaleSize.x - maxScaleSize.x;
                    scaleSpeed.x = 0;
                    scaleSize.x = maxScaleSize.x;
                }

                // An axis whose target offset is 0 satisfies this test on the first step and stops
                // at once, because its absolute total is never below 0.
                if (Mathf.Abs(scaleSize.y) >= Mathf.Abs(maxScaleSize.y)) {
                    currentScaleSize.y -= scaleSize.y - maxScaleSize.y;
                    scaleSpeed.y = 0;
                    scaleSize.y = maxScaleSize.y;
                }
            }

            SetSizeOffset(currentScaleSize);
            // Scaling ends and fires ScaleEnd only when both axis speeds have been zeroed; with a
            // zero maximum offset no clamp applies and scaling continues until StopScale.
            if (scaleSpeed == Vector2.zero) IsScale = false;
        }
    }

    #region 移动

    private float currentMoveDis; //当前帧移动的距离
    private Vector2 moveTarget; //移动目标点
    private Vector2 moveDirection; //移动方向

    private float moveSpeed; //移动速度

    private float maxMoveDis; //最大移动距离 小于等于0 表示移动至目标点

    private int moveMode; //移动模式

    private bool isMove;

    /// <summary>
    /// Every assignment fires MoveStart or MoveEnd, even if the value is unchanged, and starting a
    /// move resets moveMode to world coordinates.
    /// </summary>
    private bool IsMove {
        get { return isMove; }
        set {
            isMove = value;
            if (isMove) {
                RunUnitEvnet(UnitEvent.MoveStart);
                moveMode = 0;
            }
            else {
                RunUnitEvnet(UnitEvent.MoveEnd);
            }
        }
    }

    [FunctionInfo(Name = "移动(立即)", Text = "使·移动到·,使用模式·", Explain = "模式：0为世界坐标，1为局部坐标")]
    public void Move(Vector2 pos, int mode = 0) {
        // Fires both move events around an instant SetPos without changing isMove, so an ongoing
        // timed move keeps running afterwards.
        RunUnitEvnet(UnitEvent.MoveStart);
        SetPos(pos, mode);
        RunUnitEvnet(UnitEvent.MoveEnd);
    }

    [FunctionInfo(Name = "移动(立即、偏移)", Text = "使·移动到·,使用模式·", Explain = "模式：0为世界坐标，1为局部坐标")]
    public void Move_Offset(Vector2 offset, int mode = 0) {
        RunUnitEvnet(UnitEvent.MoveStart);
        SetPos(GetPos() + offset, mode);
        RunUnitEvnet(UnitEvent.MoveEnd);
    }

    [FunctionInfo(Name = "移动(指定时间、位置)", Text = "使·在·秒内移动到·"),
     VarDataDefaultValue(Index = 0, Value = 2)]
    public void Move_TimePos(float time, Vector2 pos) {
        // A time of 0 is treated as 1 second to avoid dividing by zero.
        if (time == 0) time = 1;
        // Speed = distance / time: 4 units away over 2 s gives speed 2; the distance uses the
        // current moveMode, but the move itself then runs in world mode.
        Move_SpeedPos(Vector2.Distance(GetPos(moveMode), pos) / time, pos);
    }

    [FunctionInfo(Name = "移动(指定速度、位置)", Text = "使·以·的速度移动到·"),
     VarDataDefaultValue(Index = 0, Value = 2)]
    public void Move_SpeedPos(float speed, Vector2 pos) {
        // maxMoveDis is left as it was, so a positive limit from an earlier call still caps this
        // trip and can end it before the target.
        moveTarget = pos;
        moveSpeed = speed;
        IsMove = true;
    }

    [FunctionInfo(Name = "持续移动(指定速度、方向)", Text = "使·以·的速度向·方向移动，最大移动距离·", Explain = "最大距离 <=0 表示不会自动停止"),
     VarDataDefaultValue(Index = 0, Value = 2)]
    public void LastsMove_SpeedDir(float speed, Vector2 pos, float maxDis = 0) {
        moveTarget = Data.NullVector2;
        maxMoveDis = maxDis;
        moveSpeed = speed;
        // The direction points from the current position to pos and is normalised; if pos equals
        // the current position Unity's Normalize yields zero and the unit does not move.
        moveDirection = pos - GetPos(moveMode);
        moveDirection.Normalize();
        IsMove = true;
    }

    [FunctionInfo(Name = "持续移动(指定速度、角度)", Text = "使·以·的速度向·角度移动，最大移动距离·", Explain = "最大距离 <=0 表示不会自动停止"),
     VarDataDefaultValue(Index = 0, Value = 2)]
    public void LastsMove_SpeedAngle(float speed, float angle, float maxDis = 0) {
        // The angle becomes a unit vector added to the current world position, so the direction
        // equals that vector.
        LastsMove_SpeedDir(speed, GetPos(0) + Tool.AngleToVector_New(angle), maxDis);
    }

    [FunctionInfo(Name = "设置移动模式", Text = "设置·的移动模式为·", Explain = "0表示使用世界坐标移动，1表示使用局部坐标移动")]
    public void SetMoveMode(int mode) {
        // Starting a move through IsMove resets the mode to 0, so this call has to come after the
        // move starts to keep local mode.
        moveMode = mode;
    }

    [FunctionInfo(Name = "设置最大移动距离", Text = "设置·的最大移动距离·")]
    public void SetMaxMoveDis(float maxDis) {
        maxMoveDis = maxDis;
    }

    [FunctionInfo(Name = "最大移动距离", Text = "·的最大移动距离")]
    public float GetMaxMoveDis() {
        return maxMoveDis;
    }

    [FunctionInfo(Name = "设置移动速度", Text = "设置·的移动速度为·")]
    public void SetMoveSpeed(float speed) {
        moveSpeed = speed;
    }

    [FunctionInfo(Name = "移动速度", Text = "·的移动速度")]
    public float GetMoveSpeed() {
        return moveSpeed;
    }
    
    [FunctionInfo(Name = "停止移动", Text = "使·停止移动")]
    public void StopMove() {
        IsMove = false;
    }
  
    [FunctionInfo(Name = "在移动中", Text = "·在移动中", Type = "R")]
    public bool TIsMove() {
        return IsMove;
    }

    #endregion

    #region 缩放

    private bool isScale;
    private Vector2 scaleSpeed;
    private Vector2 scaleSize;
    private Vector2 maxScaleSize;
    private Vector2 currentScaleSize;

    private bool IsScale {
        get { return isScale; }
        set {
            isScale = value;
            if (isScale)
                RunUnitEvnet(UnitEvent.ScaleStart);
            else
                RunUnitEvnet(UnitEvent.ScaleEnd);
        }
    }

    [FunctionInfo(Name = "缩放(立即、固定大小)", Text = "使·缩放到·大小")]
    public void Scale(Vector2 size) {
        SetSize(size);
    }

    [FunctionInfo(Name = "缩放(指定时间、固定大小)", Text = "使·在·秒内缩放到·大小"),
     VarDataDefaultValue(Index = 0, Value = 2)]
    public void Scale_TimeSize(float time, Vector2 size) {
        // The target size becomes an offset from the current size, which the offset variants then
        // animate.
        Scale_TimeOffsetSize(time, size - GetSize());
    }

    [FunctionInfo(Name = "缩放(指定速度、固定大小)", Text = "使·以·的速度缩放到·大小")]
    public void Scale_SpeedSize(Vector2 speed, Vector2 size) {
        Scale_SpeedOffsetSize(speed, size - GetSize());
    }

    [FunctionInfo(Name = "缩放(立即、偏移大小)", Text = "使·缩放偏移·大小")]
    public void Scale_Offset(Vector2 size) {
        SetSizeOffset(size);
    }

    [FunctionInfo(Name = "缩放(指定时间、偏移大小)", Text = "使·在·秒内缩放偏移·大小"),
     VarDataDefaultValue(Index = 0, Value = 2)]
    public void Scale_TimeOffsetSize(float time, Vector2 offsetSize) {
        // Speed per axis = offset / time: an offset (2, 1) over 2 s scales at (1, 0.5) per second;
        // a time of 0 counts as 1 s.
        if (time == 0) time = 1;
        Scale_SpeedOffsetSize(new Vector2(offsetSize.x / time, offsetSize.y / time), offsetSize);
    }

    [FunctionInfo(Name = "缩放(指定速度、偏移大小)", Text = "使·以·的速度缩放偏移·大小")]
    public void Scale_SpeedOffsetSize(Vector2 speed, Vector2 offsetSize) {
        scaleSpeed = speed;
        // The accumulated total is reset so the clamp in UpdateBehavior measures only this scaling
        // run.
        scaleSize = Vector2.zero;
        maxScaleSize = offsetSize;
        IsScale = true;
    }

    [FunctionInfo(Name = "设置缩放速度", Text = "设置·的缩放速度为·")]
    public void SetScaleSpeed(Vector2 speed) {
        scaleSpeed = speed;
    }

    [FunctionInfo(Name = "缩放速度", Text = "·的缩放速度")]
    public Vector2 GetScaleSpeed() {
        return scaleSpeed;
    }
        
    [FunctionInfo(Name = "设置最大缩放大小", Text = "设置·的最大缩放大小为·")]
    public void SetScaleSize(Vector2 size) {
        maxScaleSize = size;
    }
        
    [FunctionInfo(Name = "最大缩放大小", Text = "·的最大缩放大小")]
    public Vector2 GetScaleSize() {
        return maxScaleSize;
    }
    [FunctionInfo(Name = "停止缩放", Text = "使·停止缩放")]
    public void StopScale() {
        IsScale = false;
    }
        
    [FunctionInfo(Name = "在缩放中", Text = "·在缩放中", Type = "R")]
    public bool TIsScale() {
        return IsScale;
    }

    #endregion

    #region 方向

    [FunctionInfo(Name = "设置默认方向角度", Text = "设置·的默认方向角度为·")]
    public void SetDefDirectionAngle(float angle) {
        defDirectionAngle = angle;
    }

    [FunctionInfo(Name = "默认方向角度", Text = "·的默认方向角度")]
    public float GetDefDirectionAngle() {
        return defDirectionAngle;
    }

    [FunctionInfo(Name = "单位方向", Text = "·的方向", Type = "R")]
    public Vector2 GetDirection() {
        // The default angle becomes a local vector, divided by the absolute scale per axis so
        // TransformVector applies rotation and the sign of any flip but not the scale size.
        var v = Tool.AngleToVector_New(defDirectionAngle);
        if (transform.localScale != Vector3.one) {
            // With x scale 2 the local (1, 0) becomes (0.5, 0), and TransformVector multiplies it
            // back to length 1 along the rotated axis; a zero scale axis is left undivided.
            if (transform.localScale.x != 0) v.x /= Mathf.Abs(transform.localScale.x);
            if (transform.localScale.y != 0) v.y /= Mathf.Abs(transform.localScale.y);
        }

        return transform.TransformVector(v);
    }

    #endregion

    public Rect GetRect() {
        if (us) {
            // Size is set before centre because Rect keeps its minimum corner when resized;
            // setting the centre last places the rectangle around the unit's position.
            rect.center = Vector2.zero;
            rect.size = Vector2.zero;
            rect.size = GetSize();
            rect.center = GetPos();
            return rect;
        }

        return new Rect();
    }

    public static Unit Create(UnitData ud) {
        return Create(ud, Data.NullVector2, null);
    }

    public static Unit Create(string type) {
        return Create(type, Data.NullVector2, null);
    }

    /// <summary>
    /// The type string is looked up in the game's unit data collection before the main overload
    /// runs.
    /// </summary>
    public static Unit Create(string type, Vector3 pos, CreateParameter cp = null) {
        return Create(GameData.GetInstance().uda.GetUnitData(type), pos, cp);
    }

    public static Unit Create(UnitData ud, Vector3 pos, CreateParameter cp = null) {
        // Missing data is logged and replaced with a default UnitData, so creation still produces
        // a unit.
        if (ud == null) {
            Debug.LogError("使用了空的单位数据");
            ud = new UnitData();
        }

        var g = new GameObject("Unit");
        if (cp == null) cp = Unit.cp;
        Unit u;
        // unitType chooses the component: the MU/PU families get a PhysicsUnit, RU and CU a
        // CharacterUnit, and anything else a plain Unit.
        if (g.GetComponent<Unit>())
            u = g.GetComponent<Unit>();
        else if (ud.unitType == "MU" || ud.unitType == "PU")
            u = g.AddComponent<PhysicsUnit>();
        else if (ud.unitType == "MUS" || ud.unitType == "PUS") {
            // The S variants make the rigidbody kinematic, so physics forces no longer move it.
            u = g.AddComponent<PhysicsUnit>();
            ((PhysicsUnit) u).r2d.isKinematic = true;
        }
        else if (ud.unitType == "MUL" || ud.unitType == "PUL") {
            // The L variants freeze all rigidbody constraints, locking both position and rotation.
            u = g.AddComponent<PhysicsUnit>();
            ((PhysicsUnit) u).r2d.constraints = RigidbodyConstraints2D.FreezeAll;
        }
        else if (ud.unitType == "RU" || ud.unitType == "CU") //角色单位
            u = g.AddComponent<CharacterUnit>();
        else
            u = g.AddComponent<Unit>();
        // The level is assigned before data and skills are set up; Start later parents the unit
        // under it if the unit still has no parent.
        u.level = cp.Level;
        g.transform.localPosition = pos;
        // Placed units take their ID, pointer, flip and rotation from the placement data, so the
        // ID stays stable between loads.
        if (cp.pud != null) {
            u.pud = cp.pud;
            u.ID = cp.pud.ID;
            u.pointer = cp.pud.pointer;
            u.SetFlipX(cp.pud.flipX);
            u.SetFlipY(cp.pud.flipY);
            u.transform.eulerAngles = cp.pud.rotate.ToVecotr3();
        }
        else {
            // Units without placement data get the GameObject's instance ID, which is unique only
            // for the current session.
            u.ID = g.GetInstanceID().ToString();
        }

        // Both branches copy the data exactly once: explicitly here with copy=false, or inside
        // SetUnitData with its default copy=true.
        if (cp.copyUnitData) {
            ud = (UnitData) Tool.CopyOjbect(ud);
            u.SetUnitData(ud, false);
        }
        else {
            u.SetUnitData(ud);
        }

        // After this line ud points at the copy the unit now owns rather than the caller's object.
        ud = u.ud;
        UnitManager.GetInstance().AddUnit(u);
        lastCreatedUnit = u;
        u.OnCreateEnd();
        if (cp.createSkill) u.InitSkill(); //创建技能
        lastCreatedUnit = u;
        // The first Unit component on the new object is returned, which is the one added above.
        return g.GetComponent<Unit>();
    }

    private void Awake() {
        OnAwake();
    }

    private void Update() {
        // The fade runs only while the unit is dead; alpha is interpolated from 0 to the sprite's
        // initial alpha by the progress, and the unit is hidden when it reaches 0.
        if (deathVanishTime_ > 0 && deathVanishTime > 0)
            if (ContainsState(UnitStateType.Death)) {
                // Progress falls by deltaTime / duration each frame: with a 1 s duration at 60
                // frames per second it drops by about 0.0167, lasting about 60 frames.
                deathVanishTime_ -= Time.deltaTime / deathVanishTime;
                if (deathVanishTime_ <= 0) SetActive(false);
                us.SetAlpha(Mathf.Lerp(0, us.GetInitColor().a, deathVanishTime_));
            }
            else {
                // If the Death state disappeared during a fade, the fade is cancelled and the
                // sprite's default alpha is restored.
                deathVanishTime_ = 0;
                us.SetAlphaToDefault();
            }

        // Applies the flag set by SetActive; after deactivation Unity stops calling Update until
        // the object is activated again.
        if (gameObject.activeSelf != activeSelf) gameObject.SetActive(activeSelf);
        OnUpdate();
        // E_Update and E_LateUpdate listeners are skipped while the unit is dead or paused,
        // because canControl is then false.
        if (E_Update != null && canControl) E_Update();
    }

    private void LateUpdate() {
        if (E_LateUpdate != null && canControl) E_LateUpdate();
    }

    /// <summary>
    /// Not a Unity message name, so Unity never calls it; each call advances movement and scaling
    /// by one fixed step and runs the fixed-update events regardless of state.
    /// </summary>
    public void UMFixedUpdate() {
        UpdateBehavior();
        OnFixedUpdate();
        if (E_FixedUpdate != null) E_FixedUpdate();
    }

    public void UMLateFixedUpdate() {
        OnLateFixedUpdate();
        if (E_LateFixedUpdate != null) E_LateFixedUpdate();
    }

    private void Start() {
        // An unparented unit is placed under its level before OnStart and the Init event run.
        if (level && transform.parent == null) transform.SetParent(level.transform);
        OnStart();
        RunUnitEvnet(UnitEvent.Init);
    }

    public void SetLayer(string layer) {
        var trans = GetComponentsInChildren<Transform>();
        // Applies the layer to the unit and each active child; GetComponentsInChildren without
        // arguments skips inactive children.
        for (var i = 0; i < trans.Length; i++) trans[i].gameObject.layer = LayerMask.NameToLayer(layer);
    }

    public void TSetUnitData(UnitData ud) {
        SetUnitData(ud,true);
    }

    /// <summary>
    /// Null data is ignored and leaves the unit unchanged; with copy true the unit keeps its own
    /// copy, so later edits to the source do not affect it.
    /// </summary>
    public void SetUnitData(UnitData ud, bool copy = true) {
        if (ud == null) return;
        if (copy) ud = (UnitData) Tool.CopyOjbect(ud);
        this.ud = ud;
        // A sprite child found in the hierarchy is reused and given the data; only if none exists
        // is a new UnitSprite created for this unit.
        if (!us) {
            us = GetComponentInChildren<UnitSprite>();
            if (!us)
                us = UnitSprite.Create(transform, this);
            else
                us.SetUnitData(ud);
        }
        else {
            us.SetUnitData(ud);
        }

        if (!uc) {
            uc = GetComponentInChildren<UnitCollider>();
            // The collider goes on the sprite's GameObject, so collisions follow the sprite's
            // local offset and size.
            if (!uc) uc = us.gameObject.AddComponent<UnitCollider>();
            // Custom collider data turns off automatic collider resizing on the sprite; this
            // happens only when the collider is first attached, not on later data changes.
            if (!ud.colliderData.IsDefault()) us.autoUpdateColiderSize = false; //设置碰撞器之后关闭自动更新碰撞器大小
            uc.unit = this;
        }

        uc.Set(ud.colliderData);
        gameObject.name = ud.name;
        // An empty animation path clears the existing animation instead of loading one.
        if (ud.animationPath != string.Empty)
            SetUnitAnimation(GameData.GetInstance().ada.GetAnimationData(ud.animationPath));
        else
            SetUnitAnimation(null);
        SetLayer(ud.layer);
        gameObject.SetActive(ud.active);
        defDirectionAngle = ud.defDirectionAngle;
        // The data's pivot is applied with lockPos false, so the transform moves to keep the
        // sprite where it was.
        if (ud.pivot != null) SetPivot(ud.pivot.ToVector2(), false);
    }

    #region 单位表现

    #region 颜色

    [FunctionInfo(Name = "设置单位颜色", Text = "设置·的颜色为·是否按照比例设置·")]
    public void SetColor(Color color, bool useRatio = false) {
        if (us) {
            if (useRatio)
                us.SetColorScale(color);
            else
                us.SetColor(color);
        }
    }

    [FunctionInfo(Name = "获取颜色", Text = "·的颜色", Type = "R")]
    public Color GetColor() {
        if (us) return us.GetColor();
        return new Color();
    }

    [FunctionInfo(Name = "设置透明度", Text = "设置·的透明度为·是否按照比例设置·")]
    public void SetAlpha(float a, bool useRatio = false) {
        if (us) {
            var c = GetColor();
            c.a = a;
            SetColor(c, useRatio);
        }
    }

    [FunctionInfo(Name = "获取透明度", Text = "获取·的透明度")]
    public float GetAlpha() {
        if (us) return GetColor().a;
        return 1;
    }

    [FunctionInfo(Name = "设置单位层级深度", Text = "设置·的层级深度为·")]
    public void SetSortingOrder(int order) {
        if (us) us.sr.sortingOrder = order;
    }

    [FunctionInfo(Name = "单位层级深度", Text = "·的层级深度")]
    public int GetSortingOrder() {
        if (us) return us.sr.sortingOrder;
        return 0;
    }

    [FunctionInfo(Name = "设置单位深度", Explain = "其实就是设置坐标Z轴", Text = "设置·的深度为·")]
    public void SetDepth(float depth) {
        transform.position = new Vector3(transform.position.x, transform.position.y, depth);
    }

    [FunctionInfo(Name = "获取单位深度", Explain = "其实就是设置坐标Z轴")]
    public float GetDepth() {
        return transform.position.z;
    }

    #endregion

    #region 动画

    [FunctionInfo(Name = "设置单位动画", Text = "设置·的动画为·")]
    public void SetUnitAnimation(AnimationData ad) {
        // A null animation clears an existing component and returns; with no component yet, a null
        // still goes to UnitAnimation.Create.
        if (ad == null && ua) {
            ua.Clear();
            return;
        }

        if (ua == null) {
            ua = UnitAnimation.Create(us, ad);
        }
        else {
            ua.SetAnimationData(ad);
        }
    }

    [FunctionInfo(Name = "添加播放动作", Text = "播放·的·动作")]
    public void AddPlay(string name) {
        if (ua) ua.AddPlay(name);
    }

    [FunctionInfo(Name = "结束播放动作", Text = "停止播放·的·动作")]
    public void EndPlay(string name) {
        if (ua) ua.EndPlay(name);
    }

    [FunctionInfo(Name = "结束播放动作(当前)", Text = "停止播放·的当前动作")]
    public void EndPlayCurrent() {
        if (ua) ua.EndPlay();
    }

    [FunctionInfo(Name = "结束播放所有动作", Text = "停止播放·的所有动作")]
    public void EndPlayAll() {
        if (ua) ua.EndPlayAll();
    }

    [FunctionInfo(Name = "当前播放动作", Text = "·的动画")]
    public string GetCurrentPlay() {
        if (ua != null && ua.currentAnimation != null) return ua.currentAnimation.name;
        return null;
    }

    [FunctionInfo(Name = "单位动画", Text = "·的动画")]
    public AnimationData GetUnitAnimation() {
        if (ua != null) return ua.GetAnimationData();
        return null;
    }

    [FunctionInfo(Name = "设置碰撞器状态", Text = "设置·的碰撞器状态为·", Explain = "True为开启碰撞，false为关闭碰撞")]
    public void SetCollisionEnabled(bool be) {
        // Works only when both the UnitCollider and its Collider2D exist; otherwise it does
        // nothing.
        if (uc && uc.c2d) uc.c2d.enabled = be;
    }

    [FunctionInfo(Name = "碰撞器状态", Text = "·的碰撞器状态", Type = "R")]
    public bool GetCollisionEnabled() {
        if (uc && uc.c2d) return uc.c2d.enabled;
        return false;
    }

    #endregion

    #endregion

    #region 技能相关

    public void InitSkill() {
        // Skills are created from the unit data's skill entries in order; entries for which
        // SkillManager returns null are skipped.
        for (var i = 0; i < ud.sads.Length; i++) {
            var sk = SkillManager.CreateSkill(gameObject, ud.sads[i]);
            if (sk != null) AddSkill(sk);
        }
    }

    public void ClearSkill() {
        // The increment clause leaves i at 0, so each pass removes the first skill until the list
        // is empty.
        for (var i = 0; i < skillList.Count; i--, i++) RemoveSkill(skillList[i]);
    }

    private void StartSkill() {
        for (var i = 0; i < skillList.Count; i++) skillList[i].Start();
    }

    #endregion

    #region 坐标相关

    [FunctionInfo(Name = "设置坐标", Text = "设置·的坐标为·,使用模式·", Explain = "模式：0为世界坐标，1为局部坐标")]
    public void SetPos(Vector2 pos, int mode = 0) {
        // Only x and y change and z depth is kept; modes other than 0 and 1 do nothing and leave
        // lastMovePos untouched.
        if (mode == 0) {
            lastMovePos = pos - (Vector2) transform.position;
            transform.position = new Vector3(pos.x, pos.y, transform.position.z);
        }
        else if (mode == 1) {
            lastMovePos = pos - (Vector2) transform.localPosition;
            transform.localPosition = new Vector3(pos.x, pos.y, transform.localPosition.z);
        }
    }

    [FunctionInfo(Name = "设置坐标(指定中心点)", Text = "设置·的坐标为·，使用中心点·,使用模式·", Explain = "模式：0为世界坐标，1为局部坐标")]
    public void SetPos_Pivot(Vector2 pos, Vector2 pivot, int mode = 0) {
        // The requested pivot is negated, so UpdatePos offsets the unit by size × (own pivot −
        // requested pivot) / 2: own pivot 0, requested (1, 1), size (2, 2) shifts it by (−1, −1),
        // putting that corner on pos.
        pivot *= -1f;
        SetPos(pos, mode);
        UpdatePos(pivot);
    }

    [FunctionInfo(Name = "设置坐标偏移", Text = "设置·的坐标偏移·,使用模式·", Explain = "模式：0为世界坐标，1为局部坐标")]
    public void SetPosOffset(Vector2 pos, int mode = 0) {
        SetPos(GetPos(0) + pos, mode);
    }

    [FunctionInfo(Name = "设置坐标偏移(指定中心点)", Text = "设置·的坐标偏移·，使用中心点·,使用模式·", Explain = "模式：0为世界坐标，1为局部坐标")]
    public void SetPosOffset_Pivot(Vector2 pos, Vector2 pivot, int mode = 0) {
        SetPos_Pivot(GetPos(0) + pos, pivot, mode);
    }

    [FunctionInfo(Name = "单位坐标", Text = "·的坐标，使用模式·", Type = "R")]
    public Vector2 GetPos(int mode = 0) {
        if (mode == 0) return Pos2D;
        return Pos2D_Local;
    }

    [FunctionInfo(Name = "单位坐标(指定中心点)", Text = "·的·坐标,是否计算旋转·，使用模式·", Type = "R")]
    public Vector2 GetPos_Pivot(Vector2 pivot, bool cr = true, int mode = 0) {
        // Pivot (1, 1) with size (2, 4) gives the position plus (1, 2), half the size per axis;
        // the offset uses the absolute rotated size, so it stays on world axes.
        pivot *= 0.5f;
        return GetPos(mode) + GetSize_Scale(pivot, cr);
    }

    #endregion

    #region 大小相关

    [FunctionInfo(Name = "设置大小", Text = "设置·的大小为·")]
    public void SetSize(Vector2 size) {
        if (us) {
            // After resizing, the sprite is re-centred around the pivot while the transform stays
            // in place.
            us.SetSpriteWorldSize(size);
            UpdatePivot(true);
        }
    }

    [FunctionInfo(Name = "设置大小偏移", Text = "设置·的大小偏移·")]
    public void SetSizeOffset(Vector2 offset) {
        SetSize(GetSize() + offset);
    }

    [FunctionInfo(Name = "设置大小(指定中心点)", Text = "设置·的大小为·，使用中心点·")]
    public void SetSize_Pivot(Vector2 size, Vector2 pivot) {
        if (us) {
            // The size change is measured and offset by change × (own pivot − pivot) / 2, keeping
            // the chosen pivot point fixed: own pivot 0, pivot (−1, 0), width 2 to 4 moves the
            // unit 1 unit along +x so the −x edge stays put.
            var v = GetSize();
            SetSize(size);
            v = GetSize() - v;
            UpdatePos(-pivot, v);
        }
    }

    [FunctionInfo(Name = "设置大小偏移(指定中心点)", Text = "设置·的大小偏移·，使用中心点·")]
    public void SetSizeOffset_Pivot(Vector2 offset, Vector2 pivot) {
        SetSize_Pivot(GetSize() + offset, pivot);
    }

    [FunctionInfo(Name = "单位大小", Text = "·的大小,是否计算旋转·", Type = "R")]
    public Vector2 GetSize(bool cr = true) {
        if (us) {
            // With cr the size passes through the transform's rotation and scale; absolute values
            // keep it positive when the unit is flipped or rotated.
            Vector2 size = us.GetWorldSize();
            if (cr) size = transform.TransformVector(size);
            size.x = Mathf.Abs(size.x);
            size.y = Mathf.Abs(size.y);
            return size;
        }

        return Vector2.zero;
    }

    [FunctionInfo(Name = "向量在单位内", Text = "·内包含向量·", Type = "R")]
    public bool ContainsVector(Vector2 v) {
        return GetRect().Contains(v);
    }

    [FunctionInfo(Name = "单位内随机点", Text = "·内的随机点", Type = "R")]
    public Vector2 GetRandomPointInUnit() {
        // A zero pivot makes this the unit's position, so the point is uniform within an
        // axis-aligned box of the unit's size.
        Vector2 p = GetPos_Pivot(new Vector2());
        Vector2 s = GetSize();
        return new Vector2(Random.Range(p.x - s.x * 0.5f, p.x + s.x * 0.5f), Random.Range(p.y - s.y * 0.5f, p.y + s.y * 0.5f));
    }

    [FunctionInfo(Name = "单位大小(比例)", Text = "·使用比例·缩放后的大小,是否计算旋转·", Type = "R")]
    public Vector2 GetSize_Scale(Vector2 scale, bool cr = true) {
        var s = GetSize(cr);
        return new Vector2(s.x * scale.x, s.y * scale.y);
    }

    #endregion

    #region 缩放

    [FunctionInfo(Name = "设置缩放", Text = "设置·的缩放为·")]
    public void SetScale(Vector2 scale) {
        transform.localScale = scale;
    }

    [FunctionInfo(Name = "设置缩放偏移", Text = "设置·的缩放偏移·")]
    public void SetScaleOffset(Vector2 offset) {
        transform.localScale += (Vector3) offset;
    }

    [FunctionInfo(Name = "缩放", Text = "·的缩放")]
    public Vector2 GetScale() {
        return transform.localScale;
    }

    #endregion

    #region 旋转

    [FunctionInfo(Name = "设置旋转", Text = "设置·的旋转角度为·")]
    public void SetRotate(float angle) {
        transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, angle);
    }

    [FunctionInfo(Name = "设置旋转(指定中心点)", Text = "设置·的旋转角度为·,使用中心点·")]
    public void SetRotate_Pivot(float angle, Vector2 pivot) {
        transform.RotateAround(GetPos_Pivot(pivot), new Vector3(0, 0, 1), angle);
    }

    [FunctionInfo(Name = "设置旋转偏移", Text = "设置·的旋转偏移角度为·")]
    public void SetRotateOffset(float angle) {
        transform.Rotate(new Vector3(0, 0, angle));
    }

    [FunctionInfo(Name = "设置旋转偏移(指定中心点)", Text = "设置·的旋转偏移角度为·，使用中心点·")]
    public void SetRotateOffset_Pivot(float angle, Vector2 pivot) {
        SetRotate_Pivot(GetRotate() + angle, pivot);
    }

    [FunctionInfo(Name = "旋转角度", Text = "·的旋转角度", Type = "R")]
    public float GetRotate() {
        return transform.eulerAngles.z;
    }

    [FunctionInfo(Name = "旋转角度(计算方向)", Text = "·的旋转角度", Type = "R")]
    public float GetRotate_Direction() {
        return Tool.VectorToAngle(Vector2.zero, GetDirection());
    }

    #endregion

    #region 中心点

    [FunctionInfo(Name = "设置中心点", Text = "设置·的中心点为·,是否锁定坐标·")]
    public void SetPivot(Vector2 pivot, bool lockPos = false) {
        this.pivot = pivot;
        UpdatePivot(lockPos);
    }

    [FunctionInfo(Name = "中心点", Text = "·的中心点")]
    public Vector2 GetPivot() {
        return pivot;
    }

    public void UpdatePivot(bool lockPos = false) {
        if (us) {
            // v is the pivot offset in world size; the sprite moves to −v and, unless the position
            // is locked, the transform moves by the old sprite offset plus v, so the sprite keeps
            // its on-screen place: pivot (1, 0), size (2, 2) puts the sprite at (−1, 0) and moves
            // the unit +1 along x.
            var v = (Vector3) GetSize_Scale(new Vector2(0.5f * pivot.x, 0.5f * pivot.y));
            var pv = us.transform.localPosition + v;
            us.transform.localPosition = -v;

            if (!lockPos) transform.position += pv;
        }
    }

    public void UpdatePos(Vector2 pivot) {
        UpdatePos(pivot, GetSize());
    }

    public void UpdatePos(Vector2 pivot, Vector2 size) {
        if (us) {
            // The unit's own pivot is added to the given one before halving, so the shift is size
            // × (own pivot + given pivot) / 2.
            pivot += this.pivot;
            pivot *= 0.5f;
            Vector3 v = new Vector2(size.x * pivot.x, size.y * pivot.y);
            transform.position += v;
        }
    }

    #endregion

    #region 反转

    [FunctionInfo(Name = "设置水平反转", Text = "设置·的水平反转为·")]
    public void SetFlipX(bool value) {
        // The scale sign changes only when it disagrees with the request, so repeated calls are
        // idempotent; a scale of exactly 0 is never changed.
        if ((transform.localScale.x > 0 && value == true) || (transform.localScale.x < 0 && value == false))
            transform.localScale = new Vector3(transform.localScale.x * -1, transform.localScale.y, transform.localScale.z);
    }

    [FunctionInfo(Name = "是水平反转的", Text = "·是水平反转的", Type = "R")]
    public bool IsFlipX() {
        if (transform.localScale.x < 0) return true;
        return false;
    }

    [FunctionInfo(Name = "设置垂直反转", Text = "设置·的垂直反转为·")]
    public void SetFlipY(bool value) {
        if ((transform.localScale.y > 0 && value == true) || (transform.localScale.y < 0 && value == false))
            transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y * -1, transform.localScale.z);
    }

    [FunctionInfo(Name = "是垂直反转的", Text = "·是垂直反转的", Type = "R")]
    public bool IsFlipY() {
        if (transform.localScale.y < 0) return true;
        return false;
    }

    #endregion

    #endregion

    public void SetPosAndClearForce(Vector2 pos) {
        SetPos(pos);
        // Moving units also lose their rigidbody velocity, so physics does not carry them on from
        // the new position.
        if (this is MovingUnit) ((MovingUnit) this).r2d.velocity = Vector2.zero;
    }

    [FunctionInfo(Name = "设置父单位", Text = "设置·的父单位为·")]
    public void SetParent(Unit unit) {
        if (unit) transform.SetParent(unit.transform);
    }

    [FunctionInfo(Name = "父单位", Text = "·的父单位")]
    public Unit GetParent() {
        return transform.GetComponentInParent<Unit>();
    }

    public void SetDeathVanishTime(float time) {
        // Restarts the fade at full progress; Update only advances it while the Death state is
        // present.
        deathVanishTime_ = 1;
        deathVanishTime = time;
    }

    [FunctionInfo(Name = "杀死", Text = "杀死·")]
    public void Kill() {
        // An invincible game protects only player units; a unit that is already dead is left
        // alone, so death events fire once per death.
        if (Game.isInvincible && IsPlayerUnit) return;
        if (IsPlayerUnit) Debug.Log("死亡！");
        if (GetState(UnitStateType.Death) != null) return;
        // A skill still in use is ended first, so its end hooks run before the state is cleared.
        if (currentUseSkill != null) UseSkillEnd(currentUseSkill);
        if (dm == DeathMode.None) {
            // DeathMode.None hides the unit at once through SetActive(false); the other modes keep
            // it visible for the fade.
            SetActive(false);
        }
        else {
            //设置死亡消失时间
            SetDeathVanishTime(1);
            //如果死亡模式为动画模式并且存在UnitAnimation，则将当前动画停止并播放Death动作
            if (dm == DeathMode.Animation && ua) {
                ua.EndPlayAll();
                ua.AddPlay("Death");
            }
        }

        // Clearing first removes Pause and any other state, so Death ends up as the only state and
        // UpdateState disables control and skills.
        ClearState();
        AddState(UnitStateType.Death);
        OnDeath();
        RunUnitEvnet(UnitEvent.Death);
        RunUnitEvnet(UnitEvent.DeathOrDelete);
    }

    [FunctionInfo(Name = "是死亡的", Text = "·是死亡的", Type = "R")]
    public bool IsDeath() {
        if (GetState(UnitStateType.Death) != null) return true;
        return false;
    }

    protected virtual void OnDeath() {
    }

    [FunctionInfo(Name = "复活", Text = "复活·")]
    public void Revive() {
        // A living unit is killed first, so the revive steps below always start from the Death
        // state and its death events have fired.
        if (!ContainsState(UnitStateType.Death)) Kill();
        enabled = true;
        RemoveState(UnitStateType.Death);
        // The default colour undoes any alpha the death fade applied, and SetActive(true) below
        // unpauses and shows the unit.
        us.SetColorToDefault();
        OnRevive();
        SetActive(true);
        if (uc) uc.SetColliderEnabled(true);
        SetLevel(level);
        Debug.Log("复活");
        RunUnitEvnet(UnitEvent.Revive);
    }

    protected virtual void OnRevive() {
    }

    #region 技能

    [FunctionInfo(Name = "暂停", Text = "暂停·")]
    public void Pause() {
        // A zero axis is sent first, so axis listeners stop before control is withdrawn.
        OnPlayerInputAxis(Vector2.zero);
        for (var i = 0; i < skillList.Count; i++) skillList[i].SetEnabled(false);
        AddState(UnitStateType.Pause);
    }

    [FunctionInfo(Name = "恢复", Text = "恢复·")]
    public void UnPause() {
        for (var i = 0; i < skillList.Count; i++) skillList[i].SetEnabled(true);
        RemoveState(UnitStateType.Pause);
    }

    [FunctionInfo(Name = "是暂停的", Text = "·是暂停的", Type = "R")]
    public bool IsPause() {
        if (GetState(UnitStateType.Pause) != null) return true;
        return false;
    }

    #endregion

    public void AddState(UnitStateType ust) {
        // Duplicate states are ignored, and in that case no event fires; otherwise the control
        // flags are recomputed before AddState fires.
        if (ContainsState(ust)) return;
        var state = UnitState.Create(ust);
        StateList.Add(state);
        UpdateState();
        UnitState.lastAddState = state;
        RunUnitEvnet(UnitEvent.AddState);
    }

    public void RemoveState(UnitStateType ust) {
        var state = GetState(ust);
        // The event fires even when the state was absent, in which case lastRemoveState is null.
        if (state != null) stateList.Remove(state);
        UpdateState();
        UnitState.lastRemoveState = state;
        RunUnitEvnet(UnitEvent.RemoveState);
    }

    public void ClearState() {
        // Fires no RemoveState event for the cleared states; only the control flags are
        // recomputed.
        stateList.Clear();
        UpdateState();
    }

    public bool ContainsState(UnitStateType ust) {
        for (var i = 0; i < StateList.Count; i++)
            if (StateList[i].type == ust)
                return true;
        return false;
    }

    public UnitState GetState(UnitStateType ust) {
        for (var i = 0; i < StateList.Count; i++)
            if (StateList[i].type == ust)
                return stateList[i];
        return null;
    }

    #region 技能相关

    [FunctionInfo(Name = "设置玩家", Text = "设置·的玩家为·")]
    public void SetPlayer(Player p) {
        player = p;
    }

    [FunctionInfo(Name = "玩家", Text = "·的玩家")]
    public Player GetPlayer() {
        return player;
    }

    [FunctionInfo(Name = "添加技能", Text = "为·添加·技能")]
    public Skill AddSkill_SD(SkillData sd) {
        if (sd == null) return null;
        return AddSkill(SkillManager.CreateSkillAndObjectAttributesDataArray(sd.id, gameObject));
    } 

    private Skill AddSkill(Skill sk) {
        skillList.Add(sk);
        sk.SetUnit(this);
        return sk;
    }

    [FunctionInfo(Name = "删除技能", Text = "为·删除·技能")]
    public void RemoveSkill_SD(SkillData sd) {
        Debug.Log("删除技能" + skillList.Count);
        // After a removal the index steps back so the element that moved into this slot is checked
        // too, so every skill with the matching id is removed.
        for (var i = 0; i < skillList.Count; i++)
            if (skillList[i].sd.id == sd.id) {
                RemoveSkill(skillList[i]);
                i--;
            }
    }

    public void RemoveAllSkill() {
        // Same pattern as ClearSkill: i stays 0 and the first skill is removed until none remain.
        for (var i = 0; i < skillList.Count; i--, i++) RemoveSkill(skillList[i]);
    }

    public void RemoveSkill(Skill sk) {
        if (skillList.Contains(sk)) {
            // The unit reference on the skill is cleared only when the skill belonged to this
            // unit; other skills are left untouched.
            skillList.Remove(sk);
            sk.SetUnit(null);
        }
    }

    private void UpdateState() {
        // Death or Pause withdraws both control and skill use; with neither state present both are
        // restored.
        if (ContainsState(UnitStateType.Death) || ContainsState(UnitStateType.Pause)) {
            canControl = false;
            canUseSkill = false;
        }
        else {
            canControl = true;
            canUseSkill = true;
        }
    }

    public Skill[] GetAllSkill() {
        return skillList.ToArray();
    }

    [FunctionInfo(Name = "获取技能", Text = "从·身上获取·技能", Type = "R")]
    public Skill TGetSkill(SkillData sd) {
        return GetSkill(sd.id);
    }

    public Skill GetSkill(string id) {
        for (int i = 0; i < skillList.Count; i++) {
            Debug.Log(skillList[i].sd.id + "___" + id);
            if (skillList[i].sd.id == id)
                return skillList[i];
        }

        return null;
    }

    public Skill GetSkill(System.Type type) {
        for (var i = 0; i < skillList.Count; i++)
            if (skillList[i].GetType() == type)
                return skillList[i];
        return null;
    }

    public Skill[] GetSkills(ControlKey ck) {
        if (controlKeySkillList == null) controlKeySkillList = new List<Skill>();
        controlKeySkillList.Clear();
        for (var i = 0; i < skillList.Count; i++) {
            // Finding the lock skill discards matches collected earlier in the list and stops the
            // scan, so only that skill is returned.
            if (lockKeySkill != null && skillList[i] == lockKeySkill && lockKeySkill.ControlKeyDetection(ck)) {
                controlKeySkillList.Clear();
                controlKeySkillList.Add(lockKeySkill);
                break;
            }

            if (skillList[i].ControlKeyDetection(ck)) controlKeySkillList.Add(skillList[i]);
        }

        return controlKeySkillList.ToArray();
    }

    public Skill GetSkill(ControlKey ck) {
        for (var i = 0; i < skillList.Count; i++)
            if (skillList[i].ControlKeyDetection(ck))
                return skillList[i];
        return null;
    }

    #endregion

    #region 技能使用

    /// <summary>
    /// 技能开始使用
    /// </summary>
    /// <param name="sk"></param>
    public void UseSkillStart(Skill sk) {
        // When skills are blocked, the normal input hook and the UnitEvent are skipped, but the
        // ignore-condition hook still runs and the skill is still recorded as current.
        if (canUseSkill) {
            sk.KeyInputStart();
            RunUnitEvnet(UnitEvent.UseSkillStart);
        }

        sk.KeyInputStart_IgnoreCondition();
        // Remembered so Kill can end a skill that is still held when the unit dies.
        currentUseSkill = sk;
    }

    /// <summary>
    /// 技能使用中
    /// </summary>
    /// <param name="sk"></param>
    public void UseSkill(Skill sk) {
        if (canUseSkill) {
            sk.KeyInput();
            RunUnitEvnet(UnitEvent.UseSkill);
        }

        sk.KeyInput_IgnoreCondition();
        currentUseSkill = sk;
    }

    /// <summary>
    /// 技能使用结束
    /// </summary>
    /// <param name="sk"></param>
    public void UseSkillEnd(Skill sk) {
        if (canUseSkill) {
            sk.KeyInputEnd();
            RunUnitEvnet(UnitEvent.UseSkillEnd);
        }

        sk.KeyInputEnd_IgnoreCondition();
        // Cleared on end, so a later Kill does not end the same skill a second time.
        currentUseSkill = null;
    }

    #endregion

    #region 事件处理

    protected virtual void OnUpdate() {
    }

    protected virtual void OnFixedUpdate() {
    }

    protected virtual void OnLateFixedUpdate() {
    }

    protected virtual void OnStart() {
    }

    protected virtual void OnCreateEnd() {
    }

    protected virtual void OnAwake() {
    }

    public virtual void OnPlayerInputAxis(Vector2 axis) {
        // Ignore-condition listeners always get the real axis; normal listeners get zero while
        // control is withdrawn, so movement driven by them stops.
        if (E_AxisMotion_IgnoreCondition != null) E_AxisMotion_IgnoreCondition(axis);
        if (!canControl) {
            if (E_AxisMotion != null) E_AxisMotion(Vector2.zero);
            return;
        }

        if (E_AxisMotion != null) E_AxisMotion(axis);
    }

    [FunctionInfo(Name = "控制键比较", Text = "···", Type = "R")]
    public static bool ControlKeyComparison(ControlKey c, ComparisonOperator2 co, ControlKey c2) {
        return co.Get(c == c2);
    }

    public virtual void OnPlayerInput(ControlKey ck, int type) {
        lastInputControlKey = ck;
        // type 0, 1 and 2 mean key press start, hold and release; the matching UnitEvent fires
        // even when the unit has no skills.
        if (type == 0)
            RunUnitEvnet(UnitEvent.ControlKeyInputStart);
        else if (type == 1)
            RunUnitEvnet(UnitEvent.ControlKeyInput);
        else if (type == 2) RunUnitEvnet(UnitEvent.ControlKeyInputEnd);
        // Returns before GetSkills when the unit has no skills; otherwise each skill matched to
        // the key gets the phase matching the input type.
        if (skillList.Count <= 0) return;
        foreach (var sk in GetSkills(ck)) {
            if (sk == null) continue;
            if (type == 0) UseSkillStart(sk);
            else if (type == 1) UseSkill(sk);
            else if (type == 2) UseSkillEnd(sk);
        }
    }

    public void OnUnitInteraction(Unit target) {
        if (E_UnitInteraction != null)
            E_UnitInteraction(target);
    }

    #endregion
}
