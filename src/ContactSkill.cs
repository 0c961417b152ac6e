/*
 * Keeps the list of collisions that currently count as contact. An entering collision is added
 * once, and only if ContactCondition accepts it. An exiting collision is removed only if it is
 * listed. Subclasses narrow ContactCondition and react in OnAdd and OnRemove, which run only when
 * the list actually changes.
 */
using System.Collections.Generic;

/// <summary>
/// 接触技能
/// 记录满足接触条件的碰撞(如站在上面的单位)
/// </summary>
public class ContactSkill : Skill
{
  /// <summary>
  /// 当前接触的碰撞信息
  /// </summary>
  protected List<UnitCollider.CollisionInfo> list = new List<UnitCollider.CollisionInfo>();

  /// <summary>
  /// 碰撞是否算作接触
  /// </summary>
  public virtual bool ContactCondition(UnitCollider.CollisionInfo ci)
  {
    return true;
  }

  /// <summary>
  /// 添加接触后
  /// </summary>
  public virtual void OnAdd(UnitCollider.CollisionInfo ci)
  {
  }

  /// <summary>
  /// 删除接触后
  /// </summary>
  public virtual void OnRemove(UnitCollider.CollisionInfo ci)
  {
  }

  public override void OnEnter_CollisionInfo(UnitCollider.CollisionInfo ci)
  {
    base.OnEnter_CollisionInfo(ci);
    if (!list.Contains(ci) && ContactCondition(ci))
    {
      list.Add(ci);
      OnAdd(ci);
    }
  }

  public override void OnExit_CollisionInfo(UnitCollider.CollisionInfo ci)
  {
    base.OnExit_CollisionInfo(ci);
    if (list.Remove(ci))
    {
      OnRemove(ci);
    }
  }
}
