/*
 * Keeps a single popup, created lazily, that shows a game's name, icon and description and offers
 * start or continue, plus restart when a save exists. Opening scales the popup in; closing starts
 * a scale-out tween and deactivates the object when it ends. While that tween runs, closeXT is set
 * and Open, StartGame and RestartGame do nothing. IsOpen follows the object's active state through
 * OnEnable and OnDisable.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UI_GameInfo : UI_Root
{
    private static UI_GameInfo instance = null;

    public Image icon;
    public Text gameName;
    public Text gameDescribe;
    public Button startButton;
    public Button restartButton;

    private static bool isOpen;
    private string gamePath;
    private XTween closeXT;

    public delegate void D_OnStartGame();
    public D_OnStartGame De_OnStartGame;

    public static UI_GameInfo GetInstance()
    {
        if (instance == null)
        {
            instance = OBJ.CreateUI("UI/UI_GameInfo", null).GetComponent<UI_GameInfo>();
        }
        return instance;
    }

    public override void OnAwake()
    {
        startButton.onClick.AddListener(StartGame);
        restartButton.onClick.AddListener(RestartGame);
    }

    public static bool IsOpen
    {
        get
        {
            return isOpen;
        }
    }
    private void OnEnable()
    {
        isOpen = true;
    }
    private void OnDisable()
    {
        isOpen = false;
    }

    public override void RClose()
    {
        base.RClose();

        Close();
    }
    /// <summary>
    /// Because it goes through GetInstance, calling Close when no popup exists creates one and then
    /// starts closing it.
    /// </summary>
    public static void Close()
    {
        GetInstance().closeXT = XTween.CreateUIScale_End(GetInstance().gameObject, 0.5f);
        GetInstance().closeXT.E_OnRunEnd += GetInstance().Close_;
    }
    private void Close_(XTween xt)
    {
        closeXT = null;

        gameObject.SetActive(false);
    }

    public static void Open(string path)
    {
        // Reads both records from the package path alone, with a null file name.
        GameInfoData gid = GameEditor.GameFileToData<GameInfoData>(path, null);
        ExtendedGameInfoData egid = GameEditor.GameFileToData<ExtendedGameInfoData>(path, null);

        Open(gid, egid);
    }
    public static void Open(GameInfoData gid, ExtendedGameInfoData egid)
    {
        if (GetInstance().closeXT != null)
        {
            return;
        }

        // A null GameInfoData leaves the popup unchanged; missing extended info only skips the
        // icon, description and button labels.
        if (gid != null)
        {
            Set(gid);
            if (egid != null)
            {
                Set(egid);
            }
            GetInstance().gameObject.SetActive(true);

            GetInstance().gamePath = gid.GetFilePath();

            XTween.CreateUIScale(GetInstance().gameObject, 0.5f);
        }
    }
    public static void Set(GameInfoData gid)
    {
        GetInstance().gameName.text = gid.name + " - [<color=#FF0033>" + gid.author + "</color>]";
    }
    public static void Set(ExtendedGameInfoData egid)
    {
        GetInstance().icon.sprite = SpriteManager.GetSprite(egid.iconPath, false);
        GetInstance().gameDescribe.text = egid.describe;

        // An existing archive for the game turns the start button into continue and shows restart.
        if (GameArchive.ArchiveIsExists(egid.id))
        {
            GetInstance().startButton.GetComponentInChildren<Text>().text = "继续游戏";
            GetInstance().restartButton.gameObject.SetActive(true);
        }
        else
        {
            GetInstance().startButton.GetComponentInChildren<Text>().text = "开始游戏";
            GetInstance().restartButton.gameObject.SetActive(false);
        }
    }

    public void StartGame()
    {
        if (closeXT)
        {
            return;
        }

        if (De_OnStartGame != null)
        {
            De_OnStartGame();
        }
        // Loads the full game data from the path stored by Open and then switches to the game
        // scene.
        GameData.SetInstance(GameEditor.GameFileToGameData(gamePath, null));
        Scene.LoadGameScene();
    }
    public void RestartGame()
    {
        if (closeXT)
        {
            return;
        }

        if (De_OnStartGame != null)
        {
            De_OnStartGame();
        }
        GameData.SetInstance(GameEditor.GameFileToGameData(gamePath, null));
        // Differs from StartGame only by clearing the game's archive before the scene loads.
        GameArchive.Clear(GameData.GetInstance());
        Scene.LoadGameScene();
    }
}
