/*
 * Finds the nearest target of the owning unit within inductiveDistance and exposes it through
 * CurrentTarget. Inductive compares straight-line distances from the unit's position to each
 * candidate from GetTargets.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 范围感应技能
/// 感应以单位为中心、感应距离为半径的范围内最近的目标
/// </summary>
public class RangeInductiveSkill : InductiveSkill
{
  /// <summary>
  /// 当前范围内最近的目标,没有时为null
  /// </summary>
  public Unit CurrentTarget
  {
    get
    {
      if (currentInductiveInfo == null)
      {
        return null;
      }
      return currentInductiveInfo.unit;
    }
  }

  protected override InductiveInfo Inductive()
  {
    InductiveInfo ii = null;
    List<Unit> targets = GetTargets();
    for (int i = 0; i < targets.Count; i++)
    {
      float distance = Vector2.Distance(targets[i].GetPos(), unit.GetPos());
      // The range is inclusive. Strict less-than keeps the earliest candidate in list order when
      // two are equally near.
      if (distance <= inductiveDistance && (ii == null || distance < ii.distance))
      {
        ii = new InductiveInfo();
        ii.unit = targets[i];
        ii.distance = distance;
      }
    }
    return ii;
  }
}
