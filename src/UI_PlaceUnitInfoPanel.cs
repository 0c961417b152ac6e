/*
 * Shows a unit's icon, name and description. The PlaceUnit overload shows that unit's UnitData,
 * and null input changes nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_PlaceUnitInfoPanel : MonoBehaviour
{
    public Image icon;
    public Text name;
    public Text text;
    Vector2 iconInitSize;

    public void Set(UnitData ud)
    {
        if(ud == null)
        {
            return;
        }

        // The icon's starting size is kept from the first call, so each sprite is fitted to that
        // size rather than to the previous sprite's size.
        if(iconInitSize == default(Vector2))
        {
            iconInitSize = icon.rectTransform.sizeDelta;
        }

        icon.sprite = ud.GetSprite();

        icon.rectTransform.sizeDelta = Tool.GetSpriteSize(icon.sprite, iconInitSize);

        name.text = ud.name;
        text.text = ud.describe;
    }

    public void Set(PlaceUnit pu)
    {
        if(pu == null)
        {
            return;
        }

        Set(pu.GetUnitData());
    }
}
