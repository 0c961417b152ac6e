/*
 * Moves the unit ay to a stored level and position, or to wherever the target unit stands if one
 * is set. The first use gives the interacting unit's player 200 score.
 */
using UnityEngine;

[Info(Name = "关卡传送门")]
[SkillInfo(TargetType = SkillData.TargetType.PlayerUnit)]
public class SK_LevelPortal : InteractiveSkill, IPointing
{
    [Info(Name = "传送的关卡")]
    public Level level;
    [Info(Name = "传送的位置")]
    public Vector2 pos;
    [Info(Name = "传送的目标", Explain = "若目标也拥有传送技能，则可实现互相传送")]
    public Unit target;
    private bool addScoreEnd;

    public void OnPointing(Unit unit)
    {
        SetTarget(unit);
    }

    private void SetTarget(Unit unit)
    {
        this.target = unit;

        if (target)
        {
            SK_LevelPortal sk = target.GetSkill(this.GetType()) as SK_LevelPortal;
        }
    }

    protected override void OnInit()
    {
        base.OnInit();

        SetTarget(target);
    }

    public override string GetPromptText()
    {
        return "@<InteractionTransmit>";
    }

    public override void OnInteraction(Unit target)
    {
        base.OnInteraction(target);

        Debug.Log(this.target + "___");

        // A set target overrides level and pos at every interaction, so the portal follows the
        // target if it moves.
        if (this.target)
        {
            level = this.target.Level;
            pos = this.target.Pos2D;
        }

        if (TargetDetection(ay))
        {
            // addScoreEnd makes the 200 score a one-time reward per portal instance.
            if (addScoreEnd == false)
            {
                target.GetPlayer().AddScore(200);
                addScoreEnd = true;
            }

            // A different level moves the player unit there through Game; the same level, or no
            // level, just sets ay's position and clears its force.
            if (level && level != LevelManager.CurrentLevel)
            {
                Game.MovePlayerUnitToLevel(level, pos);
            }
            else
            {
                ay.SetPosAndClearForce(pos);
            }
        }
    }
}
