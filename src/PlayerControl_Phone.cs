/*
 * Touch input source loaded from the "UI/PlayerControl_Phone" prefab. GetInstance connects the
 * three buttons' events once. While a direction button is held, its Stay handler sets moveValue.
 * Update sends Move only on a change and then resets moveValue to zero, so releasing the button
 * yields a zero move.
 */
using UnityEngine;

public class PlayerControl_Phone : PlayerControl
{
  public UI_Button leftButton;
  public UI_Button rightButton;
  public UI_Button jumpButton;

  private Vector2 lastMoveValue = Vector2.one;
  private Vector2 moveValue;

  private static PlayerControl_Phone instance;

  public static PlayerControl_Phone GetInstance()
  {
    if (instance == null)
    {
      instance = OBJ.Create("UI/PlayerControl_Phone").GetComponent<PlayerControl_Phone>();
      instance.leftButton.E_OnButtonStay += instance.LeftMove;
      instance.rightButton.E_OnButtonStay += instance.RightMove;
      instance.jumpButton.E_OnButtonDown += instance.Jump_;
    }
    return instance;
  }

  /// <summary>
  /// A tap sends phase 0 and then 1 in one call. This source never sends 2 or -1.
  /// </summary>
  public void Jump_(UI_Button button)
  {
    Jump(0);
    Jump(1);
  }

  public void LeftMove(UI_Button button)
  {
    moveValue = new Vector2(-1, 0);
  }
  public void RightMove(UI_Button button)
  {
    moveValue = new Vector2(1, 0);
  }

  void Update()
  {
    if (lastMoveValue != moveValue)
    {
      Move(moveValue);
    }
    lastMoveValue = moveValue;

    // Reset every frame, so movement lasts only while a Stay handler keeps setting it.
    moveValue = Vector2.zero;
  }
}
