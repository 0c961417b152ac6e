using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The editor's unit types, star goals, path list and attribute rows, as the main menu opens the
/// editor (EditorTests.OpenEditor).
/// </summary>
public class UnitTypeTests
{
  static UI_GameEditor Editor
  {
    get { return UI_GameEditor.GetInstance(); }
  }

  static void Press(Component c, string child = null)
  {
    (child == null ? c.transform : c.transform.Find(child)).GetComponent<Button>().onClick.Invoke();
    Engine.Frames(2);
  }

  /// <summary>A right click on the palette's frame of the unit type (released, then clicked with the right button), then the menu's item.</summary>
  static void Menu(UnitData ud, string item)
  {
    Input.SetMouseButton(1, true);
    Engine.Tick();
    Input.SetMouseButton(1, false);
    Engine.Tick();
    UI_SelectFrame frame = Editor.pop.placeObject.List.Single(sf => sf.obj == ud);
    var right = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Right };
    frame.GetComponent<UI_PlaceUnitSelectFrame>().OnPointerUp(right);
    frame.GetComponent<Button>().OnPointerClick(right);
    Object.FindObjectOfType<UI_MiniSelectPanel>().sp.List.Single(sf => sf.value == item).OnClick();
    Engine.Tick();
  }

  /// <summary>A click on the row of 修改属性 whose text starts with name.</summary>
  static UI_ButtonNode ClickRow(string name)
  {
    UI_ButtonNode row = Editor.oae.GetComponentsInChildren<UI_ButtonNode>().Single(n => n.text && n.text.text.StartsWith(name));
    row.rowRt.GetComponent<Button>().onClick.Invoke();
    return row;
  }

  /// <summary>Brick "b" placed, the game saved as AG_name, then started in a new run.</summary>
  static void PlaceSaveAndStart(string name)
  {
    string dir = Application.dataPath;
    PlaceUnitManager.Place(new[] { PlayTests.Place("b", "Brick", 5, 1) }, LevelManager.CurrentLevel);
    GameEditor.SaveGame(name, dir);
    TestGame.Fresh(dir);
    TestGame.RegisterScenes();
    PlayTests.Start(dir, "AG_" + name);
  }

  /// <summary>
  /// A right click on a palette entry opens its menu and picks nothing; the first pick shows the placement help, and a type's
  /// 帮助信息 is listed in the help panel once however often it is picked; in the palette 复制并粘贴 adds a copy that 删除
  /// removes with its placed unit; 修改属性 hides bricks (游戏中显示), which the saved game keeps in a new start.
  /// </summary>
  [Fact]
  public void AUnitTypeIsCopiedDeletedAndEditedInThePaletteAndTheSavedGameKeepsTheEdit()
  {
    EditorTests.OpenEditor();
    UnitData brick = GameData.GetInstance().uda.GetUnitData("Brick");
    Menu(brick, "复制并粘贴");
    Assert.NotSame(brick, Editor.pop.placeObject.GetCurrentSelectFrame()?.obj);
    Assert.Null(UI_Belvanex.Instance.CurrentTextContent);
    UnitData copy = GameData.GetInstance().uda.GetDataArray<UnitData>().Single();
    brick.helpText = "会滑";
    TestGame.Press(KeyCode.Q);
    TestGame.Press(KeyCode.Alpha1);
    Assert.Contains("关于放置单位", UI_Belvanex.Instance.CurrentTextContent.content);
    TestGame.Press(KeyCode.Alpha2);
    TestGame.Press(KeyCode.Alpha1);
    Assert.Same(brick, Editor.pop.placeObject.GetCurrentSelectFrame().obj);
    Assert.Single(Editor.hip.grid.GetComponentsInChildren<UI_HelpInfoFrame>());

    Assert.Equal("砖块", copy.name);
    PlaceUnitManager.Place(new[] { PlayTests.Place("c", copy.id, 3, 1) }, LevelManager.CurrentLevel);
    Menu(copy, "删除");
    TestGame.Click(Object.FindObjectOfType<UI_Confirmed>(), "Yes");
    Assert.Empty(GameData.GetInstance().uda.GetDataArray<UnitData>());
    Assert.Null(PlaceUnitManager.GetPlaceUnit_Type(copy.id));
    Assert.Empty(LevelManager.CurrentLevel.ld.puda.pudArray);
    Assert.DoesNotContain(Editor.pop.placeObject.List, sf => sf.obj == copy);

    Menu(brick, "修改属性");
    ClickRow("游戏中显示");
    Object.FindObjectsOfType<UI_SelectFrame>().Single(sf => sf.value == "false").OnClick();
    Press(Editor.oae, "CloseButton");
    PlaceSaveAndStart("Types");
    Assert.False(GameData.GetInstance().uda.GetUnitData("Brick").active);
    Assert.DoesNotContain(Object.FindObjectsOfType<Unit>(), u => u.UD.id == "Brick");
  }

  /// <summary>
  /// 修改属性's 技能 row opens the skill-array panel; a skill added there, and set there, is saved with the type
  /// and its placed unit has it in the game.
  /// </summary>
  [Fact]
  public void AUnitTypesSkillIsSetInThePaletteAndItsPlacedUnitsHaveIt()
  {
    EditorTests.OpenEditor();
    Menu(GameData.GetInstance().uda.GetUnitData("Brick"), "修改属性");
    UI_ButtonNode row = ClickRow("技能");
    UI_VarSetExpandedPanel_SkillArray sa = Editor.oae.GetComponentInChildren<UI_VarSetExpandedPanel_SkillArray>();
    Press(sa, "AddSkillButton");
    Object.FindObjectsOfType<UI_SelectFrame>().Single(sf => sf.value == "下落 (SK_Drop)").OnClick();
    Assert.Equal("技能：下落", row.text.text);
    Press(sa.sp.List.Single());
    ClickRow("掉落开始时间");
    Object.FindObjectsOfType<UI_SelectFrame>().Single(sf => sf.value == "输入...").OnClick();
    UI_TextInputBox box = Object.FindObjectOfType<UI_TextInputBox>();
    box.inputField.text = "5";
    TestGame.Click(box, "Confirm");
    Press(Editor.oae, "CloseButton");
    PlaceSaveAndStart("Skills");
    Assert.Equal(5, UnitManager.GetInstance().GetUnit("b").GetComponent<SK_Drop>().dropStartTime);
  }

  /// <summary>
  /// A new game (made after the game-info editor was last open) has three star goals; one set in the
  /// game-info editor, with a condition list from the list editor, is saved and shown in the win panel.
  /// </summary>
  [Fact]
  public void ANewGamesStarGoalsAreSetSavedAndShownWhenItIsWon()
  {
    EditorTests.OpenEditor();
    string dir = Application.dataPath;
    Press(Editor, "UI_Tool/ObjectEditorButton");
    Press(Editor.oe, "CloseButton");
    Press(Editor, "UI_Tool/CreateButton");
    Press(Editor, "UI_Tool/ObjectEditorButton");
    Assert.Equal(3, Editor.gi.sdList.Count);
    UI_StarFrame star = Editor.gi.sdList[0];
    TestGame.Type(star.timeIF, "30");
    Press(star, "Condition");
    Press(Object.FindObjectOfType<UI_FunctionArrayEditor>(), "Yes");
    GameEditor.SaveGame("Stars", dir);

    StarData saved = GameEditor.GameFileToData<ExtendedGameInfoData>(dir, "AG_Stars").sdArray[0];
    Assert.Equal(30, saved.time);
    Assert.NotNull(saved.condition);

    TestGame.Fresh(dir);
    TestGame.RegisterScenes();
    PlayTests.Start(dir, "AG_Stars");
    Game.Win();
    Engine.Tick();
    UI_StarInfoFrame[] shown = Object.FindObjectOfType<UI_WinPanel>().GetComponentsInChildren<UI_StarInfoFrame>();
    Assert.Equal(3, shown.Length);
    Assert.StartsWith("时间 ≤ 30", shown[0].text.text);
    Assert.Equal(new[] { true, false, false }, shown.Select(sif => sif.completionStatus));
  }

  /// <summary>Deleting the selected path closes its attribute panel.</summary>
  [Fact]
  public void DeletingTheSelectedPathClosesItsPanel()
  {
    EditorTests.OpenEditor();
    Press(Editor, "UI_PlacePanel/Tabs/PathTab");
    Press(Editor, "UI_PlacePanel/UI_PathPanel/CreatePathButton");
    Assert.True(Editor.ap.pap.gameObject.activeSelf);

    Press(Editor.pp.sp.List.Single().deleteButton);
    Assert.False(Editor.ap.pap.gameObject.activeSelf);
    Assert.Empty(LevelManager.CurrentLevel.pathList);
  }

  /// <summary>A unit type picked in the palette adds its 帮助信息 to the help panel; one without adds nothing; a pick
  /// after the text is edited shows the new text in the same entry; one after it is emptied, or a new game, removes it.</summary>
  [Fact]
  public void APickedUnitTypesHelpIsAddedToTheHelpPanel()
  {
    EditorTests.OpenEditor();
    UnitData brick = GameData.GetInstance().uda.GetUnitData("Brick");
    brick.helpText = "撞一下就碎";
    UI_SelectFrame other = Editor.pop.placeObject.List.First(sf => sf.obj is UnitData && sf.obj != brick);
    other.OnClick();
    Assert.False(Editor.hip.gameObject.activeSelf);

    foreach (string help in new[] { "撞一下就碎", "改过的帮助" })
    {
      brick.helpText = help;
      Editor.pop.placeObject.List.Single(sf => sf.obj == brick).OnClick();
      other.OnClick();
      Engine.Tick();
      Press(Editor.hip.grid.GetComponentsInChildren<UI_HelpInfoFrame>().Single());
      Assert.Equal(new[] { "砖块", help }, new[] { UI_InfoBox.lastCreatedInfoBox.labelText.text, UI_InfoBox.lastCreatedInfoBox.contentText.text });
    }

    brick.helpText = "";
    Editor.pop.placeObject.List.Single(sf => sf.obj == brick).OnClick();
    other.OnClick();
    Engine.Tick();
    Assert.Empty(Editor.hip.grid.GetComponentsInChildren<UI_HelpInfoFrame>());
    brick.helpText = "撞一下就碎";
    Editor.pop.placeObject.List.Single(sf => sf.obj == brick).OnClick();
    Press(Editor, "UI_Tool/CreateButton");
    Engine.Tick();
    Assert.Empty(Editor.hip.grid.GetComponentsInChildren<UI_HelpInfoFrame>());
  }

  /// <summary>A unit type with unset strings (layer, animation) opens in the object editor with every row built.</summary>
  [Fact]
  public void AUnitTypesRowsAreBuiltWithUnsetStrings()
  {
    EditorTests.OpenEditor();
    Press(Editor, "UI_Tool/ObjectEditorButton");
    UnitData brick = GameData.GetInstance().uda.GetUnitData("Brick");
    Press(Object.FindObjectsOfType<UI_ObjectSelectFrame>().Single(osf => osf.obj == brick));

    UI_ExtendedAttributesFrame[] rows = Editor.oe.ea.grid.GetComponentsInChildren<UI_ExtendedAttributesFrame>();
    Assert.Contains(rows, eaf => eaf.nameText.text == Language.GetEditorValue("layer"));
    Assert.All(rows, eaf => Assert.NotEqual("", eaf.typeText.text));
  }
}
