/*
 * On-screen message log. AddInfo builds a Text line under infoNode, and Update counts down each
 * line's showTime, fades it over one second once expired, then deactivates it and moves it to
 * deleteList. InfoSort stacks active lines upward from the bottom, newest lowest. While enabled,
 * the panel also turns Unity error logs into red lines, toggled with left Ctrl plus CapsLock.
 * Static members go through the instance set in Awake.
 */
using UnityEngine;
using CL;
using System.Collections.Generic;
using UnityEngine.UI;

[FunctionClassInfo(Name = "信息面板")]
public class UI_InfoPanel : MonoBehaviour
{

    public RectTransform infoNode;
    public GridLayoutGroup grid;
    static private UI_InfoPanel instance;
    private Vector2 size;
    public TextAnchor ta = TextAnchor.MiddleLeft;
    public int fontSize = 16;

    [FunctionClassInfo(Name = "文本信息")]
    public class UI_TextInfo : Text
    {
        /// <summary>
        /// Seconds left before fading; Update subtracts deltaTime, and the fade starts at 0 or
        /// below.
        /// </summary>
        public float showTime;
        /// <summary>
        /// Seconds into the fade; alpha is Lerp(1, 0, this), so a fade lasts one second.
        /// </summary>
        public float alphaChangeTime_;
        public bool isErrorLog = false;

        [FunctionInfoAttribute(Name = "最后创建的文本信息")]
        public static UI_TextInfo lastCreatedTextInfo = null;

        [FunctionInfoAttribute(Name = "设置", Text = "设置·的文本信息为·，显示时间为·")]
        public void Set(string text, float time = -1f)
        {
            SetText(text);
            SetTime( time);
        }

        [FunctionInfoAttribute(Name = "设置文本信息", Text = "设置·的文本信息为·")]
        public void SetText(string text)
        {
            text = TextData.GetText(text);
            this.text = text;
        }
        [FunctionInfoAttribute(Name = "文本信息", Text = "·的文本信息", Type = "R")]
        public string GetText(string text)
        {
            return this.text;
        }

        [FunctionInfoAttribute(Name = "设置显示时间", Text = "设置·的显示时间为·")]
        public void SetTime(float time)
        {
            this.showTime = time;
        }
        [FunctionInfoAttribute(Name = "显示时间", Text = "·的显示时间", Type = "R")]
        public float GetTime()
        {
            return showTime;
        }

        [FunctionInfoAttribute(Name = "删除", Text = "删除·，不使用透明度渐变·")]
        public void Remove(bool unChange = false)
        {
            if (unChange)
            {
                alphaChangeTime_ = 1f;
            }
            showTime = 0;
        }
    }

    void Awake()
    {
        instance = this;
        if (Data.GamePlatform == GamePlatform.Phone)
        {
            // On phones the bottom edge is raised to 110 units.
            this.GetComponent<RectTransform>().offsetMin = new Vector2(GetComponent<RectTransform>().offsetMin.x, 110);
        }
    }

    void Update()
    {
        if (XInput.IsPressControlKey(LeftOrRight.Left) && XInput.IsPressKey(KeyCode.CapsLock))
        {
            // The toggle shows or hides existing error lines and decides whether new errors are
            // shown.
            ErrorLogEnable = !ErrorLogEnable;
        }
        for (int i = 0; i < list.Count; i++)
        {
            list[i].showTime -= Time.deltaTime;
            if (list[i].showTime <= 0)
            {
                list[i].alphaChangeTime_ += Time.deltaTime;
                Color c = list[i].color;
                c.a = Mathf.Lerp(1, 0, list[i].alphaChangeTime_);
                list[i].color = c;
                if (list[i].alphaChangeTime_ >= 1f)
                {
                    list[i].gameObject.SetActive(false);
                    deleteList.Add(list[i]);
                    list.RemoveAt(i);
                    // Stepping back after RemoveAt keeps the index on the element that moved into
                    // this slot.
                    i--;
                }
            }
        }
        if (deleteList.Count > 50)
        {
            // Each pass removes the entry at index 50 while i stays 50, so entries are destroyed
            // until 50 remain.
            for (int i = 50; i < deleteList.Count; i--, i++)
            {
                Destroy(deleteList[i].gameObject);
                deleteList.RemoveAt(i);
            }
        }
        InfoSort();
    }

