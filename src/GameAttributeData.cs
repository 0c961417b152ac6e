using UnityEngine;

/// <summary>
/// 游戏属性数据集
/// </summary>
public class GameAttributeData
{
	/// <summary>
	/// 作为世界模式
	/// </summary>
	[Info(Name = "作为世界模式")]
	public bool isWorldMode;

	/// <summary>
	/// 死亡重新载入
	/// </summary>
	[Info(Name = "死亡重新载入")]
	public bool deathReload;

	/// <summary>
	/// 游戏开始时清除缓存游戏存档
	/// </summary>
	[Info(Name = "游戏开始时清除缓存游戏存档")]
	public bool startClearCGAD;

	/// <summary>
	/// 禁止使用道具
	/// </summary>
	[Info(Name = "禁止使用道具")]
	public bool unUseItem;

	/// <summary>
	/// 可以在游戏中加入玩家
	/// </summary>
	[Info(Name = "可以在游戏中加入玩家")]
	public bool canAddPlayersInTheGame;

	/// <summary>
	/// 时间限制
	/// </summary>
	[Info(Name = "时间限制")]
	public float timeLimit;

	/// <summary>
	/// 最大死亡次数
	/// </summary>
	[Info(Name = "最大死亡次数")]
	public float maxDeath;

	/// <summary>
	/// 最大保存次数
	/// </summary>
	[Info(Name = "最大保存次数")]
	public float maxSave;

	/// <summary>
	/// 背景ID
	/// </summary>
	[Info(Name = "默认背景", SetType = typeof(GameBackgroundData))]
	public string defBG = "BG1";

	/// <summary>
	/// 默认音乐
	/// </summary>
	[Info(Name = "默认音乐", SetType = typeof(AudioClip))]
	public string defBGM = "GameWorld";

	/// <summary>
	/// 重力
	/// </summary>
	[Info(Name = "重力")]
	public float gravity = -20f;

	/// <summary>
	/// 基本时间
	/// </summary>
	public float baseTime
	{
		// These three properties keep no value of their own; they read and write the same fields
		// on sad, so replacing sad changes what they return.
		get { return sad.baseTime; }
		set { sad.baseTime = value; }
	}

	/// <summary>
	/// 基本死亡次数
	/// </summary>
	public float baseDeath
	{
		get { return sad.baseDeath; }
		set { sad.baseDeath = value; }
	}

	/// <summary>
	/// 基本存档次数
	/// </summary>
	public float baseSave
	{
		get { return sad.baseSave; }
		set { sad.baseSave = value; }
	}

	/// <summary>
	/// 分数属性数据
	/// </summary>
	[Info(Name = "分数属性数据")]
	public ScoreAttributeData sad = new ScoreAttributeData();

	/// <summary>
	/// 编辑器属性数据
	/// </summary>
	[Info(Name = "编辑器属性数据")]
	public EditorAttributeData ead = new EditorAttributeData();

	/// <summary>
	/// 是否为游戏世界关编辑器关卡
	/// </summary>
	public bool IsEditorLevel()
	{
		// True only while a game world level is running and the editor data marks this as an
		// editor level; outside a game world level the flag is ignored.
		return GameWorld.IsGameWorldLevel && this.ead.isEditorLevel;
	}
}
