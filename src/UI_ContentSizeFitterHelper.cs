/*
 * While maintainParentSize is set, each size change of this RectTransform resizes a target
 * RectTransform to this rect plus parentSizeOffset. This happens once width or height reaches
 * minSizeToStartMaintain. The target defaults to the direct parent, looked up on first use.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UI_ContentSizeFitterHelper : UIBehaviour
{
    public bool maintainParentSize;
    public Vector2 parentSizeOffset;
    public Vector2 minSizeToStartMaintain;
    public RectTransform targetParent;

    private RectTransform rectT;

    protected override void OnRectTransformDimensionsChange()
    {
        base.OnRectTransformDimensionsChange();
        if(maintainParentSize)
        {
            if(rectT == null)
            {
                rectT = gameObject.GetComponent<RectTransform>();
            }
            // Either axis reaching its threshold is enough to start resizing.
            if(rectT.rect.width >= minSizeToStartMaintain.x || rectT.rect.height >= minSizeToStartMaintain.y)
            {
                if(targetParent == null)
                {
                    targetParent = transform.parent.GetComponent<RectTransform>();
                }
                targetParent.sizeDelta = new Vector2(rectT.rect.width + parentSizeOffset.x, rectT.rect.height + parentSizeOffset.y);
            }
        }
    }
}
