/*
 * Moves the skill's unit to the savepoint that follows the player's current savepoint. If the unit
 * has no player or the player has no savepoint yet, GetFirstSavepoint picks the start of a chain
 * in the current level. When there is no target, the run is marked failed and red floating text
 * appears above the unit. Otherwise the target's OnInteraction runs first, and the unit is moved
 * only if isRunSuccess is still true afterwards.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 跳转保存点(跳转保存点物品使用的技能)
/// 与玩家当前保存点的下一个保存点交互(记录重生点),成功后把单位移到那里;
/// 玩家还没有保存点时使用当前关卡中第一个保存点(不是其他保存点的下一个)
/// </summary>
[SkillInfo(Name = "跳转保存点")]
public class SK_SkipSavepoint : Skill
{
  public override void OnRun()
  {
    base.OnRun();
    SK_SaveSpawnPoint current = null;
    if (unit.GetPlayer() != null)
    {
      current = unit.GetPlayer().GetSpawnPointSkill();
    }
    // The Unity bool conversion of current decides which path is taken, so a destroyed savepoint
    // skill also falls back to the level search.
    SK_SaveSpawnPoint next = current ? current.nextSaveSpawnPointSkill : GetFirstSavepoint();
    if (!next)
    {
      isRunSuccess = false;
      UI_FloatingText ft = UI_FloatingTextManager.CreateFloatingText("没有下一个存档点！", unit.GetPos_Pivot(new Vector2(0, 1)));
      ft.SetColor(Color.red);
      ft.SetMove(0, 0.125f);
      ft.Delete_I(2f);
      return;
    }

    next.OnInteraction(unit);
    // isRunSuccess is read after OnInteraction, so a failed interaction leaves the unit where it
    // is.
    if (!isRunSuccess)
    {
      return;
    }
    Vector2 pos = next.transform.position;
    // A savepoint with no level counts as belonging to the current level and is reached by moving
    // in place; otherwise the Game level move carries the player there.
    if (next.level && next.level != LevelManager.CurrentLevel)
    {
      Game.MovePlayerUnitToLevel(next.level, pos);
    }
    else
    {
      // Clearing force along with the position keeps leftover velocity from carrying the unit off
      // the savepoint.
      unit.SetPosAndClearForce(pos);
    }
  }

  /// <summary>
  /// 当前关卡中不是其他保存点的下一个的保存点
  /// </summary>
  private SK_SaveSpawnPoint GetFirstSavepoint()
  {
    List<SK_SaveSpawnPoint> list = new List<SK_SaveSpawnPoint>();
    List<Unit> units = UnitManager.GetInstance().UnitList;
    for (int i = 0; i < units.Count; i++)
    {
      if (units[i] && units[i].Level == LevelManager.CurrentLevel)
      {
        SK_SaveSpawnPoint sk = units[i].GetSkill(typeof(SK_SaveSpawnPoint)) as SK_SaveSpawnPoint;
        if (sk)
        {
          list.Add(sk);
        }
      }
    }
    // Returns the first collected savepoint that no other savepoint names as its next. For a chain
    // A→B→C this is A; if the savepoints form a loop, every one is someone's next and null is
    // returned.
    for (int i = 0; i < list.Count; i++)
    {
      bool isNext = false;
      for (int j = 0; j < list.Count; j++)
      {
        if (list[j].nextSaveSpawnPointSkill == list[i])
        {
          isNext = true;
          break;
        }
      }
      if (!isNext)
      {
        return list[i];
      }
    }
    return null;
  }
}
