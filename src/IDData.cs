/*
 * Keeps a counter for generated ids for each type, keyed by the short prefixes in typeNameDic.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ID数据类[ID索引]
/// </summary>
public class IDData
{
	public static Dictionary<Type, string> typeNameDic = new Dictionary<Type, string>()
	{ 
		{ typeof(Unit),"U" }, { typeof(UnitData), "UD" }, { typeof(LevelData),"L" },
		{ typeof(SpriteData), "SP" },{ typeof(SkillData), "S" }, { typeof(ItemData), "I" },
		{typeof(GameBackgroundData), "GBD" }, {typeof(AudioData), "AU" }, { typeof(AnimationData), "A" },
		{typeof(TriggerData), "T" }
	};

	public Dictionary<string, long> idDic = new Dictionary<string, long>();
	public int currentID;

	public IDData()
	{
		// Each of the ten prefixes starts at zero; Add would throw if two types shared a prefix.
		foreach (string value in IDData.typeNameDic.Values)
		{
			this.idDic.Add(value, 0);
		}
	}
}
