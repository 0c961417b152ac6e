/*
 * Shows a browsable list of game folders and game packages under a root path, lets the user move
 * between folders, previews the chosen package's name, description and icon, and hands a GameInfo
 * to subscribers on confirm. Start restores the last folder and package from InternalData, wires
 * selection and key events, then calls Load. Load rebuilds folder entries and then package
 * entries. OnSelect dispatches on each entry's obj: null goes up a level, a DirectoryInfo enters
 * that folder, and a GameInfoData shows the preview. The path setter saves sd on every assignment,
 * so sd must exist first, and the static sdaDic shares loaded sprite data between panel instances.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class UI_GameFielSelectPanel : MonoBehaviour
{
    /// <summary>
    /// Cache of sprite data keyed by a package's full path; being static, it outlives the panel,
    /// and an entry is added once per path when that package is first previewed.
    /// </summary>
    public static Dictionary<string, SpriteDataArray> sdaDic = new Dictionary<string, SpriteDataArray>();
    private List<DirectoryInfo> directoryInfoList = new List<DirectoryInfo>();
    /// <summary>
    /// Package data for the package entries now listed; LoadGameFile drops the records of entries
    /// it removes, and OnSelect finds the selection here by reference.
    /// </summary>
    private List<GameInfoData> gidList = new List<GameInfoData>();
    /// <summary>
    /// Reused for every selection; its fields are overwritten by OnSelect and the whole object is
    /// passed to subscribers on confirm.
    /// </summary>
    private GameInfo currentGameInfo = new GameInfo();
    /// <summary>
    /// File name of the last selected package; LoadGameFile compares each listed package against it
    /// to reselect that package automatically.
    /// </summary>
    private string currentSelectGameFileName = null;

    public ScrollRect sr;
    public GridLayoutGroup grid;
    public RectTransform leftRt;
    public RectTransform rightRt;
    public UI_SelectPanel sp;
    public UI_NodeManager nm;
    public Text nameText;
    public Text describeText;
    public Image iconImage;
    public Button confirmButton;
    public GameObject infoPanel;

    public class SaveData
    {
        public string path;
        public string name;

        public SaveData()
        { }
    }
    /// <summary>
    /// Null until Start runs, and the path setter writes into it, so path must not be assigned
    /// before Start.
    /// </summary>
    private SaveData sd = null;
    private string path_ = null;
    /// <summary>
    /// The setter saves sd under "LastGameData" on each assignment, so every folder change is
    /// remembered; Start writes path_ directly so that restoring does not save again.
    /// </summary>
    private string path
    {
        get
        {
            return path_;
        }
        set
        {
            path_ = value;
            sd.path = path;

            InternalData.Save("LastGameData", sd);
        }
    }
    public delegate void D_OnClickSelectButton(GameInfo gi);
    public event D_OnClickSelectButton E_OnClickSelectButton;

    public delegate void D_CallBack();
    public event D_CallBack E_OnClickCancelButton;

    public static UI_GameFielSelectPanel Create(D_OnClickSelectButton callback)
    {
        UI_GameFielSelectPanel result = OBJ.CreateUI("UI/UI_GameFileSelectPanel", null).GetComponent<UI_GameFielSelectPanel>();
        result.E_OnClickSelectButton += callback;
        return result;
    }

    private Vector2 gridSize;
    /// <summary>
    /// Keeps the grid cell width equal to the left panel's width; gridSize holds the last applied
    /// size, so the cell size is set only when that width changes.
    /// </summary>
    private void Update()
    {
        if (gridSize.x != leftRt.rect.size.x)
        {
            grid.cellSize = new Vector2(leftRt.rect.size.x, grid.cellSize.y);
            gridSize = grid.cellSize;
        }
    }

    private void Start()
    {
        path_ = Data.GameFilePath;
        sp.E_OnSelect += OnSelect;
        sp.autoSelect = false;

        sd = InternalData.Load<SaveData>("LastGameData");
        // The saved folder is restored only if, with backslashes turned into slashes, it contains
        // the root path, e.g. "C:\Root\Sub" becomes "C:/Root/Sub" and matches a root of "C:/Root";
        // otherwise a fresh record replaces it.
        if (sd != null && sd.path != null && sd.path.Replace("\\", "/").Contains(Data.GameFilePath))
        {
            path_ = sd.path;
            currentSelectGameFileName = sd.name;
        }
        else
        {
            sd = new SaveData();
        }

        nm.E_OnUseKeySelectNode += OnUseKeySelectNode;
        nm.E_OnUseKeyConfirmNode += OnUseKeyConfirmNode;
        nm.E_OnClose += Close;

        Load();
    }

    private void Load()
    {
        // Assigning through the setter rather than path_ also saves the fallback root.
        if (path == null)
        {
            path = Data.GameFilePath;
        }

        OnSelect(null);

        // Folder entries are built before package entries, so folders come first in sp.List and
        // the first entry focused below is a folder whenever one is listed.
        LoadGameDirectory();
        LoadGameFile();

        if (sp.List.Count > 0)
        {
            nm.SetCurrentNode(sp.List[0].GetComponent<UI_Node>());
        }
    }

    private void LoadGameDirectory()
    {
        // Drops the previous folder entries and the parent-folder entry, whose obj is null; i--
        // compensates for the shift in indices after each removal.
        for (int i = 0; i < sp.List.Count; i++)
        {
            if (sp.List[i].obj == null || sp.List[i].obj is DirectoryInfo)
            {
                sp.Remove(sp.List[i]);
                i--;
            }
        }

        DirectoryInfo[] dis = IO.GetAllGameDirectory(path);

        // The parent-folder entry is added only below the root; its obj stays null, which OnSelect
        // treats as a request to go up one level.
        if (path.Replace("\\", "/") != Data.GameFilePath)
        {
            UI_SelectFrame sf = sp.Add("返回上一级");
            sf.SetTextColor(Color.white);

            ColorBlock cb = sf.button.colors;
            cb.highlightedColor = new Color(1, 1, 1, 0.5f);
            sf.button.colors = cb;
        }
        for (int i = 0; i < dis.Length; i++)
        {
            // Folders whose names contain GameFilePrefix are packages, which LoadGameFile lists,
            // so they are excluded here.
            if (dis[i].Name.IndexOf(Data.GameFilePrefix) < 0)
            {
                UI_SelectFrame sf = sp.Add(dis[i].Name);
                sf.SetTextColor(Color.white);
                sf.obj = dis[i];

                ColorBlock cb = sf.button.colors;
                cb.highlightedColor = new Color(1, 1, 1, 0.5f);
                sf.button.colors = cb;
            }
        }
    }

    private GameArchiveData gad = null;
    /// <summary>
    /// Loads the archive for the world-level package from a fixed path on first use; if that
    /// package cannot be read, the field stays null and the load is tried again on the next access.
    /// </summary>
    private GameArchiveData Gad
    {
        get
        {
            if (gad == null)
            {
                ExtendedGameInfoData egid = GameEditor.GameFileToData<ExtendedGameInfoData>(Data.GameFilePath + "/官方/世界关卡", "AG_World");//游戏进度信息
                if (egid != null)
                {
                    gad = GameArchive.Load(GameLoadInfo.GameLoadMode.Game, egid);
                }
            }
            return gad;
        }
    }
    private void LoadGameFile()
    {
        // Removes the previous package entries together with their records in gidList.
        for (int i = 0; i < sp.List.Count; i++)
        {
            if (sp.List[i].obj is GameInfoData)
            {
                gidList.Remove((GameInfoData)sp.List[i].obj);
                sp.Remove(sp.List[i]);
                i--;
            }
        }

        DirectoryInfo[] dis = IO.GetAllGameDirectory(path);

        string name;
        for (int i = 0; i < dis.Length; i++)
        {
            if (dis[i].Name.IndexOf(Data.GameFilePrefix) < 0)
            {
                continue;
            }

            name = dis[i].Name;

            // Folders whose package data cannot be read return null and get no entry.
            GameInfoData gid = AddGameInfoData(name);
            if (gid != null)
            {
                UI_GameFileSelectFrame sf = UI_GameFileSelectFrame.Create(gid.GetFileName(), grid.transform);
                sp.Add(sf);

                sf.fileNameText.text = name;
                sf.gameNameText.text = gid.name;
                sf.authorNameText.text = gid.author;

                // Outside the editor, a world-level package stays locked unless the archive holds
                // clearance data for its ID; a locked entry is left out of key navigation, cannot
                // be clicked, is greyed out and shows placeholder text in red in place of its
                // name.
                if(gid.IsWorldLevelPath && Application.isEditor == false)
                {
                    if (Gad == null || Gad.GetClearanceData(gid.ID) == null)
                    {
                        UI_Node node = sf.gameObject.GetComponent<UI_Node>();
                        if(node)
                        {
                            node.enabled = false;
                        }
                        sf.gameNameText.text = "未解锁";
                        sf.button.enabled = false;
                        sf.SetColor(new Color(0.5f, 0.5f, 0.5f));
                        sf.gameNameText.color = Color.red;
                    }
                }

                sf.obj = gid;
                gid.SetFileName(name);

                // The entry to click is held in gotoSF and clicked by GoTo, which is run through
                // Timer rather than being called at once.
                if (gid.GetFileName() == currentSelectGameFileName)
                {
                    gotoSF = sf;
                    Timer.Create_DelayFrame(GoTo, 0);
                }
            }
        }
    }

    /// <summary>
    /// Handles key navigation. It clears any pending automatic click and remembers the focused
    /// entry for scrolling. If that entry is not a package and is not already selected, it cancels
    /// the current selection by briefly enabling canCancel.
    /// </summary>
    private void OnUseKeySelectNode(UI_Node n)
    {
        gotoSF = null;
        if (n.GetComponent<UI_SelectFrame>())
        {
            gotoSF_ = n.GetComponent<UI_SelectFrame>();

            if (!(gotoSF_.obj is GameInfoData) && sp.GetCurrentSelectFrame() != gotoSF_)
            {
                sp.canCancel = true;
                sp.CancelSelect();
                sp.canCancel = false;
            }

            GoTo();
        }
    }
    private void OnUseKeyConfirmNode(UI_Node n)
    {
        UI_SelectFrame sf = n.GetComponent<UI_SelectFrame>();
        // As the confirm button, which is only shown once the package has loaded.
        if (sf && sf.GetType() == typeof(UI_GameFileSelectFrame) && confirmButton.gameObject.activeSelf)
        {
            OnClickSelectButton();
        }
    }

    /// <summary>
    /// gotoSF is a one-shot entry for GoTo to click; gotoSF_ is the last entry focused by key, and
    /// GoTo scrolls to it.
    /// </summary>
    private UI_SelectFrame gotoSF = null;
    private UI_SelectFrame gotoSF_ = null;
    private Rect gotoRect;
    /// <summary>
    /// Scrolls the list so the target entry is visible. The entry's offset in the content, with y
    /// negated, is tested against a viewport-sized rect that starts at the content's
    /// anchoredPosition. E.g. with a viewport height of 400, content at y 0 and an entry at y -600,
    /// pos.y is 600, which lies outside 0..400, so the content moves to 600 minus half the entry's
    /// height.
    /// </summary>
    private void GoTo()
    {
        if (gotoSF != null)
        {
            gotoSF.OnClick();
            gotoSF = null;
        }

        UI_SelectFrame sf = gotoSF_;
        if (sf == null)
        {
            sf = sp.GetCurrentSelectFrame();
        }
        if (sf == null)
        {
            return;
        }

        Vector2 pos = new Vector2(0, -Tool.GetUILocalPos(sr.content, sf.GetComponent<RectTransform>()).y);

        gotoRect = new Rect();
        gotoRect.size = sr.GetComponent<RectTransform>().rect.size;
        gotoRect.center = sr.content.anchoredPosition + gotoRect.size * 0.5f;

        if (!gotoRect.Contains(pos))
        {
            sr.content.anchoredPosition = pos + new Vector2(0, -sf.GetComponent<RectTransform>().sizeDelta.y * 0.5f);
        }
    }

    /// <summary>
    /// A package is recorded in gidList only when its data loads; its folder and file name are
    /// stored on it for later reads.
    /// </summary>
    private GameInfoData AddGameInfoData(string name)
    {
        GameInfoData result = GameEditor.GameFileToData<GameInfoData>(path, name);
        if (result != null)
        {
            result.SetFilePath(path);
            result.SetFileName(name);
            gidList.Add(result);
        }
        return result;
    }

    /// <summary>
    /// Removes the last path segment, e.g. "A/B/C" becomes "A/B". Backslashes are tried first
    /// because DirectoryInfo.FullName may contain them. A path with no separator is left as it is,
    /// and the list is then not reloaded.
    /// </summary>
    private void OnSelectReturn()
    {
        if (path.LastIndexOf("\\") >= 0)
        {
            path = path.Remove(path.LastIndexOf("\\"));
            Load();
        }
        else if (path.LastIndexOf("/") >= 0)
        {
            path = path.Remove(path.LastIndexOf("/"));
            Load();
        }
    }
    private void OnSelectDirectory(DirectoryInfo di)
    {
        this.path = di.FullName;
        Debug.Log("=======" + path);
        Load();
    }

    /// <summary>
    /// The preview and confirm button are cleared before dispatch, so confirm appears only after a
    /// package's files have been read in full.
    /// </summary>
    private void OnSelect(UI_SelectFrame sf)
    {
        if (sf == null)
        {
            return;
        }

        nameText.text = string.Empty;
        describeText.text = string.Empty;
        iconImage.sprite = null;
        iconImage.transform.parent.gameObject.SetActive(false);
        confirmButton.gameObject.SetActive(false);

        nm.SetCurrentNode(sf.GetComponent<UI_Node>());

        if (sf.obj == null)
        {
            OnSelectReturn();
            return;
        }

        if (sf.obj is DirectoryInfo)
        {
            OnSelectDirectory((DirectoryInfo)sf.obj);
            return;
        }

        GameInfoData selectGameInfoData = null;
        for (int i = 0; i < gidList.Count; i++)
        {
            if (gidList[i] == sf.obj)
            {
                selectGameInfoData = gidList[i];
                currentSelectGameFileName = selectGameInfoData.GetFileName();
                break;
            }
        }
        if (selectGameInfoData != null)
        {
            // Saves the chosen package's name so the next panel can reselect it.
            sd.name = currentSelectGameFileName;
            InternalData.Save("LastGameData", sd);

            ExtendedGameInfoData egid = GameEditor.GameFileToData<ExtendedGameInfoData>(path, currentSelectGameFileName);
            GameAttributeData gatd = GameEditor.GameFileToData<GameAttributeData>(path, currentSelectGameFileName);

            // Both the extended info and the attribute data are required; if either is missing, an
            // info box appears and the preview stays empty.
            if (egid == null || gatd == null)
            {
                UI_InfoBox.Create("无法载入游戏！", "游戏文件不完整！");
                return;
            }

            nameText.text = selectGameInfoData.name + " - [<color=#FF0033>" + selectGameInfoData.author + "</color>]";
            describeText.text = egid.describe;

            currentGameInfo.gid = selectGameInfoData;
            currentGameInfo.egid = egid;
            currentGameInfo.gad = gatd;
            GameData gd = GameData.GetInstance();
            if(gd == null)//解决 为了开发而直接运行场景（新clone的工程只会运行第一个场景） 的问题
            {
                gd = GameData.Create();
                GameData.SetInstance_ED(gd);
            }
            gd.gid = selectGameInfoData;
            gd.egid = egid;

            // The icon comes from the package's sprite data when an icon path is set or the mini
            // map is off; otherwise it is decoded from the stored mini map bytes.
            if (egid.iconPath != null || !egid.useMiniMap)
            {
                // On a cache hit the icon is applied at once; on a miss the data is loaded,
                // OnLoadSpriteDataEnd is subscribed to set the icon when loading ends, and the
                // data is cached.
                if (sdaDic.ContainsKey(selectGameInfoData.GetFileFullPath()))
                {
                    GameData.GetInstance().spda = sdaDic[selectGameInfoData.GetFileFullPath()];
                    OnLoadSpriteDataEnd(GameData.GetInstance().spda);
                }
                else
                {
                    GameData.GetInstance().spda = GameEditor.GameFileToData<SpriteDataArray>(path, currentSelectGameFileName);
                    GameData.GetInstance().spda.E_OnLoadDataEnd += OnLoadSpriteDataEnd;
                    GameData.GetInstance().spda.LoadData();

                    sdaDic.Add(selectGameInfoData.GetFileFullPath(), GameData.GetInstance().spda);
                }
            }
            else
            {
                // LoadImage resizes the texture to the decoded image, so the sprite rect uses
                // tex.width and tex.height as they are after loading.
                Texture2D tex = new Texture2D(egid.miniMapWidth, egid.miniMapHeight);
                tex.LoadImage(egid.miniMapData);
                iconImage.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            }
            iconImage.transform.parent.gameObject.SetActive(true);
            confirmButton.gameObject.SetActive(true);
        }
    }
    private void OnLoadSpriteDataEnd(DataArray da)
    {
        // Unsubscribes from the data that has loaded, so it calls back only once.
        da.E_OnLoadDataEnd -= OnLoadSpriteDataEnd;

        // Only the selected package's data sets the icon, and only while the panel exists.
        if(this != null && da == GameData.GetInstance().spda && currentGameInfo != null && currentGameInfo.egid != null)
        {
            iconImage.sprite = GameData.GetInstance().spda.GetSprite(currentGameInfo.egid.iconPath);
        }
    }

    public void OnClickSelectButton()
    {
        // The sprite is taken at the moment of confirm, so it is null if the icon has not finished
        // loading.
        currentGameInfo.icon = iconImage.sprite;
        // Unity's Destroy takes effect at the end of the frame, so subscribers still run while the
        // panel exists.
        Close();
        if (E_OnClickSelectButton != null)
        {
            E_OnClickSelectButton(currentGameInfo);
        }
    }
    public void OnClickOpenFolderButton()
    {
        // gid stays null until a package has been selected.
        if(currentGameInfo.gid != null)
        {
            Tool.OpenFolder(currentGameInfo.gid.GetFileFullPath());
        }
    }
    public void OnClickCancelButton()
    {
        Close();
        if (E_OnClickCancelButton != null)
        {
            E_OnClickCancelButton();
        }
    }
    public void Close()
    {
        Destroy(gameObject);
    }
}
