using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The menus as the user meets them: the main menu with the shipped games, the game hall, the pause,
/// win and lose panels, the chat box, settings and key bindings. Buttons are clicked through their
/// views, keys pressed over frames.
/// </summary>
public class MenuTests
{
  /// <summary>The program started at its main menu, the shipped games bundled beside it.</summary>
  static void StartMainMenu()
  {
    TestGame.ShipGames(TestGame.Fresh());
    TestGame.RegisterScenes();
    SceneManager.LoadScene("MainMenu");
    Engine.Frames(3);
  }

  static T Shown<T>() where T : Object
  {
    return Object.FindObjectOfType<T>();
  }

  /// <summary>Clicks the button of a view's child (or of the view itself), then runs a frame.</summary>
  static void Click(Component view, string button = null)
  {
    Transform t = button == null ? view.transform : view.transform.Find(button);
    t.GetComponent<Button>().OnPointerClick(new PointerEventData(EventSystem.current));
    Engine.Tick();
  }

  static void Press(KeyCode key)
  {
    Input.SetKey(key, true);
    Engine.Tick();
    Input.SetKey(key, false);
    Engine.Tick();
  }

  /// <summary>Types into an input field and ends the edit, as the player's "type" command does.</summary>
  static void Type(InputField field, string text)
  {
    field.text = text;
    field.onEndEdit.Invoke(text);
  }

  static string[] WinLines()
  {
    return Shown<UI_WinPanel>().grid.GetComponentsInChildren<UI_WinInfoFrame>().Select(f => f.contentText.text).ToArray();
  }

  [Theory]
  [InlineData("GameWorldButton", "AG_World")]
  [InlineData("EditorTutorialButton", "AG_EditorTutorial")]
  public void AMainMenuButtonStartsAShippedGameInWorldModeThatIsWonAtItsGoal(string button, string game)
  {
    StartMainMenu();
    Click(Shown<UI_MainMenu>(), button);
    Engine.Frames(60);
    Assert.Equal("Game", Scene.SceneName);
    Assert.Equal(game, GameData.GetInstance().gid.id);
    Assert.Equal(GameMode.World, Game.GetInstance().gameMode);

    Input.SetKey(KeyCode.D, true);
    for (int i = 0; i < 1000 && !Shown<UI_WinPanel>(); i++) Engine.Tick();
    Input.SetKey(KeyCode.D, false);
    Assert.NotNull(Shown<UI_WinPanel>());
  }

  [Fact]
  public void EscPausesTheGameInTheMenuWhoseButtonsResumeRestartAndReturnToTheMainMenu()
  {
    PlayTests.StartPackage();
    float start = PlayTests.PlayerUnit().Pos2D.x;
    Press(KeyCode.Escape);
    Assert.True(UI_Menu.Instance.gameObject.activeSelf);
    Assert.Equal(0, Time.timeScale);

    Click(UI_Menu.Instance, "Continue");
    Engine.Tick();
    Assert.False(UI_Menu.Instance.gameObject.activeSelf);
    Assert.Equal(1, Time.timeScale);

    PlayTests.Hold(KeyCode.A, 10);
    Assert.True(PlayTests.PlayerUnit().Pos2D.x < start - 0.3f);
    Press(KeyCode.Escape);
    Click(UI_Menu.Instance, "Restart");
    Click(Shown<UI_Confirmed>(), "Yes");
    Engine.Frames(60);
    Assert.Equal("Game", Scene.SceneName);
    Assert.Equal(start, PlayTests.PlayerUnit().Pos2D.x, 2);
    Assert.Equal(1, Time.timeScale);

    Press(KeyCode.Escape);
    Click(UI_Menu.Instance, "Return");
    Engine.Frames(60);
    Assert.Equal("MainMenu", Scene.SceneName);
    Assert.NotNull(Shown<UI_MainMenu>());
  }

