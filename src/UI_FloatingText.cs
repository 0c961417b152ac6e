/*
 * Shows a label on a UI canvas that follows a world position and fades in when it appears and out
 * when a timed delete is asked for. The position is a fixed point, a point drifting at a constant
 * velocity, or a bound transform. Create instantiates the prefab under the manager, registers it
 * in the manager's list and records it as the last created. Each LateUpdate projects worldPos plus
 * offset through the main camera into canvas-local coordinates and scales by the manager's
 * starting orthographic size over the current one. Removal goes through
 * UI_FloatingTextManager.DeleteFloatingText.
 */
using UnityEngine;
using UnityEngine.UI;

[FunctionClassInfo(Name = "漂浮文字")]
public class UI_FloatingText : MonoBehaviour
{
    /// <summary>
    /// Assigned only by Create; while it is unset, LateUpdate returns at once and the label neither
    /// moves nor fades.
    /// </summary>
    private UI_FloatingTextManager ftm;
    public Image image;
    public Text text;

    /// <summary>
    /// A destroyed target compares equal to null through Unity's overloaded check, which LateUpdate
    /// relies on to spot a vanished binding.
    /// </summary>
    private Transform target;
    private Vector2 worldPos;
    private Vector2 pos;
    private Vector2 offset = Vector2.zero;
    private Vector2 move = Vector2.zero;

    /// <summary>
    /// Seconds for a full alpha ramp between 0 and 1; Delete_I overwrites it with the fade-out
    /// length.
    /// </summary>
    private float alphaGradualTime = 0.25f;
    /// <summary>
    /// Fade progress, 0 transparent and 1 opaque; it starts at 0, so every new label fades in over
    /// alphaGradualTime.
    /// </summary>
    private float alphaGradualTime_;
    public bool isDelete = false;
    /// <summary>
    /// Tells a label whose bound target was destroyed apart from one that was never bound, so only
    /// the former is deleted.
    /// </summary>
    private bool useTarget;

    void LateUpdate()
    {
        if (!ftm || !ftm.canvasCamera || !ftm.canvasRT)
        {
            return;
        }
        // A bound target that has since been destroyed removes the label at once, with no fade.
        if (useTarget && (target == null))
        {
            Delete();
            return;
        }
        if (target)
        {
            worldPos = target.position;
            // Only the Text is hidden while the bound object is inactive; the Image stays as it
            // is.
            text.enabled = target.gameObject.activeSelf;
        }
        else if (move != Vector2.zero)
        {
            // Drift applies only when no target is bound, because the target branch takes
            // precedence; move is in world units per second.
            worldPos += move * Time.deltaTime;
        }
        // World to screen through the main camera, then screen to a local point in the canvas rect
        // through the canvas camera.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(ftm.canvasRT, Camera.main.WorldToScreenPoint(worldPos + offset), ftm.canvasCamera, out pos);
        transform.localPosition = pos;
        // Example: initCameraSize 5 and a current orthographicSize of 10 give scale 0.5, so labels
        // shrink as the camera zooms out.
        transform.localScale = Vector3.one * (ftm.initCameraSize / ftm.mainCamera.orthographicSize);
        // Runs while fading in or during a delete fade. Once progress reaches 1 with no delete
        // pending, alpha is no longer written, so SetColor's alpha holds. With alphaGradualTime
        // 0.25 at 60 fps, each frame adds about 0.067, and the fade-in takes about 15 frames.
        if (alphaGradualTime_ < 1f || isDelete)
        {
            if (isDelete)
            {
                // After Delete_I(2), progress starts at 1 and drops by deltaTime/2, reaching 0
                // after about two seconds.
                alphaGradualTime_ -= Time.deltaTime / alphaGradualTime;
            }
            else
            {
                alphaGradualTime_ += Time.deltaTime / alphaGradualTime;
            }
            Color c = text.color;
            // Mathf.Lerp clamps its parameter, so progress past 1 or below 0 still gives alpha 1
            // or 0.
            c.a = Mathf.Lerp(0, 1, alphaGradualTime_);
            SetColor(c);
            if (isDelete && alphaGradualTime_ <= 0f)
            {
                // The manager ignores labels it no longer lists, so a repeat call on a later frame
                // does nothing.
                UI_FloatingTextManager.DeleteFloatingText(this);
            }
        }
    }

