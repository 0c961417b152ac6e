/*
 * Keeps a single-anchor popup inside its root canvas, and FixedUpdate re-runs Set whenever the
 * object's world position changes. Set clears the anchored position and converts the object's
 * position into canvas-local coordinates, measured from the canvas's bottom-left corner. In flip
 * mode it then moves the anchor corner and mirrors the scale toward the side that has room.
 * Otherwise it pushes the anchored position back by one panel size. It does nothing when anchorMin
 * differs from anchorMax, or when the root lacks a RectTransform or a Canvas.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_AutoSetOrientation : MonoBehaviour
{
    [HideInInspector]
    public RectTransform rt;

    private RectTransform canvasRt;
    private Canvas canvas;
    /// <summary>
    /// Starting at zero means the first FixedUpdate calls Set unless the object sits exactly at the
    /// world origin.
    /// </summary>
    private Vector2 lastPos = Vector2.zero;
    private Text[] textArray;

    public bool flip = true;

    void Awake()
    {
        rt = GetComponent<RectTransform>();
        textArray = rt.GetComponentsInChildren<Text>();
    }

    void Start()
    {
    }

    void FixedUpdate()
    {
        if (lastPos != (Vector2)rt.position)
        {
            Set();
            lastPos = rt.position;
        }
    }

    void Show()
    {
        transform.localScale = Vector2.one;
    }

    /// <summary>
    /// With setScale, the panel is scaled to zero and Show is handed to Timer with a zero argument;
    /// Show restores unit scale.
    /// </summary>
    public void Set(bool setScale = false)
    {
        if (setScale)
        {
            transform.localScale = Vector2.zero;
            Timer.Create(Show, 0);
        }


        // The measurement starts from the anchor point itself, not from an offset left by an
        // earlier call.
        rt.anchoredPosition = Vector2.zero;

        textArray = rt.GetComponentsInChildren<Text>();
        if (canvasRt == null)
        {
            canvasRt = transform.root.GetComponent<RectTransform>();
        }

        if (canvas == null && canvasRt != null)
        {
            canvas = canvasRt.GetComponent<Canvas>();
        }

        // Stretched anchors are left alone, because the corner logic below needs anchorMin and
        // anchorMax to be one point.
        if (rt.anchorMin != rt.anchorMax || canvasRt == null || canvas == null)
        {
            return;
        }

        Vector2 dir = rt.anchorMin;
        Vector2 localPoint;
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRt, canvas.worldCamera.WorldToScreenPoint(transform.position), canvas.worldCamera, out localPoint))
        {
            // The converted point is relative to the canvas pivot, and adding half the size shifts
            // it into the range 0..size for a centred pivot. For example, on a 960x540 canvas the
            // centre becomes (0,0) and then (480,270).
            localPoint += new Vector2(canvasRt.sizeDelta.x * 0.5f, canvasRt.sizeDelta.y * 0.5f);
        }
        if (flip)
        {
            // Offsets the test point by one panel width and height in the direction the panel
            // extends from its current corner. The bounds checks below then look at the panel's
            // far corner rather than the anchor.
            if (dir == new Vector2(1, 1)) localPoint += new Vector2(-rt.sizeDelta.x, rt.sizeDelta.y);
            else if (dir == new Vector2(0, 1)) localPoint += new Vector2(rt.sizeDelta.x, rt.sizeDelta.y);
            else if (dir == new Vector2(0, 0)) localPoint += new Vector2(rt.sizeDelta.x, -rt.sizeDelta.y);
            else if (dir == new Vector2(1, 0)) localPoint += new Vector2(-rt.sizeDelta.x, -rt.sizeDelta.y);
            Vector2 newDir = dir;
            Vector2 newScale = rt.localScale;
            // An axis that overflows on one side switches anchor and scale sign: left sets x
            // anchor 0 with scale -1, right sets 1 with scale 1, below sets y anchor 1 with scale
            // 1, and above sets 0 with scale -1. An axis still inside the canvas keeps its values.
            if (localPoint.x < 0)
            {
                newDir.x = 0;
                newScale.x = -1;
            }
            else if (localPoint.x > canvasRt.sizeDelta.x)
            {
                newDir.x = 1;
                newScale.x = 1;
            }
            if (localPoint.y < 0)
            {
                newDir.y = 1;
                newScale.y = 1;
            }
            else if (localPoint.y > canvasRt.sizeDelta.y)
            {
                newDir.y = 0;
                newScale.y = -1;
            }
            rt.anchorMax = newDir;
            rt.anchorMin = newDir;
            rt.localScale = newScale;
            // Each child Text gets the same scale, so a -1 on the panel is multiplied by -1 on the
            // text and the glyphs stay readable.
            for (int i = 0; i < textArray.Length; i++)
            {
                textArray[i].transform.localScale = newScale;
            }
        }
        else
        {
            // Only the top-right anchor gets an offset here. Then each axis that overflows moves
            // the anchored position by one panel size back toward the canvas, and axes in bounds
            // stay at zero.
            if (dir == new Vector2(1, 1)) localPoint += new Vector2(rt.sizeDelta.x, -rt.sizeDelta.y);
            Vector2 newPos = Vector2.zero;
            if (localPoint.x < 0)
            {
                newPos.x = rt.sizeDelta.x;
            }
            else if (localPoint.x > canvasRt.sizeDelta.x)
            {
                newPos.x = -rt.sizeDelta.x;
            }
            if (localPoint.y < 0)
            {
                newPos.y = rt.sizeDelta.y;
            }
            else if (localPoint.y > canvasRt.sizeDelta.y)
            {
                newPos.y = -rt.sizeDelta.y;
            }
            rt.anchoredPosition = newPos;
        }

    }
}
