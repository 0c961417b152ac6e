using UnityEngine;

/// <summary>
/// 游戏背景数据
/// </summary>
public class GameBackgroundData : ObjectData
{
	/// <summary>
	/// 使用背景图片
	/// </summary>
	[Info(Name = "使用背景图片")]
	public bool useBG = true;
	/// <summary>
	/// 背景图片
	/// </summary>
	[Info(Name = "背景图片", SetType = typeof(Sprite))]
	public string bgSprite;

	/// <summary>
	/// 只使用纯色背景
	/// </summary>
	[Info(Name = "只使用纯色背景")]
	public bool useSolidColorBG;
	/// <summary>
	/// 背景模式
	/// </summary>
	[Info(Name = "背景模式")]
	public GameBackground.BGMode bgMode;

	/// <summary>
	/// 背景颜色(使用纯色背景时)
	/// </summary>
	[Info(Name = "背景颜色(使用纯色时)")]
	public ColorData cameraBGColor = new ColorData(49, 77, 121, 5);

	/// <summary>
	/// 使用浮动精灵
	/// </summary>
	[Info(Name = "使用浮动精灵")]
	public bool useFo = true;
	/// <summary>
	/// 浮动精灵
	/// </summary>
	[Info(Name = "浮动精灵", SetType = typeof(Sprite[]))]
	public string[] foSprite;
	/// <summary>
	/// 浮动精灵数量
	/// </summary>
	[Info(Name = "浮动精灵数量")]
	public int foCreateCount = 8;
	/// <summary>
	/// 浮动精灵最大速度
	/// </summary>
	[Info(Name = "浮动精灵最大移动速度")]
	public float foMaxMoveSpeed = 0.5f;
	/// <summary>
	/// 浮动精灵最小速度
	/// </summary>
	[Info(Name = "浮动精灵最小移动速度")]
	public float foMinMoveSpeed = 0.25f;
	/// <summary>
	/// 浮动精灵最小大小
	/// </summary>
	[Info(Name = "浮动精灵最小大小")]
	public float foMinSize = 1f;
	/// <summary>
	/// 浮动精灵最大大小
	/// </summary>
	[Info(Name = "浮动精灵最大大小")]
	public float foMaxSize = 1f;
	/// <summary>
	/// 浮动模式
	/// </summary>
	[Info(Name = "浮动模式")]
	public GameBackground.FOMode foMode;
	/// <summary>
	/// 浮动精灵最小高度
	/// </summary>
	[Info(Name = "浮动精灵最小高度")]
	public float foMinHeight = 7f;

	/// <summary>
	/// 使用底部图片
	/// </summary>
	[Info(Name = "使用底部图片")]
	public bool useBottom = true;
	/// <summary>
	/// 底部图片
	/// </summary>
	[Info(Name = "底部图片", SetType = typeof(Sprite))]
	public string bottomSprite;

	/// <summary>
	/// 使用底部装饰
	/// </summary>
	[Info(Name = "使用底部装饰")]
	public bool useOrnament = true;
	/// <summary>
	/// 底部装饰
	/// </summary>
	[Info(Name = "底部装饰", SetType = typeof(Sprite[]))]
	public string[] oSprtie;
	/// <summary>
	/// 底部装饰数量
	/// </summary>
	[Info(Name = "底部装饰数量")]
	public int ornamentCreateCount = 3;

	/// <summary>
	/// 精灵数量显示基本值
	/// </summary>
	[Info(Name = "数量基数")]
	public VectorData countBaseSize = new VectorData(20f, 12f);

	/// <summary>
	/// Each getter looks its sprite up by name at call time, so the result follows whatever
	/// SpriteManager holds when it is called.
	/// </summary>
	public Sprite GetBGSprite()
	{
		return SpriteManager.GetSprite(this.bgSprite);
	}
	public Sprite GetBottomSprite()
	{
		return SpriteManager.GetSprite(this.bottomSprite);
	}
	public Sprite[] GetFOSprite()
	{
		return SpriteManager.GetSprites(this.foSprite);
	}
	/// <summary>
	/// The array field is spelled oSprtie, and that spelling is the serialized name, so renaming it
	/// would stop older files from filling it.
	/// </summary>
	public Sprite[] GetOSprite()
	{
		return SpriteManager.GetSprites(this.oSprtie);
	}
}
