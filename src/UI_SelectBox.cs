/*
 * One clickable option in a UI_SelectBoxPanel. A click records the box as lastClickSelectBox,
 * raises the static click event, and then tells the owning panel, which closes. Create links the
 * box to its panel and records it as lastCreatedSelectBox.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

/// <summary>
/// 选择框 
/// </summary>
[FunctionClassInfo(Name = "选择框")]
public class UI_SelectBox : MonoBehaviour
{
    public Text text;

    [FunctionInfo(Name = "当选择框被点击")]
    public static event Data.D_Void E_OnSelectBoxClick;

    [FunctionInfo(Name = "下标",Text = "·的下标")]
    public int index;

    [FunctionInfo(Name = "选择框比较", Text = "···", Type = "R")]
    public bool SelectBoxComparison(ComparisonOperator2 co,UI_SelectBox sb)
    {
        // The result of comparing the given box with this one by reference is passed to co.Get.
        return co.Get(sb == this);
    }

    [FunctionInfo(Name = "最后创建的选择框")]
    public static UI_SelectBox lastCreatedSelectBox;

    [FunctionInfo(Name = "最后点击的选择框")]
    public static UI_SelectBox lastClickSelectBox;

    public UI_Node node;

    private Button button;
    private UI_SelectBoxPanel sbp;

    void Awake()
    {
        button = GetComponent<Button>();
        button.onClick.AddListener(OnClick);
    }

    private void OnClick()
    {
        // lastClickSelectBox is set before the event fires, so handlers can read which box was
        // clicked.
        lastClickSelectBox = this;
        if(E_OnSelectBoxClick != null)
        {
            E_OnSelectBoxClick();
        }
        if (sbp)
        {
            sbp.OnSelect(this);
        }
    }

    public  static UI_SelectBox Create(Transform parent,UI_SelectBoxPanel sbp)
    {
        UI_SelectBox sb = OBJ.CreateUI("UI/Game/UI_SelectBox", parent).GetComponent<UI_SelectBox>();
        // Without a panel a click only records the box and raises the event.
        sb.sbp = sbp;
        lastCreatedSelectBox = sb;

        return sb;
    }

    [FunctionInfo(Name = "设置文本内容", Text = "设置·的文本内容为·")]
    public void SetText(string str)
    {
        text.text = str;
    }

    [FunctionInfo(Name = "文本内容", Text = "·的文本内容",Type = "R")]
    public string GetText()
    {
        return text.text;
    }
}
