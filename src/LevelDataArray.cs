/*
 * Holds the game's LevelData entries and can rebuild them from the levels LevelManager currently
 * has.
 */
using UnityEngine;

/// <summary>
/// 关卡数据集
/// </summary>
public class LevelDataArray : DataArray
{
	public LevelDataArray()
	{
		this.SetType<LevelData>();
		this.da = new LevelData[0];
	}

	/// <summary>
	/// 游戏全部关卡
	/// </summary>
	[Newtonsoft.Json.JsonIgnore]
	public LevelData[] ldArray
	{
		get
		{
			return this.GetDataArray<LevelData>();
		}
	}

	/// <summary>
	/// 设置初始的游戏关卡
	/// 默认将关卡数据集中第一个预制关卡视为初始关卡
	/// </summary>
	/// <param name="ld">为null时将第一个预制关卡视为初始关卡</param>
	public LevelData SetInitLevelData(LevelData ld = null)
	{
		// Every level's flag is cleared first, so at most one stays marked; the match uses
		// reference equality, and null is returned when the array is empty or ld is not in it.
		LevelData[] lda = this.ldArray;
		for (int i = 0; i < lda.Length; i++)
			lda[i].isInit = false;

		if (ld == null)
		{
			if (lda.Length > 0)
			{
				lda[0].isInit = true;
				return lda[0];
			}
		}
		else
		{
			for (int i = 0; i < lda.Length; i++)
				if (lda[i] == ld)
				{
					lda[i].isInit = true;
					return lda[i];
				}
		}

		return null;
	}

	/// <summary>
	/// 保存关卡数据
	/// </summary>
	public void Save()
	{
		Level[] la = LevelManager.GetAllLevel();
		for (int i = 0; i < la.Length; i++)
		{
			// Levels still being created are skipped and keep their previous puda.
			if (!la[i].IsCreateEnd)
				continue;

			la[i].ld.puda = PlaceUnitDataArray.Create(la[i]);
		}
	}

	public static LevelDataArray Set()
	{
		// Set replaces the current instance's lda with a fresh array built from the live levels.
		return GameData.GetInstance().lda = Create();
	}

	public static LevelDataArray Create()
	{
		LevelDataArray lda = new LevelDataArray();
		lda.da = System.Array.ConvertAll(LevelManager.GetAllLevel(), level => (ObjectData)level.ld);
		return lda;
	}
}
