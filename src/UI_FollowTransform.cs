/*
 * Places a UI element over a world transform each LateUpdate: main camera to screen, then screen
 * back to world space through the canvas camera. With autoScale on, scale is 5 over
 * orthographicSize, so a size of 10 halves the element.
 */
using UnityEngine;

public class UI_FollowTransform : MonoBehaviour
{
    private RectTransform rt;
    public Transform target;
    public Camera camera;
    public Canvas canvas;

    public bool autoScale = true;

    void Awake()
    {
        camera = Camera.main;
        rt = GetComponent<RectTransform>();
        canvas = transform.root.GetComponent<Canvas>();
    }

    void LateUpdate()
    {
        if (target && rt && camera && canvas && canvas.worldCamera)
        {
            Vector2 screenPos = camera.WorldToScreenPoint(target.position);
            Vector2 canvasPos = canvas.worldCamera.ScreenToWorldPoint(screenPos);
            rt.transform.position = canvasPos;
            if (autoScale)
            {
                float scale = 5f / camera.orthographicSize;
                rt.transform.localScale = new Vector3(scale, scale, scale);
            }
        }
    }
}
