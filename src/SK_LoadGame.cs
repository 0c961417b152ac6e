/*
 * Turns a unit into a level entrance. On start it links itself into a chain of entrances through
 * leadLevel. It then reads the level file's info and, inside the game world, its clearance record,
 * and shows the grade above the unit. After a short timer it decides whether it is locked; a
 * locked entrance only changes its prompt and sprite. Entering the trigger fills the info panel
 * with the record's values, and leaving clears it. Interaction picks the GameData to play,
 * installs it as the instance and loads the game scene.
 */
using UnityEngine;
using System.IO;

[SkillInfo(Name = "加载游戏")]
public class SK_LoadGame : InteractiveSkill, IPointing
{
    private bool isLock;
    private UI_FloatingText ft_;
    private Unit targetUnit;
    [Info(Name = "游戏名字(文件名)")]
    public string gameName;
    [Info(Name = "前置关卡")]
    public Unit leadLevel;
    /// <summary>
    /// Skill of the entrance named by leadLevel. OnStart_ sets it and also registers this entrance
    /// as that skill's nextLevelSK, so each entrance knows both neighbours.
    /// </summary>
    private SK_LoadGame leadLevelSK;
    public SK_LoadGame nextLevelSK;

    [Info(Name = "初始锁定")]
    public bool initLock = false;

    private string path;
    private string playerPath;
    private GameInfoData gid;
    private ExtendedGameInfoData egid;
    /// <summary>
    /// Stays null unless the level file and its extended info load and the code runs in the game
    /// world. A null cd hides the grade text, and for the following entrance it means this level is
    /// uncleared, which locks that entrance.
    /// </summary>
    public GameArchiveData.ClearanceData cd = null;

    /// <summary>
    /// Same path that LoadClearanceData stores in path, rebuilt from the current instance's file
    /// path on every read.
    /// </summary>
    public string GamePath
    {
        get
        {
            return GameData.GetInstance().gid.GetFilePath() + "/AG_" + gameName;
        }
    }

    public void OnPointing(Unit unit)
    {
        leadLevel = unit;
    }

    public string icon = "window";
    public string icon_Close = "window_close";

    private void OnDisable()
    {
        if (ft_ != null)
        {
            ft_.SetShowState(false);
        }
    }

    private void OnEnable()
    {
        if (ft_ != null)
        {
            ft_.SetShowState(true);
        }
    }

    protected override void OnInit()
    {
        base.OnInit();
        interactiveUnitTargetType = "HostPlayer";
        collisionUnitTargetType = "HostPlayer";
    }

    protected override void OnStart_()
    {
        base.OnStart_();
        if (leadLevel != null)
        {
            leadLevelSK = (SK_LoadGame)leadLevel.GetSkill(typeof(SK_LoadGame));
            if (leadLevelSK != null)
            {
                leadLevelSK.nextLevelSK = this;
            }
        }
        LoadClearanceData();
        ShowStar();
        // Deferred by a short timer rather than run now, because the lock test reads the preceding
        // entrance's cd, which that entrance sets in its own OnStart_.
        Timer.Create(SetLockStatus_, 0.01f);
    }

    private void LoadClearanceData()
    {
        path = GameData.GetInstance().gid.GetFilePath() + "/AG_" + gameName;
        // Tutorial copy of the same level under a fixed folder; OnInteraction tries it before
        // path.
        playerPath = Data.GameFilePath + "/编辑器教程相关/AG_" + gameName;
        gid = GameEditor.GameFileToData<GameInfoData>(path);
        if (gid != null)
        {
            gid.SetFilePath(path);
            egid = GameEditor.GameFileToData<ExtendedGameInfoData>(path);
            if (egid != null && GameWorld.IsGameWorld)
            {
                cd = GameData.GetInstance().Gad.GetClearanceData(egid.id);
            }
        }
    }

    private void ShowStar()
    {
        if (cd != null)
        {
            var gd = cd.GetGrade();

            // Example: grade A shows as "[ A ]" at the unit's (0, 1) pivot, tinted with the
            // grade's colour.
            ft_ = UI_FloatingTextManager.CreateFloatingText("[ " + gd.grade + " ]\n", unit.GetPos_Pivot(new Vector2(0, 1)));
            ft_.SetColor(gd.color);
        }
    }

