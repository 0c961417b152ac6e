/*
 * Singleton that owns the floating-text labels. It is created from a prefab on first request, and
 * on Start it records the root canvas, that canvas's camera and the main camera's starting
 * orthographic size, which labels read every frame. It keeps each label in list and offers
 * creation overloads that set a position, a transform or a unit as the target.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_FloatingTextManager : MonoBehaviour
{
    public RectTransform canvasRT;
    public Camera canvasCamera;

    static public UI_FloatingTextManager instance;

    public List<UI_FloatingText> list = new List<UI_FloatingText>();

    public Camera mainCamera;
    public float initCameraSize = 5f;

    static public UI_FloatingTextManager GetInstance()
    {
        // A destroyed instance also counts as missing through Unity's null check, so a new one is
        // created from the prefab.
        if (!instance)
        {
            instance = OBJ.CreateUI("UI/UI_FloatingTextManager", null).GetComponent<UI_FloatingTextManager>();
        }
        return instance;
    }

    void Start()
    {
        Canvas c = transform.root.GetComponent<Canvas>();
        if (c)
        {
            canvasRT = c.GetComponent<RectTransform>();
            canvasCamera = c.worldCamera;
        }
        mainCamera = Camera.main;
        // Labels are drawn at scale 1 at this zoom level.
        initCameraSize = mainCamera.orthographicSize;
    }

    static public void DeleteFloatingText(UI_FloatingText ft)
    {
        // Labels absent from the list are skipped, which makes a second delete of the same label
        // harmless.
        if (GetInstance().list.Contains(ft))
        {
            GetInstance().list.Remove(ft);
            Destroy(ft.gameObject);
        }
    }

    static public UI_FloatingText CreateFloatingText(string text)
    {
        UI_FloatingText ft = UI_FloatingText.Create(GetInstance());
        ft.SetText(text);
        return ft;
    }

    static public UI_FloatingText CreateFloatingText(string text, Vector2 pos)
    {
        UI_FloatingText ft = CreateFloatingText(text);
        ft.SetPos(pos);
        return ft;
    }

    static public UI_FloatingText CreateFloatingText(string text, Transform target)
    {
        UI_FloatingText ft = CreateFloatingText(text);
        ft.SetTarget(target);
        return ft;
    }

    static public UI_FloatingText CreateFloatingText(string text, Unit target)
    {
        UI_FloatingText ft = CreateFloatingText(text);
        ft.SetTarget(target.transform);
        // The offset comes from the unit's GetSize_Scale with (0, 0.5), lifting the label from the
        // transform position by that amount.
        ft.SetOffset(target.GetSize_Scale(new Vector2(0f, 0.5f)));
        return ft;
    }
}
