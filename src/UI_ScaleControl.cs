/*
 * Lets a drag handle resize a target RectTransform within minSize and maxSize while keeping the
 * edge opposite the handle in place. The handle's own anchors choose the growth direction in
 * Start. Pointer positions are tracked in the root canvas's local space, and each drag step passes
 * the delta since the last event to SetSize.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// UI规模控制管理器
/// </summary>
public class UI_ScaleControl : MonoBehaviour, IDragHandler, IPointerDownHandler
{
    public bool leftRight = true; //true左右
    public bool upDown = true; //true上下

    public Vector2 minSize = new Vector2(100, 100); //最小尺寸
    public Vector2 maxSize = new Vector2(600, 400); //最大尺寸

    [SerializeField]
    private Vector2 relativePosition = Vector2.zero; //填写:1或-1
    private Vector2 pivotOffset = Vector2.zero;
    public RectTransform target;
    private RectTransform canvasRT;
    private void Start()
    {
        if(target == false)
        {
            target = this.GetComponent<RectTransform>();
        }
        if(GetComponent<RectTransform>().anchorMax.x <= 0)
        {
            relativePosition.x = -1;
        }
        else if(GetComponent<RectTransform>().anchorMax.x >= 1)
        {
            relativePosition.x = 1;
        }
        if (GetComponent<RectTransform>().anchorMax.y <= 0)
        {
            relativePosition.y = -1;
        }
        else if (GetComponent<RectTransform>().anchorMax.y >= 1)
        {
            relativePosition.y = 1;
        }
        canvasRT = transform.root.GetComponent<RectTransform>();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        Vector2 p;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRT, eventData.position, eventData.pressEventCamera, out p);
        pos = p;
    }
    public void OnDrag(PointerEventData eventData)
    {
        Vector2 p;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRT, eventData.position, eventData.pressEventCamera, out p);

        Vector2 size = p - pos;

        SetSize(size);

        pos = p;
    }

    /// <summary>
    /// 设置尺寸
    /// </summary>
    /// <param name="size">尺寸</param>
    private void SetSize(Vector2 size)
    {
        Vector2 oldSize = target.sizeDelta;

        // A handle on the left (x = -1) grows the target when dragged left.
        target.sizeDelta += new Vector2(size.x * relativePosition.x , size.y * relativePosition.y);

        target.sizeDelta = new Vector2(Mathf.Clamp(target.sizeDelta.x, minSize.x, maxSize.x), Mathf.Clamp(target.sizeDelta.y, minSize.y, maxSize.y));

        pivotOffset = target.pivot;
        if (relativePosition.x < 0)
        {
            pivotOffset.x = 1 - pivotOffset.x;
        }
        if (relativePosition.y < 0)
        {
            pivotOffset.y = 1 - pivotOffset.y;
        }
        // Uses the clamped change. Example: a right handle with pivot 0.5 dragged +20 gives width
        // +20 and x +10, so the left edge stays; a left handle turns the pivot into 1 - 0.5, and a
        // drag of -20 gives width +20 and x -10.
        target.anchoredPosition += new Vector2((target.sizeDelta.x - oldSize.x) * relativePosition.x * pivotOffset.x, (target.sizeDelta.y - oldSize.y) * relativePosition.y * pivotOffset.y);
    }

    private Vector2 pos;
}
