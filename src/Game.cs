/*
 * A Unity MonoBehaviour singleton that runs one play session. GameStart resets the static
 * counters, initializes the GameData instance, builds the levels, spawns a unit for each player
 * and registers the resource counters before raising E_GameStart. During play, Update handles the
 * archive-clear hotkey, F-key joining and leaving, and the escape menu. Unit death callbacks feed
 * OnPlayerDeath, and the resource manager's reach-max event calls Over when Time or Death hits its
 * limit. Pause and Recovery share a static counter, so nested pauses resume only after every
 * caller recovers, and Win stores clearance data that OnQuit may save.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[FunctionClassInfo(Name = "游戏", Index = 0)]
public class Game : MonoBehaviour
{
    /// <summary>
    /// Shared load settings: GameStart copies its gameMode and hands the object to gd.Gli before
    /// gd.Init runs.
    /// </summary>
    public static GameLoadInfo gli = new GameLoadInfo();
    public GameMode gameMode;
    public GameTime gameTime;
    public CharacterUnit player;

    public delegate void D_GameEvent();

    [FunctionInfo(Name = "全部玩家死亡", Type = "R")]
    public static bool isAllPlayerDeath = false;

    [FunctionInfo(Name = "死亡玩家数量", Type = "R")]
    public static int deathPlayerCount = 0;

    [FunctionInfo(Name = "游戏开始")]
    public static event D_GameEvent E_GameStart;
    public event D_GameEvent E_GameEnd;

    [FunctionInfo(Name = "玩家死亡", Type = "E", Explain = "玩家角色死亡时运行")]
    public static event D_GameEvent E_PlayerDeath;

    [FunctionInfo(Name = "所有玩家死亡", Type = "E", Explain = "所有玩家角色死亡时运行")]
    public static event D_GameEvent E_AllPlayerDeath;

    /// <summary>
    /// Registered on each player unit's Death event in AddPlayerUnit. It rescans every unit of
    /// every player, and a unit counts as alive when GetState(Death) returns null. E_PlayerDeath is
    /// raised on every call, but E_AllPlayerDeath is raised only when no living unit was found,
    /// which is also the case with zero players.
    /// </summary>
    private void OnPlayerDeath()
    {
        // Assume everyone is dead, then clear both flags on the first living unit found.
        isAllPlayerDeath = true;
        bool isAllDeath = true;
        PlayerGroup pg = PlayerGroup.GetAllPlayer();
        deathPlayerCount = pg.list.Count;
        for (int i = 0; i < pg.list.Count; i++)
        {
            List<Unit> list = pg.list[i].uc.list;
            for (int j = 0; j < list.Count; j++)
            {
                if (list[j].GetState(UnitStateType.Death) == null) {
                    isAllDeath = false;
                    isAllPlayerDeath = false;
                    deathPlayerCount--;
                }
            }
        }
        if (E_PlayerDeath != null) {
            E_PlayerDeath();
        }
        if (isAllDeath) {
            if (E_AllPlayerDeath != null)
            {
                E_AllPlayerDeath();
            }
        }
    }

    [FunctionInfo(Name = "玩家重生", Type = "E", Explain = "玩家角色重生时运行")]
    public static event D_GameEvent E_PlayerRevive;

    public static void OnPlayerRevive() {
        if (E_PlayerRevive != null)
        {
            E_PlayerRevive();
        }
    }

    [FunctionInfo(Name = "玩家跳跃", Type = "E", Explain = "玩家角色跳跃时运行")]
    public static event D_GameEvent E_PlayerJump;
    public static void OnPlayerJump() {
        if (E_PlayerJump != null) {
            E_PlayerJump();
        }
    }

    /// <summary>
    /// True only after GameStart has run to its end; an early return there leaves it false.
    /// </summary>
    public bool IsStart {
        get {
            return isStart;
        }
    }

    private bool isStart=false;
    /// <summary>
    /// Set in Awake; the static members such as Win, StopTiming and Recovery_ reach instance state
    /// through it.
    /// </summary>
    private static Game instance;
    private GameData gd;

    /// <summary>
    /// Both OnDisable and OnApplicationQuit call OnQuit, so this flag makes its save and reset run
    /// at most once.
    /// </summary>
    private bool isQuit=false;

    private void OnEnable()
    {
        // Paired with the unsubscribe in OnDisable so a disabled Game no longer reacts to resource
        // limits.
        GameResourceManager.E_OnGameResourceReachMax += OnGameResourceReachMax;
    }
    private void OnDisable()
    {
        GameResourceManager.E_OnGameResourceReachMax -= OnGameResourceReachMax;
        OnQuit();
    }
    private void OnApplicationQuit()
    {
        OnQuit();
    }
    /// <summary>
    /// Saves only when the archive was not cleared with Ctrl+F12 this session, saving is enabled
    /// and the game is in world mode; the tda reset still runs afterwards whenever gd exists.
    /// </summary>
    private void OnQuit()
    {
        if (isQuit) {
            return;
        }
        isQuit = true;
        if (gd == null) {
            return;
        }
        if (!clearGameArchive && saveGameArchive)
        {
            if (gd.Gatd.isWorldMode) {
                Save();
            }
        }
        if (gd != null) {
            gd.tda.Init();
        }
    }

    public void Save() {
        // Copies the cached archive (reset by GameStart and given the resource list by
        // LoadGameResource) into gd.Gad, so that object is what GameArchive writes.
        gd.Gad = CacheGameArchiveData;
        GameArchive.Save(gd);
    }

    private void Awake()
    {
        instance = this;
    }
    private void Start()
    {
        // Only reports missing game data; Start itself does not call GameStart.
        if (GameData.GetInstance() == null)
        {
            UI_InfoBox.Create("游戏加载失败！","游戏文件不完整！");
            return;
        }
    }

    /// <summary>
    /// Set by Ctrl+F12 and not reset anywhere in this class, so OnQuit skips saving for the rest of
    /// the session.
    /// </summary>
    private bool clearGameArchive = false;
    private bool saveGameArchive = true;

    private void Update()
    {
        // Ctrl must be held while F12 goes down in this frame.
        if (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.F12))
        {
            //清除存档
            clearGameArchive = true;
            GameArchive.Clear(gd);
        }
        // Polled every frame; AddPlayer returns at once unless the loaded game allows joining
        // mid-game.
        AddPlayer();
        if (XInput.IsPressEscKey() && Scene.IsGameScene)
        {
            UI_Menu.OnEscKey();
        }
        
    }

    /// <summary>
    /// Player IDs 1 to 12 map to the keys named F2 to F13, so pressing F3 toggles player 2. An
    /// existing player is removed together with its info entry and unit. Otherwise a player is
    /// added only if KeyManager has controls for that ID, and a warning is shown if it does not.
    /// </summary>
    private void AddPlayer() {
        if (gd == null || !gd.Gatd.canAddPlayersInTheGame) {
            return;
        }
        for (int i = 1; i <= 12; i++) {
            if (XInput.IsPressKey("F" + (i + 1))) {
                if (PlayerManager.GetPlayer_ID(i)) {
                    Player targetPlayer = PlayerManager.GetPlayer_ID(i);
                    PlayerManager.Remove(targetPlayer);
                    // The info array is kept in step because GameStart rebuilds PlayerManager from
                    // it.
                    PlayerManager.gamePlayerInfoArray = Tool.ArrayDeleteObject(PlayerManager.gamePlayerInfoArray, targetPlayer.GetPlayerInfo());
                    RemovePlayerUnit(targetPlayer);
                    continue;
                }
                if (KeyManager.keyExist(i))
                {
                    PlayerInfo pi = PlayerInfoManager.GetInstance().Get(i);
                    Player player=PlayerManager.Add(pi);
                    PlayerManager.gamePlayerInfoArray = Tool.ArrayAddObject(PlayerManager.gamePlayerInfoArray, player.GetPlayerInfo());
                    AddPlayerUnit(player);
                }
                else {
                    UI_InfoPanel.AddInfo("<color=red>没有足够的按键控制！若你想更多的玩家加入，请到按键设置中添加</color>");
                }
            }
        }
    }

    /// <summary>
    /// Creates the "Player" unit at the archive's InitPoint. Players with an odd index (1, 3, …)
    /// get the "Player2" animation, while indexes 0 and 2 keep the default. The main player gets
    /// the MainPlayer and HostPlayer target types, and every other player gets a floating name
    /// label and a join message. The camera tracks every unit added here. The spawn level and point
    /// come from the archive, and the death callback is what drives OnPlayerDeath.
    /// </summary>
    private void AddPlayerUnit(Player player) {
        Unit unit = Unit.Create(gd.uda.GetUnitData("Player"), gd.Gad.InitPoint,
                null
            );
        if (player.GetPlayerIndex() % 2 != 0)
        {
            unit.SetUnitAnimation(gd.ada.GetAnimationData("Player2"));
        }
        unit.uc.gameObject.layer = LayerMask.NameToLayer("Player");
        unit.transform.position -= new Vector3(0, 0, 0.01f);
        player.uc.SelectUnit(unit);
        unit.SetTag("Player");
        unit.IsPlayerUnit = true;
        unit.SetPlayer(player);
        if (player.IsMainPlayer())
        {
            unit.UD.AddTargetType("MainPlayer");
            unit.UD.AddTargetType("HostPlayer");
        }
        else {
            UI_FloatingText uift = UI_FloatingTextManager.CreateFloatingText(player.GetPlayerName(), unit.transform);
            uift.SetOffset(unit.GetSize_Scale(new Vector2(0,0.3f),true));
            UI_InfoPanel.AddInfo("<color=blue>[" + player.GetPlayerName() + "]</color> 加入了游戏！");
        }
        GameCamera.GetInstance().clt.AddTarget(unit.transform);

        player.SetSpawnLevel(gd.Gad.InitLevel);
        player.SetSpawnPoint(gd.Gad.InitPoint);
        unit.AddUnitEventCallback(UnitEvent.Death, OnPlayerDeath);
    }
    /// <summary>
    /// Assumes the player's first unit is the one AddPlayerUnit created, and drops it from the
    /// camera targets before deleting it.
    /// </summary>
    private void RemovePlayerUnit(Player player) {
        Unit unit = player.uc.GetUnit(0);
        UI_InfoPanel.AddInfo("<color=red>[" + player.GetPlayerName() + "]</color> 离开了游戏！");
        GameCamera.GetInstance().clt.RemoveTarget(unit.transform);
        unit.Delete();
    }

    public void CreatePlayerUnit() {
        // A pending static InitPoint overrides the archive's spawn point once, then is reset to
        // the NullVector2 sentinel.
        if (initPoint != Data.NullVector2)
        {
            gd.Gad.InitPoint = initPoint;
            initPoint = Data.NullVector2;
        }

        GameCamera.GetInstance().SetCameraMode(GameCamera.CameraMode.LockTransform);
        for (int i = 0; i < PlayerManager.GetInstance().list.Count; i++)
        {
            AddPlayerUnit(PlayerManager.GetInstance().list[i]);
        }
        // An editor test start position, when set, moves every player unit there with a 1-second
        // transition and is cleared so it applies only once.
        if (GameEditor.useLevelId != null && GameEditor.usePos != Data.NullVector2)
        {
            MovePlayerUnitToLevel(LevelManager.SelectLevel(LevelManager.GetLevel(GameEditor.useLevelId)), GameEditor.usePos, 1);
            GameEditor.useLevelId = null;
            GameEditor.usePos = Data.NullVector2;
        }
    }

    /// <summary>
    /// Counts finishers in competitive mode; Win_Game uses it to pick the placement bonus.
    /// </summary>
    public int winPlayerCount = 0;

    private float endCountdown;
    private Timer endCountdownTimer;
    /// <summary>
    /// Ignored while a countdown timer already exists, so later finishers do not restart it. The
    /// timer fires every second and loops until OnCountdownRun deletes it.
    /// </summary>
    private void SetEndCountdown(float time)
    {
        if (endCountdownTimer) {
            return;
        }
        endCountdown = time;
        UI_InfoPanel.AddInfo("开始倒计时！", 60f).color = Color.yellow;
        endCountdownTimer = Timer.Create(OnCountdownRun, 1);
        endCountdownTimer.isLoop = true;
    }
    /// <summary>
    /// With time 10 the ticks show 10, 9 … 1, and on the eleventh tick endCountdown is 0, so Win
    /// runs and the timer is removed. The decrement afterwards leaves -1, which is never read.
    /// </summary>
    private void OnCountdownRun() {
        if (endCountdown <= 0)
        {
            UI_InfoPanel.AddInfo("结束！", 60f).color = Color.green;
            Win();
            endCountdownTimer.Delete();
            endCountdownTimer = null;
        }
        else {
            UI_InfoPanel.AddInfo((int)endCountdown + "...", 60f);
        }
        endCountdown -= 1;
    }

    /// <summary>
    /// Another spawn routine. Outside the game world an unset spawn point defaults to the data's
    /// origin. Each player gets a CharacterUnit that is stored in the player field, so the last one
    /// created wins. Labels "1P", "2P"… appear only with more than one player. Unlike
    /// AddPlayerUnit, no death callback, player link or spawn point is set here.
    /// </summary>
    public void CreatePlayerUnit_X() {
        //自动出生在原点
        if (initPoint == Data.NullVector2 && !GameWorld.IsGameWorld)
        {
            initPoint = GameData.GetInstance().od.originPos.ToVecotr3();
        }
        if (initPoint != Data.NullVector2) {
            gd.Gad.InitPoint = initPoint;
            initPoint = Data.NullVector2;
        }
        for (int i = 0; i < PlayerManager.GetInstance().list.Count; i++)
        {
            player = (CharacterUnit)Unit.Create(gd.uda.GetUnitData("Player"), gd.Gad.InitPoint,
                null
                );
            player.uc.gameObject.layer = LayerMask.NameToLayer("Player");
            player.transform.position -= new Vector3(0, 0, 0.01f);
            PlayerManager.GetInstance().list[i].uc.SelectUnit(player);
            player.SetTag("Player");
            player.IsPlayerUnit = true;
            GameCamera.GetInstance().SetCameraMode(GameCamera.CameraMode.LockTransform);
            GameCamera.GetInstance().clt.AddTarget(player.transform);
            if (PlayerManager.GetInstance().list.Count > 1) {
                UI_FloatingText uift = UI_FloatingTextManager.CreateFloatingText((i + 1) + "P", player.transform);
                uift.SetOffset(player.GetSize_Scale(new Vector2(0, 0.3f), true));
            }
        }
        if (GameEditor.useLevelId != null && GameEditor.usePos != Data.NullVector2)
        {
            Debug.Log(GameEditor.useLevelId+"==="+ GameEditor.usePos);
            MovePlayerUnitToLevel(LevelManager.SelectLevel(LevelManager.GetLevel(GameEditor.useLevelId)), GameEditor.usePos, 1);
            GameEditor.useLevelId = null;
            GameEditor.usePos = Data.NullVector2;
        }
    }

    /// <summary>
    /// The order matters. Statics are reset first, and the method bails out before touching
    /// anything if data is missing. gd.Gli must be set before gd.Init, and the levels must exist
    /// before units spawn at gd.Gad.InitPoint. Players must exist before LoadGameResource adds the
    /// per-player competitive counters. E_GameStart fires last, after which the one-shot
    /// InitGameArchiveData is dropped.
    /// </summary>
    public void GameStart()
    {
        if (gli != null) {
            gameMode = gli.gameMode;
        }
        // Nulling the cache makes its getter fetch the current gd.Gad on the next access, which is
        // LoadGameResource's last line.
        CacheGameArchiveData = null;
        pauseCount = 0;
        deathPlayerCount = 0;
        isAllPlayerDeath = false;
        gd = GameData.GetInstance();
        if (gd == null || gd.IsNullData()) {
            return;
        }
        gd.Gli = gli;
        gd.Init();
        Physics2D.gravity = new Vector2(0, gd.Gatd.gravity);
        isUseCoder = false;
        isInvincible = false;
        // Either the load info or the game config can force a fresh start that ignores any
        // archived progress.
        if (gli.clearGameArchiveData || gd.Gatd.startClearCGAD)
        {
            Debug.Log("清除缓存存档-" + gd.gid.name);
            InitGameArchiveData = null;
            gd.Gad = null;
            gd.canLoadGameArchiveData = false;
        }
        gd.isClearance = false;
        // Variable and event records are static and would otherwise carry over from the previous
        // session.
        VarManager.varDataDic.Clear();
        EventManager.varDataDic.Clear();//清除事件记录
        if (gd.Gatd.isWorldMode)
        {
            GameWorld.GameWorldData = gd;
            gd.gid.IsGameWorld = true;
        }
        gd.LoadData();
        Game.Create(gd);
        PlayerManager.Create(PlayerManager.gamePlayerInfoArray);
        CreatePlayerUnit();
        LoadGameResource();
        gd.tda.RegisterEvent();
        isStart = true;
        if (E_GameStart != null)
        {
            E_GameStart();
        }
        InitGameArchiveData = null;
    }


    /// <summary>
    /// Registers the counters in a fixed order: Gold, Diamond, Star, Death, an optional Save, one
    /// iconless counter per player in competitive mode, and Time. Competitive mode hides Gold,
    /// Diamond and Death, and Diamond and Star are shown only in the game world. A config base
    /// above 0 turns the counter's default colour green and becomes the target Win_Game compares
    /// against. Death's maxDeath and Time's timeLimit become maxValue, and the Death and Time names
    /// are what OnGameResourceReachMax checks.
    /// </summary>
    private void LoadGameResource() {
        GameResourceData grd = new GameResourceData();
        grd.icon = SpriteManager.GetSprite("Gold&Idle&1");
        grd.name = "Gold";
        grd.value = 0;
        grd.wsm = GameResourceData.WorldSaveMode.Extra;
        grd.score= 50;
        if (gameMode == GameMode.Competitive)
        {
            grd.isShow = false;
        }
        GameResourceManager.AddResourceData(grd);

        grd = new GameResourceData();
        grd.icon = SpriteManager.GetSprite("Diamond&Idle&1");
        grd.name = "Diamond";
        grd.value = 0;
        if (GameWorld.IsGameWorld)
        {
            grd.isShow = true;
        }
        else
        {
            grd.isShow = false;
        }
        grd.wsm = GameResourceData.WorldSaveMode.Extra;
        grd.score = 300;
        if (gameMode == GameMode.Competitive)
        {
            grd.isShow = false;
        }
        GameResourceManager.AddResourceData(grd);

        grd = new GameResourceData();
        grd.icon = SpriteManager.GetSprite("Star");
        grd.name = "Star";
        grd.value = 0;
        grd.score = 100;
        if (!GameWorld.IsGameWorld)
        {
            grd.isShow = false;
        }
        GameResourceManager.AddResourceData(grd);

        grd = new GameResourceData();
        grd.icon = SpriteManager.GetSprite("Death");
        grd.name = "Death";
        grd.value = 0;
        grd.OverstepBaseValueColor = Color.white;
        grd.wsm = GameResourceData.WorldSaveMode.Cumulative;
        grd.score = -20;
        if (gameMode == GameMode.Competitive)
        {
            grd.isShow = false;
        }
        GameResourceManager.AddResourceData(grd);
        if (GameData.GetInstance().Gatd.baseDeath > 0) {
            grd.baseValue = GameData.GetInstance().Gatd.baseDeath;
            grd.defaultColor = Color.green;
        }
        if (GameData.GetInstance().Gatd.maxDeath > 0)
        {
            grd.maxValue = GameData.GetInstance().Gatd.maxDeath;
        }

        // The Save counter exists only when the config sets a base or a limit for saves.
        if (GameData.GetInstance().Gatd.baseSave > 0 || GameData.GetInstance().Gatd.maxSave > 0)
        {
            grd = new GameResourceData();
            grd.icon = SpriteManager.GetSprite("Savepoint");
            grd.name = "Save";
            grd.value = 0;
            grd.OverstepBaseValueColor = Color.white;
            GameResourceManager.AddResourceData(grd);
            grd.baseValue = GameData.GetInstance().Gatd.baseSave;
            grd.defaultColor = Color.green;
            if (GameData.GetInstance().Gatd.maxSave > 0)
            {
                grd.maxValue = GameData.GetInstance().Gatd.maxSave;
            }
        }

        if (gameMode == GameMode.Competitive) {
            for (int i = 0; i < PlayerManager.GetPlayerCount(); i++)
            {
                grd = new GameResourceData();
                grd.icon = SpriteManager.GetSprite(string.Empty);
                grd.name = PlayerManager.GetPlayer(i).GetPlayerName();
                grd.value = 0;
                grd.useIcon = false;
                GameResourceManager.AddResourceData(grd);
            }
        }

        grd = new GameResourceData();
        grd.icon = SpriteManager.GetSprite("Timer");
        grd.name = "Time";
        grd.value = 0;
        grd.useAnimation = false;
        grd.sm = GameResourceData.ShowMode.Time;
        grd.OverstepBaseValueColor = Color.white;
        grd.wsm = GameResourceData.WorldSaveMode.Cumulative;
        GameResourceManager.AddResourceData(grd);
        // The same Time entry is handed to GameTime and the game UI so all of them work on one
        // object.
        gameTime.timeGRD = grd;
        UI_Game.GetInstance().timeGRD = grd;
        if (GameData.GetInstance().Gatd.baseTime > 0)
        {
            grd.baseValue = GameData.GetInstance().Gatd.baseTime;
            grd.defaultColor = Color.green;
        }
        if (GameData.GetInstance().Gatd.timeLimit > 0)
        {
            grd.maxValue = GameData.GetInstance().Gatd.timeLimit;
        }
        // Snapshots every registered counter into the cached archive that Save later writes.
        CacheGameArchiveData.grds = GameResourceManager.GetAllResourceData();
    }

    private void OnGameResourceReachMax() {
        GameResourceData grd = GameResourceManager.triggerResourceData;
        Debug.Log(grd + grd.name);
        if (grd == null) {
            return;
        }
        // Only these two names end the game; other counters reaching their max are ignored here.
        if (grd.name == "Time" || grd.name=="Death")
        {
            Over();
        }
    }

    public static Game GetInstance()
    {
        return instance;
    }
    public static void Delete()
    {
        LevelManager.Delete();
    }

    /// <summary>
    /// A pending spawn point; NullVector2 means none, and the CreatePlayerUnit routines consume and
    /// reset it.
    /// </summary>
    public static Vector2 InitPoint
    {
        get
        {
            return initPoint;
        }
        set
        {
            initPoint = value;
        }
    }
    private static Vector2 initPoint = Data.NullVector2;
    private static string initLevelID;
    public static bool isUseCoder = false;
    public static bool isInvincible = false;
    /// <summary>
    /// Resolves the stored ID when there is one and falls back to LevelManager.GetInitLevel when
    /// there is no ID or the lookup finds no level. The setter stores only the ID, so the level is
    /// looked up fresh each time; CreateLevel consumes and clears it.
    /// </summary>
    public static Level InitLevel {
        get {
            Level level = null;
            if (initLevelID != null) {
                level = LevelManager.GetLevel(initLevelID);
            }
            if (!level)
            {
                level = LevelManager.GetInitLevel();
            }
            return level;
        }
        set {
            initLevelID = value.ld.id;
        }
    }
    /// <summary>
    /// A one-shot archive override: the GameArchiveData getter prefers it over gd.Gad, and
    /// GameStart clears it when it finishes.
    /// </summary>
    public static GameArchiveData InitGameArchiveData {
        get {
            return initGameArchiveData;
        }
        set { initGameArchiveData = value; }
    }
    /// <summary>
    /// Lazily filled from the current GameData's archive whenever it is null.
    /// </summary>
    public static GameArchiveData CacheGameArchiveData
    {
        get {
            if (cacheGameArchiveData == null) {
                cacheGameArchiveData = GameData.GetInstance().Gad;
            }
            
            return cacheGameArchiveData;
        }
        set {
            cacheGameArchiveData = value;
        }
    }
    public static GameArchiveData GameArchiveData {
        get {
            if (initGameArchiveData != null)
            {
                return initGameArchiveData;
            }
            else {
                return GameData.GetInstance().Gad;
            }
        }
    }
    /// <summary>
    /// Returns null when no world data is registered.
    /// </summary>
    public static GameArchiveData WorldGameArchiveData {
        get {
            if (GameWorld.gameWorldData != null)
            {
                return GameWorld.gameWorldData.Gad;
            }
            else {
                return null;
            }
        }
    }

    public static void Create(GameData gd) {
        if (gd == null) {
            return;
        }
        CreateLevel(gd);
        if (Scene.IsGameScene) {
        }
    }

    /// <summary>
    /// These hold the destination across the transition, because the UI_FilterPanel callback takes
    /// no arguments; a second move before the callback runs overwrites them.
    /// </summary>
    private static Level toLevel;
    private static Vector2 toLevelPos;

    [FunctionInfo(Name = "移动所有玩家单位到指定关卡",Text= "移动所有玩家单位到·关卡的·位置,过度时间·")]
    public static void MovePlayerUnitToLevel(Level level, Vector2 pos,float time=1)
    {
        Pause();
        toLevel = level;
        toLevelPos = pos;
        if (time > 0)
        {
            UI_FilterPanel.Create(time, MovePlayerUnitToLevel_);
        }
        else {
            MovePlayerUnitToLevel_();
        }
    }

    /// <summary>
    /// Moves every unit of every player and clears its forces, then selects the level. It writes
    /// the destination into the archive so a save resumes there, and into each player's spawn data
    /// so respawns happen there too.
    /// </summary>
    private static void MovePlayerUnitToLevel_() {
        Recovery();
        for (int i = 0; i < PlayerManager.GetInstance().list.Count; i++)
        {
            for (int j = 0; j < PlayerManager.GetInstance().list[i].uc.list.Count; j++)
            {
                PlayerManager.GetInstance().list[i].uc.list[j].SetLevel(toLevel);
                PlayerManager.GetInstance().list[i].uc.list[j].SetPosAndClearForce(toLevelPos);
            }
        }
        LevelManager.SelectLevel(toLevel);
        GameCamera.GetInstance().clt.Set(false);
        GameData.GetInstance().Gad.InitLevel = toLevel;
        GameData.GetInstance().Gad.InitPoint = toLevelPos;

        PlayerGroup pg = PlayerGroup.GetAllPlayer();
        for (int i = 0; i < pg.list.Count; i++)
        {
            pg.list[i].SetSpawnLevel(toLevel);
            pg.list[i].SetSpawnPoint(toLevelPos);
        }
    }

    /// <summary>
    /// In a game scene each LevelData is deep-copied so runtime changes do not alter gd's array
    /// entries; elsewhere the originals are used. A pending InitLevel then overrides the archive's
    /// start level once before it is selected.
    /// </summary>
    public static void CreateLevel(GameData gd) {
        if (gd.lda == null)
        {
            return;
        }
        LevelData[] ldArray = gd.lda.ldArray;
        for (int i = 0; i < ldArray.Length; i++)
        {
            LevelData copy_ld = ldArray[i];
            if (Scene.IsGameScene)
            {
                copy_ld = (LevelData)Tool.CopyOjbect(copy_ld);
            }
            LevelManager.CreateLevel(copy_ld);
            
        }
        if (initLevelID != null) {
            gd.Gad.InitLevel = InitLevel;
            initLevelID = null;
        }
        LevelManager.SelectLevel(gd.Gad.InitLevel);
    }

    [FunctionInfo(Name = "停止计时")]
    public static void StopTiming() {
        // These toggle the GameTime component's enabled flag, and TimingIsStop reports the
        // inverse.
        Game.GetInstance().gameTime.enabled = false;
    }
    [FunctionInfo(Name = "恢复计时")]
    public static void StartTiming()
    {
        Game.GetInstance().gameTime.enabled = true;
    }
    [FunctionInfo(Name = "计时是停止的", Type = "R")]
    public static bool TimingIsStop()
    {
        return !Game.GetInstance().gameTime.enabled;
    }

    [FunctionInfo(Name = "是暂停的", Explain = "游戏是暂停的", Type = "R")]
    public static bool IsPause()
    {
        if (Time.timeScale <= 0)
        {
            return true;
        }
        return false;
    }

    private static GameArchiveData initGameArchiveData = null;
    private static GameArchiveData cacheGameArchiveData = null;


    /// <summary>
    /// Counts nested pauses in a game scene. For example, two Pause calls leave 2, the first
    /// Recovery_ leaves 1 and the game stays paused, and the second leaves 0 and restores the
    /// speed. Outside a game scene Pause and Recovery_ set the time scale directly without
    /// counting.
    /// </summary>
    private static int pauseCount = 0;
    [FunctionInfo(Name = "暂停", Explain = "暂停游戏")]
    public static void Pause()
    {
        if (!Scene.IsGameScene) {
            Time.timeScale = 0;
            return;
        }
        pauseCount++;
        if (pauseCount > 0)
        {
            Time.timeScale = 0;
        }
    }
    [FunctionInfo(Name = "恢复", Explain = "恢复游戏")]
    public static void Recovery()
    {
        // Outside load scenes and while the manager is not quitting, the decrement is scheduled
        // through Timer.Create_DelayFrame with 0; otherwise it runs immediately.
        if (!Scene.IsLoadScene && !GameManager.IsQuit)
        {
            Timer.Create_DelayFrame(Recovery_, 0);
        }
        else {
            Recovery_();
        }
    }
    public static void Recovery_() {
        if (!Scene.IsGameScene || !Game.GetInstance())
        {
            Time.timeScale = 1;
            return;
        }
        pauseCount--;
        if (pauseCount <= 0)
        {
            // Restores the speed stored by SetGameSpeed, not a fixed 1.
            Time.timeScale = GetInstance().timeScale;
        }
    }

    private float timeScale = 1f;

    [FunctionInfo(Name = "设置游戏速度",Text= "设置游戏速度为·")]
    public static void SetGameSpeed(float timeScale = 1) {
        GetInstance().timeScale = timeScale;
        Time.timeScale = GetInstance().timeScale;
    }
    [FunctionInfo(Name = "游戏速度", Text = "游戏速度")]
    public static float GetGameSpeed()
    {
        return GetInstance().timeScale;
    }

    [FunctionInfo(Name = "胜利", Explain = "让游戏直接胜利")]
    public static void Win()
    {
        Win_Game();
    }

    /// <summary>
    /// Competitive finishes earn 500, 300, 200 and then 100 points by arrival order. While fewer
    /// players have finished than exist, a 10-second countdown starts and the method returns before
    /// any results are shown. With 3 players, the first two finishers only start or extend the
    /// wait, and the third, or the countdown's own call to Win, reaches the results.
    /// </summary>
    private static void Win_Game()
    {
        GetInstance().gd.isClearance = true;
        
        if (GetInstance().gameMode == GameMode.Competitive)
        {
            if (Player.triggerPlayer != null)
            {
                GetInstance().winPlayerCount++;
                if (GetInstance().winPlayerCount == 1)
                {
                    Player.triggerPlayer.AddScore(500);
                } else if (GetInstance().winPlayerCount == 2)
                {
                    Player.triggerPlayer.AddScore(300);
                } else if (GetInstance().winPlayerCount == 3)
                {
                    Player.triggerPlayer.AddScore(200);
                }
                else
                {
                    Player.triggerPlayer.AddScore(100);
                }

                if (PlayerManager.GetPlayerCount() > GetInstance().winPlayerCount)
                {
                    GetInstance().SetEndCountdown(10);
                    return;
                }
            }
        }

        UI_WinPanel wp = UI_WinPanel.Create();
        GameArchiveData.ClearanceData cd = new GameArchiveData.ClearanceData();
        cd.useTime = Game.GetInstance().gameTime.GetTime();
        cd.gameID = GameData.GetInstance().egid.id;
        cd.grds = GameResourceManager.GetAllResourceData();
        if (GetInstance().gameMode == GameMode.Competitive)
        {
            // Orders players by score, highest first, by swapping any later player who scored
            // more.
            Player[] pa = PlayerManager.GetAllPlayer();
            for (int i = 0; i < pa.Length; i++)
            {
                for (int j = i + 1; j < pa.Length; j++)
                {
                    if (pa[i].GetScore() < pa[j].GetScore())
                    {
                        Player player = pa[i];
                        pa[i] = pa[j];
                        pa[j] = player;
                    }
                }
            }

            for (int i = 0; i < pa.Length; i++)
            {
                wp.AddInfo("第" + (i + 1) + "名：" + pa[i].GetPlayerName() + " - 得分：" + pa[i].GetScore());
            }
        }
        else
        {
            // Single-player results read the counters from the snapshot just taken into cd.
            GameResourceData deathGrd = cd.GetGameResourceData("Death");
            GameResourceData saveGrd = cd.GetGameResourceData("Save");
            GameResourceData timeGrd = cd.GetGameResourceData("Time");
            GameResourceData goldGrd = cd.GetGameResourceData("Gold");
            GameResourceData diamondGrd = cd.GetGameResourceData("Diamond");
            GameResourceData starGrd = cd.GetGameResourceData("Star");
            int star = 0;
            UI_WinInfoFrame wif = null;
            if (!Game.isUseCoder) {
                // Rows appear only for counters with a base above 0. They turn green when the
                // target is met: at least the base for gold, diamond and star, and at most the
                // base for deaths and time.
                if (goldGrd != null && goldGrd.baseValue > 0)
                {
                    wif = wp.AddInfo("金币：" + goldGrd.value + " / " + goldGrd.baseValue);
                    if (goldGrd.value >= goldGrd.baseValue)
                    {
                        wif.SetColor(Color.green);
                    }
                }
                if (deathGrd != null && deathGrd.baseValue > 0)
                {
                    wif = wp.AddInfo("死亡次数：" + deathGrd.value + " / " + deathGrd.baseValue);
                    if (deathGrd.value <= deathGrd.baseValue)
                    {
                        wif.SetColor(Color.green);
                    }
                }
                if (timeGrd != null && timeGrd.baseValue > 0)
                {
                    wif = wp.AddInfo("时间：" + timeGrd.value + " / " + timeGrd.baseValue);
                    if (timeGrd.value <= timeGrd.baseValue)
                    {
                        wif.SetColor(Color.green);
                    }
                }
                if (diamondGrd != null && diamondGrd.baseValue > 0)
                {
                    wif = wp.AddInfo("钻石：" + diamondGrd.value + " / " + diamondGrd.baseValue);
                    if (diamondGrd.value >= diamondGrd.baseValue)
                    {
                        wif.SetColor(Color.green);
                    }
                }
                if (starGrd != null && starGrd.baseValue > 0)
                {
                    wif = wp.AddInfo("星星：" + starGrd.value + " / " + starGrd.baseValue);
                    if (starGrd.value >= starGrd.baseValue)
                    {
                        wif.SetColor(Color.green);
                    }
                }
                // The one-life row appears whenever a Death counter exists and turns green at zero
                // deaths.
                if (deathGrd != null)
                {
                    wif = wp.AddInfo("一命通关");
                    if (deathGrd.value <= 0)
                    {
                        wif.SetColor(Color.green);
                    }
                }
                // Death, gold, time, diamond and save each earn a star when the counter is
                // missing, its target is met, or its base is negative. Star earns one only when
                // collected, and zero deaths earns another, for at most 7. For example, 2 deaths
                // against a base of 3 earns one, 40 gold against 50 earns none, and the zero-death
                // star is missed.
                if (deathGrd == null || (deathGrd != null && (deathGrd.value <= deathGrd.baseValue || deathGrd.baseValue < 0)))
                {
                    star++;
                }
                if (goldGrd == null || (goldGrd != null && (goldGrd.value >= goldGrd.baseValue || goldGrd.baseValue < 0)))
                {
                    star++;
                }
                if (timeGrd == null || (timeGrd != null && (timeGrd.value <= timeGrd.baseValue || timeGrd.baseValue < 0)))
                {
                    star++;
                }
                if (diamondGrd == null || (diamondGrd != null && (diamondGrd.value >= diamondGrd.baseValue || diamondGrd.baseValue < 0)))
                {
                    star++;
                }
                if (starGrd != null && starGrd.value > 0)
                {
                    star++;
                }
                if (saveGrd == null || (saveGrd != null && (saveGrd.value >= saveGrd.baseValue || saveGrd.baseValue < 0)))
                {
                    star++;
                }
                if (deathGrd == null || (deathGrd != null && deathGrd.value == 0)) {
                    star++;
                }
            }
            else {
                // With the cheat flag set, no stars are counted, so star stays 0.
                wif = wp.AddInfo("作弊！");
                wif.SetColor(Color.green);
            }
            // GetGrade turns the star count into the shown grade and its colour.
            cd.star = star;
            wif = wp.AddInfo("最终评分：" + cd.GetGrade().grade);
            wif.SetColor(cd.GetGrade().color);
        }

        // Stored on the game data; in competitive mode cd.star is left unset.
        GetInstance().gd.Cd=cd;
    }

    [FunctionInfo(Name = "失败", Explain = "让游戏直接失败")]
    public static void Over()
    {
        UI_Over.Create();
    }
}
