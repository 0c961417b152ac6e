/*
 * Game-over dialog kept as one reused instance; while enabled it stops time with Time.timeScale 0,
 * and it restores 1 when disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Over : MonoBehaviour
{
	public Button ReButton;
	public Button QuitButton;
	private static UI_Over instance;
	public static UI_Over Create()
	{
		if (!instance)
		{
			instance = OBJ.CreateUI("UI/UI_Over").GetComponent<UI_Over>();
		}
		else
		{
			instance.gameObject.SetActive(true);
		}
		return instance;
	}

	private void OnEnable()
	{
		Time.timeScale = 0;
		XTween.CreateUIScale(gameObject, 0.5f);
	}

	private void OnDisable()
	{
		Time.timeScale = 1;
	}

	void Start()
	{
		ReButton.onClick.AddListener(OnRe);
		QuitButton.onClick.AddListener(OnQuit);
	}

	void OnRe()
	{
		Scene.LoadGameScene();
	}

	void OnQuit()
	{
		// Quit returns to the editor from a test run, keeping the level and camera position.
		// Otherwise it goes to the world when world data exists, or else to the main menu.
		if (Game.gli.loadMode == GameLoadInfo.GameLoadMode.Test)
		{
			GameEditor.useLevelId = LevelManager.CurrentLevel.ld.id;
			GameEditor.usePos = Camera.main.transform.position;
			Scene.LoadScene("GameEditor_", 0.5f);
		}
		else
		{
			if (GameWorld.gameWorldData != null)
				GameWorld.ToGameWorld();
			else
				Scene.LoadScene("MainMenu", 0.5f);
		}
	}
}
