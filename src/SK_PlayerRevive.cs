/*
 * Lets a player unit revive itself by key and handles what death and revival do. OnInit sets the
 * death mode to None and stops the skill from being disabled. On death it spawns an effect, adds
 * to the Death resource and posts or refreshes a death message. With the deathReload setting, the
 * key is refused until every other player is dead, and revival reloads the game scene from the
 * cached archive. Otherwise the unit moves to its player's spawn level and point.
 */
using UnityEngine;

[SkillInfo(Name="玩家重生")]
public class SK_PlayerRevive : Skill
{
    [Info(Name = "重生按键")]
    public ControlKey reviveCK = ControlKey.Revive;

    protected override void SetControlKey()
    {
        base.SetControlKey();
        AddControlKey(reviveCK);
    }

    public override void KeyInputStart_IgnoreCondition()
    {
        if(unit.IsPause())
        {
            return;
        }
        base.KeyInputStart_IgnoreCondition();
        if (GameData.GetInstance().Gatd.deathReload)
        {
            // Refused while deathPlayerCount + 1 is below the player count; e.g. 3 players with 1
            // recorded death gives 2 < 3 and is refused, while 2 deaths gives 3 and passes.
            if (PlayerManager.GetPlayerCount() > 1 && Game.deathPlayerCount + 1 < PlayerManager.GetPlayerCount())
            {
                UI_InfoPanel.AddInfo("只有所有玩家死亡才能重新开始", -1);
                return;
            }
            var pg = PlayerGroup.GetAllPlayer();
            for (int i = 0; i < pg.list.Count; i++)
            {
                var units = pg.list[i].uc.list;
                for (int j = 0; j < units.Count; j++)
                {
                    // Second guard: any unit of any player, other than this one, without a Death
                    // state blocks the reload.
                    if (units[j].GetState(UnitStateType.Death) == null && unit != units[j])
                    {
                        UI_InfoPanel.AddInfo("只有最后存活的玩家才能重新开始", -1);
                        return;
                    }
                }
            }
        }
        unit.Revive();
    }

    protected override void OnInit()
    {
        base.OnInit();
        unit.dm = Unit.DeathMode.None;
        canSetEnabled = false;
    }

    private UI_InfoPanel.UI_TextInfo ti;

    public override void OnDeath()
    {
        Player.triggerPlayer = unit.GetPlayer();
        PrefabManager.CreatePrefab("SE_Death", transform.position, 3);
        GameResourceManager.AddResource("Death", 1);
        Player.triggerPlayer = null;

        TextData.player = unit.GetPlayer();
        // One info entry per skill: the first death creates it with the player's name, and later
        // deaths only reset its text and the 60 value.
        if (ti == null)
        {
            ti = UI_InfoPanel.AddInfo("@<color=blue>[" + TextData.player.GetPlayerName() + "]</color> <Death>", 60);
        }
        else
        {
            ti.Set("@<Death>", 60);
        }
    }

    public override void OnRevive()
    {
        if (GameData.GetInstance().Gatd.deathReload)
        {
            Game.InitLevel = LevelManager.CurrentLevel;
            Game.InitPoint = GameData.GetInstance().Gad.SpawnPoint;
            Game.InitGameArchiveData = Game.CacheGameArchiveData;
            Scene.LoadGameScene();
            // The reloaded scene keeps the archive rather than clearing it.
            Game.gli.clearGameArchiveData = false;
        }
        else
        {
            Level spawnLevel = unit.GetPlayer().GetSpawnLevel();
            if (spawnLevel != LevelManager.CurrentLevel)
            {
                LevelManager.SelectLevel(spawnLevel);
            }
            transform.position = unit.GetPlayer().GetSpawnPoint();

            // Moving the unit into another level also calls Set(false) on the camera's clt.
            if(spawnLevel != unit.Level)
            {
                unit.SetLevel(spawnLevel);
                GameCamera.GetInstance().clt.Set(false);
            }

            if (ti)
            {
                ti.Remove(false);
                ti = null;
            }
            Player.triggerPlayer = player;
            Unit.triggerUnit = unit;
            Game.OnPlayerRevive();
            Player.triggerPlayer = null;
        }
    }
}
