/*
 * Shows and edits the current game's metadata held in GameData: name and author on gid, and
 * description, player limit, icon and star ratings on egid. The fields are refilled from GameData
 * on enable, on start, and whenever GameEditor finishes loading a game. Edits are written back
 * field by field, while star frames are copied back only when SaveStarData is called.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_GameInfoEditor : MonoBehaviour
{
    public Image iconImage;
    public InputField gameNameIF;
    public InputField authorNameIF;
    public InputField gameDescribeIF;
    public InputField maxPlayerNumberIF;

    public Transform starGrid;

    public Button useDefIconButton;

    public List<UI_StarFrame> sdList = new List<UI_StarFrame>();
    private void Awake()
    {
        
    }

    private void OnEnable()
    {
        // Paired with the removal in OnDisable, so a disabled panel is not reloaded.
        GameEditor.E_OnLoadGameEnd += Load;
        // 打开时显示当前游戏(关闭期间新建或载入的游戏)的信息与星级评比
        Load();

    }

    private void OnDisable()
    {
        GameEditor.E_OnLoadGameEnd -= Load;
    }

    private void Start()
    {
        useDefIconButton.onClick.AddListener(OnClickUseDefIconButton);
        // Runs again after OnEnable's call, once the icon button listener is attached.
        Load();
    }

    private void Load()
    {
        gameNameIF.text = GameData.GetInstance().gid.name;
        authorNameIF.text = GameData.GetInstance().gid.author;
        gameDescribeIF.text = GameData.GetInstance().egid.describe;
        maxPlayerNumberIF.text = GameData.GetInstance().egid.maxPlayerNumber + "";


        iconImage.sprite = SpriteManager.GetSprite(GameData.GetInstance().egid.iconPath);

        LoadStarData();
    }

    private void LoadStarData()
    {

        // Existing frames are destroyed before new ones are made, one per entry of egid.sdArray.
        for (int i = 0; i < sdList.Count; i++)
        {
            Destroy(sdList[i].gameObject);
        }

        sdList.Clear();

        for (int i = 0; i < GameData.GetInstance().egid.sdArray.Length; i++)
        {
            sdList.Add(UI_StarFrame.Create(GameData.GetInstance().egid.sdArray[i], starGrid));
        }
    }

    public void SaveStarData()
    {
        // With no frames, the stored array is left as it was.
        if (sdList.Count <= 0)
        {
            return;
        }

        StarData[] starDataArray = new StarData[sdList.Count];

        for (int i = 0; i < sdList.Count; i++)
        {
            // Each frame's sd is written back in frame order.
            starDataArray[i] = sdList[i].sd;
        }

        GameData.GetInstance().egid.sdArray = starDataArray;
    }

    public void OnInputEnd(InputField IF)
    {
        if (IF == gameNameIF)
        {
            GameData.GetInstance().gid.name = IF.text;
        }
        else if (IF == authorNameIF)
        {
            GameData.GetInstance().gid.author = IF.text;
        }
        else if (IF == gameDescribeIF)
        {
            GameData.GetInstance().egid.describe = IF.text;
        }
        else if (IF == maxPlayerNumberIF)
        {
            int maxPlayerNumber;
            // Non-numeric input leaves the stored player limit unchanged.
            if (int.TryParse(IF.text, out maxPlayerNumber))
            {
                GameData.GetInstance().egid.maxPlayerNumber = maxPlayerNumber;
            }
        }
        Debug.Log(111);
    }

    public void OnClickIconImage()
    {
        UI_SpritePanel.Create(OnSelectSprite);
    }
    private void OnClickUseDefIconButton()
    {
        // The default icon means no icon path, with the internal flag set.
        iconImage.sprite = SpriteManager.GetNullSprite();
        GameData.GetInstance().egid.iconPath = null;
        GameData.GetInstance().egid.useInternalIconPath = true;
    }

    private void OnSelectSprite(SpriteData sd)
    {
        iconImage.sprite = sd.GetSprite();
        

        GameData.GetInstance().egid.iconPath = sd.id;

        Debug.Log(GameData.GetInstance().egid.iconPath);


        // The internal flag is copied from the chosen sprite data together with its id.
        if (sd.IsInternalData)
        {
            GameData.GetInstance().egid.useInternalIconPath = true;
        }
        else
        {
            GameData.GetInstance().egid.useInternalIconPath = false;
        }
    }
}
