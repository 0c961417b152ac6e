/*
 * Win panel with return, next-level and retry buttons. Enabling it pauses the game and plays a
 * scale tween on it, and disabling it resumes the game. AddInfo appends UI_WinInfoFrame lines to
 * the grid. The next button is shown, and focused through UI_NodeManager, only when
 * GetNextGameInfo gives a result and GameWorld.levelReturnInfo is null.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 通关面板 
/// </summary>
public class UI_WinPanel : MonoBehaviour
{
    public Text labelText;
    public Text contentText;
    public GridLayoutGroup grid;
    public Button returnButton;
    public Button nextButton;
    public Button reButton;

    void Start()
    {
        returnButton.onClick.AddListener(Return);
        nextButton.onClick.AddListener(NextLevel);
        reButton.onClick.AddListener(ReLevel);

        if (GameData.GetInstance().GetNextGameInfo(false) == null || GameWorld.levelReturnInfo != null)
        {
            nextButton.gameObject.SetActive(false);
        }
        else
        {
            nextButton.gameObject.SetActive(true);
            UI_NodeManager nm = GetComponent<UI_NodeManager>();
            if (nm)
            {
                nm.SetCurrentNode(nextButton.GetComponent<UI_Node>());
            }
        }
    }

    void OnEnable()
    {
        Game.Pause();

        XTween.CreateUIScale(gameObject, 0.5f);
    }

    void OnDisable()
    {
        Game.Recovery();
    }

    public static UI_WinPanel Create()
    {
        return OBJ.CreateUI("UI/Game/UI_WinPanel", null).GetComponent<UI_WinPanel>();
    }

    public void SetContent(string content)
    {

    }

    public UI_WinInfoFrame AddInfo(string content)
    {
        UI_WinInfoFrame wif = UI_WinInfoFrame.Create(grid.transform);
        wif.SetContent(content);
        return wif;
    }

    /// <summary>
    /// Asks for confirmation first; only on confirm is the game scene reloaded.
    /// </summary>
    public void ReLevel()
    {
        UI_Confirmed.Create("再次挑战？","确定要再次挑战吗？",ReLevel_);
    }

    private void ReLevel_()
    {
        Scene.LoadGameScene();
    }

    public void NextLevel()
    {
        // Clearance data is saved and the next game's data installed before the scene load.
        // loadMode is set to World after the load call.
        GameData.NextGameInfo nGameInfo = GameData.GetInstance().GetNextGameInfo();
        if(nGameInfo != null)
        {
            GameWorld.SaveClearanceData(GameData.GetInstance(),nGameInfo);
            GameData nGameData = GameEditor.GameFileToGameData(nGameInfo.gamePath);
            GameData.SetInstance_NextGame(nGameData);
            Scene.LoadGameScene();
            Game.gli.loadMode = GameLoadInfo.GameLoadMode.World;
        }
    }

    /// <summary>
    /// Picks the destination by load mode. A test run goes back to the editor at the current level
    /// and camera position, a run with game-world data goes to the world, and anything else goes to
    /// the main menu.
    /// </summary>
    public void Return()
    {
        if(Game.gli.loadMode == GameLoadInfo.GameLoadMode.Test)
        {
            GameEditor.useLevelId = LevelManager.CurrentLevel.ld.id;
            GameEditor.usePos = Camera.main.transform.position;
            Scene.LoadScene("GameEditor_",0.5f);
            return;
        }
        if(GameWorld.gameWorldData != null)
        {
            GameWorld.ToGameWorld();
            return;
        }
        Scene.LoadScene("MainMenu", 0.5f);
    }
}
