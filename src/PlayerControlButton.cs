/*
 * UI button that invokes scriptDown on press, scriptUp on release, and script once per frame while
 * held. isTrigger carries the held state from the pointer callbacks into Update.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class PlayerControlButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
  public UnityEvent script;

  public UnityEvent scriptDown;
  public UnityEvent scriptUp;

  private bool isTrigger;

  public void OnPointerDown(PointerEventData eventData)
  {
    scriptDown.Invoke();
    isTrigger = true;
  }
  public void OnPointerUp(PointerEventData eventData)
  {
    scriptUp.Invoke();
    isTrigger = false;
  }

  void Update()
  {
    if(isTrigger)
    {
      script.Invoke();
    }
  }
}
