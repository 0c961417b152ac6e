/*
 * Pop-up manager that pauses the game, scales in and lists unlocked items in a grid; on close it
 * scales out, resumes the game and destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 解锁面板
/// </summary>
public class UI_UnlockPanel : UI_NodeManager
{
    public Button OKButton;
    public GridLayoutGroup grid;

    private XTween closeXT;

    public static UI_UnlockPanel Create()
    {
        return OBJ.CreateUI("UI/UI_UnlockPanel").GetComponent<UI_UnlockPanel>();
    }

    private void Start()
    {
        Open();
        OKButton.onClick.AddListener(Close);
    }

    public void Add(Sprite sp, string text = null, int count = 0)
    {
        UI_GridBox t = UI_GridBox.Create(grid);
        t.SetSprite(sp);
        t.SetText(text);
        t.SetCount(count);
    }

    public void Open()
    {
        Game.Pause();
        XTween.CreateUIScale(this.gameObject, 0.5f);
    }
    public override void Close()
    {
        // Repeated calls while the close tween runs are ignored. Unlike the base Close, E_OnClose
        // is not raised.
        if (closeXT) { return; }
        closeXT = XTween.CreateUIScale_End(this.gameObject, 0.5f);
        closeXT.E_OnRunEnd += Close_;
    }
    private void Close_(XTween xt)
    {
        Game.Recovery();
        Destroy(this.gameObject);
    }
}
