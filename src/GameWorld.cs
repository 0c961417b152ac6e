/*
 * Moves play into the world map and, on return from a level, folds that level's results into the
 * world archive. The world data is loaded lazily and cached in a static field. ToGameWorld
 * installs that data as the active game data and loads the game scene. A one-shot handler on
 * Game.E_GameStart then defers SaveClearanceData and the level-return event through a Timer.
 */
using System.Collections.Generic;
using UnityEngine;

//游戏世界
[FunctionClassInfo(Name = "游戏(世界)")]
public class GameWorld : MonoBehaviour
{
    public static GameData GameWorldData
    {
        get
        {
            // Path and name are read only while nothing is cached; once loaded, the cached data is
            // returned until the setter or gameWorldData changes it.
            if (gameWorldData == null)
            {
                if (gameWorldPath != null && gameWorldName != null)
                {
                    gameWorldData = GameEditor.GameFileToGameData(gameWorldPath, gameWorldName);
                }
                else
                {
                    // Without an explicit path, the player's world file is tried before the
                    // default world, both from the same folder.
                    gameWorldData = GameEditor.GameFileToGameData(Data.GameFilePath + "/官方/世界关卡", playerWorldName);
                    if (gameWorldData == null)
                    {
                        gameWorldData = GameEditor.GameFileToGameData(Data.GameFilePath + "/官方/世界关卡", worldName);
                    }
                }
            }
            return gameWorldData;
        }
        set
        {
            gameWorldData = value;
        }
    }
    //关卡返回的信息
    [FunctionInfo(Name = "关卡返回的信息")]
    public static string levelReturnInfo = null;

