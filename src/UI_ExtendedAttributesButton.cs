/*
 * A button row that carries a payload set at creation and passes it to whatever handlers are on
 * E_Callback or E_OnDelete when clicked. The panel's Clear removes only rows whose canDelete is
 * set.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_ExtendedAttributesButton : MonoBehaviour
{
    public delegate void D_Callback(object data);
    /// <summary>
    /// These are public delegate fields rather than events, so owners add handlers with +=; a null
    /// field means the click does nothing.
    /// </summary>
    public D_Callback E_Callback;
    public D_Callback E_OnDelete;

    public Text text;
    public Button deleteButton;

    object data;
    public bool canDelete = true;
    public bool ShowDeleteButton
    {
        set
        {
            if (value == true)
            {
                deleteButton.gameObject.SetActive(true);
            }
            else
            {
                deleteButton.gameObject.SetActive(false);
            }
        }
    }

    public static UI_ExtendedAttributesButton Create(string name, object data, Transform parent)
    {
        // Instantiated from a prefab path, so the prefab must carry this component.
        UI_ExtendedAttributesButton eab = OBJ.CreateUI("UI/GameEditor/ExtendedAttributesButton", parent).GetComponent<UI_ExtendedAttributesButton>();
        eab.data = data;
        eab.text.text = name;
        return eab;
    }

    public void SetColor(Color c)
    {
        GetComponent<Image>().color = c;
    }    

    public void OnClick()
    {
        if (E_Callback != null)
        {
            E_Callback(data);
        }
    }

    public void OnDelete()
    {
        if (E_OnDelete != null)
        {
            E_OnDelete(data);
        }
    }
}
