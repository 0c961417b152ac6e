/*
 * Shows and edits one value in the game editor, either a field of an object read through
 * reflection or one entry of a string-keyed dictionary. A static Create sets the source, and Start
 * then reads the current value, picks the matching control and fills it in. The end-of-edit
 * handlers write the control's content back to that same source and raise E_OnRevise. Types the
 * frame cannot edit show a button that raises E_Callback instead.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public class UI_ExtendedAttributesFrame : MonoBehaviour {
    public Image panelImage;
    public Text nameText;
    public Text typeText;
    public InputField inputField;
    public Toggle toggle;
    public Button button;
    public Image image;
    /// <summary>
    /// When true, a string value with no dropdown list is treated as a sprite id and shown as an
    /// image.
    /// </summary>
    public bool isImage = false;
    public Dropdown dropdown;
    public string[] dropdownArray = null;
    /// <summary>
    /// Null when the frame edits a dictionary entry; obj is then the dictionary and key names the
    /// entry.
    /// </summary>
    private FieldInfo info = null;
    private object obj;
    private InfoType infoType;
    private string key;
    public delegate void D_Callback(FieldInfo info, object obj);
    public event D_Callback E_Callback;
    public delegate void D_OnRevise(UI_ExtendedAttributesFrame eaf);
    public event D_OnRevise E_OnRevise;

    public object Obj {
        get {
            return this.obj;
        }
    }
    public FieldInfo Info {
        get {
            return this.info;
        }
    }
    private enum InfoType {
        Int,
        Double,
        String,
        Bool,
        Dropdown,
        Other
    }
    /// <summary>
    /// Stays false until Start has filled the controls, so handlers that run during filling do not
    /// raise E_OnRevise.
    /// </summary>
    private bool canRevise = false;
    private void Start() {
        SetInfoType();
        canRevise = true;
    }
    /// <summary>
    /// The dictionary variant: info stays null and key is used for every later read and write. The
    /// entry must exist when Start runs, or the dictionary indexer there throws.
    /// </summary>
    public static UI_ExtendedAttributesFrame Create(object dic, string key, Transform parent, string[] dropdownArray = null) {
        UI_ExtendedAttributesFrame eaf = OBJ.CreateUI("UI/GameEditor/ExtendedAttributesFrame", parent).GetComponent<UI_ExtendedAttributesFrame>();
        eaf.key = key;
        eaf.obj = dic;
        eaf.info = null;
        eaf.SetText(key);
        eaf.dropdownArray = dropdownArray;
        eaf.panelImage.color = new Color(1f, 1f, 1f, 0.5f);
        return eaf;
    }
    public static UI_ExtendedAttributesFrame Create(object obj, FieldInfo info, Transform parent, string[] dropdownArray = null) {
        UI_ExtendedAttributesFrame eaf = OBJ.CreateUI("UI/GameEditor/ExtendedAttributesFrame", parent).GetComponent<UI_ExtendedAttributesFrame>();
        eaf.obj = obj;
        eaf.info = info;
        eaf.SetText(info.Name);
        eaf.dropdownArray = dropdownArray;
        return eaf;
    }
    /// <summary>
    /// Shows the given control and hides the input field and some of the others. A control that
    /// matches none of the four leaves visibility unchanged.
    /// </summary>
    void SetInputType(GameObject control) {
        if (control == this.toggle.gameObject) {
            this.inputField.gameObject.SetActive(false);
            this.dropdown.gameObject.SetActive(false);
            this.image.gameObject.SetActive(false);
            this.toggle.gameObject.SetActive(true);
        } else if (control == this.button.gameObject) {
            this.inputField.gameObject.SetActive(false);
            this.dropdown.gameObject.SetActive(false);
            this.image.gameObject.SetActive(false);
            this.button.gameObject.SetActive(true);
        } else if (control == this.dropdown.gameObject) {
            this.inputField.gameObject.SetActive(false);
            this.button.gameObject.SetActive(false);
            this.image.gameObject.SetActive(false);
            this.dropdown.gameObject.SetActive(true);
        } else if (control == this.image.gameObject) {
            this.inputField.gameObject.SetActive(false);
            this.button.gameObject.SetActive(false);
            this.dropdown.gameObject.SetActive(false);
            this.image.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// &amp;&amp; binds tighter than ||, so each test reads as (field of this type) or (dictionary
    /// with exactly this value type). obj must not be null because GetType is called on it. Int and
    /// double only restrict the input field's content type.
    /// </summary>
    void SetInfoType() {
        if (info != null && info.FieldType == typeof(int) || obj.GetType() == typeof(Dictionary<string, int>)) {
            infoType = InfoType.Int;
            inputField.contentType = InputField.ContentType.IntegerNumber;
            if (info != null) {
                inputField.text = info.GetValue(obj).ToString();
            } else {
                inputField.text = ((Dictionary<string, int>) obj)[key].ToString();
            }
        } else if (info != null && info.FieldType == typeof(double)||obj.GetType() == typeof(Dictionary<string, double>)) {
            infoType = InfoType.Double;
            inputField.contentType = InputField.ContentType.DecimalNumber;
            if (info != null) {
                inputField.text = info.GetValue(obj).ToString();
            } else {
                inputField.text = ((Dictionary<string, double>) obj)[key].ToString();
            }
        } else if (info != null && info.FieldType == typeof(string)||obj.GetType() == typeof(Dictionary<string, string>)) {
            infoType = InfoType.String;
            string currentValue = info != null ? (string) info.GetValue(obj) : ((Dictionary<string, string>) obj)[key];
            if (this.dropdownArray != null) {
                this.dropdown.ClearOptions();
                // If no option equals the current value, the first option is chosen; if several
                // match, the last wins. For options {"a","b"} and value "b", sel ends as 1.
                int sel = 0;
                for (int i = 0; i < dropdownArray.Length; i++) {
                    Dropdown.OptionData od = new Dropdown.OptionData();
                    od.text = dropdownArray[i];
                    this.dropdown.options.Add(od);
                    if (od.text.Equals(currentValue)) {
                        sel = i;
                    }
                }
                // A temporary empty option lets value be set to another index first. The
                // assignment of sel then counts as a change, so the caption refreshes even when
                // sel equals the old value. The extra option is removed afterwards.
                Dropdown.OptionData nullOd = new Dropdown.OptionData();
                nullOd.text = string.Empty;
                this.dropdown.options.Add(nullOd);
                this.dropdown.value = this.dropdown.options.Count - 1;
                this.dropdown.value = sel;
                this.dropdown.options.RemoveAt(this.dropdown.options.Count - 1);
                SetInputType(this.dropdown.gameObject);
            } else if (this.isImage) {
                this.image.sprite = SpriteManager.GetSprite(currentValue, false);
                SetInputType(this.image.gameObject);
            }
            // The input field holds the string even when a dropdown or image is shown, because
            // OnDropdownEnd and OnSelectSprite write through it.
            if (info != null) {
                inputField.text = currentValue;
            } else {
                inputField.text = ((Dictionary<string, string>) obj)[key];
            }
        } else if (info != null && info.FieldType == typeof(bool)||obj.GetType() == typeof(Dictionary<string, bool>)) {
            if (info != null) {
                toggle.isOn = (bool) info.GetValue(obj);
            } else {
                toggle.isOn = ((Dictionary<string, bool>) obj)[key];
            }
            SetInputType(this.toggle.gameObject);
            infoType = InfoType.Bool;
        } else {
            infoType = InfoType.Other;
            SetInputType(this.button.gameObject);
        }
        typeText.text = infoType.ToString();
    }
    public void SetText(string text) {
        nameText.text = Language.GetEditorValue(text);
    }
    /// <summary>
    /// The key is not passed, so for a dictionary entry the listener receives a null info and the
    /// dictionary.
    /// </summary>
    public void OnClickEnd() {
        if (E_Callback != null) {
            E_Callback(info, obj);
        }
    }
    private void Revise() {
        if (!this.canRevise) {
            return;
        }
        if (this.E_OnRevise != null) {
            this.E_OnRevise(this);
        }
    }
    public void OnClickImage() {
        UI_SpritePanel.Create(OnSelectSprite);
    }
    /// <summary>
    /// OnInputEnd writes the sprite id only when the value type is String.
    /// </summary>
    public void OnSelectSprite(SpriteData sd) {
        this.image.sprite = sd.GetSprite();
        this.inputField.text = sd.id;
        OnInputEnd();
    }
    public void OnDropdownEnd() {
        inputField.text = this.dropdown.options[this.dropdown.value].text;
        OnInputEnd();
    }
    public void OnToggleEnd() {
        if (toggle.isOn) {
            if (info != null) {
                info.SetValue(obj, true);
            } else {
                ((Dictionary<string, bool>) obj)[key] = true;
            }
        } else {
            if (info != null) {
                info.SetValue(obj, false);
            } else {
                ((Dictionary<string, bool>) obj)[key] = false;
            }
        }
        Revise();
    }
    /// <summary>
    /// Parses the input field by the type SetInfoType chose. For int and double, empty or
    /// non-numeric text makes Parse throw before anything is written. Bool and Other write nothing
    /// here but still raise E_OnRevise.
    /// </summary>
    public void OnInputEnd() {
        if (infoType == InfoType.String) {
            if (info != null) {
                info.SetValue(obj, inputField.text);
            } else {
                ((Dictionary<string, string>) obj)[key] = inputField.text;
            }
        } else if (infoType == InfoType.Int) {
            if (info != null) {
                info.SetValue(obj, int.Parse(inputField.text));
            } else {
                ((Dictionary<string, int>) obj)[key] = int.Parse(inputField.text);
            }
        } else if (infoType == InfoType.Double) {
            if (info != null) {
                info.SetValue(obj, double.Parse(inputField.text));
            } else {
                ((Dictionary<string, double>) obj)[key] = double.Parse(inputField.text);
            }
        }
        Revise();
    }
}
