/*
 * Loads scenes through an intermediate "Load" scene. LoadScene creates a persistent helper object
 * with a Scene component, stores the target name statically and switches to "Load". Once there, a
 * "Game" target starts GameData loading. Update counts goToTime down and loads the target when the
 * countdown has ended and data loading is done; if data finishes later, OnLoadAllDataEnd loads it
 * instead. When the target scene arrives, the static and instance end events fire, "Game" starts
 * the game, and the helper destroys itself.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 场景管理
/// </summary>
public class Scene : MonoBehaviour
{
  #region 加载场景结束
  public delegate void D_OnLoadSceneEnd();

  /// <summary>
  /// 加载场景结束
  /// </summary>
  public event D_OnLoadSceneEnd E_OnLoadSceneEnd;

  /// <summary>
  /// 加载场景结束
  /// </summary>
  public static D_OnLoadSceneEnd ES_OnLoadSceneEnd;
  #endregion

  /// <summary>
  /// 前往下个场景的时间
  /// </summary>
  private float goToTime = 0;

  /// <summary>
  /// 游戏数据
  /// </summary>
  private GameData gd;

  /// <summary>
  /// 是否正在加载场景
  /// </summary>
  static bool isLoadScene;
  public static bool IsLoadScene
  {
    get
    {
      return isLoadScene;
    }
  }

  /// <summary>
  /// 场景名
  /// </summary>
  static string sceneName = string.Empty;

  /// <summary>
  /// 进入场景的次数
  /// </summary>
  static int loadSceneCount = 0;
  /// <summary>
  /// Incremented only by the parameterless LoadScene, not by LoadScene_.
  /// </summary>
  public static int LoadSceneCount
  {
    get { return loadSceneCount; }
  }

  /// <summary>
  /// 声音数据
  /// </summary>
  private List<AudioData> adList = new List<AudioData>();

  /// <summary>
  /// 所有数据加载完成
  /// </summary>
  private bool isLoadAllDataEnd = true;

  private void Start()
  {
    Time.timeScale = 1;
  }

  private void Update()
  {
    if (goToTime > 0)
    {
      goToTime -= Time.deltaTime;

      if (goToTime <= 0 && isLoadAllDataEnd)
      {
        LoadScene();
      }
    }
  }

  private void OnEnable()
  {
    SceneManager.sceneLoaded += OnLevelLoad;
    // IsLoadScene stays true from the helper's creation until it is destroyed.
    isLoadScene = true;
  }

  private void OnDisable()
  {
    SceneManager.sceneLoaded -= OnLevelLoad;
    isLoadScene = false;
  }

  public static bool IsGameScene
  {
    get
    {
      if (sceneName == "Game")
      {
        return true;
      }
      else
      {
        return false;
      }
    }
  }

  public static bool IsEditorScene
  {
    get
    {
      if (sceneName == "GameEditor_")
      {
        return true;
      }
      else
      {
        return false;
      }
    }
  }

  public static string SceneName
  {
    get
    {
      return sceneName;
    }
  }

  public static void ToEditorScene()
  {
    LoadScene("GameEditor_", 0.5f);
  }

  /// <summary>
  /// 加载游戏场景
  /// </summary>
  /// <param name="callback"></param>
  public static void LoadGameScene(D_OnLoadSceneEnd callback = null)
  {
    // The callback is attached to this helper's instance event, which fires once when the target
    // scene loads.
    var scene = LoadScene("Game", 0.5f);

    if (callback != null)
    {
      scene.E_OnLoadSceneEnd += callback;
    }
  }

  /// <summary>
  /// 加载游戏为指定
  /// </summary>
  /// <param name="gameFileName"></param>
  public static void LoadGameScene(string gameFileName)
  {
    GameEditor.loadFileName = gameFileName;
    LoadScene("Game", 0.5f);
  }

  public static Scene LoadScene(string scenesName, float goToTime = 0.5f)
  {
    // Game.gli is reset by Init, but its loadMode and gameMode survive the reset.
    if (scenesName == "Game")
    {
      var loadMode = Game.gli.loadMode;
      var gameMode = Game.gli.gameMode;
      Game.gli.Init();
      Game.gli.loadMode = loadMode;
      Game.gli.gameMode = gameMode;
    }
    var go = new GameObject("LoadScenes");
    var scene = go.AddComponent<Scene>();
    sceneName = scenesName;
    // Keeps the helper alive through the "Load" scene so it can load the target afterwards.
    DontDestroyOnLoad(go);

    // A non-positive delay loads the target directly, skipping "Load" and the data loading step.
    if (goToTime <= 0)
    {
      LoadScene();
    }
    else
    {
      scene.goToTime = goToTime;
      SceneManager.LoadScene("Load");
    }
    return scene;
  }

  private static void LoadScene()
  {
    loadSceneCount++;
    SceneManager.LoadScene(sceneName);
  }

  private static void LoadScene_()
  {
    SceneManager.LoadScene(sceneName);
  }

  private void OnLevelLoad(UnityEngine.SceneManagement.Scene scene, LoadSceneMode lsm)
  {
    if (scene.name == "Load")
    {
      UI_GameFielSelectPanel.sdaDic.Clear();

      if (sceneName == "Game")
      {
        gd = GameData.GetInstance();

        // Clearing the flag blocks Update from loading the target until OnLoadAllDataEnd sets it
        // back.
        if (gd != null && !gd.IsNullData())
        {
          isLoadAllDataEnd = false;
          gd.E_OnLoadAllDataEnd += OnLoadAllDataEnd;
          gd.LoadData(true);
        }
      }
      return;
    }

    // A scene loaded while the countdown is still running is ignored.
    if (goToTime > 0)
    {
      return;
    }

    if (ES_OnLoadSceneEnd != null)
    {
      ES_OnLoadSceneEnd();
    }

    if (E_OnLoadSceneEnd != null) E_OnLoadSceneEnd();

    if (sceneName.Equals("Game"))
    {
      Game.GetInstance().GameStart();
    }
    else if (sceneName.Equals("GameEditor_"))
    {
    }
    // Destroying the helper runs OnDisable, which unsubscribes and clears isLoadScene.
    Destroy(gameObject);
  }

  private void OnLoadAllDataEnd()
  {
    gd.E_OnLoadAllDataEnd -= OnLoadAllDataEnd;
    isLoadAllDataEnd = true;
    Debug.Log("LoadEnd");
    // Data that ends after the countdown loads the target scene here.
    if (goToTime <= 0)
    {
      LoadScene();
    }
  }
}
