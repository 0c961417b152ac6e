/*
 * Drives the menus through their views, then checks the scene name, open panels, Time.timeScale,
 * PlayerPrefs and managers after each step. Most tests set up with StartMainMenu or
 * PlayTests.StartPackage. Shown finds a live panel or returns null once that panel is gone, and
 * WinLines reads the win panel's lines. After every scene change, sixty frames are run before
 * Scene.SceneName is checked. To see what was saved, some tests clear KeyManager's instance or
 * reset the engine.
 */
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
  internal static void StartMainMenu()
  {
    TestGame.ShipGames(TestGame.Fresh());
    TestGame.RegisterScenes();
    SceneManager.LoadScene("MainMenu");
    Engine.Frames(3);
  }

  static T Shown<T>() where T : Object
  {
    // FindObjectOfType returns null when no such object is loaded, which is what lets the tests
    // also assert that a panel has closed.
    return Object.FindObjectOfType<T>();
  }

  /// <summary>Clicks the button of a view's child (or of the view itself), then runs a frame.</summary>
  static string[] WinLines()
  {
    // The lines are returned in grid order: the tests read the last one as the grade and the first
    // one as the cheat notice.
    return Shown<UI_WinPanel>().grid.GetComponentsInChildren<UI_WinInfoFrame>().Select(f => f.contentText.text).ToArray();
  }

  /// <summary>
  /// This runs once per main menu button, each paired with the game id it must load. Both games
  /// must start in World mode and show the win panel while D is held.
  /// </summary>
  [Theory]
  [InlineData("GameWorldButton", "AG_World")]
  [InlineData("EditorTutorialButton", "AG_EditorTutorial")]
  public void AMainMenuButtonStartsAShippedGameInWorldModeThatIsWonAtItsGoal(string button, string game)
  {
    StartMainMenu();
    TestGame.Click(Shown<UI_MainMenu>(), button);
    Engine.Frames(60);
    Assert.Equal("Game", Scene.SceneName);
    Assert.Equal(game, GameData.GetInstance().gid.id);
    Assert.Equal(GameMode.World, Game.GetInstance().gameMode);

    PlayTests.HoldUntil(KeyCode.D, () => Shown<UI_WinPanel>(), 1000);
    Assert.NotNull(Shown<UI_WinPanel>());
  }

  [Fact]
  public void EscPausesTheGameInTheMenuWhoseButtonsResumeRestartAndReturnToTheMainMenu()
  {
    PlayTests.StartPackage();
    // The starting x is used twice: to check that holding A after Continue moved the player more
    // than 0.3 left, and that Restart put the player back to within two decimals.
    float start = PlayTests.PlayerUnit().Pos2D.x;
    TestGame.Press(KeyCode.Escape);
    Assert.True(UI_Menu.Instance.gameObject.activeSelf);
    // The pause menu stops time with timeScale 0, and Continue restores it to 1.
    Assert.Equal(0, Time.timeScale);

    TestGame.Click(UI_Menu.Instance, "Continue");
    Engine.Tick();
    Assert.False(UI_Menu.Instance.gameObject.activeSelf);
    Assert.Equal(1, Time.timeScale);

    PlayTests.Hold(KeyCode.A, 10);
    Assert.True(PlayTests.PlayerUnit().Pos2D.x < start - 0.3f);
    TestGame.Press(KeyCode.Escape);
    TestGame.Click(UI_Menu.Instance, "Restart");
    // Restart only acts after its UI_Confirmed panel is answered Yes, unlike Re on the over panel
    // further down.
    TestGame.Click(Shown<UI_Confirmed>(), "Yes");
    Engine.Frames(60);
    Assert.Equal("Game", Scene.SceneName);
    Assert.Equal(start, PlayTests.PlayerUnit().Pos2D.x, 2);
    Assert.Equal(1, Time.timeScale);

    TestGame.Press(KeyCode.Escape);
    TestGame.Click(UI_Menu.Instance, "Return");
    Engine.Frames(60);
    Assert.Equal("MainMenu", Scene.SceneName);
    Assert.NotNull(Shown<UI_MainMenu>());
  }

  /// <summary>Key set 1 (the only player's) moves through a menu with W/S and confirms with O.</summary>
  [Fact]
  public void TheMovementKeysAndTheInteractionKeyOperateThePauseMenu()
  {
    PlayTests.StartPackage();
    TestGame.Press(KeyCode.Escape);
    // The buttons' nodes find their neighbours a frame after they start
    Engine.Tick();
    // S moves from the first button to the second, which O opens as the settings menu.
    TestGame.Press(KeyCode.S);
    TestGame.Press(KeyCode.O);
    Assert.NotNull(Shown<UI_SetMenu>());

    UI_SetMenu.Instance.Close();
    // After settings closes, W returns to the first button, and O on it resumes the game, hiding
    // the pause menu.
    TestGame.Press(KeyCode.W);
    TestGame.Press(KeyCode.O);
    Assert.False(UI_Menu.Instance.gameObject.activeSelf);
  }

  [Fact]
  public void AddedPlayersWithTheirNamesAndTheCompetitiveModeReachTheGameStartedFromTheHall()
  {
    TestGame.Fresh();
    GameEditor.GetInstance().CreateGame();
    Engine.Frames(2);
    // The game is saved straight into Data.GameFilePath so that the hall's file list offers it.
    GameEditor.SaveGame("Race", Data.GameFilePath);
    TestGame.RegisterScenes();
    SceneManager.LoadScene("MainMenu");
    Engine.Frames(3);

    TestGame.Click(Shown<UI_MainMenu>(), "StartButton");
    UI_PlayerInfoPanel players = Shown<UI_PlayerInfoPanel>();
    TestGame.Click(players, "AddButton");
    TestGame.Type(players.grid.GetChild(1).GetComponent<UI_PlayerInfoFrame>().nameInputField, "Bob");
    // Deleting the second player and adding one again shows Bob in that row once more, so the
    // typed name is kept.
    TestGame.Click(players, "DeleteButton");
    TestGame.Click(players, "AddButton");
    Assert.Equal("Bob", players.grid.GetChild(1).GetComponent<UI_PlayerInfoFrame>().nameInputField.text);

    UI_GameHall hall = Shown<UI_GameHall>();
    TestGame.Click(hall, "Panel/SelectGameFileButton");
    TestGame.Click(Shown<UI_GameFileSelectFrame>());
    TestGame.Click(Shown<UI_GameFielSelectPanel>(), "Right/Confirm");
    // Dropdown value 1 is the choice that the game must start in as GameMode.Competitive.
    hall.gameModeDD.value = 1;
    TestGame.Click(hall, "Panel/StartGameButton");
    Engine.Frames(60);

    Assert.Equal("Game", Scene.SceneName);
    Assert.Equal(GameMode.Competitive, Game.GetInstance().gameMode);
    Assert.Equal(new[] { "玩家1", "Bob" }, PlayerManager.GetAllPlayer().Select(p => p.GetPlayerName()));
    Assert.NotNull(GameResourceManager.GetResourceData("Bob"));
    // Each added player gets a resource under their name, and the saved player info holds the name
    // as a quoted string.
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
    // The win panel keeps time stopped until Re or Return is clicked.
    Assert.Equal(0, Time.timeScale);

    // Re needs the Yes of a UI_Confirmed panel here, while Re on UI_Over reloads directly.
    TestGame.Click(Shown<UI_WinPanel>(), "Re");
    TestGame.Click(Shown<UI_Confirmed>(), "Yes");
    Engine.Frames(60);
    Assert.Equal("Game", Scene.SceneName);
    Assert.Null(Shown<UI_WinPanel>());
    Assert.True(Game.GetInstance().IsStart);

    Game.Win();
    Engine.Tick();
    TestGame.Click(Shown<UI_WinPanel>(), "Return");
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

    TestGame.Click(Shown<UI_Over>(), "Re");
    Engine.Frames(60);
    Assert.Equal("Game", Scene.SceneName);
    Assert.Null(Shown<UI_Over>());
    Assert.True(Game.GetInstance().IsStart);

    Game.Over();
    Engine.Tick();
    TestGame.Click(Shown<UI_Over>(), "Quit");
    Engine.Frames(60);
    Assert.Equal("MainMenu", Scene.SceneName);
  }

  [Fact]
  public void TheConfirmKeyOpensTheChatWhoseCheatsAddGoldAndWin()
  {
    PlayTests.StartPackage();
    InputField chat = Shown<UI_InfoInputBox>().inputField;
    // The first Return opens the chat box, and the next Return submits the typed line and hides
    // the box again.
    TestGame.Press(KeyCode.Return);
    Assert.True(chat.gameObject.activeSelf);
    TestGame.Type(chat, "gei Gold 5");
    TestGame.Press(KeyCode.Return);
    Assert.False(chat.gameObject.activeSelf);
    Assert.Equal(5, GameResourceManager.GetResourceData("Gold").value);

    TestGame.Press(KeyCode.Return);
    TestGame.Type(chat, "zeinan");
    TestGame.Press(KeyCode.Return);
    // The second cheat wins the game, and the win panel's first line then reads 作弊！.
    Assert.Equal("作弊！", WinLines()[0]);
  }

  [Fact]
  public void SettingsAreSavedOnCloseAndShownAgainAfterARestart()
  {
    StartMainMenu();
    TestGame.Click(Shown<UI_MainMenu>(), "SetButton");
    UI_SetMenu set = UI_SetMenu.Instance;
    set.musicSlider.value = 0.25f;
    set.soundSlider.value = 0.5f;
    set.fullScreenDisplayToggle.isOn = true;
    // The slider applies the volume to the playing music at once, before anything is saved.
    Assert.Equal(0.25f, MusicManager.GetCurrentBGMusic().volume);
    TestGame.Click(set, "Close");
    // The values are written only when Close is clicked, and the toggle is stored as the string
    // "True".
    Assert.Equal(0.25f, PlayerPrefs.GetFloat(UI_SetMenu.MUSIC_SIZE_KEY));
    Assert.Equal(0.5f, PlayerPrefs.GetFloat(UI_SetMenu.SOUND_SIZE_KEY));
    Assert.Equal("True", PlayerPrefs.GetString(UI_SetMenu.FULL_SCREEN_DISPLAY));

    // The program started again with the same data
    Engine.Reset();
    TestGame.Forget(typeof(MusicManager), "isDestroy");
    SceneManager.LoadScene("MainMenu");
    Engine.Frames(3);
    TestGame.Click(Shown<UI_MainMenu>(), "SetButton");
    Assert.Equal(0.25f, UI_SetMenu.Instance.musicSlider.value);
    Assert.Equal(0.5f, UI_SetMenu.Instance.soundSlider.value);
  }

  [Fact]
  public void TheKeySetPanelRenamesAndRebindsAKeySetAndSavesIt()
  {
    StartMainMenu();
    TestGame.Click(Shown<UI_MainMenu>(), "SetButton");
    TestGame.Click(UI_SetMenu.Instance, "KeySet");
    Engine.Tick();
    UI_KeySetPanel panel = Shown<UI_KeySetPanel>();
    TestGame.Type(panel.nameInputField, "左手");
    // The slot is picked by ControlKey.Jump as an index, and the next key pressed, K, becomes its
    // binding.
    TestGame.Click(panel.keyCodeSp.List[(int)ControlKey.Jump]);
    TestGame.Press(KeyCode.K);
    TestGame.Click(panel, "Save");

    TestGame.Forget(typeof(KeyManager), "instance");
    Key key = KeyManager.GetInstance().list[0];
    Assert.Equal("左手", key.Name);
    Assert.Equal("K", key.GetKeyCodeName((int)ControlKey.Jump));
    // Up still reads W, so rebinding one slot leaves the rest of the set unchanged.
    Assert.Equal("W", key.GetKeyCodeName((int)ControlKey.Up));
  }

  [Fact]
  public void TheLevelsMusicReplacesTheMenuMusicAtTheSavedVolume()
  {
    TestGame.ShipGames(TestGame.Fresh());
    // The volume is saved before the menu loads, so the level's music must take it from
    // PlayerPrefs.
    PlayerPrefs.SetFloat(UI_SetMenu.MUSIC_SIZE_KEY, 0.4f);
    TestGame.RegisterScenes();
    SceneManager.LoadScene("MainMenu");
    Engine.Frames(3);
    Assert.Equal("MainMenu", MusicManager.GetCurrentBGMusic().clip.name);

    TestGame.Click(Shown<UI_MainMenu>(), "EditorTutorialButton");
    Engine.Frames(60);
    AudioSource bgm = MusicManager.GetCurrentBGMusic();
    Assert.Equal("GameWorld", bgm.clip.name);
    Assert.True(bgm.isPlaying);
    // The level music plays at the saved 0.4, not at any default volume.
    Assert.Equal(0.4f, bgm.volume);
  }
}
