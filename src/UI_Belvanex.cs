/*
 * Shows queued hint messages one at a time in a single speech bubble. Instance builds the UI from
 * a resource when none exists, and Awake claims the static slot for whichever copy wakes.
 * SetTextContent writes the text, sizes the bubble and repositions it through
 * UI_AutoSetOrientation. Update counts each message's elapsed time and calls Next when it expires,
 * which removes the message from the list, shows a neighbour and fires the expired message's end
 * event. Start hooks a long-press sequence on the drag control and a one-time help message on the
 * editor's unit selection.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_Belvanex : MonoBehaviour
{
    public class TextContent
    {
        public bool canSkip;
        public string tag;
        public string content;
        /// <summary>
        /// showTime is the duration in seconds and showTime_ is the time elapsed so far. A showTime
        /// of zero or less keeps the message up until it is replaced, because Update returns before
        /// counting.
        /// </summary>
        public float showTime;
        public float showTime_;

        public TextContent(string content, float showTime)
        {
            this.content = content;
            this.showTime = showTime;
        }
        /// <summary>
        /// Assigning Content immediately displays this message through the static instance, even if
        /// it is not in the queue.
        /// </summary>
        public string Content
        {
            set
            {
                content = value;
                instance.SetTextContent(this);
            }
        }

        public delegate void D_OnEnd();
        public event D_OnEnd E_OnEnd;

        /// <summary>
        /// Subscribers run at most once, because the event is cleared after it is raised.
        /// </summary>
        public void End()
        {
            if (E_OnEnd != null)
            {
                E_OnEnd();
            }
            E_OnEnd = null;
        }
    }

    private static UI_Belvanex instance;
    public static UI_Belvanex Instance
    {
        get
        {
            if (instance == null)
            {
                instance = OBJ.CreateUI("UI/UI_Belvanex").GetComponent<UI_Belvanex>();
            }
            return instance;
        }
    }

    public UI_DragControl dc;
    public UI_AutoSetOrientation aso;
    public Text text;
    private float textShowTime;
    private TextContent currentTextContent;
    private List<TextContent> textContentList = new List<TextContent>();
    public TextContent CurrentTextContent
    {
        get {
            return currentTextContent;
        }
    }
    /// <summary>
    /// One reusable message for the long-press sequence; a null content marks that no warning is
    /// showing, and OnPressDownEnd relies on that.
    /// </summary>
    private TextContent eggTextContent;
    private TextContent EggTextContent
    {
        get
        {
            if(eggTextContent == null)
            {
                eggTextContent = new TextContent(null, 6);
            }
            return eggTextContent;
        }
    }

    private TextContent helpTextContent;
    public TextContent HelpTextContent
    {
        get
        {
            if (helpTextContent == null)
            {
                // A showTime of 0 keeps the help message visible until something replaces it.
                helpTextContent = new TextContent(null, 0);
            }
            return helpTextContent;
        }
    }


    void Awake()
    {
        instance = this;
    }
    void Start()
    {
        EggEventRegister();
        HelpEventRegister();
    }

    // ——Egg Events——
    private void EggEventRegister()
    {
        dc.E_OnPressDown += OnPressDown;
        dc.E_OnPressDownEnd += OnPressDownEnd;
    }
    // Egg Internal Events
    void OnPressDown(float time)
    {
        string str = null;
        // Bands are tested from the highest down, so the first match wins: a hold of 30 seconds
        // lands in the 25-second band, and 69 seconds quits the application.
        if (time >= 69) Application.Quit();
        else if (time >= 68) str = "程序将在1秒后关闭！\n<color=red>(警告：这是真的！)</color>";
        else if (time >= 67) str = "程序将在2秒后关闭！\n<color=red>(警告：这是真的！)</color>";
        else if (time >= 66) str = "程序将在3秒后关闭！\n<color=red>(警告：这是真的！)</color>";
        else if (time >= 65) str = "Application.Quit();";
        else if (time >= 55) str = "最后一次警告！";
        else if (time >= 45) str = "在捏的话我就真的动手了！\n(╯°口°)╯(┴—┴";
        else if (time >= 35) str = "可恶！ヽ(`Д´)ﾉ";
        else if (time >= 25) str = "快放手，否则别怪我不客气！\n(￣へ￣)";
        else if (time >= 15) str = "嘿！请不要一直捏着我！(´･_･`)";
        // The message is redrawn only when its band changes, so the per-frame press event does not
        // keep restarting its timer.
        if (str != null && str != EggTextContent.content)
        {
            EggTextContent.showTime = 6;
            EggTextContent.content = str;
            SetTextContent(EggTextContent);
        }
    }
    void OnPressDownEnd()
    {
        // Shows the reply for 2 seconds, then nulls the stored content so the next press begins a
        // fresh sequence; the text already on screen is unaffected.
        if (EggTextContent.content != null)
        {
            EggTextContent.content = "这才对嘛！";
            EggTextContent.showTime = 2;
            SetTextContent(EggTextContent);
            EggTextContent.content = null;
        }
    }

    // ——Help Events——
    private void HelpEventRegister()
    {
        UI_GameEditor.GetInstance().pop.E_OnSelectUnitData += OnSelectPlaceUnitFrame;
    }
    void OnSelectPlaceUnitFrame(UnitData ud)
    {
        // A null selection is ignored and the handler stays subscribed. The first real selection
        // shows the help once and unsubscribes.
        if (ud == null) return;
        SetTextContent(new TextContent("\n<color=red>————关于放置单位————</color>\n" +
            "\n" +
            " - 在场景中点击进行放置，按住 [shift] 点击进行删除。\n" +
            "\n" +
            " - 按下 [数字键1-9] 可以切换选择目标。\n" +
            "\n" +
            " - 按下 [空格键] 取消当前选择", 0));

        UI_GameEditor.GetInstance().pop.E_OnSelectUnitData -= OnSelectPlaceUnitFrame;
    }

    void Update()
    {
        if (currentTextContent != null)
        {
            // 跳过
            if (Input.GetKeyDown(KeyCode.BackQuote) && currentTextContent.canSkip)
            {
                currentTextContent.showTime_ = currentTextContent.showTime;
            }
            else if (currentTextContent.showTime > 0)
            {
                currentTextContent.showTime_ += Time.deltaTime;
            }
            else
            {
                return;
            }
            if (currentTextContent.showTime_ >= currentTextContent.showTime)
            {
                Next();
            }
        }
    }

    public void Next()
    {
        if (currentTextContent == null) return;
        // 切换下一条提示信息
        int newTextContentIndex = -1;
        // If the current message is not in the list, such as the egg or help message, the first
        // queued item is shown next. If it is in the list, it is removed and the item that slides
        // into its index follows. For example, with [A,B,C] and B current, the list becomes [A,C]
        // and C is shown; with C current, index 2 is clamped to 1 and B is shown.
        if (textContentList.Count > 0)
        {
            newTextContentIndex = 0;
        }
        for (int i = 0; i < textContentList.Count; i++)
        {
            if (textContentList[i] == currentTextContent)
            {
                textContentList.RemoveAt(i);
                newTextContentIndex = i;
                if (newTextContentIndex >= textContentList.Count)
                {
                    newTextContentIndex = textContentList.Count - 1;
                }
                break;
            }
        }
        TextContent endTc = currentTextContent;
        if (newTextContentIndex >= 0 && newTextContentIndex < textContentList.Count)
        {
            currentTextContent = textContentList[newTextContentIndex];
        }
        else
        {
            currentTextContent = null;
        }
        // Passing null hides the bubble. End runs after the switch, so its handlers already see
        // the new current message.
        SetTextContent(currentTextContent);
        endTc.End();
    }

    /// <summary>
    /// Help messages default to 2 seconds and cannot be skipped.
    /// </summary>
    public TextContent AddHelpTextContent(string content, float showTime = 2) { return AddTextContent(content, showTime); }
    public TextContent AddTextContent(string content, float showTime = 6, bool canSkip = false)
    {
        // The text is compared with the content stored after SetTextContent's conversion. A match
        // only restarts the timer. Otherwise the new message is queued and shown at once, while
        // the one it displaces stays in the list.
        if (currentTextContent != null && currentTextContent.content == content)
        {
            currentTextContent.showTime = showTime;
            currentTextContent.showTime_ = 0;
            return currentTextContent;
        }
        TextContent tc = new TextContent(content, showTime);
        textContentList.Add(tc);
        tc.canSkip = canSkip;
        SetTextContent(tc);
        return currentTextContent;
    }
    public void RemoveTextContent(TextContent tc)
    {
        if (tc == null) return;
        // Shortening the duration lets Update expire the message. Next runs immediately only if tc
        // is current and has already shown for 0.01 seconds or more; otherwise it expires on a
        // later frame, or once it becomes current.
        tc.showTime = 0.01f;
        Update();
    }
    public void Clear()
    {
        if(currentTextContent != null)
        {
            // The list is emptied first, so the Next triggered by the removal finds nothing to
            // show and hides the bubble.
            textContentList.Clear();
            RemoveTextContent(currentTextContent);
        }
    }

    public void SetTextContent(TextContent tc)
    {
        if (tc == null)
        {
            aso.gameObject.SetActive(false);
            currentTextContent = null;
        }
        else
        {
            aso.gameObject.SetActive(true);
            // The stored content is replaced by the converted text. The skip hint is added only to
            // the displayed string.
            tc.content = TextData.GetEditorTutorialText(tc.content);
            tc.showTime_ = 0;
            text.text = tc.content;
            if (tc.canSkip)
            {
                text.text += "\n\n                           - 按下 [~] 键继续";
            }
            // Measuring without wrapping gives the single-line width. The box gets 20 and 40 units
            // of padding and at least 100 width. Past 200 width it is clamped to 200 and gains one
            // line of fontSize+2 per whole 200 of the unclamped width. For example, a preferred
            // width of 430 gives 450, which becomes 200 wide and two lines taller.
            text.horizontalOverflow = HorizontalWrapMode.Overflow;
            aso.rt.sizeDelta = new Vector2(text.preferredWidth + 20, text.preferredHeight + 40);
            if (aso.rt.sizeDelta.x < 100)
            {
                aso.rt.sizeDelta = new Vector2(100, aso.rt.sizeDelta.y);
            }
            if (aso.rt.sizeDelta.x > 200)
            {
                aso.rt.sizeDelta = new Vector2(200, aso.rt.sizeDelta.y + ((int)(aso.rt.sizeDelta.x / 200) * (text.fontSize + 2)));
            }
            text.horizontalOverflow = HorizontalWrapMode.Wrap;
            aso.Set();

            currentTextContent = tc;
        }
    }
}