    /// <summary>
    /// Shared by all labels and set by every Create; it can still point at a label that has since
    /// been deleted.
    /// </summary>
    private static UI_FloatingText lastCreatedFloatingText = null;

    [FunctionInfoAttribute(Name = "最后创建的漂浮文字", Type = "R")]
    static public UI_FloatingText LastCreatedFloatingText()
    {
        return lastCreatedFloatingText;
    }

    [FunctionInfoAttribute(Name = "创建漂浮文字", Text = "创建一个内容为·，大小为·的漂浮文字，在·")]
    static public UI_FloatingText TCreate(string text, int size = 14, Vector2 pos = new Vector2())
    {
        UI_FloatingText ft = Create(UI_FloatingTextManager.GetInstance());
        ft.SetText(text);
        ft.SetFontSize(size);
        ft.SetPos(pos);
        return ft;
    }

    [FunctionInfoAttribute(Name = "创建漂浮文字(绑定单位)", Text = "创建一个内容为·，大小为·的漂浮文字，绑定·")]
    static public UI_FloatingText TCreate_Unit(string text, int size = 14, Unit unit = null)
    {
        UI_FloatingText ft = Create(UI_FloatingTextManager.GetInstance());
        ft.SetText(text);
        ft.SetFontSize(size);
        ft.SetTarget_Unit(unit);
        return ft;
    }

    [FunctionInfoAttribute(Name = "删除", Text = "删除·")]
    public void Delete()
    {
        UI_FloatingTextManager.DeleteFloatingText(this);
    }

    [FunctionInfoAttribute(Name = "删除(指定时间)", Text = "删除·在·秒后")]
    public void Delete_I(float time)
    {
        // The given time also becomes alphaGradualTime, and progress restarts from fully opaque
        // whatever the current alpha.
        isDelete = true;
        alphaGradualTime = time;
        alphaGradualTime_ = 1f;
    }

    [FunctionInfoAttribute(Name = "设置移动", Text = "使·向·方向移动·距离/秒", Explain = "绑定单位无效")]
    public void SetMove(float angle, float dic = 2f)
    {
        // The angle goes through Tool.AngleToVector and is scaled by dic; it has no effect while a
        // target is bound.
        move = Tool.AngleToVector(angle) * dic;
    }

    public void SetAlphaGradualTime(float time)
    {
        // Affects the fade speed from the next frame on; the current progress is kept.
        alphaGradualTime = time;
    }

