namespace CL
{
  /// <summary>
  /// 左或右
  /// </summary>
  public enum LeftOrRight
  {
    Left,
    Right,
  }
}
