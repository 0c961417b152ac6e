/*
 * Stores a game's version, id, name and author, and derives its on-disk locations from a folder
 * path and a file name that are set separately. GetFileFullPath joins the two, and the sprite and
 * audio folders, the path checks and the lazy ID lookup build on it, giving null or false while
 * either part is unset.
 */
using UnityEngine;

/// <summary>
/// 游戏信息数据
/// </summary>
public class GameInfoData
{
	public string version;

	public string id;

	public string name = "New Game";

	public string author = "未知作者";

	[Newtonsoft.Json.JsonIgnore]
	public string ID
	{
		get
		{
			// When id is null or empty it is read from the ExtendedGameInfoData stored at the full
			// path; if that read returns null, id stays empty and is tried again on the next get.
			if (this.id == null || this.id == string.Empty)
			{
				ExtendedGameInfoData egid = GameEditor.GameFileToData<ExtendedGameInfoData>(this.GetFileFullPath());
				if (egid != null)
				{
					this.id = egid.id;
				}
			}

			return this.id;
		}
	}

	string fileName;
	/// <summary>
	/// 文件名
	/// </summary>
	public string GetFileName()
	{
		return this.fileName;
	}
	public void SetFileName(string value)
	{
		// The prefix is added only if it appears nowhere in the value, so a name already
		// containing it anywhere is kept as is.
		if (value.IndexOf(Data.GameFilePrefix) < 0)
			value = Data.GameFilePrefix + value;

		this.fileName = value;
	}

	string filePath;
	/// <summary>
	/// 文件路径
	/// </summary>
	public void SetFilePath(string value)
	{
		value = value.Replace("\\", "/");
		this.filePath = value;
	}
	public string GetFilePath()
	{
		return this.filePath;
	}
	[Newtonsoft.Json.JsonIgnore]
	public bool IsBelvanexPath
	{
		get
		{
			if (this.GetFileFullPath() == null)
				return false;
			return this.GetFileFullPath().Contains("官方");
		}
	}
	[Newtonsoft.Json.JsonIgnore]
	public bool IsWorldLevelPath
	{
		get
		{
			if (this.GetFileFullPath() == null)
				return false;
			return this.GetFileFullPath().Contains("官方") && this.GetFileFullPath().Contains("世界关卡");
		}
	}

	public string GetFileFullPath()
	{
		if (this.GetFilePath() == null || this.GetFileName() == null)
			return null;

		return this.GetFilePath() + "/" + this.GetFileName();
	}
	public string GetSpriteFilePath(bool autoCreate = true)
	{
		if (this.GetFileFullPath() == null)
			return null;

		string _path = this.GetFileFullPath() + "/Sprite";
		if (autoCreate)
		{
			// The folder is created on demand unless autoCreate is false, in which case the path
			// is returned even if it does not exist.
			if (!System.IO.Directory.Exists(_path))
				System.IO.Directory.CreateDirectory(_path);
		}

		return _path;
	}
	public string GetAudioFilePath(bool autoCreate = true)
	{
		if (this.GetFileFullPath() == null)
			return null;

		string _path = this.GetFileFullPath() + "/Audio";
		if (autoCreate)
		{
			if (!System.IO.Directory.Exists(_path))
				System.IO.Directory.CreateDirectory(_path);
		}

		return _path;
	}

	bool isGameWorld;
	/// <summary>
	/// 是否为游戏世界
	/// 使用前确认该游戏信息数据已经被重新打包
	/// </summary>
	[Newtonsoft.Json.JsonIgnore]
	public bool IsGameWorld
	{
		get { return this.isGameWorld; }
		set { this.isGameWorld = value; }
	}
}
