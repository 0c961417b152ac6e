/*
 * Chat input box. The confirm key toggles an input field open and closed, and the static inputInfo
 * plus three static events expose the text when input starts, on each change, and when it ends.
 * Opening clears and focuses the field and turns control input off. Closing first runs the text
 * through Coder, which matches fixed command strings. It then posts the text to the info panel
 * under the main player's name, raises the end event and turns control input back on.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

[FunctionClassInfo(Name = "聊天输入")]
/// <summary>
/// 聊天的输入 
/// </summary>
public class UI_InfoInputBox : MonoBehaviour
{
    public InputField inputField;

    [FunctionInfo(Name = "输入的聊天信息", Type = "R")]
    public static string inputInfo;
    [FunctionInfo(Name = "当聊天信息输入开始", Type = "E")]
    public static event Data.D_Void E_OnInfoInputStart;
    [FunctionInfo(Name = "当聊天信息输入中", Type = "E")]
    public static event Data.D_Void E_OnInfoInput;
    [FunctionInfo(Name = "当聊天信息输入结束", Type = "E")]
    public static event Data.D_Void E_OnInfoInputEnd;

    private string lastInputedCoder;

    void Awake()
    {
        inputField.onValueChanged.AddListener(OnInput);
    }

    void Update()
    {
        // Toggles only while UI_NodeManager.NMCount is zero or less.
        if (XInput.IsPressConfirmKey(0) && UI_NodeManager.NMCount <= 0)
        {
            if (this.inputField.gameObject.activeSelf)
            {
                Close();
            }
            else
            {
                Open();
            }
        }
    }

    private void Open()
    {
        // The field is cleared before it is shown, so the start event sees an empty inputInfo.
        inputField.text = string.Empty;
        this.inputField.gameObject.SetActive(true); //激活  
        // If the field is already selected, selecting this object first makes the next line a real
        // change of selection.
        if (EventSystem.current.currentSelectedGameObject == this.inputField.gameObject)
        {
            EventSystem.current.SetSelectedGameObject(this.gameObject);
        }
        EventSystem.current.SetSelectedGameObject(this.inputField.gameObject);

        // inputInfo is updated only when a handler is subscribed; the same holds in OnInput and
        // Close.
        if (E_OnInfoInputStart != null)
        {
            UI_InfoInputBox.inputInfo = inputField.text;
            E_OnInfoInputStart();
        }

        XInput.CloseControlInput();
    }

    void OnInput(string str)
    {
        if (E_OnInfoInput != null)
        {
            UI_InfoInputBox.inputInfo = str;
            E_OnInfoInput();
        }
    }

    /// <summary>
    /// Compares the typed text with fixed command strings. A lone "=" repeats the previous text,
    /// which is remembered even when it matched nothing.
    /// </summary>
    private void Coder()
    {
        string str = inputField.text;
        if (inputField.text.Equals("=") && lastInputedCoder != null)
        {
            str = lastInputedCoder;
        }
        lastInputedCoder = str;
        

        // Uses the space-separated form name-amount after the command word. Amounts up to 1000000
        // are added to the named resource, and larger ones set it to 0. A non-numeric amount is
        // caught by the empty catch and leaves the text unchanged.
        if (str.Contains("gei "))
        {
            string[] strs = str.Split(' ');
            if (strs.Length >= 3)  //格式为 gei xxx 100
            {
                try
                {
                    string resourceStr = strs[1];
                    Debug.Log(strs[1]);
                    int addOrSub = int.Parse(strs[2]);
                    if (addOrSub <= 1000000)
                    {
                        GameResourceManager.AddResource(resourceStr, addOrSub);
                    }
                    else
                    {
                        GameResourceManager.SetResource(GameResourceManager.GetResourceData(resourceStr), 0);
                    }
                    inputField.text = "启用秘籍！";
                }
                catch
                {

                }
            }
        }
        else if (str.Equals("zeinan"))
        {
            // Game.isUseCoder is true only for the duration of the Win call; the next branch does
            // the same around Over.
            inputField.text = "启用秘籍！";
            Game.isUseCoder = true;
            Game.Win();
            Game.isUseCoder = false;
        }
        else if (str.Equals("zeijiandan"))
        {
            inputField.text = "启用秘籍！";
            Game.isUseCoder = true;
            Game.Over();
            Game.isUseCoder = false;
        }
        else if (str.Equals("ylsf"))
        {
            // The message is chosen before the flag is flipped. isUseCoder is left true
            // afterwards.
            if (!Game.isInvincible)
            {
                inputField.text = "启用秘籍！";
            }
            else
            {
                inputField.text = "取消秘籍！";
            }
            Game.isUseCoder = true;
            Game.isInvincible = !Game.isInvincible;
        }
        else if (str.Equals("kncc"))
        {
            inputField.text = "启用秘籍！";
            // Moves every player's spawn point to the current level and to the position of that
            // player's first unit. Players without such a unit are skipped.
            PlayerGroup pg = PlayerGroup.GetAllPlayer();
            for (int i = 0; i < pg.list.Count; i++)
            {
                Unit unit = pg.list[i].uc.GetUnit(0);
                if (unit)
                {
                    pg.list[i].SetSpawnLevel(LevelManager.CurrentLevel);
                    pg.list[i].SetSpawnPoint(unit.GetPos(0));
                }
            }
        }

        // These two matches only replace the displayed text.
        if (str.Contains("greedisgood "))
        {
            string[] strs = inputField.text.Split(' ');
            if (strs.Length >= 2)
            {
                try
                {
                    inputField.text = "启用秘籍！(才怪嘞)";
                }
                catch
                {
                }
            }
        }
        else if (str.Equals("nwcredpill"))
        {
            inputField.text = "启用秘籍！(才怪嘞)";
        }
    }

    private void Close()
    {
        // An empty field just closes. Coder runs before the post, so a matched command shows its
        // replacement message in the chat instead of the typed text.
        if (inputField.text != string.Empty)
        {
            //秘籍
            Coder();

            //逻辑 弹出
            UI_InfoPanel.AddInfo("[" + Player.GetMainPlayer().GetPlayerName() + "]: " + inputField.text, -1);
            if (E_OnInfoInputEnd != null)
            {
                UI_InfoInputBox.inputInfo = inputField.text;
                E_OnInfoInputEnd();
            }
        }

        //逻辑 关闭
        this.inputField.gameObject.SetActive(false);

        XInput.OpenControlInput();
    }
}
