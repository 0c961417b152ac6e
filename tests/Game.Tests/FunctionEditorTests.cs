using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The function editor's function-list parameters, the × of a list entry, and the comparison that
/// keeps conditions out of its own parameters only.
/// </summary>
public class FunctionEditorTests
{
  /// <summary>A parameter link of the function's text clicked and an item of the offered values chosen.</summary>
  static void Link(UI_FunctionEditor fe, int parameter, string item)
  {
    fe.valueText.selectedHref = parameter;
    TestGame.Click(fe.valueText);
    TestGame.Click(Object.FindObjectsOfType<UI_SelectFrame>().First(f => f.value == item).button);
  }

  /// <summary>A function added to the shown function-list editor (through the editor on top).</summary>
  static void Add(UI_FunctionArrayEditor fae, string function)
  {
    TestGame.Click(fae, "Add");
    UI_FunctionEditor fe = UIManager.CurrentUI.GetComponent<UI_FunctionEditor>();
    ScriptTests.Pick(fe, "] - " + function);
    TestGame.Click(fe, "Yes");
  }

  /// <summary>J47: 注册触发器 shows a row per function list; it is refused until they are set, each row opens its list editor, and the lists come back with the function.</summary>
  [Fact]
  public void AnActionWithFunctionListsIsConfirmedOnceItsListsAreSetThroughTheirRows()
  {
    EditorTests.OpenEditor();
    FunctionData picked = null;
    UI_FunctionEditor fe = UI_FunctionEditor.Create(fd => picked = fd);
    Engine.Tick();
    ScriptTests.Pick(fe, "] - 注册触发器");
    UI_VarFrame[] rows = fe.grid.GetComponentsInChildren<UI_VarFrame>();
    Assert.Equal(new[] { "e", "c", "a" }, rows.Select(r => r.vd.name));
    TestGame.Click(fe, "Yes");
    Assert.Null(picked);

    foreach (UI_VarFrame row in rows)
    {
      TestGame.Click(row);
      UI_FunctionArrayEditor fae = ScriptTests.Shown<UI_FunctionArrayEditor>();
      if (row.vd.name == "a") Add(fae, "胜利");
      TestGame.Click(fae, "Yes");
    }
    Assert.Equal("a：胜利", rows[2].text.text);
    TestGame.Click(fe, "Yes");
    Assert.Equal("RegisterTrigger", picked.name);
    ActionDataArray ada = Assert.IsType<ActionDataArray>(picked.varDataArray[2].Get());
    Assert.Equal("Win", Assert.Single(ada.fdArray).name);
    Assert.IsType<ConditionDataArray>(picked.varDataArray[1].Get());
  }

  /// <summary>J48: the × of an entry removes that entry alone from the list.</summary>
  [Fact]
  public void AnEntryIsRemovedByItsDeleteButton()
  {
    EditorTests.OpenEditor();
    VarData action = new VarData();
    action.SetType(typeof(ActionDataArray));
    action.Set();
    UI_FunctionArrayEditor fae = ScriptTests.Shown<UI_FunctionArrayEditor>();
    Add(fae, "暂停");
    Add(fae, "胜利");
    TestGame.Click(fae.grid.GetComponentsInChildren<UI_FunctionFrame>()[0], "Delete");
    TestGame.Click(fae, "Yes");
    Assert.Equal("Win", Assert.Single(((ActionDataArray)action.Get()).fdArray).name);
  }

  /// <summary>J47: 布尔比较 is confirmed with its parameters set through its links; the next condition editor lists the conditions again.</summary>
  [Fact]
  public void ABooleanComparisonIsConfirmedAndALaterConditionEditorStillListsConditions()
  {
    EditorTests.OpenEditor();
    FunctionData picked = null;
    UI_FunctionEditor fe = UI_FunctionEditor.Create(fd => picked = fd);
    fe.isCondition = true;
    Engine.Tick();
    ScriptTests.Pick(fe, "布尔比较");
    Link(fe, 0, "true");
    Link(fe, 1, "!=");
    Link(fe, 2, "false");
    TestGame.Click(fe, "Yes");
    Assert.True((bool)picked.Run());

    fe = UI_FunctionEditor.Create(fd => picked = fd);
    fe.isCondition = true;
    Engine.Tick();
    Assert.Contains("[条件] - 布尔比较", fe.functionSelectFrame.options.Select(o => o.text));
  }

  /// <summary>Value texts: each 关卡大小 function names its own side, and an array value lists its items by name.</summary>
  [Fact]
  public void ValueTextsNameTheLevelSideAndListAnArraysItems()
  {
    EditorTests.OpenEditor();
    string[] sides = new[] { "Left", "Right", "Up", "Down" }.Select(s =>
      new FunctionData(FunctionManager.GetFunctionInfos(null).First(f => f.Name == "GetLevel" + s + "Size")).GetValueText()).ToArray();
    Assert.Equal(new[] { "Null的左大小", "Null的右大小", "Null的上大小", "Null的下大小" }, sides);

    SkillData[] sds = GameData.GetInstance().sda.GetAllDataArray<SkillData>().Take(2).ToArray();
    VarData vd = new VarData();
    vd.Set("sads", typeof(SkillAssociationData[]), sds.Select(SkillAssociationData.Create).ToArray());
    Assert.Equal(sds[0].name + "，" + sds[1].name, vd.GetValueText());
  }
}
