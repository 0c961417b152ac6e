/*
 * Shows the public fields of any object as editable rows found by reflection. String-keyed
 * dictionaries expand to one row per key, and a unit's skill array opens as a separate list of
 * skill buttons. layerList works as a navigation stack: SetData, SetSkill and SetPlaceUnitData
 * each push what they show, and Return pops back to the previous layer. Edits made in any row are
 * forwarded through E_OnRevise, and the grid height is recalculated after every add or remove.
 */
using UnityEngine;
using System;
using System.Reflection;
using UnityEngine.UI;
using System.Collections.Generic;

public class UI_ExtendedAttributes : MonoBehaviour
{
    public delegate void D_OnRevise(UI_ExtendedAttributesFrame eaf);
    public event D_OnRevise E_OnRevise;

    public Button returnButton;
    public Image dataIcon;
    public Text dataText;
    public GameObject dataMask;
    /// <summary>
    /// Name of the field whose row is flagged as an image.
    /// </summary>
    const string dataIconVarName = "iconPath";
    /// <summary>
    /// Name of the description field, which is hidden from the panel.
    /// </summary>
    const string dataTextVarName = "editorDescribe";

    public UI_SelectPanel selectPanel;

    public GridLayoutGroup grid;

    UnitData ud;
    object data;
    List<object> layerList = new List<object>();
    List<UI_ExtendedAttributesFrame> eafList = new List<UI_ExtendedAttributesFrame>();
    List<UI_ExtendedAttributesButton> eabList = new List<UI_ExtendedAttributesButton>();
    
    const string HIDE = "hide";
    /// <summary>
    /// Maps a field name to how it is treated; HIDE fields get no row. It is filled once in Awake,
    /// because Dictionary.Add throws on a repeated key.
    /// </summary>
    Dictionary<string, string> SpecialAttributesDic = new Dictionary<string, string>();
    string GetSpecialAttributesValue(string str)
    {
        if (SpecialAttributesDic.ContainsKey(str))
        {
            return SpecialAttributesDic[str];
        }
        // Unlisted names give an empty string, so the HIDE comparison in Add fails and the field
        // is shown.
        return string.Empty;
    }
    void SetSpecialAttributes()
    {
        SpecialAttributesDic.Add("type", HIDE);
        SpecialAttributesDic.Add("path", HIDE);
        SpecialAttributesDic.Add(dataTextVarName, HIDE);
    }

    void Awake()
    {
        SetSpecialAttributes();
        Close();
    }

    bool IsAvailableType(Type type)
    {
        if (type == typeof(double) || type == typeof(int) || type == typeof(string) || type == typeof(bool))
        {
            return true;
        }
        return false;
    }

    public void Return()
    {
        Return(null);
    }

    void Return(object data)
    {
        Clear();
        if (layerList.Count > 0)
        {
            // Pops the current layer, then pops the previous one as well, because SetSkill and
            // SetData push what they show again. E.g. [unit, skills] ends as [unit] after
            // SetData(unit); when only one layer was left, the panel closes.
            layerList.RemoveAt(layerList.Count - 1);
            if (layerList.Count > 0)
            {
                object previous = layerList[layerList.Count - 1];
                layerList.RemoveAt(layerList.Count - 1);
                if (previous is string[])
                {
                    SetSkill((string[])previous);
                }
                else
                {
                    SetData(previous);
                }
            }
            else
            {
                Close();
            }
        }
        else
        {
            Close();
        }
    }

    void CreateSkill_(UI_SelectFrame sf)
    {
        if (ud == null) { return; }
        // Appends the picked name, e.g. ["a","b"] plus "c" gives ["a","b","c"]. Return then
        // re-shows the unit, and SetSkill pushes the list again, leaving [unit, skills].
        string[] skillArray = new string[ud.skill.Length + 1];
        for (int i = 0; i < ud.skill.Length; i++)
        {
            skillArray[i] = ud.skill[i];
        }
        skillArray[skillArray.Length - 1] = sf.text.text;
        ud.skill = skillArray;
        Return(null);
        SetSkill(ud.skill);
    }

