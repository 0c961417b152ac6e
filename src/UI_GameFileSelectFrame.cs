/*
 * Displays one package as a row of three text columns (file name, game name, author) and resizes
 * the columns whenever the row's size changes. Moving focus onto the row by key clicks it, which
 * selects it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UI_GameFileSelectFrame : UI_SelectFrame
{
    public Text fileNameText;
    public Text gameNameText;
    public Text authorNameText;

    public static UI_GameFileSelectFrame Create(string name, Transform parent)
    {
        UI_GameFileSelectFrame sf = OBJ.CreateUI("UI/Game/GameFileSelectFrame", parent).GetComponent<UI_GameFileSelectFrame>();
        sf.Set(name, null);
        return sf;
    }

    private RectTransform rt = null;
    private Vector2 size;

    public override void OnAwake()
    {
        base.OnAwake();

        rt = GetComponent<RectTransform>();
    }
    public override void OnUpdate()
    {
        base.OnUpdate();

        if(size != rt.sizeDelta)
        {
            size = rt.sizeDelta;

            // Usable width is the row width minus the file name's x offset plus the author's x
            // offset; e.g. 600 - 10 + (-10) = 580, giving each column 580 × 0.33 = 191.4.
            size.x = size.x - fileNameText.rectTransform.anchoredPosition.x + authorNameText.rectTransform.anchoredPosition.x;

            fileNameText.rectTransform.sizeDelta = new Vector2(size.x * 0.33f, fileNameText.rectTransform.sizeDelta.y);
            gameNameText.rectTransform.sizeDelta = new Vector2(size.x * 0.33f, gameNameText.rectTransform.sizeDelta.y);
            authorNameText.rectTransform.sizeDelta = new Vector2(size.x * 0.33f, authorNameText.rectTransform.sizeDelta.y);

            // Resets size to the raw sizeDelta so that the comparison next frame notices only real
            // size changes.
            size = rt.sizeDelta;
        }
    }
    /// <summary>
    /// Clicking on key focus makes moving focus enough to select a package.
    /// </summary>
    public override void OnUseKeySelectNode(UI_Node n)
    {
        OnClick();
    }
}
