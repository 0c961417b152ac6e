/*
 * Base class for input sources that turn device input into two events: E_Move carries a direction
 * vector and E_Jump an int phase code. Subclasses call Move and Jump, which do nothing while no
 * handler is attached.
 */
using UnityEngine;

public abstract class PlayerControl : MonoBehaviour
{
  public delegate void D_Jump(int type);
  public delegate void D_Move(Vector2 v);

  public event D_Move E_Move;
  public event D_Jump E_Jump;

  protected void Move(Vector2 v)
  {
    if (E_Move != null)
    {
      E_Move(v);
    }
  }
  protected void Jump(int type)
  {
    if (E_Jump != null)
    {
      E_Jump(type);
    }
  }
}
