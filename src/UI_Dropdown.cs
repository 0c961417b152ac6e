/*
 * A Dropdown whose value setter also calls Select when the index is within the options, and whose
 * Select raises E_OnSelectEnd with the current value. When the list opens, the content is scrolled
 * so the selected row is at the top.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Dropdown : Dropdown
{
    // ——Select——
    public delegate void D_OnSelectEnd(int index);
    public event D_OnSelectEnd E_OnSelectEnd;

    /// <summary>
    /// Set index and show this item.
    /// </summary>
    /// <value>The value.</value>
    public new int value
    {
        get
        {
            return base.value;
        }
        set
        {
            base.value = value;
            if (options.Count > value)
            {
                Select();
            }
        }
    }

    // ——Tool——

    protected override GameObject CreateDropdownList(GameObject template)
    {
        GameObject go = base.CreateDropdownList(template);
        ScrollRect sr = go.GetComponent<ScrollRect>();
        if (sr)
        {
            // The scroll offset is the row height times the selected index; for example, rows 20
            // high with value 3 scroll by 60.
            sr.content.anchoredPosition = new Vector2(0, (itemText.transform.parent as RectTransform).sizeDelta.y * this.value);
            sr.velocity = new Vector2(10, 0);
        }
        return go;
    }

    public override void Select()
    {
        base.Select();
        if (E_OnSelectEnd != null) E_OnSelectEnd(value);
    }
}
