/*
 * Pointer down sets isDown and raises the down event once. Pointer up clears the flag, and Update
 * raises the stay event every frame while the flag is set.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 触屏按钮：按下时触发一次 E_OnButtonDown，按住期间每帧触发 E_OnButtonStay
/// </summary>
public class UI_Button : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
  public delegate void D_OnButton(UI_Button button);
  public event D_OnButton E_OnButtonDown;
  public event D_OnButton E_OnButtonStay;

  private bool isDown;

  public void OnPointerDown(PointerEventData eventData)
  {
    isDown = true;
    if (E_OnButtonDown != null) E_OnButtonDown(this);
  }

  public void OnPointerUp(PointerEventData eventData)
  {
    isDown = false;
  }

  void Update()
  {
    if (isDown && E_OnButtonStay != null) E_OnButtonStay(this);
  }
}
