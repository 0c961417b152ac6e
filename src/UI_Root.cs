/*
 * Base for a UI root that hooks RClose to its child manager's close event; subclasses override
 * OnAwake and RClose.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Root : MonoBehaviour
{

    private void Awake()
    {
        if(nm == null)
        {
            nm = GetComponentInChildren<UI_NodeManager>();
        }
        if(nm)
        {
            nm.E_OnClose += RClose;
        }
        OnAwake();
    }

    public virtual void OnAwake()
    {

    }

    public UI_NodeManager nm;

    public virtual void RClose()
    {

    }
}
