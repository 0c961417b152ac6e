/*
 * Builds and drives the editor's palette of placeable units. Two dropdowns pick the unit category
 * and the edit mode, and a grid holds one UI_PlaceUnitSelectFrame per UnitData whose classify
 * matches the chosen category. The grid is rebuilt when TypeSelectEnd runs, when a game load
 * starts, and when UnitData is added, updated or removed, and each rebuild clears the selection.
 * Clicks on frames come back through OnSelectPlaceUnitFrame, which keeps
 * currentPlaceUnitSelectFrame and raises E_SelectPlaceUnitFrame; while E_ClickPlaceUnitFrame has
 * handlers, those handlers get the clicks instead. Size, rotation and position-z inputs are parsed
 * into fields and reported through their own events, and keyboard shortcuts switch mode, category
 * and the selected frame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using System;
using Newtonsoft.Json;

public class UI_PlaceUnit : MonoBehaviour
{
    /// <summary>
    /// Category labels. The place-type ones become dropdown option text and are compared with
    /// UnitData.classify when the grid is filled, so they must match the stored data text exactly.
    /// </summary>
    public const string SPECIAL = "特殊";
    public const string TOOL = "工具";
    public const string REWARD = "奖励";
    public const string UNIT = "单位";
    public const string PITFALL = "陷阱";
    public const string OBSTACLE = "障碍";
    public const string TERRAIN = "地形";
    public const string DECORATION = "装饰";

    /// <summary>
    /// Edit-mode labels, shown as editorTypeSelect options and kept in currentEditorType. Of these,
    /// only EDITOR changes how a selection is handled in OnSelectPlaceUnitFrame.
    /// </summary>
    public const string SPLACE = "尺寸放置";
    public const string MPLACE = "多个放置";
    public const string CPLACE = "连续放置";
    public const string ERASER = "橡皮擦";
    public const string EDITOR = "编辑";

    /// <summary>
    /// These lists are static, so all instances share them. Start clears and refills them, and
    /// their order is the dropdown order that the key shortcuts index into.
    /// </summary>
    public static List<string> placeTypeList = new List<string>();
    public static List<string> editorTypeList = new List<string>();

    public Dropdown placeUnitTypeSelect;
    public UI_SelectPanel typeSelect;
    public Dropdown editorTypeSelect;
    public InputField[] placeUnitSizeIF;
    public InputField[] placeUnitPosIF;
    public InputField[] placeUnitRotateIF;
    public Button placeUnitRotateButton;
    public GridLayoutGroup placeUnitGrid;

    /// <summary>
    /// Each selection resets doubleClickTime_ to this many seconds. Update then counts
    /// doubleClickTime_ down to zero or just below.
    /// </summary>
    float doubleClickTime = 0.3f;
    Vector2 placeUnitSize = Vector2.one;
    Vector3 placeUnitRotate = Vector3.zero;
    Vector3 placeUnitPos = Vector3.zero;

    /// <summary>
    /// Frames currently in the grid, in UnitData order. Digit keys 1 to 9 select entries 0 to 8.
    /// </summary>
    private List<UI_PlaceUnitSelectFrame> pusfList = new List<UI_PlaceUnitSelectFrame>();

    public UI_PlaceUnitSelectFrame currentPlaceUnitSelectFrame;
    string currentPlaceUnitType;
    public string currentEditorType;

    public delegate void D_SelectPlaceUnitFrame(UI_PlaceUnitSelectFrame pusf);
    public event D_SelectPlaceUnitFrame E_SelectPlaceUnitFrame;

    /// <summary>
    /// While this event has handlers, a click on a frame goes to them and the selection is left
    /// unchanged.
    /// </summary>
    public event D_SelectPlaceUnitFrame E_ClickPlaceUnitFrame;

    UI_Describe placeUnitDescribe;

    bool showPlaceUnitInfo;

    float doubleClickTime_;

    public delegate void D_SetPlaceUnitSizeEnd(Vector2 size);
    public event D_SetPlaceUnitSizeEnd E_SetPlaceUnitSizeEnd;

    public delegate void D_SetPlaceUnitRotateEnd(Vector3 rotate);
    public event D_SetPlaceUnitRotateEnd E_SetPlaceUnitRotateEnd;

    public event D_SetPlaceUnitRotateEnd E_SetPlaceUnitPosEnd;

    private void OnLoadGame()
    {
        CreatePlaceUnitSelectFrame();
    }


    private void OnEnable()
    {
        // Any add, update or remove rebuilds the grid through OnUpdateData. This subscription
        // exists only while the component is enabled.
        EventManager.E_AddData += OnUpdateData;
        EventManager.E_UpdateData += OnUpdateData;
        EventManager.E_RemoveData += OnUpdateData;
    }

    private void OnDisable()
    {
        EventManager.E_AddData -= OnUpdateData;
        EventManager.E_UpdateData -= OnUpdateData;
        EventManager.E_RemoveData -= OnUpdateData;
    }

    // Use this for initialization
    IEnumerator Start()
    {
        // The load-start hook rebuilds the grid for the newly loaded data.
        GameEditor.GetInstance().E_OnLoadGameStart += OnLoadGame;

        yield return null;
        placeTypeList.Clear();
        placeUnitTypeSelect.ClearOptions();
        placeTypeList.Add(OBSTACLE);
        placeTypeList.Add(PITFALL);
        placeTypeList.Add(TOOL);
        placeTypeList.Add(UNIT);
        placeTypeList.Add(SPECIAL);


        for(int i = 0; i < placeTypeList.Count; ++i)
        {
            Dropdown.OptionData od = new Dropdown.OptionData();
            od.text = placeTypeList[i];
            placeUnitTypeSelect.options.Add(od);
        }

        // Setting 1 and then 0 makes the value really change even if it was already 0. Dropdown
        // raises nothing when set to its current value, so this is what makes its onValueChanged
        // listeners run for the first entry.
        placeUnitTypeSelect.value = 1;
        placeUnitTypeSelect.value = 0;


        editorTypeList.Clear();
        editorTypeSelect.ClearOptions();
        editorTypeList.Add(MPLACE);
        editorTypeList.Add(CPLACE);
        editorTypeList.Add(SPLACE);

        for (int i = 0; i < editorTypeList.Count; ++i)
        {
            Dropdown.OptionData od = new Dropdown.OptionData();
            od.text = editorTypeList[i];
            editorTypeSelect.options.Add(od);
        }

        // The same trick as above, for the mode dropdown.
        editorTypeSelect.value = 1;
        editorTypeSelect.value = 0;
    }

    public Vector2 GetPlaceUnitSize()
    {
        return Vector2.zero;
    }

    public Vector3 GetPlaceUnitRotate()
    {
        return placeUnitRotate;
    }

    public Vector3 GetPlaceUnitPos()
    {
        return placeUnitPos;
    }

    /// <summary>
    /// Reads both size fields and ignores IF. If either field does not parse as an int, nothing
    /// changes and no event is raised. Values of zero or less become 1 and are written back, so "0"
    /// and "3" give a 1 by 3 size and the width field shows 1.
    /// </summary>
    public void SetPlaceUnitSize(InputField IF)
    {
        int width = 0;
        int height = 0;
        
        try
        {
            width = int.Parse(placeUnitSizeIF[0].text);
            height = int.Parse(placeUnitSizeIF[1].text);
        }
        catch (Exception)
        {
            return;
        }

        if (width <= 0)
        {
            width = 1;
            placeUnitSizeIF[0].text = width.ToString();
        }

        if (height <= 0)
        {
            height = 1;
            placeUnitSizeIF[1].text = height.ToString();
        }

        placeUnitSize = new Vector2(width, height);

        if (E_SetPlaceUnitSizeEnd != null)
        {
            E_SetPlaceUnitSizeEnd(GetPlaceUnitSize());
        }
    }

    /// <summary>
    /// Only the z angle is taken from the field, and an empty field is first set to "0". Text that
    /// int.Parse rejects, such as "45.5", leaves the angle as it was and raises no event.
    /// </summary>
    public void SetPlaceUnitRotate(InputField IF)
    {
        if (IF.text == string.Empty)
        {
            IF.text = "0";
        }

        try
        {
            placeUnitRotate.z = int.Parse(IF.text);
        }
        catch (Exception)
        {
            return;
        }
        
        if (E_SetPlaceUnitRotateEnd != null)
        {
            E_SetPlaceUnitRotateEnd(GetPlaceUnitRotate());
        }
    }

    /// <summary>
    /// Steps the z angle by 90 and wraps to 0 at 360 or more. From 270 the result is 0, and a typed
    /// 300 gives 390, which also becomes 0. The new angle is then shown in text.
    /// </summary>
    public void SetPlaceUnitRotate(Text text)
    {
        placeUnitRotate.z = placeUnitRotate.z += 90;

        if (placeUnitRotate.z >= 360)
        {
            placeUnitRotate.z = 0;
        }

        text.text = placeUnitRotate.z.ToString();

        if(E_SetPlaceUnitRotateEnd != null)
        {
            E_SetPlaceUnitRotateEnd(GetPlaceUnitRotate());
        }
    }

    /// <summary>
    /// Works like the rotation field: only position z is set, an empty field reads as 0, and
    /// unparsable text leaves the value unchanged and raises nothing.
    /// </summary>
    public void SetPlaceUnitPos(InputField IF)
    {
        if(IF.text == string.Empty)
        {
            IF.text = "0";
        }

        try
        {
            placeUnitPos.z = int.Parse(IF.text);
        }
        catch (Exception)
        {
            return;
        }

        if (E_SetPlaceUnitPosEnd != null)
        {
            E_SetPlaceUnitPosEnd(GetPlaceUnitPos());
        }
    }

    public void SetPlaceUnitPos(Vector3 pos)
    {
        // Writes only the field text, with z truncated toward zero (2.9 shows 2, -2.9 shows -2).
        // This method itself stores nothing and raises no event.
        placeUnitPosIF[0].text = ((int)(pos.z)).ToString();
    }

    public void SetPlaceUnitRotate(Vector3 rotate)
    {
        // Rotation counterpart of SetPlaceUnitPos(Vector3): it writes field text only, with z
        // truncated to an int.
        placeUnitRotateIF[0].text = ((int)rotate.z).ToString();
    }

    public void SetPlaceUnitSize(PlaceUnit pu)
    {
        
    }

    /// <summary>
    /// Writes the truncated sizes into the fields, then runs the parsing overload. Values below 1
    /// therefore end up as 1 and the size event fires; for example, (0.5, 3) becomes 1 by 3. The
    /// cast selects the InputField overload for null.
    /// </summary>
    public void SetPlaceUnitSize(Vector2 scale)
    {
        placeUnitSizeIF[0].text = ((int)scale.x).ToString();
        placeUnitSizeIF[1].text = ((int)scale.y).ToString();
        SetPlaceUnitSize((InputField)null);
    }

    void Update()
    {
        if (doubleClickTime_ > 0)
        {
            doubleClickTime_ -= Time.deltaTime;
        }

        // All shortcuts are skipped while UIManager reports a UI count above zero.
        if(UIManager.GetUICount() > 0)
        {
            return;
        }

        // A and S pick modes 0 and 1 (MPLACE, CPLACE). Q, W and E pick categories 0 to 2
        // (OBSTACLE, PITFALL, TOOL), following the order in which Start added them.
        if (Input.GetKeyDown(KeyCode.A))
        {
            editorTypeSelect.value = 0;
        }

        if (Input.GetKeyDown(KeyCode.S))
        {
            editorTypeSelect.value = 1;
        }

        if (Input.GetKeyDown(KeyCode.Q))
        {
            placeUnitTypeSelect.value = 0;
        }

        if (Input.GetKeyDown(KeyCode.W))
        {
            placeUnitTypeSelect.value = 1;
        }

        if (Input.GetKeyDown(KeyCode.E))
        {
            placeUnitTypeSelect.value = 2;
        }

        // Space clicks the current frame again, which OnSelectPlaceUnitFrame treats as deselecting
        // it, unless clicks are being redirected to E_ClickPlaceUnitFrame.
        if(Input.GetKeyDown(KeyCode.Space))
        {
            SelectPlaceUnit(- 1);
        }

        // Digit keys map to frames 0 to 8. They are ignored while an InputField has focus, so
        // typing numbers into a field does not change the selection.
        for(int i = 1; i <= 9; ++i)
        {
            if (Input.GetKeyDown(i.ToString()))
            {
                if(EventSystem.current.currentSelectedGameObject && EventSystem.current.currentSelectedGameObject.GetComponent<InputField>())
                {
                    continue;
                }

                SelectPlaceUnit(i - 1);
            }
        }

      
    }

    public void SwitchPlaceUnitInfo(Toggle toggle)
    {
        // This setting decides whether hovering over a frame shows its name and description.
        showPlaceUnitInfo = toggle.isOn;
    }

    /// <summary>
    /// Despite its name, this sets the edit mode, taking it from the frame's label; a null frame
    /// clears the mode.
    /// </summary>
    public void TypeSelectEnd(UI_SelectFrame sf)
    {
        if (sf)
        {
            currentEditorType = sf.text.text;
        }
        else
        {
            currentEditorType = string.Empty;
        }
    }

    public void EditorTypeSelectEnd()
    {
        currentEditorType = editorTypeSelect.options[editorTypeSelect.value].text;
    }

    /// <summary>
    /// Rebuilds the grid for the category in the dropdown. After the first few frames, and only
    /// when clicks are not redirected, the first frame is then selected if there is one. During
    /// startup, the rebuild leaves nothing selected.
    /// </summary>
    public void TypeSelectEnd()
    {
        currentPlaceUnitType = placeUnitTypeSelect.options[placeUnitTypeSelect.value].text;
        CreatePlaceUnitSelectFrame();

        if (Time.frameCount > 5 && E_ClickPlaceUnitFrame == null)
        {
            SelectPlaceUnit(0);
        }
    }

    void OnEnterPlaceUnitFrame(UI_PlaceUnitSelectFrame pusf)
    {
        if (showPlaceUnitInfo == false) return;


        // Creates one describe popup on the first hover and reuses it afterwards. The Unity
        // object's bool conversion makes a destroyed popup count as absent.
        if (placeUnitDescribe == false)
        {
            placeUnitDescribe = UI_Describe.Create(pusf.ud.name, pusf.ud.describe);
        }
        else
        {
            placeUnitDescribe.SetText(pusf.ud.name, pusf.ud.describe);
        }
    }

    void OnExitPlaceUnitFrame(UI_PlaceUnitSelectFrame pusf)
    {
        if (showPlaceUnitInfo == false) return;

        // The popup is destroyed on exit, so the next hover creates a new one.
        if(placeUnitDescribe != false)
        {
            GameObject.Destroy(placeUnitDescribe.gameObject);
            placeUnitDescribe = null;
        }
    }

    /// <summary>
    /// Re-raises the selection event for the current frame so listeners pick up its revised data.
    /// Edits to other frames are ignored here.
    /// </summary>
    void OnPlaceUnitFrameReviseAttributeEnd(UI_PlaceUnitSelectFrame pusf)
    {
        if (currentPlaceUnitSelectFrame != pusf)
        {
            return;
        }
        
        if (E_SelectPlaceUnitFrame != null)
        {
            E_SelectPlaceUnitFrame(pusf);
        }
    }

    /// <summary>
    /// A negative index clicks the current frame again, which deselects it. An index past the end
    /// of the list does nothing.
    /// </summary>
    public void SelectPlaceUnit(int index)
    {
        if(index >= 0)
        {
            if(index < pusfList.Count)
            {
                pusfList[index].OnClick();
            }
        }
        else
        {
            if (currentPlaceUnitSelectFrame)
            {
                currentPlaceUnitSelectFrame.OnClick();
            }
        }
    }

    /// <summary>
    /// Toggles the selection. A click on a different frame whose CanPlaceNumber is not 0 (-1 means
    /// no limit) makes that frame current, tints it to half alpha and raises the event with it. A
    /// frame with CanPlaceNumber 0 is never made current. A repeat click on the current frame, a
    /// null frame, or any click while in EDITOR mode ends with the selection cleared and the event
    /// raised with null, so in EDITOR mode listeners get the frame and then null.
    /// </summary>
    void OnSelectPlaceUnitFrame(UI_PlaceUnitSelectFrame pusf)
    {
        // A null frame is never forwarded, so rebuilds still clear the selection while clicks are
        // redirected.
        if (E_ClickPlaceUnitFrame != null)
        {
            if (pusf != null)
            {
                E_ClickPlaceUnitFrame(pusf);
                return;
            }
        }

        bool selectNull = true;

        if(pusf != currentPlaceUnitSelectFrame)
        {
            if(pusf != null)
            {
                selectNull = false;
            }
        }

        for (int i = 0; i < pusfList.Count; ++i)
        {
            if (pusfList[i] == pusf)
            {
                if (pusf != currentPlaceUnitSelectFrame && pusf.CanPlaceNumber != 0)
                {
                    currentPlaceUnitSelectFrame = pusf;

                    if (currentEditorType != EDITOR)
                    {
                        pusfList[i].SetColor_Scale(new Color(1, 1, 1, 0.5f));
                    }
                    else
                    {
                        selectNull = true;
                        pusfList[i].SetColor_Scale(new Color(1, 1, 1, 1));
                    }

                    if (E_SelectPlaceUnitFrame != null)
                    {
                        E_SelectPlaceUnitFrame.Invoke(pusf);
                    }
                }
                else
                {
                    pusfList[i].SetColor_Scale(new Color(1, 1, 1, 1));
                }
            }
            else
            {
                pusfList[i].SetColor_Scale(new Color(1, 1, 1, 1));
            }
        }

        if(selectNull)
        {
            currentPlaceUnitSelectFrame = null;
            
            if (E_SelectPlaceUnitFrame != null)
            {
                E_SelectPlaceUnitFrame(null);
            }
        }
        
        // Restarts the countdown that Update runs.
        doubleClickTime_ = doubleClickTime;
    }

    void OnUpdateData(object obj)
    {

        // Only UnitData changes rebuild the grid; other data types are ignored.
        if(obj is UnitData)
        {
            CreatePlaceUnitSelectFrame();
        }
    }

    /// <summary>
    /// Unsubscribes and destroys the old frames first, so no handler stays attached to a frame that
    /// is being destroyed. Destroy takes effect at the end of the frame, but the list is emptied at
    /// once.
    /// </summary>
    public void CreatePlaceUnitSelectFrame()
    {
        for (int i = 0; i < pusfList.Count; ++i)
        {
            pusfList[i].E_OnClick -= OnSelectPlaceUnitFrame;
            pusfList[i].E_OnEnter -= OnEnterPlaceUnitFrame;
            pusfList[i].E_OnExit -= OnExitPlaceUnitFrame;
            pusfList[i].E_OnReviseAttributeEnd -= OnPlaceUnitFrameReviseAttributeEnd;
            GameObject.Destroy(pusfList[i].gameObject);
        }

        pusfList.Clear();


        UnitData[] uds = GameData.GetInstance().uda.GetAllUnitDataArray();

        for (int i = 0; i < uds.Length; ++i)
        {
            // Only data whose classify equals the current category text is shown, and data with a
            // null classify is skipped. Data that is not internal gets a visible marker image.
            if (uds[i].classify != null && uds[i].classify.Equals(currentPlaceUnitType))
            {
                UI_PlaceUnitSelectFrame pusf = UI_PlaceUnitSelectFrame.Create(
                    uds[i],
                    placeUnitGrid.transform);

                if (uds[i].IsInternalData == false)
                {
                    pusf.externalImage.gameObject.SetActive(true);
                }

                pusfList.Add(pusf);
                pusf.E_OnClick += OnSelectPlaceUnitFrame;
                pusf.E_OnEnter += OnEnterPlaceUnitFrame;
                pusf.E_OnExit += OnExitPlaceUnitFrame;
                pusf.E_OnReviseAttributeEnd += OnPlaceUnitFrameReviseAttributeEnd;
            }
        }

        // Clears the selection after each rebuild: with null, no frame matches, all frames are
        // reset and listeners get null.
        OnSelectPlaceUnitFrame(null);
    }
}
