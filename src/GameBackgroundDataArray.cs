/*
 * Registers six built-in background presets, BG1 to BG6, as internal entries of a data array typed
 * to GameBackgroundData, and looks them up by id. Each preset starts from a fresh
 * GameBackgroundData, so any field not set here keeps that class's default.
 */
using UnityEngine;

/// <summary>
/// 游戏背景数据集
/// </summary>
public class GameBackgroundDataArray : DataArray
{
	public GameBackgroundDataArray()
	{
		// The array starts empty; the built-in presets are only added once LoadInternalData runs.
		this.SetType<GameBackgroundData>();
		this.da = new GameBackgroundData[0];
	}

	public override void LoadInternalData()
	{
		base.LoadInternalData();
		// The base implementation runs first; each preset below reuses the _gbd variable but is a
		// new object, so later assignments do not change entries already added.
		GameBackgroundData _gbd = new GameBackgroundData();
		_gbd.id = "BG1";
		_gbd.name = "背景1";
		_gbd.bgSprite = "BG";
		_gbd.bottomSprite = "Bottom";
		_gbd.foSprite = new string[] { "FO" };
		_gbd.oSprtie = new string[] { "Ornament1", "Ornament2", "Ornament3", "Ornament4" };
		this.AddInternalData(_gbd);

		_gbd = new GameBackgroundData();
		_gbd.id = "BG2";
		_gbd.name = "背景2";
		_gbd.bgSprite = "BG2";
		_gbd.bottomSprite = "Bottom2";
		_gbd.foSprite = new string[] { "FO2" };
		_gbd.foMinSize = 0.5f;
		_gbd.foMaxSize = 0.5f;
		_gbd.foCreateCount = 3;
		_gbd.oSprtie = new string[] { "O2-1", "O2-2", "O2-3", "O2-4" };
		this.AddInternalData(_gbd);

		_gbd = new GameBackgroundData();
		_gbd.id = "BG3";
		_gbd.name = "背景3";
		_gbd.bgSprite = "BG3";
		_gbd.bottomSprite = "Bottom3";
		_gbd.foSprite = new string[] { "FO3" };
		_gbd.foMode = GameBackground.FOMode.Translation;
		_gbd.foCreateCount = 3;
		_gbd.foMinSize = 0.25f;
		_gbd.foMaxSize = 0.5f;
		_gbd.oSprtie = new string[] { "O3-1", "O3-2", "O3-3", "O3-4" };
		this.AddInternalData(_gbd);

		_gbd = new GameBackgroundData();
		_gbd.id = "BG4";
		_gbd.name = "背景4";
		_gbd.bgSprite = "BG4";
		_gbd.bottomSprite = "Bottom4";
		_gbd.foSprite = new string[] { "FO4" };
		_gbd.foMinSize = 0.5f;
		_gbd.foMaxSize = 0.75f;
		_gbd.foCreateCount = 10;
		this.AddInternalData(_gbd);

		_gbd = new GameBackgroundData();
		_gbd.id = "BG5";
		_gbd.name = "背景5";
		_gbd.bgSprite = "BG5";
		_gbd.foSprite = new string[] { "FO5" };
		_gbd.foCreateCount = 7;
		this.AddInternalData(_gbd);

		_gbd = new GameBackgroundData();
		_gbd.id = "BG6";
		// BG6 sets only its image and a tiled mode, so it keeps the default floating, bottom and
		// ornament switches with no sprite names for any of them.
		_gbd.bgMode = GameBackground.BGMode.Tiled;
		_gbd.name = "背景6";
		_gbd.bgSprite = "BG6";
		this.AddInternalData(_gbd);
	}

	/// <summary>
	/// 根据ID获得游戏背景数据
	/// </summary>
	public GameBackgroundData GetGameBackgroundData(string id)
	{
		return this.GetData<GameBackgroundData>(id);
	}
}