  /// <summary>Key set 1 (the only player's) moves through a menu with W/S and confirms with O.</summary>
  [Fact]
  public void TheMovementKeysAndTheInteractionKeyOperateThePauseMenu()
  {
    PlayTests.StartPackage();
    Press(KeyCode.Escape);
    // The buttons' nodes find their neighbours a frame after they start
    Engine.Tick();
    Press(KeyCode.S);
    Press(KeyCode.O);
    Assert.NotNull(Shown<UI_SetMenu>());

    UI_SetMenu.Instance.Close();
    Press(KeyCode.W);
    Press(KeyCode.O);
    Assert.False(UI_Menu.Instance.gameObject.activeSelf);
  }

  [Fact]
  public void AddedPlayersWithTheirNamesAndTheCompetitiveModeReachTheGameStartedFromTheHall()
  {
    TestGame.Fresh();
    GameEditor.GetInstance().CreateGame();
    Engine.Frames(2);
    GameEditor.SaveGame("Race", Data.GameFilePath);
    TestGame.RegisterScenes();
    SceneManager.LoadScene("MainMenu");
    Engine.Frames(3);

    Click(Shown<UI_MainMenu>(), "StartButton");
    UI_PlayerInfoPanel players = Shown<UI_PlayerInfoPanel>();
    Click(players, "AddButton");
    Type(players.grid.GetChild(1).GetComponent<UI_PlayerInfoFrame>().nameInputField, "Bob");
    Click(players, "DeleteButton");
    Click(players, "AddButton");
    Assert.Equal("Bob", players.grid.GetChild(1).GetComponent<UI_PlayerInfoFrame>().nameInputField.text);

    UI_GameHall hall = Shown<UI_GameHall>();
    Click(hall, "Panel/SelectGameFileButton");
    Click(Shown<UI_GameFileSelectFrame>());
    Click(Shown<UI_GameFielSelectPanel>(), "Right/Confirm");
    hall.gameModeDD.value = 1;
    Click(hall, "Panel/StartGameButton");
    Engine.Frames(60);

    Assert.Equal("Game", Scene.SceneName);
    Assert.Equal(GameMode.Competitive, Game.GetInstance().gameMode);
    Assert.Equal(new[] { "玩家1", "Bob" }, PlayerManager.GetAllPlayer().Select(p => p.GetPlayerName()));
    Assert.NotNull(GameResourceManager.GetResourceData("Bob"));
    Assert.Contains("\"Bob\"", PlayerPrefs.GetString(PlayerInfoManager.SAVE_NAME));
  }

  [Fact]
  public void WinningShowsTheGradeAndTheWinPanelReplaysOrReturnsToTheMainMenu()
  {
    PlayTests.StartPackage();
    // No death, no save point, under a second: every goal but a collected star, 6 of 7 stars
    Game.Win();
    Engine.Tick();
    Assert.Equal("最终评分：SS", WinLines().Last());
    Assert.Equal(0, Time.timeScale);

    Click(Shown<UI_WinPanel>(), "Re");
    Click(Shown<UI_Confirmed>(), "Yes");
    Engine.Frames(60);
    Assert.Equal("Game", Scene.SceneName);
    Assert.Null(Shown<UI_WinPanel>());
    Assert.True(Game.GetInstance().IsStart);

    Game.Win();
    Engine.Tick();
    Click(Shown<UI_WinPanel>(), "Return");
    Engine.Frames(60);
    Assert.Equal("MainMenu", Scene.SceneName);
  }

  [Fact]
  public void LosingShowsTheOverPanelThatRetriesOrQuitsToTheMainMenu()
  {
    PlayTests.StartPackage();
    Game.Over();
    Engine.Tick();
    Assert.NotNull(Shown<UI_Over>());
    Assert.Equal(0, Time.timeScale);

    Click(Shown<UI_Over>(), "Re");
    Engine.Frames(60);
    Assert.Equal("Game", Scene.SceneName);
    Assert.Null(Shown<UI_Over>());
    Assert.True(Game.GetInstance().IsStart);

    Game.Over();
    Engine.Tick();
    Click(Shown<UI_Over>(), "Quit");
    Engine.Frames(60);
    Assert.Equal("MainMenu", Scene.SceneName);
  }

