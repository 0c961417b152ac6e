/*
 * Forwards pointer down and up events on this object to subscribers, passing the PointerEventData
 * unchanged; with no subscribers each call does nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UI_EventCallback : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public delegate void D_Callback(PointerEventData data);

    public event D_Callback E_OnPointerDown;
    public event D_Callback E_OnPointerUp;

    public void OnPointerDown(PointerEventData eventData)
    {
        if (E_OnPointerDown != null)
        {
            E_OnPointerDown(eventData);
        }
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        if(E_OnPointerUp != null)
        {
            E_OnPointerUp(eventData);
        }
    }

}
