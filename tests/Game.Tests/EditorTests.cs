using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The level editor as the main menu opens it (scene "GameEditor_"), driven through its buttons,
/// keys and the mouse in the level.
/// </summary>
public class EditorTests
{
  /// <summary>A fresh start of the program, then the main menu's editor button.</summary>
  internal static void OpenEditor()
  {
    TestGame.Fresh();
    TestGame.Forget(typeof(GameData), "instance");
    TestGame.RegisterScenes();
    Scene.LoadScene("GameEditor_", 0.5f);
    Engine.Frames(60);
  }

  static UI_GameEditor Editor
  {
    get { return UI_GameEditor.GetInstance(); }
  }

  internal static Vector2 Cell
  {
    get { return GridData.InitGridSize; }
  }

  /// <summary>A button or toggle of the editor's UI, by its path under UI_GameEditor.</summary>
  internal static Selectable Control(string path)
  {
    return Editor.transform.Find(path).GetComponent<Selectable>();
  }

  internal static void Click(Selectable s)
  {
    TestGame.Click(s);
  }

  /// <summary>The left button pressed at a world point of the level, moved to another and released, keys held.</summary>
  static void Drag(Vector2 from, Vector2 to, params KeyCode[] hold)
  {
    foreach (KeyCode k in hold) Input.SetKey(k, true);
    Input.mousePosition = Camera.main.WorldToScreenPoint(from);
    Input.SetMouseButton(0, true);
    Engine.Tick();
    Input.mousePosition = Camera.main.WorldToScreenPoint(to);
    Engine.Tick();
    Input.SetMouseButton(0, false);
    Engine.Tick();
    foreach (KeyCode k in hold) Input.SetKey(k, false);
    Engine.Tick();
  }

  internal static void ClickAt(Vector2 at, params KeyCode[] hold)
  {
    Drag(at, at, hold);
  }

  /// <summary>A category key, then an object key of UI_PlaceObjectPanel; the unit type picked.</summary>
  internal static UnitData Pick(KeyCode classify, KeyCode obj)
  {
    TestGame.Press(classify);
    TestGame.Press(obj);
    return (UnitData)Editor.pop.placeObject.GetCurrentSelectFrame().obj;
  }

  /// <summary>The placed units of the current level as its data holds them after lda.Save.</summary>
  static PlaceUnitData[] Placed()
  {
    GameData.GetInstance().lda.Save();
    return LevelManager.CurrentLevel.ld.puda.pudArray;
  }

