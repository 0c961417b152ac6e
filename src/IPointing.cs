/// <summary>
/// 指向
/// 单位的指针指向另一个单位时,单位上实现此接口的技能收到目标
/// </summary>
public interface IPointing
{
  void OnPointing(Unit target);
}
