/*
 * Main menu screen. On Start it requests the GameManager instance and passes the first music clip
 * to MusicManager.AddBGMusic. When the load mode is Custom it opens the game hall straight away.
 * It then resets GameData and GameWorld.gameWorldData. Outside the editor it also reads
 * GameFile.zip and unpacks it into Data.GameFilePath. The public methods are button handlers that
 * go to the world, the editor tutorial or the editor scene, or open settings or quit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ICSharpCode.SharpZipLib.Zip;

/// <summary>
/// 主菜单
/// </summary>
public class UI_MainMenu : MonoBehaviour
{

	// Use this for initialization
	void Start()
	{
		GameManager.GetInstance();
		//加载时主菜单背景音乐
		MusicManager.AddBGMusic(MusicManager.GetInstance().musicAudioClipList[0], true);
		if (Game.gli.loadMode == GameLoadInfo.GameLoadMode.Custom) OnClickStartGameButton();
		GameData.SetInstance(null);
		GameData.SetInstance(null);
		GameWorld.gameWorldData = null;
		// loadGameEnd is static, so it survives returns to this scene and the archive is unpacked
		// at most once per run.
		if (!Application.isEditor && !loadGameEnd)
		{
			Debug.Log(1);
			loadGameEnd = true;
			StartCoroutine(LoadGameFile());
		}
	}

	private static bool loadGameEnd = false;

	IEnumerator LoadGameFile()
	{
		WWW www = null;
		if (Data.GamePlatform == GamePlatform.Phone)
		{
			// On phones the archive sits inside the application package and is reached with a
			// jar:file URL; elsewhere it is read from StreamingAssets.
			www = new WWW("jar:file://" + Application.dataPath + "!/assets/" + "GameFile.zip");
		}
		else
		{
			www = new WWW("file://" + Application.dataPath + "/StreamingAssets/" + "GameFile.zip");
		}
		yield return www;
		Debug.Log(www.bytes.Length);
		UnzipCallback uc = new UnzipCallback();
		// The loaded bytes are unpacked into Data.GameFilePath; each override in the callback
		// class only defers to ZipTool's base behaviour.
		ZipTool.UnzipFile(www.bytes, Data.GameFilePath, null, uc);
		Debug.Log("End");
	}

	public void ToGameWorld()
	{
		GameWorld.ToGameWorld();
		Game.gli.loadMode = GameLoadInfo.GameLoadMode.Game;
	}

	public static string ETName = "AG_EditorTutorial";

	public void ToEditorTutorial()
	{
		// A null result means the tutorial under the official folder could not be read, so the
		// player gets a message box instead of the scene.
		GameData gd = GameEditor.GameFileToGameData(Data.GameFilePath + "/官方/编辑器教程", ETName);
		if (gd == null)
		{
			Debug.LogError("编辑器教程文件丢失！");
			UI_InfoBox.Create("无法加载编辑器教程！", "编辑器教程文件丢失或损坏！");
		}
		else
		{
			GameData.SetInstance(gd);
			GameData.GetInstance().Gatd.isWorldMode = true;
			Scene.LoadGameScene();
			Game.gli.gameMode = GameMode.World;
			Game.gli.loadMode = GameLoadInfo.GameLoadMode.None;
			Game.gli.clearGameArchiveData = false;
		}
	}

	public UI_GameHall gh;
	public void OnClickStartGameButton()
	{
		gh.Open();
	}

	public void OnClickGameEditor()
	{
		Scene.LoadScene("GameEditor_", 0.5f);
	}

	public void OnClickSetButton()
	{
		UI_SetMenu.Create();
	}


	public void OnClickQuitButton()
	{
		Application.Quit();
	}

	void StartGame(GameInfo gi)
	{

	}

	public class UnzipCallback : ZipTool.UnzipCallback
	{
		public override void OnFinished(bool _result)
		{
			base.OnFinished(_result);
		}

		public override void OnPostUnzip(ZipEntry _entry)
		{
			base.OnPostUnzip(_entry);
		}

		public override bool OnPreUnzip(ZipEntry _entry)
		{
			return base.OnPreUnzip(_entry);
		}
	}
}
