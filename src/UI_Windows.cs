using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Generic window with a label, close button, drag control and scale controls. Awake sets up the
/// close button and passes the max and min size limits to each scale control. A limit component
/// under 10 is read as a fraction of the window's current size, and 10 or more as an absolute size.
/// Close hides the window rather than destroying it.
/// </summary>
public class UI_Windows : MonoBehaviour {
    public Text label;
    public Button closeButton;
    public UI_DragControl dragControl;
    public UI_ScaleControl[] scaleControlArray;

    /// <summary>
    /// A zero vector means the scale controls' own max size is left as it is; the same holds for
    /// the min size below.
    /// </summary>
    public Vector2 windowsMaxSize = Vector2.zero;

    public Vector2 windowsMinSize = Vector2.zero;

    RectTransform rt;

    private void Awake()
    {
        rt = GetComponent<RectTransform>();
        closeButton.onClick.AddListener(Close);

        if (windowsMaxSize != Vector2.zero)
        {
            //设置控件
            for (int i = 0; i < scaleControlArray.Length; i++)
            {
                scaleControlArray[i].maxSize = windowsMaxSize;
                //最大宽度
                if (windowsMaxSize.x < 10)
                {
                    scaleControlArray[i].maxSize.x = windowsMaxSize.x * rt.sizeDelta.x;
                }
                //最大高度
                if (windowsMaxSize.y < 10)
                {
                    scaleControlArray[i].maxSize.y = windowsMaxSize.y * rt.sizeDelta.y;
                }
            }
        }

        if (windowsMinSize != Vector2.zero)
        {
            //设置控件
            for (int i = 0; i < scaleControlArray.Length; i++)
            {
                scaleControlArray[i].minSize = windowsMinSize;
                //最小宽度
                if (windowsMinSize.x < 10)
                {
                    scaleControlArray[i].minSize.x = windowsMinSize.x * rt.sizeDelta.x;
                }
                //最小高度
                if (windowsMinSize.y < 10)
                {
                    scaleControlArray[i].minSize.y = windowsMinSize.y * rt.sizeDelta.y;
                }
            }
        }
    }

    public void SetWindowsMinSize(Vector2 size)
    {
        windowsMinSize = size;
        // Runs Awake again, which recomputes both limits against the window's size at that moment.
        Awake();
    }

    public void SetLabel(string text)
    {
        label.text = text;
    }

    public void SwitchScaleControl(bool be)
    {
        for (int i = 0; i < scaleControlArray.Length; i++)
        {
            scaleControlArray[i].gameObject.SetActive(be);
        }
    }

    public void SwitchDragControl(bool be) { dragControl.enabled = be; }
    

    public void SetSize(Vector2 size)
    {
        rt.sizeDelta = size;
    }

    public void SetScaleControlSize(Vector2 max, Vector2 min)
    {
    }

    public static UI_Windows Create(string label)
    {
        UI_Windows ui_wl = OBJ.CreateUI("UI/UI_Windows").GetComponent<UI_Windows>();
        ui_wl.SetLabel(label);
        return ui_wl;
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

}