    private void OnStartGame()
    {
        GameData.GetInstance().Gad.InitLevel = level;
        GameData.GetInstance().Gad.InitPoint = transform.position;
    }

    public override string GetPromptText()
    {
        if (isLock)
        {
            return TextData.GetText("@<LevelLock>");
        }
        return TextData.GetText("@<InteractionLoadGame>");
    }

    private void SetLockStatus_()
    {
        // && binds tighter than ||. The entrance is locked when initLock is set, or when a
        // preceding entrance exists and has no clearance record; with no leadLevel, only initLock
        // locks it.
        if (leadLevelSK != null && leadLevelSK.cd == null || initLock)
        {
            SetLockStatus(true);
        }
        else
        {
            SetLockStatus(false);
        }
    }

    public void SetLockStatus(bool be)
    {
        if (be)
        {
            isLock = true;
            unit.SetSprite(SpriteManager.GetSprite(icon_Close));
        }
        else
        {
            isLock = false;
            unit.SetSprite(SpriteManager.GetSprite(icon));
        }
    }

    public override void OnEnter_Unit(Unit targetUnit)
    {
        base.OnEnter_Unit(targetUnit);
        if (cd != null && gid != null)
        {
            UI_InfoPanel.ClearInfo();

            string text = string.Empty;
            if (cd.grds != null)
            {
                // Example: the Star entry shows star against the maximum, e.g. "3 / 5". Other
                // entries show "value / baseValue" only when baseValue is positive, otherwise just
                // the value.
                for (int i = 0; i < cd.grds.Length; i++)
                {
                    if (cd.grds[i].name == "Star")
                    {
                        text += "<color=yellow>" + cd.grds[i].Name + "</color> : " + cd.star + " / " + cd.GetStarMax() + "\n";
                    }
                    else
                    {
                        if (cd.grds[i].baseValue > 0)
                        {
                            text += "<color=yellow>" + cd.grds[i].Name + "</color> : " + cd.grds[i].value + " / " + cd.grds[i].baseValue + "\n";
                        }
                        else
                        {
                            text += "<color=yellow>" + cd.grds[i].Name + "</color> : " + cd.grds[i].value + "\n";
                        }
                    }
                }
            }
            
            UI_InfoPanel.AddInfo(text);
        }
    }

    public override void OnExit_Unit(Unit targetUnit)
    {
        base.OnExit_Unit(targetUnit);
        UI_InfoPanel.ClearInfo();
    }

    public override void OnInteraction(Unit target)
    {
        base.OnInteraction(target);
        // A locked entrance still runs the base interaction but never starts a level.
        if (isLock)
        {
            return;
        }
        // Nothing starts while the game-info window is open.
        if (UI_GameInfo.IsOpen == false)
        {
            targetUnit = target;
            GameWorld.lastGameName = gameName;
            DeletePromptText();
            Debug.Log(GameData.GetInstance().gid.name);
            GameData gd = null;
            bool clearArchive = true;
            // Resume the last unfinished run of this same stage (matched by egid.id); in that case
            // the archive is kept (clearArchive = false).
            if (GameData.GetLastGameData() != null && GameData.GetLastGameData().IsNullData() == false && egid != null && GameData.GetLastGameData().egid.id == egid.id && GameData.GetLastGameData().isClearance == false)
            {
                gd = GameData.GetLastGameData();
                clearArchive = false;
            }
            else
            {
                gd = GameEditor.GameFileToGameData(playerPath);   //优先使用游戏教程的关卡存档
                if (gd == null)
                {
                    gd = GameEditor.GameFileToGameData(path);
                }
            }
            
            if (gd != null)
            {
                OnStartGame();

                GameData.SetInstance(gd);   //先设置游戏数据在加载游戏,就不用再加载游戏后拷贝数据了

                Scene.LoadGameScene();

                // Called after SetInstance, so the next entrance is stored on the data that will
                // be played.
                if (nextLevelSK != null)
                {
                    gd.SetNextGameInfo(nextLevelSK);
                }
                

                Game.gli.loadMode = GameLoadInfo.GameLoadMode.World;
                Game.gli.gameMode = GameMode.None;
                // False only when resuming, so a resumed run keeps its archive and a fresh start
                // clears it.
                Game.gli.clearGameArchiveData = clearArchive;
            }
            else
            {
                Debug.LogError("关卡文件不存在 - " + path);
            }
        }
    }
}
