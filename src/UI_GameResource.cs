/*
 * Displays game resources as frames that show a value with an optional base and maximum, either as
 * a plain number or as minutes and seconds, coloured by thresholds. When the value changes, a
 * frame pulses its text scale and shows the new value once the pulse ends. UI_GameResourcePanel
 * listens to GameResourceManager events to create, update and destroy frames; each frame keeps its
 * GameResourceData by reference.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_GameResourceFrame : MonoBehaviour
{
    public GameResourceData grd;
    public Image image;
    public Text text;
    public Text nameText;
    /// <summary>
    /// ac is a scale pulse from 1 up to 1.5 at 0.7 and back to 1; acTime is the pulse length in
    /// seconds; acTime_ is progress, and a value of 1 or more means idle; isInit makes the first
    /// Update render the text without a pulse.
    /// </summary>
    private AnimationCurve ac;
    private float acTime = 0.5f;
    private float acTime_ = 1f;
    private bool isInit = true;

    private void Awake()
    {
        ac = new AnimationCurve();
        ac.AddKey(0, 1);
        ac.AddKey(0.7f, 1.5f);
        ac.AddKey(1, 1);
    }
    private void Update()
    {
        if (grd == null)
        {
            return;
        }
        // Without animation the text is rebuilt every frame, so value changes appear immediately.
        if (!grd.useAnimation || isInit)
        {
            SetText();
            isInit = false;
            return;
        }

        // Progress grows by deltaTime / 0.5, so a pulse lasts half a second, and the new value is
        // written only when it ends.
        if (acTime_ < 1)
        {
            acTime_ += Time.deltaTime / acTime;
            text.transform.localScale = new Vector3(ac.Evaluate(acTime_), ac.Evaluate(acTime_), ac.Evaluate(acTime_));

            if (acTime_ >= 1)
            {
                SetText();
            }
        }
    }
    /// <summary>
    /// Starts a pulse when idle. During the first quarter of a pulse, calls are ignored. Past the
    /// quarter, the text is refreshed at once and the pulse restarts. E.g. at 0.1 nothing happens;
    /// at 0.5 SetText runs and progress returns to 0.
    /// </summary>
    public void SetValue()
    {
        if (acTime_ >= 1 || (acTime_ < 1 && acTime_ > 0.25f))
        {
            if (acTime_ < 1 && acTime_ > 0.25f)
            {
                SetText();
            }

            acTime_ = 0;
        }
    }
    /// <summary>
    /// In the non-Common mode, values of 60 or more are shown as minutes:seconds without zero
    /// padding, so 125 becomes "2:5", and values under 60 are shown as they are. A base and a max
    /// are each appended only when above zero.
    /// </summary>
    public void SetText()
    {
        if (grd.sm == GameResourceData.ShowMode.Common)
        {
            text.text = grd.value.ToString();
        }
        else
        {
            int minutes = (int)grd.value / 60;
            if (minutes <= 0)
            {
                text.text = grd.value.ToString();
            }
            else
            {
                text.text = minutes + ":" + ((int)grd.value % 60);
            }
        }

        if (grd.baseValue > 0)
        {
            if (grd.sm == GameResourceData.ShowMode.Common)
            {
                text.text += " / " + grd.baseValue;
            }
            else
            {
                int minutes = (int)grd.baseValue / 60;
                if (minutes <= 0)
                {
                    text.text += " / " + grd.baseValue;
                }
                else
                {
                    text.text += " / " + minutes + ":" + ((int)grd.baseValue % 60);
                }
            }

            if (grd.value >= grd.baseValue)
            {
                text.color = grd.OverstepBaseValueColor;
            }
            else
            {
                text.color = grd.defaultColor;
            }
        }
        // Since this check runs after the base check, a positive max decides the final colour,
        // e.g. base 10, max 20, value 15 ends up in defaultColor.
        if (grd.maxValue > 0)
        {
            if (grd.sm == GameResourceData.ShowMode.Common)
            {
                text.text += " / <color=red>" + (grd.maxValue) + "</color>";
            }
            else
            {
                int minutes = (int)grd.maxValue / 60;
                if (minutes <= 0)
                {
                    text.text += " / <color=red>" + (grd.maxValue) + "</color>";
                }
                else
                {
                    text.text += " / <color=red>" + minutes + ":" + ((int)grd.maxValue % 60) + "</color>";
                }
            }

            // Reaching the max counts as overstepping only when the resource may not exceed it;
            // going past the max always counts.
            if ((grd.value >= grd.maxValue && !grd.canOverstepMaxValue) || grd.value > grd.maxValue)
            {
                text.color = grd.OverstepMaxValueColor;
            }
            else
            {
                text.color = grd.defaultColor;
            }
        }
    }
    public void SetIcon(Sprite sp)
    {
        image.sprite = sp;
    }
    public Sprite GetIcon()
    {
        return image.sprite;
    }

    public void SetName(string name)
    {
        this.nameText.text = name;

        // Without an icon, the name is shrunk to its text, and the value is placed 11 units to the
        // right of the name.
        if (!grd.useIcon)
        {
            nameText.rectTransform.sizeDelta = new Vector2(nameText.preferredWidth, nameText.rectTransform.sizeDelta.y);
            text.rectTransform.anchoredPosition = new Vector2(nameText.preferredWidth + 11, text.rectTransform.anchoredPosition.y);
        }
    }
    public void SetUseIcon(bool be)
    {
        nameText.gameObject.SetActive(!be);
        image.gameObject.SetActive(be);
    }

    public static UI_GameResourceFrame Create(GameResourceData grd, Transform parent)
    {
        UI_GameResourceFrame result = OBJ.CreateUI("UI/UI_ResourceFrame", parent).GetComponent<UI_GameResourceFrame>();

        // grd is assigned first because SetName reads grd.useIcon.
        result.grd = grd;
        result.SetIcon(grd.icon);
        result.SetName(grd.name);
        result.SetUseIcon(grd.useIcon);
        result.SetText();

        return result;
    }
}

public class UI_GameResourcePanel : MonoBehaviour
{
    public GridLayoutGroup grid;

    private List<UI_GameResourceFrame> list = new List<UI_GameResourceFrame>();

    private void Awake()
    {
        GameResourceManager.GetInstance().E_AddGameResourceData += OnAddGameResourceData;
        GameResourceManager.GetInstance().E_ReviseGameResource += OnReviseGameResource;
        GameResourceManager.GetInstance().E_DeleteGameResource += OnDeleteGameResource;
    }

    private void OnAddGameResourceData(GameResourceData grd)
    {
        // Hidden resources get no frame, so later revise and delete events for them find nothing.
        if (grd.isShow)
        {
            list.Add(UI_GameResourceFrame.Create(grd, grid.transform));
        }
    }
    /// <summary>
    /// Every frame that shows this resource gets a pulse and its icon refreshed, while delete below
    /// removes only the first match.
    /// </summary>
    private void OnReviseGameResource(GameResourceData grd)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].grd == grd)
            {
                list[i].SetValue();
                list[i].SetIcon(grd.icon);
            }
        }
    }
    private void OnDeleteGameResource(GameResourceData grd)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].grd == grd)
            {
                Destroy(list[i].gameObject);
                list.RemoveAt(i);
                return;
            }
        }
    }
}
