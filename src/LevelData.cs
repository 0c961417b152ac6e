/*
 * Describes one level: its grid position, bounds given as offsets, background and placed units.
 */
using UnityEngine;

/// <summary>
/// 关卡数据
/// </summary>
public class LevelData : ObjectData
{
	public int x = 1;
	public int y = 1;

	public int leftOffset = 0;
	public int rightOffset = 30;
	public int upOffset = 20;
	public int downOffset = 0;

	public bool isInit = false;

	public string gbdID;

	/// <summary>
	/// 背景动作数据
	/// </summary>
	public string adID;

	/// <summary>
	/// 放置单位数据集
	/// </summary>
	public PlaceUnitDataArray puda;

	public PathDataArray pda;

	public LevelData()
	{
		this.name = "New Level";
	}

	public Vector2 GetSize()
	{
		// With the defaults (left 0, right 30, up 20, down 0) the size is 30 by 20 and the center
		// is (15, 10).
		return new Vector2(-this.leftOffset + this.rightOffset, this.upOffset - this.downOffset);
	}

	public Vector2 GetCenter()
	{
		return new Vector2(this.leftOffset + this.rightOffset, this.upOffset + this.downOffset) * 0.5f;
	}
}
