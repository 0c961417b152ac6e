using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The menus driven by key set 1 alone (W/S/A/D move, O confirms), through the nodes and links of their views.
/// </summary>
public class MenuKeyTests
{
  static void Press(params KeyCode[] keys)
  {
    foreach (KeyCode k in keys) TestGame.Press(k);
  }

  /// <summary>The main menu's 设置 reached by keys: four down from 开始游戏, then O.</summary>
  static UI_SetMenu OpenSettings()
  {
    MenuTests.StartMainMenu();
    Press(KeyCode.S, KeyCode.S, KeyCode.S, KeyCode.S, KeyCode.O);
    return UI_SetMenu.Instance;
  }

  [Fact]
  public void KeysAloneStartAGameFromTheMainMenuThroughTheHall()
  {
    MenuTests.StartMainMenu();
    // 开始游戏, 选择游戏, the folder 官方, down to 编辑器教程 and into it, down to its game and confirm
    Press(KeyCode.O, KeyCode.O, KeyCode.O, KeyCode.S, KeyCode.O, KeyCode.S, KeyCode.O);
    // down past the mode dropdown to 开始游戏
    Press(KeyCode.S, KeyCode.S, KeyCode.O);
    Engine.Frames(60);
    Assert.Equal("Game", Scene.SceneName);
  }

  /// <summary>O on a package that cannot be loaded, as on its hidden 确定, leaves the panel open and the hall without a game.</summary>
  [Fact]
  public void KeysConfirmingAnIncompletePackageLeaveTheHallWithoutAGame()
  {
    MenuTests.StartMainMenu();
    string broken = System.IO.Path.Combine(Data.GameFilePath, "AG_Broken");
    System.IO.Directory.CreateDirectory(broken);
    System.IO.File.WriteAllText(System.IO.Path.Combine(broken, "GameInfoData.AG"), "{\"id\": \"Broken\"}");
    // 开始游戏, 选择游戏, down past the folder 官方 to AG_Broken, which has only its GameInfoData (its
    // info box 无法载入游戏 closed with O), and confirm it
    Press(KeyCode.O, KeyCode.O, KeyCode.S, KeyCode.O, KeyCode.O);
    Assert.NotNull(Object.FindObjectOfType<UI_GameFielSelectPanel>());
    Assert.False(Object.FindObjectOfType<UI_GameHall>().startGameButton.gameObject.activeSelf);
  }

  /// <summary>"输入..." of a parameter's select panel opens a text box on top as the panel closes; O on its 确定 ends the input once.</summary>
  [Fact]
  public void ATextBoxOpenedAsItsSelectPanelClosesTakesEachKeyOnce()
  {
    EditorTests.OpenEditor();
    UI_FunctionEditor fe = UI_FunctionEditor.Create(fd => { });
    Engine.Tick();
    ScriptTests.Pick(fe, "添加资源");
    fe.valueText.selectedHref = 1;
    TestGame.Click(fe.valueText);
    TestGame.Click(Object.FindObjectsOfType<UI_SelectFrame>().First(f => f.value == "输入...").button);
    int ends = 0;
    EventManager.GetInstance().E_OnTextInputBoxInputEnd += () => ends++;
    Object.FindObjectOfType<UI_TextInputBox>().inputField.text = "3";
    Press(KeyCode.O);
    Assert.Equal(1, ends);
  }

  [Fact]
  public void AVolumeIsLoweredByHoldingLeftOnItsSlider()
  {
    OpenSettings();
    Input.SetKey(KeyCode.A, true);
    Engine.Frames(20);
    Input.SetKey(KeyCode.A, false);
    Engine.Tick();
    Assert.InRange(MusicManager.GetInstance().MusicVolume, 0.3f, 0.9f);
  }

  [Fact]
  public void AResolutionIsChosenFromTheOpenedListOfItsDropdown()
  {
    UI_SetMenu set = OpenSettings();
    // down to the resolution, open its list (on its first item), down one, choose
    Press(KeyCode.S, KeyCode.S, KeyCode.O, KeyCode.S, KeyCode.O);
    Assert.Equal("1280x720", set.resolutionDropdown.captionText.text);
    Assert.Equal(1280, Screen.width);
    Assert.Null(set.resolutionDropdown.transform.Find("Dropdown List"));
  }

  [Fact]
  public void TheKeySetPanelTakesTheKeysFromTheSettingsBehindIt()
  {
    OpenSettings();
    Press(KeyCode.S, KeyCode.S, KeyCode.S, KeyCode.S, KeyCode.O);
    // O on the panel's 新建, not on 按键控制 behind it
    Press(KeyCode.O);
    Assert.Single(Object.FindObjectsOfType<UI_KeySetPanel>());
    Assert.Equal(3, KeyManager.GetInstance().list.Count);
  }
}
