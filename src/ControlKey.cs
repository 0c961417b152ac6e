/// <summary>
/// 控制键
/// 按键设置(Key.kcaArray)中的下标顺序,默认按键为 W S A D J I O R
/// </summary>
public enum ControlKey
{
  Up,
  Down,
  Left,
  Right,
  /// <summary>
  /// 跳跃(J)
  /// </summary>
  Jump,
  /// <summary>
  /// 物品(I)
  /// </summary>
  Item,
  /// <summary>
  /// 交互(O)
  /// </summary>
  Interaction,
  /// <summary>
  /// 重生(R)
  /// </summary>
  Revive,
}
