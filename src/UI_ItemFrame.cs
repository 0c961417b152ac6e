/*
 * Shows one item's sprite and, only when its usable count is positive, that count. It keeps the
 * ItemData reference so that panels can find the frame by item.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_ItemFrame : MonoBehaviour
{
    public Image image;
    public Image selectImage;
    public Text countText;

    public ItemData id;

    public void SetItemData(ItemData id)
    {
        image.sprite = id.GetSprite();

        if(id.canUseCount > 0)
        {
            countText.text = id.canUseCount.ToString();
        }
        this.id = id;
    }

    public static UI_ItemFrame Create(Transform parent)
    {
        return OBJ.CreateUI("UI/Game/UI_ItemFrame", parent).GetComponent<UI_ItemFrame>();
    }
}
