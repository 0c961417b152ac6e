/*
 * Message box with a title and scrolling content. Create instantiates the prefab, sets both texts
 * through TextData.GetText, records it as the last created and wraps it in a common UI_Panel.
 * While enabled in a game scene it pauses the game. Disabling fires the instance and static close
 * events and resumes play. Its height follows the content every frame.
 */
using UnityEngine;
using CL;
using UnityEngine.UI;

[FunctionClassInfo(Name = "信息框")]
public class UI_InfoBox : MonoBehaviour
{
    public Text labelText;
    public Text contentText;
    public ScrollRect sr;

    [FunctionInfoAttribute(Name = "当信息框关闭")]
    public static event Data.D_Void ET_OnClose;
    public event Data.D_Void E_OnClose;
    [FunctionInfoAttribute(Name = "触发的信息框")]
    public static UI_InfoBox TInfoBox = null;

    private RectTransform rt;
    private UI_NodeManager nm;
    private float currentY;
    private Vector2 size;
    private float minY = 200f, maxY = 500f;

    [FunctionInfoAttribute(Name = "最后创建的信息框",Type ="R")]
    public static UI_InfoBox lastCreatedInfoBox = null;

    void Awake()
    {
        nm = GetComponent<UI_NodeManager>();
        rt = GetComponent<RectTransform>();
        nm.currentSR = sr;
    }

    void OnEnable()
    {
        if (nm)
        {
            // OnEnable and OnDisable pair the close subscription and the Pause/Recovery calls, so
            // each enable is balanced by its disable.
            GetComponent<UI_NodeManager>().E_OnClose += Close;
        }
        if (Scene.IsGameScene)
        {
            Game.Pause();
        }
    }

    void OnDisable()
    {
        if (nm)
        {
            GetComponent<UI_NodeManager>().E_OnClose -= Close;
        }
        // Destroy disables the object first, so closing through Close also reaches this and fires
        // the close events.
        OnClose();
        if (Scene.IsGameScene)
        {
            Game.Recovery();
        }
    }

    void Close()
    {
        Destroy(gameObject);
    }

    void OnClose()
    {
        if (E_OnClose != null)
        {
            E_OnClose();
        }
        if (ET_OnClose != null)
        {
            // Set before the static event so its handlers can read which box closed.
            TInfoBox = this;
            ET_OnClose();
        }
    }

    void LateUpdate()
    {
        // Example: content 250 high gives 350, inside 200 to 500; content 50 gives 150, clamped to
        // 200.
        currentY = contentText.GetComponent<RectTransform>().sizeDelta.y+100f;
        size = new Vector2(rt.sizeDelta.x, Mathf.Clamp(currentY, minY, maxY));
        rt.sizeDelta = size;
    }

    void KeyControl()
    {
    }

    [FunctionInfoAttribute(Name = "创建", Text = "创建一个信息框，标题为·，内容为·")]
    static public UI_InfoBox Create(string label, string content)
    {
        UI_InfoBox ib = OBJ.CreateUI("UI/UI_InfoBox").GetComponent<UI_InfoBox>();
        ib.SetLabel(label);
        ib.SetContent(content);
        lastCreatedInfoBox = ib;
        UI_Panel.Create(ib.transform, UI_Panel.PanelMode.Common);
        return ib;
    }

    [FunctionInfoAttribute(Name = "设置标题", Text = "设置·的标题为·")]
    public void SetLabel(string label)
    {
        labelText.text = TextData.GetText(label);
    }
    [FunctionInfoAttribute(Name = "获取标题", Type = "R")]
    public string GetLabel()
    {
        return labelText.text;
    }
    [FunctionInfoAttribute(Name = "设置内容", Text = "设置·的内容为·")]
    public void SetContent(string content)
    {
        contentText.text = TextData.GetText(content);
    }

    [FunctionInfoAttribute(Name = "获取内容", Type = "R")]
    public string GetContent()
    {
        return contentText.text;
    }
}
