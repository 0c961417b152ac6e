/*
 * Image whose Start records the designed sizeDelta and resizes the rect with Tool.GetSpriteSize
 * for the current sprite. UpdateImageSize is called only from Start, so a later sprite change does
 * not resize it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Image : Image 
{
    Vector2 initSize;

    void UpdateImageSize()
    {
        if (sprite != null)
        {
            rectTransform.sizeDelta = Tool.GetSpriteSize(sprite, initSize);
        }
    }

    static public UI_Image Create(Transform parent)
    {
        return OBJ.CreateUI("UI/UI_Image", parent).GetComponent<UI_Image>();
    }

    protected override void Start()
    {
        base.Start();

        initSize = rectTransform.sizeDelta;
        UpdateImageSize();
    }
}
