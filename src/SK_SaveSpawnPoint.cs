/*
 * A checkpoint the player activates by interaction. The first save at this point costs one Save
 * resource and is refused once the resource reaches a non-negative maxValue. The save then sets
 * the spawn level, point and checkpoint skill for every player, or in Competitive mode only for
 * ay's player. Finally it shows a message, switches to saveEndIcon and plays a sound.
 */
using UnityEngine;

[SkillInfo(Name = "保存复活点")]
public class SK_SaveSpawnPoint : InteractiveSkill,IPointing
{
    [Info(Name = "下一个存档点")]
    public Unit nextSaveSpawnPoint;

    /// <summary>
    /// Resolved in OnStart from the pointed unit's own SK_SaveSpawnPoint.
    /// </summary>
    public SK_SaveSpawnPoint nextSaveSpawnPointSkill;

    private bool isSaveEnd;

    [Info(Name = "保存结束图标", SetType = typeof(Sprite))]
    public string saveEndIcon = "Savepoint";

    public void OnPointing(Unit target)
    {
        nextSaveSpawnPoint = target;
    }

    protected override void OnStart()
    {
        base.OnStart();
        if (nextSaveSpawnPoint != null)
        {
            nextSaveSpawnPointSkill = (SK_SaveSpawnPoint)nextSaveSpawnPoint.GetSkill(typeof(SK_SaveSpawnPoint));
        }
    }

    protected override void OnInit()
    {
        base.OnInit();
        if (c2d)
        {
            c2d.isTrigger = true;
        }
    }

    public override void OnInteraction(Unit target)
    {
        base.OnInteraction(target);
        OnRun();
    }

    public override void OnRun()
    {
        UI_FloatingText ft;
        GameResourceData rd = GameResourceManager.GetResourceData("Save");

        if (rd != null)
        {
            // A negative maxValue means no save limit; re-saving at a point already saved is not
            // limited, as it does not count.
            if(rd.maxValue >= 0 && isSaveEnd == false)
            {
                // Example: with maxValue 3, a value of 3 is refused with a red message, while a
                // value of 2 saves and becomes 3.
                if (rd.value >= rd.maxValue)
                {
                    ft = UI_FloatingTextManager.CreateFloatingText("超过最大保存上限！", unit.GetPos_Pivot(new Vector2(0, 1)));
                    ft.SetColor(Color.red);
                    ft.SetMove(0, 0.125f);
                    ft.Delete_I(2f);
                    DeletePromptText();
                    // Reports the refused run; isSaveEnd stays false, so the point can be tried
                    // again later.
                    isRunSuccess = false;
                    return;
                }
            }
            if(isSaveEnd == false)
            { 
                GameResourceManager.SetResource(rd, rd.value + 1);
            }
        }

        if (Game.GetInstance().gameMode != GameMode.Competitive)
        {
            var pg = PlayerGroup.GetAllPlayer();
            for (int i = 0; i < pg.list.Count; i++)
            {
                pg.list[i].SetSpawnLevel(LevelManager.CurrentLevel);
                pg.list[i].SetSpawnPoint(transform.position);
                pg.list[i].SetSpawnPointSkill(this);
            }
        }
        else
        {
            if (ay != null)
            {
                Player pp = ay.GetPlayer();
                if (pp != null)
                {
                    pp.SetSpawnLevel(LevelManager.CurrentLevel);
                    pp.SetSpawnPoint(transform.position);
                    pp.SetSpawnPointSkill(this);
                }
            }
        }
        
        DeletePromptText();
        ft = UI_FloatingTextManager.CreateFloatingText("已记录重生点！", unit.GetPos_Pivot(new Vector2(0, 1)));
        ft.SetColor(Color.yellow);
        ft.SetMove(0, 0.125f);
        ft.Delete_I(2f);
        isSaveEnd = true;
        unit.SetSprite(SpriteManager.GetSprite(saveEndIcon));
        MusicManager.CreateSound(MusicManager.Get("Save"));
    }

    public override string GetPromptText()
    {
        return "@按下 [<O>] 键记录重生点";
    }
}
