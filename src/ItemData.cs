using UnityEngine;

/// <summary>
/// 游戏道具数据
/// </summary>
public class ItemData : ObjectData
{
	[Info(Name = "图标", SetType = typeof(Sprite))]
	public string iconPath = string.Empty;

	[Info(Name = "动画", SetType = typeof(AnimationData))]
	public string animationPath;

	/// <summary>
	/// 可否使用
	/// </summary>
	[Info(Name = "可否使用")]
	public bool canUse = true;

	/// <summary>
	/// 使用后删除
	/// </summary>
	[Info(Name = "使用结束删除")]
	public bool useEndDelete = true;

	/// <summary>
	/// 文本
	/// </summary>
	[Info(Name = "文本")]
	public string text;

	/// <summary>
	/// 关联技能(使用该物品时关联的技能)
	/// </summary>
	[Info(Name = "关联技能")]
	public SkillAssociationData[] relatedSkills;

	/// <summary>
	/// 关联值
	/// </summary>
	[Info(Name = "关联值")]
	public string relatedValue;

	/// <summary>
	/// 使用时执行的动作
	/// </summary>
	[Info(Name = "使用时运行动作")]
	public ActionDataArray useAction;

	/// <summary>
	/// 使用蓄力时间
	/// </summary>
	[Info(Name = "使用蓄力时间")]
	public int useStorageTime = 0;

	/// <summary>
	/// 可以使用次数
	/// </summary>
	[Info(Name = "可用次数")]
	public int canUseCount = 0;

	/// <summary>
	/// 世界关卡共享
	/// </summary>
	[Info(Name = "世界关卡共享")]
	public bool worldLevelSharing = false;

	/// <summary>
	/// 世界关卡可用次数
	/// </summary>
	[Newtonsoft.Json.JsonIgnore]
	public int worldLevelCanUseCount = 0;

	/// <summary>
	/// 拾取时自动使用
	/// </summary>
	[Info(Name = "获得时自动使用")]
	public bool autoUse = false;

	//临时存储物品贴图
	private Sprite sprite;
	string spritePath;

	/// <summary>
	/// Storing the path alongside the sprite lets GetSprite tell whether iconPath has changed
	/// since.
	/// </summary>
	[FunctionInfo(Name = "设置图标", Text = "设置·的图标为·")]
	public void SetSprite(Sprite sp)
	{
		this.sprite = sp;
		this.spritePath = this.iconPath;
	}

	/// <summary>
	/// 转换为图标
	/// </summary>
	[FunctionInfo(Name = "图标", Text = "·的图标")]
	public Sprite GetSprite()
	{
		// The sprite is reloaded when none is cached or iconPath has changed, so editing iconPath
		// takes effect on the next call.
		if (this.sprite == null || this.spritePath != this.iconPath)
		{
			this.sprite = SpriteManager.GetSprite(this.iconPath);
			this.spritePath = this.iconPath;
		}

		return this.sprite;
	}
}
