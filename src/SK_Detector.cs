/*
 * When run, goes through every live unit in the current level and reveals the ones with hiding
 * skills. Units with SK_Hide or SK_CollisionShow get alpha 1, and SK_FalseUnit skills are told to
 * Show.
 */
using System.Collections.Generic;

/// <summary>
/// 显示隐藏(真视宝石使用的技能)
/// 显示当前关卡中所有隐藏的单位:隐藏、碰撞显示的单位变为不透明,虚假单位变为半透明
/// </summary>
[SkillInfo(Name = "显示隐藏")]
public class SK_Detector : Skill
{
  public override void OnRun()
  {
    base.OnRun();
    List<Unit> units = UnitManager.GetInstance().UnitList;
    for (int i = 0; i < units.Count; i++)
    {
      // Destroyed entries and units in other levels are skipped.
      if (!units[i] || units[i].Level != LevelManager.CurrentLevel)
      {
        continue;
      }
      Skill[] sks = units[i].GetAllSkill();
      // Every skill on the unit is checked, so a unit with several matching skills gets each
      // effect.
      for (int j = 0; j < sks.Length; j++)
      {
        if (sks[j] is SK_Hide || sks[j] is SK_CollisionShow)
        {
          units[i].SetAlpha(1);
        }
        else if (sks[j] is SK_FalseUnit)
        {
          ((SK_FalseUnit)sks[j]).Show();
        }
      }
    }
  }
}