  [Fact]
  public void TheConfirmKeyOpensTheChatWhoseCheatsAddGoldAndWin()
  {
    PlayTests.StartPackage();
    InputField chat = Shown<UI_InfoInputBox>().inputField;
    Press(KeyCode.Return);
    Assert.True(chat.gameObject.activeSelf);
    Type(chat, "gei Gold 5");
    Press(KeyCode.Return);
    Assert.False(chat.gameObject.activeSelf);
    Assert.Equal(5, GameResourceManager.GetResourceData("Gold").value);

    Press(KeyCode.Return);
    Type(chat, "zeinan");
    Press(KeyCode.Return);
    Assert.Equal("作弊！", WinLines()[0]);
  }

  [Fact]
  public void SettingsAreSavedOnCloseAndShownAgainAfterARestart()
  {
    StartMainMenu();
    Click(Shown<UI_MainMenu>(), "SetButton");
    UI_SetMenu set = UI_SetMenu.Instance;
    set.musicSlider.value = 0.25f;
    set.soundSlider.value = 0.5f;
    set.fullScreenDisplayToggle.isOn = true;
    Assert.Equal(0.25f, MusicManager.GetCurrentBGMusic().volume);
    Click(set, "Close");
    Assert.Equal(0.25f, PlayerPrefs.GetFloat(UI_SetMenu.MUSIC_SIZE_KEY));
    Assert.Equal(0.5f, PlayerPrefs.GetFloat(UI_SetMenu.SOUND_SIZE_KEY));
    Assert.Equal("True", PlayerPrefs.GetString(UI_SetMenu.FULL_SCREEN_DISPLAY));

    // The program started again with the same data
    Engine.Reset();
    TestGame.Forget(typeof(MusicManager), "isDestroy");
    SceneManager.LoadScene("MainMenu");
    Engine.Frames(3);
    Click(Shown<UI_MainMenu>(), "SetButton");
    Assert.Equal(0.25f, UI_SetMenu.Instance.musicSlider.value);
    Assert.Equal(0.5f, UI_SetMenu.Instance.soundSlider.value);
  }

  [Fact]
  public void TheKeySetPanelRenamesAndRebindsAKeySetAndSavesIt()
  {
    StartMainMenu();
    Click(Shown<UI_MainMenu>(), "SetButton");
    Click(UI_SetMenu.Instance, "KeySet");
    Engine.Tick();
    UI_KeySetPanel panel = Shown<UI_KeySetPanel>();
    Type(panel.nameInputField, "左手");
    Click(panel.keyCodeSp.List[(int)ControlKey.Jump]);
    Press(KeyCode.K);
    Click(panel, "Save");

    TestGame.Forget(typeof(KeyManager), "instance");
    Key key = KeyManager.GetInstance().list[0];
    Assert.Equal("左手", key.Name);
    Assert.Equal("K", key.GetKeyCodeName((int)ControlKey.Jump));
    Assert.Equal("W", key.GetKeyCodeName((int)ControlKey.Up));
  }

  [Fact]
  public void TheLevelsMusicReplacesTheMenuMusicAtTheSavedVolume()
  {
    TestGame.ShipGames(TestGame.Fresh());
    PlayerPrefs.SetFloat(UI_SetMenu.MUSIC_SIZE_KEY, 0.4f);
    TestGame.RegisterScenes();
    SceneManager.LoadScene("MainMenu");
    Engine.Frames(3);
    Assert.Equal("MainMenu", MusicManager.GetCurrentBGMusic().clip.name);

    Click(Shown<UI_MainMenu>(), "EditorTutorialButton");
    Engine.Frames(60);
    AudioSource bgm = MusicManager.GetCurrentBGMusic();
    Assert.Equal("GameWorld", bgm.clip.name);
    Assert.True(bgm.isPlaying);
    Assert.Equal(0.4f, bgm.volume);
  }
}