    void CreateSkill(object data)
    {
        if (!(data is UnitData)) { return; }
        // Kept in a field so the select-panel callback CreateSkill_ knows which unit to extend;
        // the data comes from the add button, which carries the owning unit.
        ud = data as UnitData;
        // The choices are the type names of every SkillData held by GameData.
        string[] skillTypes = new string[GameData.GetInstance().sda.sdArray.Length];
        for (int i = 0; i < GameData.GetInstance().sda.sdArray.Length; i++)
        {
            skillTypes[i] = GameData.GetInstance().sda.sdArray[i].type;
        }
        UI_SelectPanel.Create(skillTypes, CreateSkill_, true);
    }

    void DeleteSkill(object type)
    {
        if (!(type is string)) { return; }
        // The skill list's owner is the item below it in layerList, as for 添加技能.
        if (!(layerList[layerList.Count - 2] is UnitData)) { return; }
        UnitData ud = layerList[layerList.Count - 2] as UnitData;
        // Assumes the skill array is not empty. It builds one slot fewer and drops the first entry
        // equal to type (index < i once it is dropped), and the index check stops the array from
        // overflowing. If type is missing, the last skill is dropped.
        string[] skillArray = new string[ud.skill.Length - 1];
        int index = 0;
        // E.g. deleting "a" from ["a","b","a"]: i=0 is skipped because index 0 is not < 0, "b"
        // fills slot 0, and the later "a" passes because index 1 < 2, giving ["b","a"].
        for (int i = 0; i < ud.skill.Length; i++)
        {
            if ((ud.skill[i] != (string)type || index < i) && index < skillArray.Length)
            {
                skillArray[index] = ud.skill[i];
                index++;
            }
        }
        ud.skill = skillArray;
        Return(null);
        SetSkill(ud.skill);
    }

    public void SetSkill(string[] skill)
    {
        Clear();
        // The owning unit must already be on the stack, because layerList[Count-2] is read below
        // as the add button's data. Each skill button carries its own name for selecting and
        // deleting.
        layerList.Add(skill);
        for (int i = 0; i < skill.Length; i++)
        {
            UI_ExtendedAttributesButton eab = Add(skill[i], skill[i]);
            eab.E_Callback += SelectSkill;
            eab.E_OnDelete += DeleteSkill;
        }
        UI_ExtendedAttributesButton addButton = Add("添加技能", layerList[layerList.Count - 2]);
        addButton.E_Callback += CreateSkill;
        addButton.SetColor(new Color(0.5f, 1f, 0.5f, 1f));
        addButton.ShowDeleteButton = false;
        returnButton.gameObject.SetActive(true);
    }

    void SelectSkill(object type)
    {
        if (!(type is string)) { return; }
        // Opens the named skill's data as a new layer.
        SkillData sd = GameData.GetInstance().sda.GetSkillData(type as string);
        SetData(sd);
    }

    public void SetData(object data)
    {
        // Remembered so that Open can ignore a repeated request for the same object;
        // SetPlaceUnitData does not set it and shows no return button.
        this.data = data;
        Clear();
        layerList.Add(data);
        Type type = data.GetType();
        FieldInfo[] infoArray = type.GetFields();
        for (int i = 0; i < infoArray.Length; i++)
        {
            Add(data, infoArray[i]);
        }
        returnButton.gameObject.SetActive(true);
    }

    public void SetPlaceUnitData(UnitData pud)
    {
        Clear();
        layerList.Add(pud);
        Type type = pud.GetType();
        FieldInfo[] infoArray = type.GetFields();
        for (int i = 0; i < infoArray.Length; i++)
        {
            Add(pud, infoArray[i]);
        }
    }

    void EAFCallback(FieldInfo info, object obj)
    {
        // Only the skill field reacts to a row callback, opening its array as the next layer.
        if (info.Name == "skill")
        {
            SetSkill((string[])info.GetValue(obj));
        }
    }

    public void Open(object data)
    {
        // Reopening the object already shown does nothing; otherwise the stack is reset so this
        // object becomes the only layer.
        if (this.data == data) { return; }
        layerList.Clear();
        gameObject.SetActive(true);
        SetData(data);
    }

    public void Close()
    {
        Clear();
        // Only the rows, data and stack are cleared; the panel's active state is left as it is.
        data = null;
        layerList.Clear();
    }

    public void Clear()
    {
        returnButton.gameObject.SetActive(false);
        // i-- then i++ keeps i at 0 while Remove shrinks the list, so rows are removed from the
        // front until none remain.
        for (int i = 0; i < eafList.Count; i--, i++)
        {
            Remove(eafList[i]);
        }
        for (int i = 0; i < eabList.Count; i++)
        {
            // Buttons with canDelete false stay; i-- makes the loop revisit the index a removed
            // button left free.
            if (eabList[i].canDelete == true)
            {
                Remove(eabList[i]);
                i--;
            }
        }
    }

