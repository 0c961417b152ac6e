/*
 * While enabled, listens to the LinkImageText's href click event and logs each clicked link name.
 * Removing the listener in OnDisable keeps repeated enables from stacking handlers.
 */
using UnityEngine;

public class testHref : MonoBehaviour
{
    public LinkImageText textPic;
    void Awake()
    {
        textPic = GetComponent<LinkImageText>();
    }

    void OnEnable()
    {
        textPic.onHrefClick.AddListener(OnHrefClick);
    }

    void OnDisable()
    {
        textPic.onHrefClick.RemoveListener(OnHrefClick);
    }

    private void OnHrefClick(string hrefName)
    {
        Debug.Log("点击了 " + hrefName);
    }
}