    void InfoSort()
    {
        size = infoNode.sizeDelta;
        // Height builds up from 0, and the sum becomes infoNode's height.
        size.y = 0;
        for (int i = list.Count - 1; i >= 0; i--)
        {
            if (list[i].gameObject.activeSelf)
            {
                list[i].rectTransform.anchoredPosition = new Vector2(0, size.y);
                // Each line gets its preferredHeight, so wrapped text takes the space it needs.
                list[i].rectTransform.sizeDelta = new Vector2(list[i].rectTransform.sizeDelta.x, list[i].preferredHeight);
                size.y += list[i].rectTransform.sizeDelta.y;
            }
        }
        infoNode.sizeDelta = size;
    }

    private List<UI_TextInfo> list = new List<UI_TextInfo>();
    private List<UI_TextInfo> deleteList = new List<UI_TextInfo>();

    static public UI_InfoPanel Instance
    {
        get
        {
            return instance;
        }
    }

    [FunctionInfoAttribute(Name = "添加信息", Text = "为信息面板添加·,显示·秒", Explain = "显示时间 = 0 表示永久， < 0 表示自动")]
    static public UI_TextInfo AddInfo(string info, float showTime = -1f)
    {
        if (Instance)
        {
            // Null when no panel exists.
            return Instance.AddInfo_(info, showTime);
        }
        return null;
    }

    [FunctionInfoAttribute(Name = "清空并添加信息", Text = "清除当前信息面板并且添加·,显示·秒", Explain = "显示时间 =0 表示永久， <0 表示自动")]
    static public UI_TextInfo ClearAndAddInfo(string info, float showTime = -1f)
    {
        if (Instance)
        {
            // Cleared lines are hidden by the immediate Update inside ClearInfo, before the new
            // line is added.
            ClearInfo();
            Debug.Log(info);
            return Instance.AddInfo_(info, showTime);
        }
        return null;
    }

    [FunctionInfoAttribute(Name = "清空信息")]
    static public void ClearInfo()
    {
        for (int i = 0; i < Instance.list.Count; i++)
        {
            Instance.list[i].Remove(true);
        }
        // Running Update now deactivates the cleared lines this frame, since their progress is
        // already 1.
        Instance.Update();
    }

    public UI_TextInfo AddInfo_(string info, float showTime = -1f)
    {
        if (info == null)
        {
            return null;
        }

        // Built on a fresh GameObject with the default font from FontManager, not from a prefab.
        UI_TextInfo uti = new GameObject("Text").AddComponent<UI_TextInfo>();
        UI_TextInfo.lastCreatedTextInfo = uti;
        uti.font = FontManager.GetInstance().defaultFont;
        uti.transform.SetParent(infoNode, false);
        uti.rectTransform.sizeDelta = infoNode.sizeDelta;
        uti.rectTransform.anchorMin = new Vector2(0.5f, 0);
        uti.rectTransform.anchorMax = new Vector2(0.5f, 0);
        uti.rectTransform.pivot = new Vector2(0.5f, 0);
        uti.SetText(info);
        uti.fontSize = fontSize;
        uti.alignment = ta;
        list.Add(uti);
        if (showTime < 0f)
        {
            // Example: "hello" with showTime -1 stays 3 + 5 × 0.25 = 4.25 seconds; 0 means 86400
            // seconds, one day.
            showTime = 3f + info.Length * 0.25f;
        }
        else if (showTime == 0f)
        {
            showTime = 1 * 60 * 60 * 24;
        }
        uti.showTime = showTime;
        return uti;
    }

    private bool errorLogEnable = true;

    /// <summary>
    /// Errors containing any of these substrings are not shown.
    /// </summary>
    private string[] shieldErrorLog = {
        "Did you forget to make the texture readable",
    };

    void OnEnable()
    {
        // Logs are captured only while enabled; OnDisable removes the handler.
        Application.logMessageReceived += HandleLog;
    }

    void OnDisable()
    {
        Application.logMessageReceived -= HandleLog;
    }

    bool ErrorLogEnable
    {
        get
        {
            return errorLogEnable;
        }

        set
        {
            // Only existing error lines change visibility; InfoSort skips inactive ones when
            // stacking.
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].isErrorLog)
                {
                    list[i].gameObject.SetActive(value);
                }
            }
            errorLogEnable = value;
        }
    }

    void HandleLog(string message, string stackTrace, LogType type)
    {
        if (!ErrorLogEnable)
        {
            return;
        }
        // Only LogType.Error is shown; warnings, asserts and exceptions are ignored.
        if (type == LogType.Error)
        {
            for (int i = 0; i < shieldErrorLog.Length; i++)
            {
                if (message.Contains(shieldErrorLog[i]))
                {
                    return;
                }
            }
            UI_TextInfo ti = AddInfo("<color=red>[错误]：" + message + "</color> - 按下 Ctrl + Capslk 关闭");
            ti.isErrorLog = true;
        }
    }
}
