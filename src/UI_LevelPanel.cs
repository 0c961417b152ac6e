/*
 * Lists every level in a UI_SelectPanel, with each frame carrying its Level in obj. Selecting a
 * frame switches LevelManager to that level and opens the attribute panel, and deleting a frame
 * removes the level and its data. The list is rebuilt on Start, after a game finishes loading,
 * after a create or delete, and when the attribute panel calls UpdateLevel.
 */
using UnityEngine;

/// <summary>
/// 关卡面板
/// 列出游戏的所有关卡:选择一个切换到该关卡并打开关卡属性面板;可以新建、删除关卡(最后一个关卡不能删除)
/// </summary>
public class UI_LevelPanel : MonoBehaviour
{
  public UI_SelectPanel sp;

  void Start()
  {
    sp.E_OnSelect += OnSelect;
    UpdateLevel();
  }

  void OnEnable()
  {
    // Subscribed only while enabled, so a hidden panel is not rebuilt on load and leaves no
    // handler on the static event.
    GameEditor.E_OnLoadGameEnd += UpdateLevel;
  }

  void OnDisable()
  {
    GameEditor.E_OnLoadGameEnd -= UpdateLevel;
  }

  /// <summary>
  /// 重新列出关卡,初始关卡带"(初始)"
  /// </summary>
  public void UpdateLevel()
  {
    // Clear destroys all frames and drops the panel's current selection, so after a rebuild no
    // frame is marked selected.
    sp.Clear();
    Level[] levels = LevelManager.GetAllLevel();
    for (int i = 0; i < levels.Length; i++)
    {
      UI_SelectFrame sf = sp.Add(levels[i].ld.name + (levels[i].ld.isInit ? " (初始)" : string.Empty));
      sf.obj = levels[i];
      sf.E_DeleteCallback += OnDelete;
    }
  }

  void OnSelect(UI_SelectFrame sf)
  {
    Level level = (Level)sf.obj;
    LevelManager.SelectLevel(level);
    UI_GameEditor ge = UI_GameEditor.GetInstance();
    ge.ap.OpenPanel(ge.lap.gameObject);
    ge.lap.Set(level);
  }

  /// <summary>
  /// 删除关卡和它的数据;删除了初始关卡时第一个关卡成为初始关卡,删除了当前关卡时选择第一个关卡
  /// </summary>
  void OnDelete(UI_SelectFrame sf)
  {
    Level level = (Level)sf.obj;
    // Read before Delete so they describe the level as it was. If Delete returns false, nothing
    // else changes.
    bool isCurrent = level == LevelManager.CurrentLevel;
    LevelData ld = level.ld;
    if (!LevelManager.Delete(level))
    {
      return;
    }
    GameData.GetInstance().lda.RemoveData(ld);
    // The removed LevelData still carries its flag, so deleting the initial level makes another
    // level initial.
    if (ld.isInit)
    {
      GameData.GetInstance().lda.SetInitLevelData();
    }
    if (isCurrent)
    {
      // The attribute panel still points at the deleted level, so it is closed and the first level
      // is selected.
      LevelManager.SelectLevel_Index(0);
      UI_GameEditor ge = UI_GameEditor.GetInstance();
      ge.ap.ClosePanel(ge.lap.gameObject);
    }
    UpdateLevel();
  }

  /// <summary>
  /// [按钮] 新建关卡并选择它
  /// </summary>
  public void CreateLevel()
  {
    LevelData ld = new LevelData();
    ld.id = Tool.GetID(typeof(LevelData));
    GameData.GetInstance().lda.AddData(ld);
    Level level = LevelManager.CreateLevel(ld);
    LevelManager.GetInstance().SetLevelName(level, ld.name);
    UpdateLevel();
    // Must follow UpdateLevel so the new frame exists. Matching by obj selects it, which runs
    // OnSelect and opens its attributes.
    sp.Select(level);
  }
}