  /// <summary>
  /// J36: a test start point (其他 → 测试起点) above a brick; Save asks for a name and writes the
  /// package under 我的游戏; New gives an empty game; Load opens the package again; Test plays it
  /// from the start point, and the pause menu's 返回编辑器 brings the editor back with the same game,
  /// where a new start point starts the next test.
  /// </summary>
  [Fact]
  public void AGameIsSavedMadeNewLoadedTestedAndEditedAgain()
  {
    OpenEditor();
    Vector2 origin = Camera.main.transform.position;
    Assert.Equal("Origin_Test", Pick(KeyCode.R, KeyCode.Alpha1).id);
    ClickAt(origin + new Vector2(Cell.x * 3, 0));
    Pick(KeyCode.Q, KeyCode.Alpha1);
    ClickAt(origin - new Vector2(0, Cell.y));
    // A new test start point replaces the placed one
    Assert.Equal("Origin_Test", Pick(KeyCode.R, KeyCode.Alpha1).id);
    ClickAt(origin);
    Assert.Single(LevelManager.CurrentLevel.puList, pu => pu.UD.id == "Origin_Test");
    Vector2 start = PlaceUnitManager.GetPlaceUnit_Type("Origin_Test").transform.position;

    Click(Control("UI_Tool/SaveButton"));
    TestGame.Type(Editor.sgp.gameFileNameIF, "Mine");
    Click(Control("UI_SaveGamePanel/SaveButton"));
    Assert.False(Editor.sgp.gameObject.activeSelf);
    GameData saved = GameEditor.GameFileToGameData(Data.GameFileSavePath, "AG_Mine");
    Assert.Contains(saved.lda.ldArray[0].puda.pudArray, pud => pud.type == "Origin_Test");
    string id = GameData.GetInstance().egid.id;

    Click(Control("UI_Tool/CreateButton"));
    Engine.Frames(5);
    Assert.NotEqual(id, GameData.GetInstance().egid.id);
    Assert.Null(GameData.GetInstance().gid.GetFileName());
    Assert.Empty(LevelManager.CurrentLevel.puList);

    Click(Control("UI_Tool/LoadButton"));
    UI_GameFielSelectPanel panel = Object.FindObjectOfType<UI_GameFielSelectPanel>();
    Click(panel.sp.List.Single(sf => sf.value == "我的游戏").button);
    Click(panel.sp.List.Single(sf => sf.obj is GameInfoData).button);
    Click(panel.confirmButton);
    Engine.Frames(5);
    Assert.Equal(id, GameData.GetInstance().egid.id);
    Assert.NotNull(PlaceUnitManager.GetPlaceUnit_Type("Origin_Test"));

    Click(Control("UI_Tool/TestButton"));
    Engine.Frames(80);
    Assert.Equal("Game", Scene.SceneName);
    Assert.True(Vector2.Distance(start, PlayerManager.GetPlayer(0).uc.GetUnit(0).Pos2D) < 0.1f);

    TestGame.Press(KeyCode.Escape);
    Click(UI_Menu.Instance.returnToEditorButton);
    Engine.Frames(60);
    Assert.Equal("GameEditor_", Scene.SceneName);
    Assert.Equal(id, GameData.GetInstance().egid.id);
    Assert.Equal("AG_Mine", GameData.GetInstance().gid.GetFileName());
    Assert.NotNull(PlaceUnitManager.GetPlaceUnit_Type("Origin_Test"));

    // A new test start point, on a brick elsewhere, replaces the old one and starts the next test
    Pick(KeyCode.Q, KeyCode.Alpha1);
    ClickAt(origin + new Vector2(Cell.x * 3, -Cell.y));
    Pick(KeyCode.R, KeyCode.Alpha1);
    ClickAt(origin + new Vector2(Cell.x * 3, 0));
    Assert.Single(LevelManager.CurrentLevel.puList, pu => pu.pud.type == "Origin_Test");
    start = PlaceUnitManager.GetPlaceUnit_Type("Origin_Test").transform.position;
    Click(Control("UI_Tool/TestButton"));
    Engine.Frames(80);
    Assert.True(Vector2.Distance(start, PlayerManager.GetPlayer(0).uc.GetUnit(0).Pos2D) < 0.1f);
  }

  /// <summary>
  /// 测试 of a new game opens the save dialog: closed with ×, it leaves nothing that a later 保存 of a loaded game
  /// runs to start a test; closed and opened again, its save starts the test once.
  /// </summary>
  [Fact]
  public void TheSaveDialogOfATestStartsItOnceAndOnlyAfterASaveInIt()
  {
    OpenEditor();
    GameEditor.SaveGame("Mine");
    Click(Control("UI_Tool/CreateButton"));
    Click(Control("UI_Tool/TestButton"));
    Click(Control("UI_SaveGamePanel/CloseButton"));
    GameEditor.GetInstance().LoadGame(Data.GameFileSavePath, "AG_Mine");
    Click(Control("UI_Tool/SaveButton"));
    Engine.Frames(2);
    Assert.Empty(Object.FindObjectsOfType<Scene>());

    Click(Control("UI_Tool/CreateButton"));
    Click(Control("UI_Tool/TestButton"));
    Click(Control("UI_SaveGamePanel/CloseButton"));
    Click(Control("UI_Tool/TestButton"));
    TestGame.Type(Editor.sgp.gameFileNameIF, "Other");
    Click(Control("UI_SaveGamePanel/SaveButton"));
    Engine.Frames(2);
    Assert.Single(Object.FindObjectsOfType<Scene>());
  }

