/*
 * Single pause menu that is reused across opens: Create builds it from the UI/UI_Menu prefab once
 * and later only reactivates it. Each enable pauses the game, places a fresh UI_Panel behind it,
 * and picks which buttons and labels apply to the current scene. Each disable resumes the game
 * through Game.Recovery. Close only deactivates the object, and that is what triggers the resume.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Menu : MonoBehaviour
{
	public Button restartButton;
	public Button returnToEditorButton;
	public Button returnButton;
	private Text returnButtonText;

	private static UI_Menu instance;
	public static UI_Menu Instance
	{
		get { return instance; }
	}


	private void Awake()
	{
		returnButtonText = returnButton.GetComponentInChildren<Text>();
	}

	public static UI_Menu Create()
	{
		if (!instance)
		{
			instance = OBJ.CreateUI("UI/UI_Menu").GetComponent<UI_Menu>();
		}
		else
		{
			instance.gameObject.SetActive(true);
		}
		return instance;
	}

	/// <summary>
	/// Esc (in a game and in the editor) closes the menu only when it is the single open node.
	/// Otherwise it opens the menu only when no node is open, so nested panels are not covered by it.
	/// </summary>
	public static void OnEscKey()
	{
		if (instance && instance.gameObject.activeSelf && UI_NodeManager.NMCount <= 1)
		{
			instance.Close();
		}
		else if (UI_NodeManager.NMCount <= 0)
		{
			Create();
		}
	}

	private void OnEnable()
	{
		// The panel is a child of the menu, so deactivating the menu disables the panel, which
		// then destroys itself; each open therefore gets its own panel.
		UI_Panel.Create(transform);
		Game.Pause();
		XTween.CreateUIScale(gameObject, 0.5f);
		if (Scene.IsGameScene) restartButton.gameObject.SetActive(true);
		else restartButton.gameObject.SetActive(false);
		// Return-to-editor appears for editor levels or test runs, but the next check hides it
		// again whenever the editor scene itself is loaded.
		if (GameData.GetInstance() != null && (GameData.GetInstance().Gatd.ead.isEditorLevel || Game.gli.loadMode == GameLoadInfo.GameLoadMode.Test))
			returnToEditorButton.gameObject.SetActive(true);
		else returnToEditorButton.gameObject.SetActive(false);
		if (Scene.IsEditorScene) returnToEditorButton.gameObject.SetActive(false);
		if (GameWorld.IsGameWorldLevel)
			returnButtonText.text = "返回到世界";
		else
			returnButtonText.text = "返回到主菜单";
	}

	private void OnDisable()
	{
		Game.Recovery();
	}

	public void Close()
	{
		gameObject.SetActive(false);
	}

	public void Set()
	{
		UI_SetMenu.Create();
	}

	public void Restart()
	{

		// Restart_ runs only after confirmation and does nothing outside the game scene.
		UI_Confirmed.Create("确定要重新开始吗？", "<color=red>重新开始会清除当前存档数据！</color>", Restart_);
	}

	private void Restart_()
	{
		if (Scene.IsGameScene)
		{
			Scene.LoadGameScene();
			Game.gli.clearGameArchiveData = true;
		}
	}

	public void ReturnToEditor()
	{
		Close();
		GameEditor.useLevelId = LevelManager.CurrentLevel.ld.id;
		GameEditor.usePos = Camera.main.transform.position;
		Scene.LoadScene("GameEditor_", 0.5f);
	}

	public void ReturnToWorld()
	{
		GameWorld.ToGameWorld();
		Close();
	}

	public void ReturnMainMenu()
	{
		if (GameWorld.IsGameWorldLevel)
		{
			ReturnToWorld();
		}
		else
		{
			Close();
			Scene.LoadScene("MainMenu", 0.5f);
		}
	}
}
