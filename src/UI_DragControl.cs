/*
 * Makes a frame draggable within the root canvas and reports how long the pointer has been held on
 * it. Pointer down records the world-space press point and starts a hold timer, which Update
 * advances and broadcasts each frame through E_OnPressDown. Pointer up stops the timer and raises
 * E_OnPressDownEnd. OnDrag moves the target by the pointer's world delta since the previous event
 * and clamps its local position to rect, which tracks the canvas size.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

//能够拖拽的Frame
public class UI_DragControl : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler
{
    public delegate void D_OnPressDown(float time);
    public event Data.D_Void E_OnPressDownEnd;
    public event D_OnPressDown E_OnPressDown;

    static int sortingOrder = 1;
    Transform parent;
    Canvas canvas;
    RectTransform canvasRt;
    public RectTransform target;

    Vector2 maxPos;
    Vector2 minPos;

    [SerializeField]
    Rect rect;

    Vector3 pos = Data.NullVector3;

    private bool isPressDown = false;
    private float PressDownTime = 0;
    /// <summary>
    /// Number of units of the frame that must stay inside the bounds horizontally and at the bottom
    /// edge.
    /// </summary>
    private float gap = 40;

    void Start()
    {
        if (!target) target = GetComponent<RectTransform>();
        canvas = transform.root.GetComponent<Canvas>();
        if(canvas != null) canvasRt = canvas.transform as RectTransform;
        rect = new Rect();
        rect.x = 0;
        rect.y = 0;
        // Default bounds are 960x540 centred at (0.5,0.5), so x runs from -479.5 to 480.5 until
        // OnDrag syncs the size with the canvas.
        rect.size = new Vector2(960, 540);
        rect.center = new Vector2(0.5f, 0.5f);
        parent = target.parent;
    }

    void Update()
    {
        if(isPressDown)
        {
            PressDownTime += Time.deltaTime;
            if(E_OnPressDown != null)
            {
                E_OnPressDown(PressDownTime);
            }
        }
        else
        {
            // Resetting while released makes each new press count from zero.
            PressDownTime = 0;
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        Vector3 wpos;
        RectTransformUtility.ScreenPointToWorldPointInRectangle(target, eventData.position, eventData.pressEventCamera, out wpos);
        // 记录落点
        pos = wpos;
        isPressDown = true;
    }

    // 恢复原状
    public void OnPointerUp(PointerEventData eventData)
    {
        isPressDown = false;
        if(E_OnPressDownEnd != null)
        {
            E_OnPressDownEnd();
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        // No dragging happens while the event data carries a selected object.
        if(eventData.selectedObject != null) return;

        if(canvasRt && rect.size != canvasRt.sizeDelta)
        {
            rect.size = canvasRt.sizeDelta;
            rect.center = new Vector2(0.5f, 0.5f);
        }

        Vector3 wpos;
        RectTransformUtility.ScreenPointToWorldPointInRectangle(target, eventData.position, eventData.pressEventCamera, out wpos);

        target.position += (wpos - pos);

        // Horizontally, at least gap units of the frame stay inside either side, assuming a
        // centred pivot. Vertically, the top edge cannot pass above yMax, and at least gap units
        // of the top stay above yMin.
        if (target.localPosition.x - target.sizeDelta.x * 0.5f + gap > rect.xMax) target.localPosition = new Vector3(rect.xMax + target.sizeDelta.x * 0.5f - gap, target.localPosition.y, target.localPosition.z);
        else if (target.localPosition.x + target.sizeDelta.x * 0.5f - gap < rect.xMin) target.localPosition = new Vector3(rect.xMin - target.sizeDelta.x * 0.5f + gap, target.localPosition.y, target.localPosition.z);
        if (target.localPosition.y + target.sizeDelta.y * 0.5f > rect.yMax) target.localPosition = new Vector3(target.localPosition.x, rect.yMax - target.sizeDelta.y * 0.5f, target.localPosition.z);
        else if (target.localPosition.y + target.sizeDelta.y * 0.5f - gap < rect.yMin) target.localPosition = new Vector3(target.localPosition.x, rect.yMin - target.sizeDelta.y * 0.5f + gap, target.localPosition.z);
        // Storing the latest point makes each drag step move by the increment since the previous
        // event.
        pos = wpos;
    }
}
