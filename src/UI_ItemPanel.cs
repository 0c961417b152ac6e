/*
 * Item panel that follows a unit on screen and lays out one UI_ItemFrame per item of an
 * SK_ItemControl in a grid. One frame is selected at a time. Create instantiates the panel and Set
 * fills it. Selection can go directly by item, by grid position, or by an offset from the current
 * frame, and each selection fires E_OnSelectItemFrame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 道具信息界面 
/// </summary>
public class UI_ItemPanel : MonoBehaviour
{
    public GridLayoutGroup grid;

    public delegate void D_OnSelectItemFrame(UI_ItemFrame itf);
    public D_OnSelectItemFrame E_OnSelectItemFrame;

    private List<UI_ItemFrame> list = new List<UI_ItemFrame>();
    private UI_ItemFrame currentItemFrame;

    private RectTransform canvasRt;
    private Camera canvasCamera;
    private Vector2 pos;
    private SK_ItemControl ic;

    void Start()
    {
        Canvas canvas = transform.GetComponentInParent<Canvas>();
        if (canvas)
        {
            canvasRt = canvas.GetComponent<RectTransform>();
            canvasCamera = canvas.worldCamera;
        }
    }

    void LateUpdate()
    {
        // Until both a canvas and an item control are known, the panel stays put. After that, each
        // frame it moves to the unit's upper pivot point, converted from world to canvas-local
        // coordinates.
        if(canvasRt == null || ic == null)
        {
            return;
        }
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRt, Camera.main.WorldToScreenPoint(ic.unit.GetPos_Pivot(Vector2.up, true)), canvasCamera, out pos);
        transform.localPosition = pos;
    }

    public void Add (ItemData id)
    {
        UI_ItemFrame item = UI_ItemFrame.Create(grid.transform);
        item.SetItemData(id);
        list.Add(item);
    }

    public void Remove(ItemData id)
    {

    }

    /// <summary>
    /// Returns the item's grid cell as (column, row) from its child order. With constraintCount 4,
    /// index 6 gives (2, 1). An item that is not found gives (0, 0).
    /// </summary>
    public Vector2 GetItemFramePos(ItemData id)
    {
        UI_ItemFrame[] items = grid.GetComponentsInChildren<UI_ItemFrame>();
        for (int i = 0; i < items.Length; i++)
        {
            if(items[i].id == id)
            {
                return new Vector2(i % grid.constraintCount, i / grid.constraintCount);
            }
        }
        return Vector2.zero;
    }

    /// <summary>
    /// Offsets are relative to the current frame, so (1, 0) moves one column right. With nothing
    /// selected, nothing happens.
    /// </summary>
    public void Select_Offset(Vector2 offset)
    {
        if(currentItemFrame)
        {
            offset += GetItemFramePos(currentItemFrame.id);
            Select_Pos(offset);
        }
    }

    public void Select_Pos(Vector2 pos)
    {
        UI_ItemFrame[] items = grid.GetComponentsInChildren<UI_ItemFrame>();
        // Turns (column, row) back into an index, and indexes outside the children are ignored. A
        // column past the row end carries into the next row: with constraintCount 4, (4, 0) gives
        // index 4.
        int i = (int)(pos.x + pos.y * grid.constraintCount);
        
        if(i < items.Length && i >= 0)
        {
            Select(items[i].id);
        }
    }

    public UI_ItemFrame CurrentItemFrame
    {
        get
        {
            return currentItemFrame;
        }
    }

    /// <summary>
    /// Frames are compared by ItemData reference. The matching frame gets its highlight and becomes
    /// current, and every other frame's highlight is turned off.
    /// </summary>
    public void Select(ItemData id)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].id == id)
            {
                currentItemFrame = list[i];

                //回调
                if (E_OnSelectItemFrame != null)
                {
                    E_OnSelectItemFrame(list[i]);
                }
                list[i].selectImage.gameObject.SetActive(true);
            }
            else
            {
                list[i].selectImage.gameObject.SetActive(false);
            }
        }
    }

    public void Set(SK_ItemControl ic)
    {
        this.ic = ic;
        for (int i = 0; i < ic.list.Count; i++)
        {
            Add(ic.list[i]);
        }
    }

    public void Close()
    {
        Destroy(gameObject);
    }

    public static UI_ItemPanel Create(SK_ItemControl ic)
    {
        UI_ItemPanel up = OBJ.CreateUI("UI/Game/UI_ItemPanel", null).GetComponent<UI_ItemPanel>();
        up.Set(ic);

        return up;
    }
}