    public void Remove(UI_ExtendedAttributesFrame eaf)
    {
        if (eafList.Contains(eaf))
        {
            eafList.Remove(eaf);
            Destroy(eaf.gameObject);
        }
        // The height is recomputed even when the item was not in the list.
        SetGridSize();
    }

    public void Remove(UI_ExtendedAttributesButton eab)
    {
        if (eabList.Contains(eab))
        {
            eabList.Remove(eab);
            Destroy(eab.gameObject);
        }
        SetGridSize();
    }

    public UI_ExtendedAttributesButton Add(string name, object data = null)
    {
        UI_ExtendedAttributesButton eab = UI_ExtendedAttributesButton.Create(name, data, grid.transform);
        eabList.Add(eab);
        SetGridSize();
        return eab;
    }

    public void Add(object obj, FieldInfo info)
    {
        UI_ExtendedAttributesFrame eaf = null;
        // The count before adding, so that only rows created by this call are hooked up below.
        int first = eafList.Count;
        if (GetSpecialAttributesValue(info.Name).Equals(HIDE)) { return; }

        string[] typeList = null;
        // placeType rows get the place-type list as their choices; rows from bool dictionaries
        // always get no choice list.
        if (info.Name.Equals("placeType"))
        {
            typeList = UI_PlaceUnit.placeTypeList.ToArray();
        }

        if (info.FieldType == typeof(Dictionary<string, string>))
        {
            Dictionary<string, string> infoValue = (Dictionary<string, string>)info.GetValue(obj);
            foreach (string key in infoValue.Keys)
            {
                eaf = UI_ExtendedAttributesFrame.Create(infoValue, key, grid.transform, typeList);
                eafList.Add(eaf);
            }
        }
        else if (info.FieldType == typeof(Dictionary<string, int>))
        {
            Dictionary<string, int> infoValue = (Dictionary<string, int>)info.GetValue(obj);
            foreach (string key in infoValue.Keys)
            {
                eaf = UI_ExtendedAttributesFrame.Create(infoValue, key, grid.transform, typeList);
                eafList.Add(eaf);
            }
        }
        else if (info.FieldType == typeof(Dictionary<string, double>))
        {
            Dictionary<string, double> infoValue = (Dictionary<string, double>)info.GetValue(obj);
            foreach (string key in infoValue.Keys)
            {
                eaf = UI_ExtendedAttributesFrame.Create(infoValue, key, grid.transform, typeList);
                eafList.Add(eaf);
            }
        }
        else if (info.FieldType == typeof(Dictionary<string, bool>))
        {
            Dictionary<string, bool> infoValue = (Dictionary<string, bool>)info.GetValue(obj);
            foreach (string key in infoValue.Keys)
            {
                eaf = UI_ExtendedAttributesFrame.Create(infoValue, key, grid.transform, null);
                eafList.Add(eaf);
            }
        }
        else
        {
            // A plain field gets one row, and EAFCallback lets the skill row open the skill list.
            eaf = UI_ExtendedAttributesFrame.Create(obj, info, grid.transform, typeList);
            eaf.E_Callback += EAFCallback;
            eafList.Add(eaf);
        }

        // Every row made here is hooked to OnRevise; only the last one gets the image flag. An
        // empty dictionary hooks nothing.
        if (eaf != null)
        {
            for (int i = first; i < eafList.Count; i++) { eafList[i].E_OnRevise += OnRevise; }
            if (info.Name.Equals(dataIconVarName)) { eaf.isImage = true; }
        }
        SetGridSize();
    }

    void OnRevise(UI_ExtendedAttributesFrame eaf)
    {
        if (E_OnRevise != null)
        {
            E_OnRevise(eaf);
        }
    }

    void SetGridSize()
    {
        Vector2 size = grid.GetComponent<RectTransform>().sizeDelta;
        // One cell plus spacing per row or button, e.g. 3 rows and 2 buttons with cell height 40
        // and spacing 5 give 225; the width is kept.
        size.y = (eafList.Count + eabList.Count) * (grid.cellSize.y + grid.spacing.y);
        grid.GetComponent<RectTransform>().sizeDelta = size;
    }
}
