/*
 * Holds one damage amount and exposes creating, reading and writing it through attributed methods;
 * each construction also records itself as the most recent damage.
 */
using UnityEngine;

/// <summary>
/// 伤害数据
/// </summary>
public class DamageData
{
    public float damageValue;

    /// <summary>
    /// Shared across all instances and null until the first DamageData is built.
    /// </summary>
    private static DamageData lastDamage;
    public DamageData(float damageValue)
    {
        this.damageValue = damageValue;
        lastDamage = this;
    }
    [FunctionInfo(Name = "创建伤害数据", Text = "创建一个伤害数据，伤害值为·")]
    public static DamageData Create( float damageValue )
    {
        return new DamageData( damageValue );
    }

    [FunctionInfo( Name = "最后造成的伤害",Type = FunctionType.Return )]
    public static DamageData LastDamage()
    {
        return lastDamage;
    }

    [FunctionInfo(Name = "设置伤害值",Text = "设置·的伤害值为·")]
    public void SetDamageValue( float value )
    {
        damageValue = value;
    }

    [FunctionInfo(Name = "伤害值",Text = "·的伤害值",Type = FunctionType.Argument)]
    public float GetDamageValue()
    {
        return damageValue;
    }
}
