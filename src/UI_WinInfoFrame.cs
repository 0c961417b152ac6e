/*
 * One line of text in the win panel's list. Create instantiates it under a parent, and SetContent
 * looks the text up through TextData. SetDisplayDelay hides the line and starts a Timer that shows
 * it again after the given time.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 通关信息条 
/// </summary>
public class UI_WinInfoFrame : MonoBehaviour
{
    public Text contentText;

    public static UI_WinInfoFrame Create(Transform parent)
    {
        return OBJ.CreateUI("UI/Game/WinInfoFrame", parent).GetComponent<UI_WinInfoFrame>();
    }

    public void SetDisplayDelay(float time)
    {
        gameObject.SetActive(false);
        Timer.Create(Show, time);
    }

    private void Show()
    {
        gameObject.SetActive(true);
    }

    public void SetContent(string content)
    {
        contentText.text = TextData.GetText(content);
    }

    public void SetColor(Color c)
    {
        contentText.color = c;
    }
}