    [FunctionInfoAttribute(Name = "设置大小", Text = "设置·的字体大小为·")]
    public void SetFontSize(int size)
    {
        text.fontSize = size;
    }
    [FunctionInfoAttribute(Name = "大小", Text = "设置·的字体大小为·", Type = "R")]
    public int GetFontSize()
    {
        return text.fontSize;
    }
    [FunctionInfoAttribute(Name = "设置中心点", Text = "设置·的中心点为·")]
    public void SetPivot(Vector2 pivot)
    {
        text.rectTransform.pivot = pivot;
        // Zeroing anchoredPosition puts the new pivot on the label's origin point.
        text.rectTransform.anchoredPosition = Vector2.zero;
    }
    [FunctionInfoAttribute(Name = "中心点", Text = "·的中心点", Type = "R")]
    public Vector2 GetPivot()
    {
        return text.rectTransform.pivot;
    }
    [FunctionInfoAttribute(Name = "设置对其方式", Text = "设置·的对其方式为·")]
    public void SetAlignment(TextAnchor alignment)
    {
        text.alignment = alignment;
    }
    [FunctionInfoAttribute(Name = "对其方式", Text = "·的对其方式")]
    public TextAnchor GetAlignment()
    {
        return text.alignment;
    }
    [FunctionInfoAttribute(Name = "设置颜色", Text = "设置·的颜色为·")]
    public void SetColor(Color c)
    {
        // During a fade LateUpdate calls this every frame with its own alpha, so an alpha set here
        // is overwritten until the fade ends.
        text.color = c;
    }
    [FunctionInfoAttribute(Name = "颜色", Text = "·的颜色")]
    public Color GetColor(Color c)
    {
        return text.color;
    }
    [FunctionInfoAttribute(Name = "设置偏移", Text = "设置·的偏移·")]
    public void SetOffset(Vector2 offset)
    {
        this.offset = offset;
    }
    [FunctionInfoAttribute(Name = "偏移", Text = "·的偏移", Type = "R")]
    public Vector2 GetOffset()
    {
        return offset;
    }
    [FunctionInfoAttribute(Name = "设置文本", Text = "设置·的文本为·")]
    public void SetText(string text)
    {
        // The string passes through TextData.GetText before it is shown.
        this.text.text = TextData.GetText(text);
    }
    [FunctionInfoAttribute(Name = "文本", Text = "·的文本", Type = "R")]
    public string GetText(string text)
    {
        return this.text.text;
    }
    [FunctionInfoAttribute(Name = "设置显示类型", Text = "设置·的显示类型为·")]
    public void SetFontStyle(FontStyle fs)
    {
        text.fontStyle = fs;
    }
    [FunctionInfoAttribute(Name = "显示类型", Text = "·的显示类型", Type = "R")]
    public FontStyle GetFontStyle()
    {
        return text.fontStyle;
    }
    [FunctionInfoAttribute(Name = "绑定单位", Text = "设置·绑定到·")]
    public void SetTarget_Unit(Unit unit)
    {
        // A null unit leaves any current binding untouched.
        if (unit != null)
        {
            SetTarget(unit.transform);
        }
    }
    [FunctionInfoAttribute(Name = "绑定单位", Text = "·绑定的单位", Type = "R")]
    public Unit GetTarget_Unit(Unit unit)
    {
        // Null when unbound or when the bound transform has been destroyed.
        return target ? target.GetComponent<Unit>() : null;
    }
    public void SetTarget(Transform target)
    {
        this.target = target;
        // Binding to null still sets useTarget, so the next LateUpdate deletes the label.
        useTarget = true;
    }
    [FunctionInfoAttribute(Name = "设置坐标", Text = "设置坐标为·")]
    public void SetPos(Vector2 worldPos)
    {
        // Used only while no target is bound; a bound target overwrites worldPos every frame.
        this.worldPos = worldPos;
    }
    [FunctionInfoAttribute(Name = "坐标", Text = "·的坐标", Type = "R")]
    public Vector2 GetPos()
    {
        return worldPos;
    }
    [FunctionInfoAttribute(Name = "是否显示", Text = "设置·的显示状态为·")]
    public void SetShowState(bool be)
    {
        gameObject.SetActive(be);
    }
    [FunctionInfoAttribute(Name = "是显示的", Text = "·是显示的", Type = "R")]
    public bool GetShowState()
    {
        return gameObject.activeSelf;
    }
    public void SetShowTime(float time)
    {
    }

    public static UI_FloatingText Create(UI_FloatingTextManager ftm)
    {
        GameObject go = OBJ.CreateUI("UI/UI_FloatingText", ftm.transform);
        // Pivot at bottom centre puts the text just above its anchor point.
        go.GetComponent<UI_FloatingText>().SetPivot(new Vector2(0.5f, 0f));
        go.GetComponent<UI_FloatingText>().ftm = ftm;
        // Adding to list is what lets DeleteFloatingText later find and destroy this label.
        ftm.list.Add(go.GetComponent<UI_FloatingText>());
        lastCreatedFloatingText = go.GetComponent<UI_FloatingText>();
        return go.GetComponent<UI_FloatingText>();
    }
}