  /// <summary>
  /// 起始点 (其他 → 2): saving writes where it stands as the game's start point; in a second level
  /// it is refused.
  /// </summary>
  [Fact]
  public void TheStartPointIsSavedAsTheGamesOriginAndOnlyInTheInitialLevel()
  {
    OpenEditor();
    Vector2 at = (Vector2)Camera.main.transform.position + new Vector2(Cell.x * 2, Cell.y);
    Assert.Equal("Origin", Pick(KeyCode.R, KeyCode.Alpha2).id);
    ClickAt(at);
    Vector2 placed = PlaceUnitManager.GetPlaceUnit_Type("Origin").transform.position;
    Assert.True(Vector2.Distance(at, placed) < Cell.x);
    GameEditor.SaveGame("Origin");
    Assert.Equal(placed, GameEditor.GameFileToGameData(Data.GameFileSavePath, "AG_Origin").od.originPos.ToVector2());

    Click(Control("UI_Tool/LevelEditorButton"));
    Click(Control("UI_LevelEditor/UI_LevelPanel/CreateLevelButton"));
    Pick(KeyCode.R, KeyCode.Alpha2);
    ClickAt(at);
    Assert.Empty(LevelManager.CurrentLevel.puList);
  }

  /// <summary>
  /// Esc in an open function editor closes it and opens no menu; Esc in the editor opens the pause menu and closes it
  /// again; its 返回到主菜单 leaves the editor.
  /// </summary>
  [Fact]
  public void EscOpensTheMenuInTheEditorWhoseReturnLeavesForTheMainMenu()
  {
    OpenEditor();
    UI_FunctionEditor fe = UI_FunctionEditor.Create(fd => { });
    TestGame.Press(KeyCode.Escape);
    Assert.False(fe && fe.gameObject.activeSelf);
    Assert.False(UI_Menu.Instance && UI_Menu.Instance.gameObject.activeSelf);

    TestGame.Press(KeyCode.Escape);
    Assert.True(UI_Menu.Instance.gameObject.activeSelf);
    TestGame.Press(KeyCode.Escape);
    Assert.False(UI_Menu.Instance.gameObject.activeSelf);

    TestGame.Press(KeyCode.Escape);
    TestGame.Click(UI_Menu.Instance, "Return");
    Engine.Frames(60);
    Assert.Equal("MainMenu", Scene.SceneName);
  }

  /// <summary>
  /// J37: Q picks the category 地形, 1 its first unit (砖块); a click in the level places one there,
  /// a second click on the taken cell places none, Shift+click deletes it.
  /// </summary>
  [Fact]
  public void AUnitPickedInThePanelIsPlacedByAClickAndDeletedByShiftClick()
  {
    OpenEditor();
    UnitData brick = Pick(KeyCode.Q, KeyCode.Alpha1);
    Assert.Equal("Brick", brick.id);

    Vector2 at = Camera.main.transform.position;
    ClickAt(at);
    ClickAt(at);
    Assert.Equal(1, PlaceUnitManager.GetPlaceUnitCount(brick));
    PlaceUnitData pud = Placed().Single();
    Assert.Equal("Brick", pud.type);
    Assert.True(Vector2.Distance(at, pud.pos.ToVector2()) < Cell.x);

    ClickAt(at, KeyCode.LeftShift);
    Assert.Equal(0, PlaceUnitManager.GetPlaceUnitCount(brick));
    Assert.Empty(Placed());
  }

  /// <summary>
  /// J37 place modes: a drag over three cells places three bricks in 矩形 (F), one brick three cells
  /// wide in 拉升 (S), and one tiled in 平铺 (D).
  /// </summary>
  [Fact]
  public void ADragPlacesByThePlaceMode()
  {
    OpenEditor();
    Pick(KeyCode.Q, KeyCode.Alpha1);
    Vector2 a = Camera.main.transform.position, row = new Vector2(2 * Cell.x, 0), up = new Vector2(0, 2 * Cell.y);
    TestGame.Press(KeyCode.F);
    Drag(a, a + row);
    TestGame.Press(KeyCode.S);
    Drag(a + up, a + up + row);
    TestGame.Press(KeyCode.D);
    Drag(a + 2 * up, a + 2 * up + row);

    Assert.Equal(new[] { "64 Simple", "64 Simple", "64 Simple", "192 Simple", "192 Tiled" },
      Placed().Select(pud => pud.size.ToVector2().x + " " + pud.sdm));
  }

