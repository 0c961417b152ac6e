/*
 * One clickable tile per UnitData in the editor's unit grid. It passes click, hover and press to
 * subscribers through its events: hover on PC, press and release on phone. It tracks how many more
 * units of its data can be placed by listening to place-unit creation and deletion, and when that
 * count reaches zero it raises its own click shortly after. A right click opens a small menu to
 * edit the data's attributes, copy it, or delete it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public class UI_PlaceUnitSelectFrame : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler, IPointerDownHandler
{
    public delegate void D_OnClick(UI_PlaceUnitSelectFrame pusf);
    public event D_OnClick E_OnClick;
    public event D_OnClick E_OnEnter;
    public event D_OnClick E_OnExit;
    public event D_OnClick E_OnReviseAttributeEnd;

    public UnitData ud;
    public string path;
    public Image image;
    public Button button;
    public Image canPlaceNumberImage;
    public Text canPlaceNumberText;
    public Image externalImage;
    Color initColor;
    public Text text;

    /// <summary>
    /// -1 means no limit is known, and the value stays -1 for data whose GetMaxPlaceNumber() is -1
    /// or less. UI_PlaceUnit treats only 0 as not selectable.
    /// </summary>
    int canPlaceNumber = -1;

    public int CanPlaceNumber
    {
        get
        {
            return canPlaceNumber;
        }
    }

    // Use this for initialization
    void Awake()
    {
        button.onClick.AddListener(OnClick);
    }

    void OnEnable()
    {
        PlaceUnitManager.E_OnCreatePlaceUnit += OnCDPlaceUnit;
        PlaceUnitManager.E_OnDeletePlaceUnit += OnCDPlaceUnit;
    }

    void OnDisable()
    {
        PlaceUnitManager.E_OnCreatePlaceUnit -= OnCDPlaceUnit;
        PlaceUnitManager.E_OnDeletePlaceUnit -= OnCDPlaceUnit;
    }

    /// <summary>
    /// Runs on every creation and deletion of any placed unit, but only units made from this exact
    /// UnitData reference update the count. For example, a limit of 3 with 2 placed gives 1.
    /// </summary>
    void OnCDPlaceUnit(PlaceUnit pu)
    {
        if (pu.pud.GetUnitData() != ud)
        {
            return;
        }

        if (pu.pud.GetUnitData().GetMaxPlaceNumber() > -1)
        {
            SetCanPlaceNumber(pu.pud.GetUnitData().GetMaxPlaceNumber() - PlaceUnitManager.GetPlaceUnitCount(pu));
        }

    }

    void SetCanPlaceNumber(int value)
    {
        canPlaceNumber = value;

        canPlaceNumberText.text = canPlaceNumber.ToString();

        canPlaceNumberImage.gameObject.SetActive(true);

        // Invoke finds OnClick by name, so the method name must stay OnClick. The short delay
        // makes the click run after the current call has returned.
        if(value == 0)
        {
            this.Invoke("OnClick", 0.01f);
        }
    }

    void CancelSelect()
    {
        UI_GameEditor.GetInstance().pu.SelectPlaceUnit(-1);
    }

    public void OnClick()
    {
        if (E_OnClick != null)
        {
            E_OnClick(this);
        }
    }

    /// <summary>
    /// Hover events are raised only on PC. On phone, OnPointerDown and OnPointerUp raise E_OnEnter
    /// and E_OnExit instead.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        if(Data.GamePlatform == GamePlatform.PC)
        {
            if(E_OnEnter != null)
            {
                E_OnEnter(this);
            }
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if(Data.GamePlatform == GamePlatform.PC)
        {
            if (E_OnExit != null)
            {
                E_OnExit(this);
            }
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (Data.GamePlatform == GamePlatform.Phone)
        {
            if (E_OnExit != null)
            {
                E_OnExit(this);
            }
        }

        // A right button released this frame opens the menu, on any platform.
        if (Input.GetMouseButtonUp(1))
        {
            OnRightClick();
        }
        
    }

    void OnRightClick()
    {
        if(ud != null)
        {
            UI_MiniSelectPanel msp = UI_MiniSelectPanel.Create();
            msp.Add("修改属性");
            msp.Add("复制并粘贴");
            // The delete option is offered only for data that is not internal.
            if(ud.IsInternalData == false)
            {
                msp.Add("删除");
            }
            msp.De_OnSelect = OnClickReviseAttribute;
        }
    }

    /// <summary>
    /// Acts on the chosen label. The first option opens the attribute editor on ud with its
    /// attribute data. The second adds a copy made by Tool.CopyOjbect, with type set from
    /// Tool.GetID. The third asks for confirmation before running OnDeleteUnitData.
    /// </summary>
    void OnClickReviseAttribute(UI_SelectFrame sf)
    {
        if(sf.value == "修改属性")
        {
            UI_GameEditor.GetInstance().oae.SetAndAssignment(ud, GameData.GetInstance().aada.GetObjectAttributeDataArray(ud, true));
            // Closing the editor runs and clears its handlers; opened again before that, this frame's stays single.
            UI_GameEditor.GetInstance().oae.E_OnAttributesEditEnd -= OnReviseAttributeEnd;
            UI_GameEditor.GetInstance().oae.E_OnAttributesEditEnd += OnReviseAttributeEnd;
        }
        else if(sf.value == "复制并粘贴")
        {
            UnitData copy = (UnitData)Tool.CopyOjbect(ud);
            copy.type = Tool.GetID(typeof(UnitData));
            GameData.GetInstance().uda.AddData(copy);
        }
        else if(sf.value == "删除")
        {
            UI_Confirmed.Create("确定删除？", "删除后会清除所有相关的数据，且无法恢复！", OnDeleteUnitData);
        }
    }

    void OnDeleteUnitData()
    {
        // The type's placed units go with it. They are found by type id: after a test the data is reloaded while
        // placed units keep the unit data they were made with.
        for (PlaceUnit pu = PlaceUnitManager.GetPlaceUnit_Type(ud.id); pu != null; pu = PlaceUnitManager.GetPlaceUnit_Type(ud.id))
        {
            // The loop queries again until GetPlaceUnit_Type returns null, so it ends only if
            // DeletePlaceUnit makes the unit no longer found.
            PlaceUnitManager.DeletePlaceUnit(pu);
        }
        // The data itself is removed last, after its placed units.
        GameData.GetInstance().uda.RemoveData(ud);
    }

    /// <summary>
    /// Reapplies ud to refresh the sprite, colour and count, then updates units already placed from
    /// it, and finally lets the owner re-raise its selection.
    /// </summary>
    void OnReviseAttributeEnd()
    {
        SetUnitData(ud);
        PlaceUnitManager.UpdatePlaceUnit(ud);

        if (E_OnReviseAttributeEnd != null)
        {
            E_OnReviseAttributeEnd(this);
        }


    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (Data.GamePlatform == GamePlatform.Phone)
        {
            if (E_OnEnter != null)
            {
                E_OnEnter(this);
            }
        }
    }

    public void SetColor(Color c)
    {
        image.color = c;
        initColor = c;
    }

    /// <summary>
    /// Multiplies the base colour from SetColor by c, so tints never build up. For example, base
    /// (1, 0.5, 0, 1) with (1, 1, 1, 0.5) gives (1, 0.5, 0, 0.5).
    /// </summary>
    public void SetColor_Scale(Color c)
    {
        image.color = new Color(initColor.r * c.r, initColor.g * c.g, initColor.b * c.b, initColor.a * c.a);
    }

    /// <summary>
    /// This is also where initColor gets set, so SetColor_Scale works from this data's colour.
    /// </summary>
    public void SetUnitData(UnitData ud)
    {
        this.ud = ud;
        image.sprite = SpriteManager.GetSprite(ud.iconPath);
        SetColor(ud.colorData.ToColor());
        path = this.ud.path;

        if (ud.GetMaxPlaceNumber() > -1)
        {
            SetCanPlaceNumber(ud.GetMaxPlaceNumber() - PlaceUnitManager.GetPlaceUnitCount(ud));
        }
    }

    /// <summary>
    /// Instantiates the frame prefab under parent through OBJ.CreateUI, then fills it from ud.
    /// </summary>
    public static UI_PlaceUnitSelectFrame Create(UnitData ud, Transform parent)
    {
        UI_PlaceUnitSelectFrame pusf = OBJ.CreateUI("UI/GameEditor/PlaceUnitSelectFrame", parent).GetComponent<UI_PlaceUnitSelectFrame>();
        pusf.SetUnitData(ud);
        return pusf;
    }
}
