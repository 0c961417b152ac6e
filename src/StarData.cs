/*
 * Star-rating thresholds for a level: CheckingCondition passes only if every enabled check passes.
 * Game time, Death and Gold fail when above their limits; for example, time 60 with a game time of
 * 75 fails. A missing resource or a null condition skips that check.
 */
using UnityEngine;

public class StarData
{
    public float time;
    public int death;
    public int gold;
    public FunctionDataArray condition;

    public bool useTime = true;
    public bool useDeath= true;
    public bool useGold= true;
    public bool useCondition= true;
    /// <summary>
    /// 检查关卡评比条件
    /// </summary>
    /// <returns></returns>
    public bool CheckingCondition()
    {
        if (useTime &&
            Game.GetInstance().gameTime.GetTime() > time)
        {
            
            return false;
        }
        if (useDeath && 
            GameResourceManager.GetResourceData("Death") != null && 
            GameResourceManager.GetResourceData("Death").value > death)
        {
            return false;
        }
        if (useGold &&
            GameResourceManager.GetResourceData("Gold") != null &&
            GameResourceManager.GetResourceData("Gold").value > gold)
        {
            return false;
        }
        if (useCondition && condition != null)
        {
            if (!condition.CheckingCondition())
            {
                return false;
            }
        }
        return true;
    }
}
