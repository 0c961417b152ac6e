/*
 * On-screen key that XInput reads while the key is enabled. Pointer enter and exit drive a
 * four-state value that LateUpdate advances, and the alpha shows whether the pointer is over the
 * key.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// UI虚拟按钮
/// </summary>
public class UI_VirtualKey : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public KeyCode kc;
    Text text;
    Image image;
    /// <summary>
    /// -1 idle, 0 just entered, 1 held, 2 just left.
    /// </summary>
    int state = -1;

    private void Awake()
    {
        text = GetComponentInChildren<Text>();
        image = GetComponent<Image>();
        SetAlpha(0.5f);
    }

    private void OnEnable()
    {
        XInput.AddVirtualKey(this);
    }
    private void OnDisable()
    {
        XInput.RemoveVirtualKey(this);
    }
    /// <summary>
    /// 设置透明度
    /// </summary>
    /// <param name="value">值</param>
    public void SetAlpha(float value)
    {
        Color c = GetImageColor();
        c.a = value;
        SetImageColor(c);
        c = GetTextColor();
        c.a = value;
        SetTextColor(c);
    }
    /// <summary>
    /// 设置图像颜色
    /// </summary>
    /// <param name="c">颜色</param>
    public void SetImageColor(Color c)
    {
        if(image)
        {
            image.color = c;
        }
    }
    /// <summary>
    /// 获取图片颜色
    /// </summary>
    /// <returns>颜色</returns>
    public Color GetImageColor()
    {
        if (image)
        {
            return image.color;
        }
        // White is returned when the component is missing, so SetAlpha still works with only an
        // Image or only a Text.
        return Color.white;
    }
    /// <summary>
    /// 获取文本颜色
    /// </summary>
    /// <returns>颜色</returns>
    public Color GetTextColor()
    {
        if (text)
        {
            return text.color;
        }
        return Color.white;
    }
    /// <summary>
    /// 设置文本颜色
    /// </summary>
    /// <param name="c">颜色</param>
    public void SetTextColor(Color c)
    {
        if (text)
        {
            text.color = c;
        }
    }
    /// <summary>
    /// 获取按键码
    /// </summary>
    /// <returns>按键码</returns>
    public KeyCode GetKeyCode()
    {
        return kc;
    }
    /// <summary>
    /// 获取状态(-1：不按 0：按下 1：按住 2：松开)
    /// </summary>
    /// <returns>状态</returns>
    public int GetState()
    {
        return state;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Entering the key counts as pressing it; no click is needed.
        state = 0;
        SetAlpha(1f);
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        state = 2;
        SetAlpha(0.5f);
    }

    private void LateUpdate()
    {
        // Steps 0 to 1 and 2 to -1 at the end of the frame, so the pressed and released states
        // last only for the frame in which the pointer event arrived.
        if (state == 0)
        {
            state = 1;
        }
        else if(state == 2)
        {
            state = -1;
        }
    }
}