    public delegate void D_OnLevelReturnInfo();
    [FunctionInfo(Name = "当关卡返回信息")]
    public static event D_OnLevelReturnInfo E_OnLevelReturnInfo;
    public static string worldName = "AG_World";
    public static string playerWorldName = "AG_PlayerWorld";
    public static GameData gameWorldData;
    /// <summary>
    /// Set only during ToGameWorld(path, name, gld), which clears them again afterwards; gld keeps
    /// its last value.
    /// </summary>
    static string gameWorldPath = null;
    static string gameWorldName = null;
    static GameLoadInfo.GameLoadMode gld = GameLoadInfo.GameLoadMode.Game;
    public static string lastGameName;
    public static float starTime;
    public static int starDeath;
    public static bool IsWorldMode
    {
        get
        {
            return Game.gli.gameMode == GameMode.World;
        }
    }
    public static bool IsGameWorld
    {
        get
        {
            if (Game.gli.gameMode== GameMode.World)
            {
                return true;
            }
            return false;
        }
    }
    public static bool IsGameWorldLevel
    {
        get
        {
            if (Game.gli.loadMode==GameLoadInfo.GameLoadMode.World)
            {
                return true;
            }
            return false;
        }
    }
    /// <summary>
    /// Path and name matter only when no world is cached yet, because the getter ignores them once
    /// data is loaded.
    /// </summary>
    public static void ToGameWorld(string path,string name,GameLoadInfo.GameLoadMode gld)
    {
        gameWorldPath = path;
        gameWorldName = name;
        GameWorld.gld = gld;
        ToGameWorld();
        gameWorldPath = null;
        gameWorldName = null;
    }
    public static void ToGameWorld()
    {
        if (GameWorldData == null)
        {
            Debug.LogError("寻找不到游戏世界");
            UI_InfoBox.Create("无法加载游戏！", "游戏文件丢失或损坏！");
        }
        else
        {
            // The world becomes the active GameData before the scene load is requested, and it is
            // flagged as world mode both in its own data and in Game.gli.
            GameData.SetInstance(GameWorldData);
            GameData.GetInstance().Gatd.isWorldMode = true;
            Scene.LoadGameScene(OnLoadGameWorld);
            Game.gli.gameMode = GameMode.World;
            Game.gli.loadMode = gld;
            Game.gli.clearGameArchiveData = false;
        }
    }
    /// <summary>
    /// Each entry pairs a stage id with UnitData ids; GetAvailableDataArray returns the first entry
    /// whose id matches, or null.
    /// </summary>
    static List<EditorManager.AvailableDataArray> adaList = new List<EditorManager.AvailableDataArray>()
    {
        new EditorManager.AvailableDataArray("WL_1",typeof(UnitData),new EditorManager.AvailableData[]{ new EditorManager.AvailableData("Brick_Danger"),new EditorManager.AvailableData("Brick_Hide")}),
        new EditorManager.AvailableDataArray("WL_2",typeof(UnitData),new EditorManager.AvailableData[]{ new EditorManager.AvailableData("Spikes"),new EditorManager.AvailableData("Spring") }),
        new EditorManager.AvailableDataArray("WL_3",typeof(UnitData),new EditorManager.AvailableData[]{ new EditorManager.AvailableData("Slime") }),
        new EditorManager.AvailableDataArray("WL_4",typeof(UnitData),new EditorManager.AvailableData[]{ new EditorManager.AvailableData("GrasslandPlatform")})
    };
    public static EditorManager.AvailableDataArray GetAvailableDataArray(string id)
    {
        for (int i = 0; i < adaList.Count; i++)
        {
            if (adaList[i].id == id)
            {
                return adaList[i];
            }
        }
        return null;
    }
    static void OnLoadGameWorld()
    {
        // Subscribes rather than running now, so the save waits until the loaded game raises
        // E_GameStart.
        Game.E_GameStart += OnLoadGameWorld_;
    }
    public static void SaveClearanceData(GameData saveGD = null,GameData.NextGameInfo ngi = null)
    {
        if (saveGD == null)
        {
            saveGD = GameData.GetLastGameData();
        }
        // Nothing is saved when the world itself was the last game, so the world never merges into
        // its own archive.
        if (saveGD == gameWorldData)
        {
            return;
        }
        if (saveGD != null && gameWorldData != null)
        {
            GameResourceData[] grdArray = saveGD.Gad.grds;
            if (grdArray != null)
            {
                for (int i = 0; i < grdArray.Length; i++)
                {
                    // Cumulative resources are added in full on every return, whether or not the
                    // level was cleared.
                    if (grdArray[i].wsm == GameResourceData.WorldSaveMode.Cumulative)
                    {
                        GameResourceManager.AddResource_GAD(gameWorldData.Gad, grdArray[i].name, grdArray[i].value);
                    }
                }
            }
            Unit player = Unit.GetPlayerUnit();
            if (player != null)
            {
                SK_ItemControl itemControl =(SK_ItemControl)player.GetSkill(typeof(SK_ItemControl));
                if (itemControl)
                {
                    ItemData id = itemControl.GetItem_ID("Gold_Flash");
                    if (id != null)
                    {
                        GameResourceManager.AddResource_GAD(gameWorldData.Gad, "Gold", id.canUseCount);
                    }
                }
            }
            // Without clearance data, stars, Extra resources and the record are skipped, and the
            // archive is not saved.
            if (saveGD.Cd == null)
            {
                return;
            }
            GameArchiveData.ClearanceData cd = saveGD.Cd;
            // A cleared world stage unlocks its editor content (adaList); what is already unlocked is skipped.
            EditorManager.AvailableDataArray ada = GetAvailableDataArray(saveGD.egid.id);
            if (ada != null) EditorManager.UnlockAvailableData(ada.type, ada.ads);
            int star = cd.star;
            
            GameArchiveData.ClearanceData wclf = gameWorldData.Gad.GetClearanceData(saveGD.egid.id);
            if (wclf != null)
            {
                // Only the gain over the best star count is paid: with a best of 2, a new result
                // of 3 adds 1 Star, and a new result of 1 adds nothing.
                if (star > wclf.star)
                {
                    GameResourceManager.AddResource_GAD(gameWorldData.Gad, "Star", star - wclf.star);
                }
                GameResourceData[] recordGrdArray = wclf.grds;
                if (grdArray != null)
                {
                    for (int i = 0; i < grdArray.Length; i++)
                    {
                        for (int j = 0; j < recordGrdArray.Length; j++)
                        {
                            // Extra resources pay only the amount above the stored record. With a
                            // record of 5, a result of 8 adds 3 and raises the record to 8; a
                            // result of 3 adds nothing, and the level's own value is lifted to 5.
                            if (grdArray[i].name == recordGrdArray[j].name && grdArray[i].wsm == GameResourceData.WorldSaveMode.Extra)
                            {
                                if (grdArray[i].value > recordGrdArray[j].value)
                                {
                                    GameResourceManager.AddResource_GAD(gameWorldData.Gad, grdArray[i].name, grdArray[i].value - recordGrdArray[j].value);
                                    recordGrdArray[j].value = grdArray[i].value;
                                }
                                else
                                {
                                    grdArray[i].value = recordGrdArray[j].value;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // On a first clearance, all stars and the full amount of every Extra resource are
                // paid.
                GameResourceManager.AddResource_GAD(gameWorldData.Gad, "Star", star);
                if (grdArray != null)
                {
                    for (int i = 0; i < grdArray.Length; i++)
                    {
                        if (grdArray[i].wsm == GameResourceData.WorldSaveMode.Extra)
                        {
                            GameResourceManager.AddResource_GAD(gameWorldData.Gad, grdArray[i].name, grdArray[i].value);
                        }
                    }
                }
            }
            // The record is replaced when it is new or at least ties the best star count, so a
            // worse run keeps the old record.
            if (wclf == null || star >= wclf.star)
            {
                gameWorldData.Gad.AddClearanceData(saveGD.Cd);
            }
            if (ngi != null)
            {
                gameWorldData.Gad.initLevelID = ngi.returnLevelID;
                gameWorldData.Gad.InitPoint = ngi.returnPos;
            }

            GameArchive.Save(gameWorldData);
            Debug.Log("保存数据！！！！！");
        }
    }
    static void OnLoadGameWorld_I()
    {
         SaveClearanceData();
        if (levelReturnInfo != null)
        {
            
            if(E_OnLevelReturnInfo != null)
            {
                E_OnLevelReturnInfo();
            }
            levelReturnInfo = null;
        }
    }
    static void OnLoadGameWorld_()
    {
        // Unsubscribes itself first so later E_GameStart events don't save again, then hands the
        // work to Timer with a delay of 0.
        Game.E_GameStart -= OnLoadGameWorld_;
        Timer.Create(OnLoadGameWorld_I, 0);
    }
}
