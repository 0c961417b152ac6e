/*
 * Holds one game's full set of data arrays and info records, serialized with Json.NET except the
 * members marked to be ignored, and keeps the current instance in static fields. Callers set an
 * instance with SetInstance, SetInstance_ED or SetInstance_NextGame and read it with GetInstance.
 * LoadData then loads each array in a fixed order and raises E_OnLoadAllDataEnd once the arrays it
 * registered report completion. Archive, attribute, load-info and internal data are created lazily
 * by their properties, and a first-in first-out list of NextGameInfo entries carries return points
 * from one game to the next.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 游戏数据
/// </summary>
public class GameData
{
	/// <summary>
	/// 所有数据集加载完毕时调用
	/// </summary>
	public event Data.D_Void E_OnLoadAllDataEnd;

	/// <summary>
	/// 可以加载游戏存档
	/// </summary>
	[Newtonsoft.Json.JsonIgnore]
	public bool canLoadGameArchiveData = true;
	/// <summary>
	/// 数据是否加载完毕
	/// </summary>
	[Newtonsoft.Json.JsonIgnore]
	public bool IsLoadDataEnd
	{
		get { return this.isLoadDataEnd; }
	}

	public GameInfoData gid;
	public ExtendedGameInfoData egid;
	public IDData idd;
	public OriginData od;
	public GameAttributeData gatd;
	public AttributeAssociationDataArray aada;
	public UnitDataArray uda;
	public AnimationDataArray ada;
	public LevelDataArray lda;
	public SpriteDataArray spda;
	public SkillDataArray sda;
	public ItemDataArray ida;
	public GameBackgroundDataArray gbda;
	public TriggerDataArray tda;
	public AudioDataArray auda;

	/// <summary>
	/// 游戏内部数据
	/// </summary>
	GameInternalData gameInternalData = new GameInternalData();

	/// <summary>
	/// 通关(仅用于保存数据时使用) (不包含保存)
	/// </summary>
	[Newtonsoft.Json.JsonIgnore]
	public bool isClearance;

	GameArchiveData.ClearanceData cd;

	public GameData()
	{

	}

	/// <summary>
	/// 判断是否为空数据
	/// 具体用于判断是否成功读取文件或创建文件
	/// </summary>
	public bool IsNullData()
	{
		// Only gid, egid and lda are checked, so a game missing other arrays still counts as
		// non-empty.
		if (this.gid == null || this.egid == null || this.lda == null)
			return true;

		return false;
	}

	/// <summary>
	/// 游戏属性数据
	/// </summary>
	[Newtonsoft.Json.JsonIgnore]
	public GameAttributeData Gatd
	{
		get
		{
			if (this.gatd == null)
				this.gatd = new GameAttributeData();
			return this.gatd;
		}
	}

	/// <summary>
	/// 通关数据 (不包含保存)
	/// </summary>
	[Newtonsoft.Json.JsonIgnore]
	public GameArchiveData.ClearanceData Cd
	{
		get { return this.cd; }
		set { this.cd = value; }
	}

	/// <summary>
	/// 初始化游戏数据(每次重新加载数据应调用)
	/// </summary>
	public void Init()
	{
		this.canLoadGameArchiveData = true;
	}

	GameLoadInfo gli;
	/// <summary>
	/// 游戏加载信息 (不包含保存)
	/// </summary>
	[Newtonsoft.Json.JsonIgnore]
	public GameLoadInfo Gli
	{
		get
		{
			if (this.gli == null)
				this.gli = new GameLoadInfo();
			return this.gli;
		}
		set
		{
			// The setter copies only loadMode and gameMode into the held instance, creating it
			// through the getter if needed; the passed object itself is never stored.
			this.Gli.loadMode = value.loadMode;
			this.Gli.gameMode = value.gameMode;
		}
	}

	private GameArchiveData gad;
	/// <summary>
	/// 游戏存档数据 (不包含保存)
	/// </summary>
	[Newtonsoft.Json.JsonIgnore]
	public GameArchiveData Gad
	{
		get
		{
			if (this.gad == null)
			{
				// In a game world level no archive is read and a fresh GameArchiveData is used;
				// the same happens when canLoadGameArchiveData is false or the load returns null.
				if (GameWorld.IsGameWorldLevel)
				{
					//载入关卡时不使用游戏存档数据
					this.gad = null;
				}
				else if (this.canLoadGameArchiveData)
				{
					//读取存档不成功说明没有则创建
					this.gad = GameArchive.Load(this);
				}

				if (this.gad == null)
				{
					this.gad = new GameArchiveData();
				}
				else
				{
					//保证游戏存档不是新建的
					this.gad.isNewArchiveData = false;
				}
			}

			// The back-reference is set on every read, so an archive assigned through the setter
			// is linked to this GameData the next time it is fetched.
			this.gad.gd = this;
			return this.gad;
		}

		set { this.gad = value; }
	}

	/// <summary>
	/// 游戏内部数据
	/// </summary>
	[Newtonsoft.Json.JsonIgnore]
	public GameInternalData GameInternalData
	{
		get
		{
			if (this.gameInternalData == null)
				this.gameInternalData = new GameInternalData();

			return this.gameInternalData;
		}
		set { this.gameInternalData = value; }
	}

	static GameData instance;
	/// <summary>
	/// 获得当前实例
	/// </summary>
	public static GameData GetInstance()
	{
		// instance_ED is returned only when no regular instance is set.
		if (instance == null && instance_ED != null) return instance_ED;
		return instance;
	}

	static GameData lastGameData;
	/// <summary>
	/// 获得最后一个游戏数据
	/// </summary>
	public static GameData GetLastGameData()
	{
		return GameData.lastGameData;
	}

	/// <summary>
	/// 设置当前实例
	/// </summary>
	public static void SetInstance(GameData gd)
	{
		GameData.lastGameData = GameData.instance;
		// lastGameData is kept only when the previous instance was non-empty and the new one is
		// null, empty or has a different egid.id; for example switching from id A to id B keeps A,
		// while reloading A clears it.
		if (GameData.lastGameData == null || GameData.lastGameData.IsNullData() || (GameData.lastGameData != null && !GameData.lastGameData.IsNullData() && gd != null && !gd.IsNullData() && lastGameData.egid.id == gd.egid.id))
		{
			GameData.lastGameData = null;
		}

		GameData.instance = gd;
	}

	static GameData instance_ED;
	/// <summary>
	/// 设置当前实例 但不进行加载数据
	/// </summary>
	public static void SetInstance_ED(GameData gd)
	{
		GameData.instance_ED = gd;
	}

	/// <summary>
	/// 设置为下一个游戏实例
	/// </summary>
	public static void SetInstance_NextGame(GameData gd)
	{
		// The new instance receives the current instance's list reference, so both share the same
		// pending NextGameInfo entries.
		gd.SetNextGameInfo(GameData.instance.nextGameInfoList);
		GameData.instance = gd;
	}

	/// <summary>
	/// 创建游戏数据
	/// </summary>
	public static GameData Create()
	{
		return new GameData();
	}

	/// <summary>
	/// 创建游戏数据
	/// </summary>
	public static GameData Create(string filePath, string fileName)
	{
		// This assigns instance directly and does not go through SetInstance, so lastGameData is
		// left as it was.
		GameData.instance = GameEditor.GameFileToGameData(filePath, fileName);
		return GameData.instance;
	}

	#region NextGameInfo
	List<NextGameInfo> nextGameInfoList;

	public void SetNextGameInfo(SK_LoadGame lg)
	{
		if (this.nextGameInfoList == null)
			this.nextGameInfoList = new List<NextGameInfo>();

		// The list is cleared first, so each call replaces earlier entries; entries follow the
		// chain through nextLevelSK until lg evaluates false.
		this.nextGameInfoList.Clear();
		while (lg)
		{
			NextGameInfo ngi = new NextGameInfo();
			ngi.gamePath = lg.GamePath;
			ngi.returnLevelID = lg.level.ld.id;
			ngi.returnPos = lg.unit.Pos2D;
			this.nextGameInfoList.Add(ngi);

			lg = lg.nextLevelSK;
		}
	}

	public void SetNextGameInfo(List<NextGameInfo> list)
	{
		this.nextGameInfoList = list;
	}

	/// <summary>
	/// 获得下一个游戏信息(若存在则自动移除获取的节点,若需要获取后不自动移除将removeNode置为false)
	/// </summary>
	public NextGameInfo GetNextGameInfo(bool removeNode = true)
	{
		if (this.nextGameInfoList == null || this.nextGameInfoList.Count <= 0)
			return null;

		// Entries are taken from the front, so they come back in the order they were added.
		NextGameInfo ngi = this.nextGameInfoList[0];
		if (removeNode)
			this.nextGameInfoList.RemoveAt(0);

		return ngi;
	}

	public class NextGameInfo
	{
		/// <summary>
		/// 游戏文件路径(不包含游戏文件夹)
		/// </summary>
		public string gamePath;

		/// <summary>
		/// 返回关卡后设置位置
		/// </summary>
		public Vector2 returnPos;

		/// <summary>
		/// 返回关卡ID
		/// </summary>
		public string returnLevelID;
	}
	#endregion

	int loadDataEndCount;
	int loadDataCount;
	bool isLoadDataEnd = false;
	/// <summary>
	/// 加载数据集
	/// </summary>
	public void LoadData(bool reLoad = true)
	{
		if (!reLoad && this.isLoadDataEnd)
			return;

		this.loadDataEndCount = 0;
		this.loadDataCount = 0;

		// Only spda and auda are counted, so E_OnLoadAllDataEnd waits for their two completion
		// callbacks, while isLoadDataEnd is set as soon as the calls below return.
		this.RegisterLoadDataEvent(this.spda);
		this.RegisterLoadDataEvent(this.auda);

		this.spda.LoadData();
		this.sda.LoadData();
		this.uda.LoadData();
		// 单位类型修改过的属性(对象属性 aada,随游戏保存)赋给单位数据
		foreach (UnitData ud in this.uda.GetAllUnitDataArray())
		{
			ObjectAttributesDataArray oada = this.aada.GetObjectAttributeDataArray(ud);
			if (oada != null)
				oada.SetObjectAttributes(ud);
		}
		this.tda.LoadData();
		this.lda.LoadData();
		this.ida.LoadData();
		this.gbda.LoadData();
		this.ada.LoadData();
		this.auda.LoadData();

		isLoadDataEnd = true;
	}

	/// <summary>
	/// 注册某个数据集的加载数据完毕回调
	/// </summary>
	void RegisterLoadDataEvent(DataArray da)
	{
		da.E_OnLoadDataEnd += this.LoadDataEnd;
		this.loadDataCount += 1;
	}

	void LoadDataEnd(DataArray da)
	{
		// Each handler unsubscribes itself, so a later LoadData registers it afresh without
		// doubling the count.
		da.E_OnLoadDataEnd -= this.LoadDataEnd;
		this.loadDataEndCount += 1;

		//当加载完毕后的回调个数 大于或等于 单个数据集加载完毕时调用的次数
		//即判定是否所有数据集的加载完毕时调用的数量达到预期
		if (this.loadDataEndCount >= this.loadDataCount)
		{
			if (this.E_OnLoadAllDataEnd != null)
				this.E_OnLoadAllDataEnd();
		}
	}
}
