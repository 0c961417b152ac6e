/*
 * Save dialog for the game file. It checks the typed name with IO.JudgeDuplicateName and shows a
 * warning text when the name is taken, asks before overwriting, then calls GameEditor.SaveGame and
 * closes. The end of each save is passed once to De_OnSaveGameEnd, and the node manager's close
 * event also closes the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_SaveGamePanel : MonoBehaviour
{
    public Text text;
    public Button overlayButton;
    public InputField gameFileNameIF;
    public UI_NodeManager nm;

    public delegate void D_OnSaveGameEnd();
    public D_OnSaveGameEnd De_OnSaveGameEnd;

    // Use this for initialization
    void Start()
    {
        nm.E_OnClose += Close;
    }

    private void OnEnable()
    {
        text.gameObject.SetActive(false);
        overlayButton.gameObject.SetActive(false);
        // The current name is checked again each time the panel opens, so the warning matches it.
        OnGameFileNameInputEnd(gameFileNameIF);
        // Subscribed while the panel is shown; a save made here closes the panel and subscribes
        // again, as GameEditor reports the end of a save a frame later.
        GameEditor.E_OnSaveGameEnd += OnSaveGameEnd;

    }

    private void OnDisable()
    {
        GameEditor.E_OnSaveGameEnd -= OnSaveGameEnd;
    }

    /// <summary>
    /// Unsubscribes itself, so each save reports its end once.
    /// </summary>
    void OnSaveGameEnd()
    {
        GameEditor.E_OnSaveGameEnd -= OnSaveGameEnd;

        if (De_OnSaveGameEnd != null)
        {
            De_OnSaveGameEnd();
        }
    }

    public void OnGameFileNameInputEnd(InputField IF)
    {
        // An empty name becomes "New" and is then checked like any other name.
        if(IF.text == string.Empty)
        {
            IF.text = "New";
        }

        if (IO.JudgeDuplicateName(IF.text))
        {
            text.gameObject.SetActive(true);
        }
        else
        {
            text.gameObject.SetActive(false);
        }
    }

    public void OnClickOverlayButton()
    {
        GameEditor.SaveGame(gameFileNameIF.text);
        Close();
        GameEditor.E_OnSaveGameEnd += OnSaveGameEnd;
    }

    public void OnClickSaveButton()
    {
        // A visible warning means the name is taken, so saving goes through the overwrite
        // confirmation.
        if (text.gameObject.activeSelf == false)
        {
            GameEditor.SaveGame(gameFileNameIF.text);
            Close();
            GameEditor.E_OnSaveGameEnd += OnSaveGameEnd;
        }
        else
        {
            UI_Confirmed.Create("覆盖文件？", "是否要覆盖文件？", OnClickOverlayButton);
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
