/*
 * Lobby screen where the player picks a game file through a selection panel, which fills the info
 * display and mode dropdown. StartGame then either enters a world or loads a game scene with the
 * chosen mode. Static fields keep the last game, mode and player list, so a new hall restores them
 * in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_GameHall : MonoBehaviour
{

    public UI_PlayerInfoPanel pip;
    public UI_GameInfo_External gie;
    public Button startGameButton;
    public Dropdown gameModeDD;
    private GameInfo gi;

    /// <summary>
    /// Static, so these outlive this object and are available to the next hall instance.
    /// </summary>
    private static GameInfo lastSelectGameInfo;
    private static string lastSelectGameMode;
    private static PlayerInfo[] pis;

    public const string GAMEMODE_N = "暂无";
    public const string GAMEMODE_D = "常规模式";
    public const string GAMEMODE_C = "竞速模式";

    void Awake()
    {
        startGameButton.gameObject.SetActive(false);
        // The dropdown first holds only the placeholder entry, then is rebuilt if a previous game
        // is restored.
        SetGameModeDD(null);
        if (lastSelectGameInfo != null)
        {
            SelectGameFileEnd(lastSelectGameInfo);
        }
        if (lastSelectGameMode != null)
        {
            // The mode is matched by option text because the option list was just rebuilt from the
            // restored game.
            for (int i=0;i< gameModeDD.options.Count;i++)
            {
                if (gameModeDD.options[i].text == lastSelectGameMode)
                {
                    gameModeDD.value = i;
                    gameModeDD.captionText.text = lastSelectGameMode;
                }
            }
        }
        if (pis != null)
        {
            pip.Clear();
            for (int i=0;i< pis.Length;i++)
            {
                pip.Add(pis[i]);
            }
        }
        // Closing through the node manager only hides the hall.
        GetComponentInChildren<UI_NodeManager>().E_OnClose += Close;
    }

    public void SelectGameFile()
    {
        UI_GameFielSelectPanel.Create(SelectGameFileEnd);
    }

    void SelectGameFileEnd(GameInfo gi)
    {
        this.gi = gi;
        // The start button stays hidden until a game has been chosen.
        startGameButton.gameObject.SetActive(true);
        SetGameModeDD(gi);
        gie.Set(gi);
    }

    void SetGameModeDD(GameInfo gi)
    {
        // Rebuilt from scratch: the placeholder when gi is null, the two modes when gi.gad is set,
        // and no options at all otherwise.
        gameModeDD.ClearOptions();
        if (gi == null)
        {
            Dropdown.OptionData data = new Dropdown.OptionData();
            data.text = GAMEMODE_N;
            gameModeDD.options.Add(data);
        }
        else
        {
            if (gi.gad != null)
            {
                gameModeDD.gameObject.SetActive(true);
                Dropdown.OptionData data = new Dropdown.OptionData();
                data.text = GAMEMODE_D;
                gameModeDD.options.Add(data);
                data = new Dropdown.OptionData();
                data.text = GAMEMODE_C;
                gameModeDD.options.Add(data);
            }
        }
        if (gameModeDD.options.Count > 0)
        {
            // The old value can point past a shorter list, for example index 1 after a rebuild to
            // one option, so it falls back to 0.
            if (gameModeDD.value >= gameModeDD.options.Count)
            {
                gameModeDD.value = 0;
            }
            // Options were changed directly on the list, so the caption is refreshed by hand.
            gameModeDD.captionText.text = gameModeDD.options[gameModeDD.value].text;
        }
    }

    public void StartGame()
    {
        if (gi == null)
        {
            return;
        }
        // Player infos are read once for the game and once more for the static copy restored by
        // the next Awake.
        PlayerManager.gamePlayerInfoArray = pip.GetAllPlayerInfo();
        lastSelectGameInfo = gi;
        // Stored as display text and compared against the constants below.
        lastSelectGameMode = gameModeDD.options[gameModeDD.value].text;
        pis = pip.GetAllPlayerInfo();
        PlayerInfoManager.GetInstance().SavePlayerInfo();
        // The world-mode path does not write a game mode into Game.gli.
        if (gi.gad.isWorldMode)
        {
            GameWorld.ToGameWorld(gi.gid.GetFilePath(),gi.gid.GetFileName(), GameLoadInfo.GameLoadMode.Custom);
        }
        else
        {
            GameData.Create(gi.gid.GetFilePath(), gi.gid.GetFileName());
            Scene.LoadGameScene(gi.gid.GetFileName());
            // A mode text matching neither constant leaves Game.gli.gameMode unchanged.
            Game.gli.loadMode = GameLoadInfo.GameLoadMode.Custom;
            if (lastSelectGameMode == UI_GameHall.GAMEMODE_D)
            {
                Game.gli.gameMode = GameMode.None;
            }
            else if (lastSelectGameMode == UI_GameHall.GAMEMODE_C)
            {
                Game.gli.gameMode = GameMode.Competitive;
            }
        }
    }

    public void Open()
    {
        gameObject.SetActive(true);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
