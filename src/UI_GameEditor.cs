/*
 * Root of the game editor UI: it holds references to its sub-panels and a lazily found static
 * instance, and handles create, save, load, test, reset and folder actions against GameEditor and
 * GameData. Saving picks a destination by level kind, and an unnamed game goes through the save
 * panel, whose completion callback lets TestGame resume. Testing sets test mode and an optional
 * start point, saves, then loads the game scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_GameEditor : MonoBehaviour
{
    public Button createButton;
    public Button loadButton;
    public Button resettingButton;
    public Button testButton;

    public Transform canHideTransfrom;


    public GameObject puac;//位置放置框



    public UI_GameInfoEditor gi;

    public UI_SaveGamePanel sgp;
    public UI_ObjectEditor oe;
    public UI_LevelEditor le;
    public UI_SelectPlaceUnit spu;
   
    public UI_PlaceUnit pu;
    public UI_PlaceObjectPanel pop;


    public UI_Tool tool;

    public EditorControl ec;
    public UI_AttributePanel ap;
    public UI_PathPanel pp;
    public UI_ObjectAttributesEditor oae;
    public UI_LevelPanel lp;
    public UI_LevelAttributePanel lap;

    public Transform bottom;

    public UI_HelpInfoPanel hip;
    private GameEditor ge;
    
    public static UI_GameEditor instance;
    /// <summary>
    /// Returns null when no instance is found or its canHideTransfrom is unassigned.
    /// </summary>
    public static Transform CanHideTransfrom
    {
        get
        {
            if (GetInstance())
            {
                if (GetInstance().canHideTransfrom)
                {
                    return GetInstance().canHideTransfrom;
                }
                return null;
            }
            return null;
        }
    }
    public static UI_GameEditor GetInstance()
    {
        // Found by the "UI_GameEditor" tag on first use and cached in the static field.
        if(!instance)
        {
            instance = GameObject.FindWithTag("UI_GameEditor").GetComponent<UI_GameEditor>();
        }
        return instance;
    }

    private void Start()
    {
        //是否在编辑器教程模式
        if(GameData.GetInstance().Gatd.IsEditorLevel())
        {
            // For editor levels, the create and load buttons are hidden and the reset button is
            // shown.
            createButton.gameObject.SetActive(false);
            loadButton.gameObject.SetActive(false);
            resettingButton.gameObject.SetActive(true);
        }
    }

    public void CreateGame()
    {
        GameEditor.GetInstance().CreateGame();
    }

    public void SaveGame(bool saveEndRun = false)
    {
        //是否是艾克斯 => 且 不是编辑器 (编辑器关卡保存到编辑器教程相关)
        if (!GameData.GetInstance().Gatd.IsEditorLevel() && GameData.GetInstance().gid.IsBelvanexPath && !Application.isEditor)
        {
            // Saving is refused when the game is not an editor level, gid.IsBelvanexPath is true,
            // and the app is not running inside the Unity editor.
            UI_Belvanex.Instance.AddHelpTextContent("你不能修改官方关卡！", 2);
            return;
        }
        //是否是 编辑器 艾克斯关卡 
        if (GameData.GetInstance().Gatd.IsEditorLevel())
        {
            // Editor levels are written to Data.GameWorldLevelSavePath under their current file
            // name.
            GameEditor.SaveGame(GameData.GetInstance().gid.GetFileName(), Data.GameWorldLevelSavePath);
        }
        else
        {
            //如果之前没有保存过
            if (GameData.GetInstance().gid.GetFileName() == null)
            {
                // A game without a file name goes through the save panel; with saveEndRun,
                // TestGame runs after that save so the test can continue.
                sgp.Open();
                if (saveEndRun)
                {
                    sgp.De_OnSaveGameEnd = TestGame;
                }
                else
                {
                    sgp.De_OnSaveGameEnd = null;
                }
            }
            else
            {
                // A game that already has a file name is saved under that name.
                GameEditor.SaveGame(GameData.GetInstance().gid.GetFileName());
            }
        }
    }

    public void LoadGame()
    {
        
        // LoadGame_ then loads the picked game by its file path and file name.
        UI_GameFielSelectPanel.Create(LoadGame_);
    }
    public void LoadGame_(GameInfo gi)
    {
        GameEditor.GetInstance().LoadGame(gi.gid.GetFilePath(), gi.gid.GetFileName());
    }

    public void TestGame()
    {
        // 编辑器关卡可以测试(保存到编辑器教程相关)
        if (!GameData.GetInstance().Gatd.IsEditorLevel() && GameData.GetInstance().gid.IsBelvanexPath && !Application.isEditor)
        {
            UI_Belvanex.Instance.AddHelpTextContent("你不能使用官方关卡进行测试！", 2);
            return;
        }


        //如果之前没有保存过，则保存游戏和开始测试
        if (GameData.GetInstance().gid.GetFileName() == null)
        {
            // An unsaved game is saved first; SaveGame(true) makes the save panel call TestGame
            // again when it finishes.
            SaveGame(true);
        }
        else
        {
            // A place unit of type "Origin_Test", if present, sets the starting level and position
            // for the test.
            PlaceUnit testOrigin = PlaceUnitManager.GetPlaceUnit_Type("Origin_Test");

            if (testOrigin)
            {
                Debug.Log("使用测试起点");
                Game.InitLevel = testOrigin.GetLevel();
                Game.InitPoint = testOrigin.transform.position;
            }
          
            GameEditor.isTestMode = true;
            


            // With no save-panel callback set, the game is saved here and the scene switch waits
            // for GameEditor.E_OnSaveGameEnd; with the callback set, the save panel has already
            // saved, so the scene loads at once.
            if (sgp.De_OnSaveGameEnd == null)
            {
                if (GameData.GetInstance().Gatd.IsEditorLevel())
                {
                    GameEditor.SaveGame(GameData.GetInstance().gid.GetFileName(), Data.GameWorldLevelSavePath);
                }
                else
                {
                    GameEditor.SaveGame(GameData.GetInstance().gid.GetFileName());
                }

                GameEditor.E_OnSaveGameEnd += OnSaveGameEnd;
            }
            else
            {
                ToGameScene();
            }
        }
        
    }

    public void OpenFolder()
    {
        // Needs a saved file; otherwise a hint is shown.
        if(GameData.GetInstance().gid.GetFileFullPath()==null)
        {
            UI_Belvanex.Instance.AddHelpTextContent("保存游戏后才能使用",5);
            return;
        }
        Debug.Log(GameData.GetInstance().gid.GetFileFullPath());

        Tool.OpenFolder(GameData.GetInstance().gid.GetFileFullPath());
    }
    private void OnSaveGameEnd()
    {
        // Unsubscribes first, so the handler runs for one save only.
        GameEditor.E_OnSaveGameEnd -= OnSaveGameEnd;
        ToGameScene();
    }

    private void ToGameScene()
    {
        Debug.Log("测试游戏");

        //加载出当前选中的游戏
        Scene.LoadGameScene(GameEditor.GetInstance().fileName);

        // Only non-editor levels are marked as test loads.
        if(!GameData.GetInstance().Gatd.IsEditorLevel())
        {
            Game.gli.loadMode = GameLoadInfo.GameLoadMode.Test;
        }
    }

    public void ResettingGameWorld()
    {
        // Only editor levels reload, from the fixed folder under Data.GameFilePath, using the
        // current file name.
        if(GameData.GetInstance().Gatd.IsEditorLevel())
        {
            GameEditor.GetInstance().LoadGame(Data.GameFilePath+"/官方/编辑器教程", GameData.GetInstance().gid.GetFileName());
        }       
    }

    public void OpenObjectEditor()
    {
        // Each call flips the panel's active state.
        oe.gameObject.SetActive(!oe.gameObject.activeSelf);
    }
    public void OpenLevelEditor()
    {
        le.gameObject.SetActive(!le.gameObject.activeSelf);
    }
}