  /// <summary>
  /// J38: two bricks side by side (two cells right of the centre, where their edges meet with float rounding);
  /// with "空" (Space) picked a drag over both selects them; the
  /// rotate and flip buttons and the 属性 tab's 游戏中显示 = false change both; 删除 removes both.
  /// </summary>
  [Fact]
  public void UnitsSelectedByADragAreEditedAndDeletedTogether()
  {
    OpenEditor();
    UnitData brick = Pick(KeyCode.Q, KeyCode.Alpha1);
    Vector2 a = (Vector2)Camera.main.transform.position + new Vector2(Cell.x * 2, 0), b = a + new Vector2(Cell.x, 0);
    ClickAt(a);
    ClickAt(b);
    TestGame.Press(KeyCode.Space);
    Drag(a, b);
    UI_PlaceUnitAttributePanel puap = Editor.ap.puap;
    Assert.True(puap.gameObject.activeSelf);
    Assert.Equal(2, puap.pua.puList.Count);

    Click(puap.pua.rotateButton);
    Click(puap.pua.flipXButton);
    Click(puap.sp.List.Single(sf => sf.text.text == "属性").button);
    UI_ButtonNode active = puap.oae.GetComponentsInChildren<UI_ButtonNode>().Single(n => n.text && n.text.text.StartsWith("游戏中显示"));
    Click(active.rowRt.GetComponent<Button>());
    Click(Object.FindObjectsOfType<UI_SelectFrame>().Single(sf => sf.value == "false").button);
    Assert.All(Placed(), pud => Assert.Equal(270, pud.rotate.ToVecotr3().z, 1));
    Assert.All(Placed(), pud => Assert.True(pud.flipX));
    Assert.All(LevelManager.CurrentLevel.puList, pu => Assert.False(pu.GetUnitData().active));
    Assert.True(brick.active);

    Click(puap.pua.deleteButton);
    Assert.Equal(0, PlaceUnitManager.GetPlaceUnitCount(brick));
    Assert.False(puap.gameObject.activeSelf);
  }

  /// <summary>
  /// J41: the 路径 tab, 创建路径, two Ctrl+clicks in the level add two nodes, the loop toggle closes
  /// the ring; the saved level holds the path.
  /// </summary>
  [Fact]
  public void APathMadeWithCtrlClicksIsSavedWithTheLevel()
  {
    OpenEditor();
    Click(Control("UI_PlacePanel/Tabs/PathTab"));
    Click(Control("UI_PlacePanel/UI_PathPanel/CreatePathButton"));
    Vector2 a = Camera.main.transform.position, b = a + new Vector2(3 * Cell.x, 0);
    ClickAt(a, KeyCode.LeftControl);
    ClickAt(b, KeyCode.LeftControl);
    Click(Editor.ap.pap.pathLoopToggle);

    GameEditor.SaveGame("Paths");
    PathData pd = GameEditor.GameFileToGameData(Data.GameFileSavePath, "AG_Paths").lda.ldArray[0].pda.pdArray.Single();
    Assert.True(pd.isLoop);
    Assert.Equal(2, pd.pndArray.Length);
    Assert.True(Vector2.Distance(a, pd.pndArray[0].pos.ToVector2()) < Cell.x);
    Assert.Equal(3 * Cell.x, pd.pndArray[1].pos.ToVector2().x - pd.pndArray[0].pos.ToVector2().x, 2);
  }

  /// <summary>
  /// J43: in the level editor 新建关卡 adds a level and opens its attributes, a typed name renames it,
  /// the first level's × deletes that level; the list and the game's levels follow.
  /// </summary>
  [Fact]
  public void LevelsAreAddedRenamedAndDeletedInTheLevelEditor()
  {
    OpenEditor();
    Click(Control("UI_Tool/LevelEditorButton"));
    Click(Control("UI_LevelEditor/UI_LevelPanel/CreateLevelButton"));
    Assert.True(Editor.lap.gameObject.activeSelf);
    TestGame.Type(Editor.lap.nameInputField, "第二关");
    Assert.Equal("第二关", LevelManager.CurrentLevel.ld.name);

    Click(Editor.lp.sp.List[0].deleteButton);
    Assert.Equal(new[] { "第二关 (初始)" }, Editor.lp.sp.List.Select(sf => sf.text.text));
    Assert.Equal(new[] { "第二关" }, GameData.GetInstance().lda.ldArray.Select(ld => ld.name));
  }
}
