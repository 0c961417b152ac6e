/*
 * Keyboard input source, created on demand as a single GameObject, that reads the keys defined in
 * Data every frame. It raises Move only when the direction vector changes, and raises Jump with a
 * phase code on every frame.
 */
using UnityEngine;

public class PlayerControl_PC : PlayerControl
{
  /// <summary>
  /// Starts at Vector2.one so that an idle first frame, with a zero vector, differs from it and
  /// sends an initial Move.
  /// </summary>
  private Vector2 lastMoveValue=Vector2.one;
  private Vector2 moveValue;

  private static PlayerControl_PC instance;

  public static PlayerControl_PC GetInstance()
  {
    if(instance==null)
    {
      instance = new GameObject("PlayerControl_PC").AddComponent<PlayerControl_PC>();
    }
    return instance;
  }

  void Update()
  {
    if (Input.GetKey(Data.MoveLeft) || Input.GetKey(Data.MoveRight))
    {
      // Right wins when left and right are both held. Below, down wins over up in the same way.
      if (Input.GetKey(Data.MoveRight))
      {
        moveValue.x = 1;
      }
      else
      {
        moveValue.x = -1;
      }
    }
    else
    {
      moveValue.x = 0;
    }

    if (Input.GetKey(Data.MoveUp) || Input.GetKey(Data.MoveDown))
    {
      if (Input.GetKey(Data.MoveDown))
      {
        moveValue.y = -1;
      }
      else
      {
        moveValue.y = 1;
      }
    }
    else
    {
      moveValue.y = 0;
    }

    // Phase codes: 0 on the press frame, 1 on every frame the key is held, 2 on the release frame,
    // and -1 when the key is idle. The press frame also reports held, so it sends 0 and then 1.
    if (Input.GetKeyDown(Data.Jump) || Input.GetKey(Data.Jump) || Input.GetKeyUp(Data.Jump))
    {      
      if (Input.GetKeyDown(Data.Jump))
      {
        Jump(0);
      }
      if (Input.GetKey(Data.Jump))
      {
        Jump(1);
      }
      if (Input.GetKeyUp(Data.Jump))
      {
        Jump(2);
      }
    }
    else
    {
      Jump(-1);
    }    

    if (lastMoveValue != moveValue)
    {
      Move(moveValue);
    }
    lastMoveValue = moveValue;
  }
}
