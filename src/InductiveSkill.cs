/*
 * A skill that each physics frame looks for the nearest qualifying unit in a strip ahead of its
 * owner. The strip runs along the owner's local up axis, out to the sensing distance, and is as
 * wide as both units combined. GetTargets filters the unit list, Inductive picks the closest hit,
 * and OnFixedUpdate fires OnInductive once and then disarms until SetActive(true).
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 感应技能
/// 每个物理帧感应单位前方(本地向上方向)感应距离内、与单位同宽区域中的目标单位,
/// 感应到时触发一次并关闭感应,重新激活(SetActive)后才再次感应
/// </summary>
public class InductiveSkill : Skill
{
  [Info(Name = "感应目标类型")]
  public string inductiveTargetType = "Player";

  [Info(Name = "感应距离")]
  public float inductiveDistance = 5;

  /// <summary>
  /// 本物理帧感应到的最近目标,没有时为null
  /// </summary>
  protected InductiveInfo currentInductiveInfo;

  private bool isActive = true;

  /// <summary>
  /// 设置感应是否激活
  /// </summary>
  public void SetActive(bool be)
  {
    isActive = be;
  }

  public override void OnFixedUpdate()
  {
    base.OnFixedUpdate();
    // The nearest target is refreshed every frame, even while disarmed, so subclasses can read
    // currentInductiveInfo at any time.
    currentInductiveInfo = Inductive();
    if (isActive && currentInductiveInfo != null)
    {
      // Disarming before the callback means a target that stays in range triggers only once.
      isActive = false;
      OnInductive(currentInductiveInfo);
    }
  }

  /// <summary>
  /// 感应到目标时
  /// </summary>
  protected virtual void OnInductive(InductiveInfo ii)
  {
  }

  /// <summary>
  /// 感应:前方区域中最近的目标
  /// </summary>
  protected virtual InductiveInfo Inductive()
  {
    Vector2 dir = transform.TransformDirection(new Vector3(0, 1, 0));
    Vector2 side = new Vector2(dir.y, -dir.x);
    float halfWidth = unit.GetSize(false).x * 0.5f;
    InductiveInfo ii = null;
    List<Unit> targets = GetTargets();
    for (int i = 0; i < targets.Count; i++)
    {
      Vector2 d = targets[i].GetPos() - unit.GetPos();
      // distance is the projection onto the facing direction, and offset is the sideways distance.
      // For example, with dir (0,1), d=(1,3), owner width 1 and target width 1, offset 1 ≤ 0.5+0.5
      // at distance 3, which counts if 3 ≤ inductiveDistance.
      float distance = d.x * dir.x + d.y * dir.y;
      float offset = Mathf.Abs(d.x * side.x + d.y * side.y);
      // distance > 0 excludes units level with the owner or behind it.
      if (distance > 0 && distance <= inductiveDistance && offset <= halfWidth + targets[i].GetSize(false).x * 0.5f
        && (ii == null || distance < ii.distance))
      {
        ii = new InductiveInfo();
        ii.unit = targets[i];
        ii.distance = distance;
      }
    }
    return ii;
  }

  /// <summary>
  /// 可感应的单位:激活、未死亡、符合感应目标类型的其他单位
  /// </summary>
  protected List<Unit> GetTargets()
  {
    List<Unit> targets = new List<Unit>();
    List<Unit> units = UnitManager.GetInstance().UnitList;
    for (int i = 0; i < units.Count; i++)
    {
      Unit u = units[i];
      if (u && u != unit && u.gameObject.activeInHierarchy && !u.IsDeath() && TargetDetection(u, inductiveTargetType))
      {
        targets.Add(u);
      }
    }
    return targets;
  }
}
