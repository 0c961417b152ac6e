/// <summary>
/// Data array of ItemData that, after the base internal data loads, registers four built-in items,
/// each with one use and shared across world levels. SaveBanner, Detector and SkipSavepoint each
/// link a skill by name, and SaveBanner also sets a use charge time of 1; Gold_Flash is marked
/// unusable and has no skill. GetItemData looks an item up by id.
/// </summary>
public class ItemDataArray : DataArray
{
	public ItemDataArray()
	{
		this.SetType<ItemData>();
		this.da = new ItemData[0];
	}

	/// <summary>
	/// 加载内部数据
	/// </summary>
	public override void LoadInternalData()
	{
		base.LoadInternalData();

		ItemData id = new ItemData();
		id.iconPath = "Savepoint";
		id.name = "存档旗帜";
		id.id = "SaveBanner";
		id.canUseCount = 1;
		id.worldLevelSharing = true;
		id.text = "使用后可以在任意位置保存一次";
		id.relatedSkills = new SkillAssociationData[]{
			SkillAssociationData.Create("SK_SaveSpawnPoint")
		};
		id.useStorageTime = 1;
		this.AddInternalData(id);

		id = new ItemData();
		id.iconPath = "TrueGems";
		id.name = "真视宝石";
		id.id = "Detector";
		id.canUseCount = 1;
		id.worldLevelSharing = true;
		id.text = "使用后显示当前关卡中所有隐藏";
		id.relatedSkills = new SkillAssociationData[]{
			SkillAssociationData.Create("SK_Detector")
		};
		this.AddInternalData(id);

		id = new ItemData();
		id.iconPath = "Arrow";
		id.name = "跳转保存点";
		id.id = "SkipSavepoint";
		id.canUseCount = 1;
		id.worldLevelSharing = true;
		id.text = "使用后直接跳转到下一个存档点";
		id.relatedSkills = new SkillAssociationData[]{
			SkillAssociationData.Create("SK_SkipSavepoint")
		};
		this.AddInternalData(id);

		id = new ItemData();
		id.iconPath = "Star";
		id.name = "闪耀的星星";
		id.id = "Gold_Flash";
		id.canUseCount = 1;
		id.canUse = false;
		id.worldLevelSharing = true;
		id.text = "你每有一个 [闪耀的星星] 都能使你通过关卡后额外获得一个金币";
		this.AddInternalData(id);
	}

	/// <summary>
	/// 根据ID获得物品数据
	/// </summary>
	public ItemData GetItemData(string id)
	{
		return this.GetData<ItemData>(id);
	}
}
