/*
 * A help list entry: Set resolves the label and content through TextData.GetText and shows the
 * label, and a click opens UI_InfoBox with both resolved texts.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_HelpInfoFrame : MonoBehaviour
{
    public Button button;
    public Text text;

    string label;
    string content;
    private void Start()
    {
        button.onClick.AddListener(OnClick);
    }
    public static UI_HelpInfoFrame Create(Transform parent,string label,string content)
    {
        UI_HelpInfoFrame frame= OBJ.CreateUI("UI/GameEditor/HelpInfoFrame",parent).GetComponent<UI_HelpInfoFrame>();
        frame.Set(label,content);
        return frame;
    }

    public void Set(string label,string content)
    {
        this.label = TextData.GetText(label);
        this.content = TextData.GetText(content);
        text.text = this.label;
    }

    private void OnClick()
    {
        UI_InfoBox.Create(label, content);
    }
}
