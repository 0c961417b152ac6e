using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// A placed unit's own skill values (技能 tab, the skill's rows in the object attributes editor) and
/// pointers (指向), set in the level editor, saved and played by 测试.
/// </summary>
public class SkillEditTests
{
  static UI_PlaceUnitAttributePanel Puap
  {
    get { return UI_GameEditor.GetInstance().ap.puap; }
  }

  static void Choose(string value)
  {
    EditorTests.Click(Object.FindObjectsOfType<UI_SelectFrame>().First(sf => sf.value != null && sf.value.EndsWith(value)).button);
  }

  /// <summary>A brick placed at the point and selected; 添加技能 in the 技能 tab gives it the skill.</summary>
  static void Brick(Vector2 at, string skill)
  {
    EditorTests.Pick(KeyCode.Q, KeyCode.Alpha1);
    EditorTests.ClickAt(at);
    TestGame.Press(KeyCode.Space);
    EditorTests.ClickAt(at);
    EditorTests.Click(Puap.sp.List.Single(sf => sf.text.text == "技能").button);
    TestGame.Click(Puap.sa, "AddSkillButton");
    Choose("(" + skill + ")");
  }

  /// <summary>The skill clicked in the list opens its rows; the row is clicked (and for a value, "输入..." typed).</summary>
  static void Row(string row, string value = null)
  {
    EditorTests.Click(Puap.sa.sp.List.Last().button);
    UI_ObjectAttributesEditor oae = UI_GameEditor.GetInstance().oae;
    EditorTests.Click(oae.GetComponentsInChildren<UI_ButtonNode>().Single(n => n.text && n.text.text.StartsWith(row + "：")).rowRt.GetComponent<Button>());
    if (value == null) return;
    Choose("输入...");
    UI_TextInputBox box = Object.FindObjectOfType<UI_TextInputBox>();
    box.inputField.text = value;
    TestGame.Click(box, "Confirm");
  }

  static void CloseRows()
  {
    TestGame.Click(UI_GameEditor.GetInstance().oae, "CloseButton");
  }

  /// <summary>Saved under the name, then 测试 plays it.</summary>
  static void SaveAndTest(string name)
  {
    EditorTests.Click(EditorTests.Control("UI_Tool/SaveButton"));
    TestGame.Type(UI_GameEditor.GetInstance().sgp.gameFileNameIF, name);
    EditorTests.Click(EditorTests.Control("UI_SaveGamePanel/SaveButton"));
    EditorTests.Click(EditorTests.Control("UI_Tool/TestButton"));
    Engine.Frames(80);
    Assert.Equal("Game", Scene.SceneName);
  }

  static T InGame<T>() where T : Skill
  {
    return Object.FindObjectsOfType<T>().Single(s => s.unit);
  }

  /// <summary>J38: a sign's 内容 typed in its skill's rows is the text of its skill in the game.</summary>
  [Fact]
  public void ASignsOwnTextReachesTheGame()
  {
    EditorTests.OpenEditor();
    Brick(Camera.main.transform.position, "SK_DialogBox");
    Row("内容", "向右走");
    CloseRows();

    SaveAndTest("Sign");
    Assert.Equal("向右走", InGame<SK_DialogBox>().content);
  }

  /// <summary>J22: each of two portals selected, 指向 and a click on the other: in the game each sends to the other.</summary>
  [Fact]
  public void TwoPortalsPointedAtEachOtherSendToEachOther()
  {
    EditorTests.OpenEditor();
    Vector2 a = Camera.main.transform.position, b = a + new Vector2(4 * EditorTests.Cell.x, 0);
    Brick(a, "SK_Portal");
    Brick(b, "SK_Portal");
    EditorTests.Click(Puap.pua.pointButton);
    EditorTests.ClickAt(a);
    EditorTests.ClickAt(a);
    EditorTests.Click(Puap.pua.pointButton);
    EditorTests.ClickAt(b);
    Assert.NotNull(Object.FindObjectOfType<UI_Pointing>());

    SaveAndTest("Portals");
    SK_Portal[] portals = Object.FindObjectsOfType<SK_Portal>().Where(s => s.unit).ToArray();
    Assert.Equal(2, portals.Length);
    Assert.Same(portals[1].unit, portals[0].targetUnit);
    Assert.Same(portals[0].unit, portals[1].targetUnit);
  }

  /// <summary>J32: a line mover's 移动速度 set in its rows moves it at that speed in the game.</summary>
  [Fact]
  public void AMoversOwnSpeedMovesItInTheGame()
  {
    EditorTests.OpenEditor();
    Brick(Camera.main.transform.position, "SK_LineMove");
    Row("移动速度", "2");
    CloseRows();

    SaveAndTest("Mover");
    SK_LineMove mover = InGame<SK_LineMove>();
    float y = mover.unit.Pos2D.y;
    Engine.Frames(50);
    Assert.Equal(y + 2, mover.unit.Pos2D.y, 1);
  }

  /// <summary>J35: a pad's 动作 made in the function-list editor (添加资源 Gold 1) adds gold when the player lands on it.</summary>
  [Fact]
  public void APadsActionListAddsGoldWhenThePlayerLandsOnIt()
  {
    EditorTests.OpenEditor();
    Vector2 at = Camera.main.transform.position;
    Brick(at - new Vector2(0, EditorTests.Cell.y), "SK_RunAction");
    Row("动作");
    UI_FunctionArrayEditor fae = Object.FindObjectOfType<UI_FunctionArrayEditor>();
    TestGame.Click(fae, "Add");
    UI_FunctionEditor fe = Object.FindObjectOfType<UI_FunctionEditor>();
    ScriptTests.Pick(fe, "添加资源");
    ScriptTests.Enter(fe, 0, "Gold");
    ScriptTests.Enter(fe, 1, "1");
    TestGame.Click(fe, "Yes");
    TestGame.Click(fae, "Yes");
    CloseRows();
    EditorTests.Pick(KeyCode.R, KeyCode.Alpha1);
    EditorTests.ClickAt(at);

    SaveAndTest("Pad");
    Assert.Equal(1, GameResourceManager.GetResourceData("Gold").value);
  }
}
