using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The shipped world's stages (AG_World with AG_WL_1, AG_WL_2) and the editor tutorial's editor level
/// (AG_EditorTutorial with AG_ET_1), entered from the main menu.
/// </summary>
public class WorldStageTests
{
  static void FromMainMenu(string button)
  {
    TestGame.ShipGames(TestGame.Fresh());
    TestGame.Forget(typeof(EditorManager), "editorData");
    TestGame.RegisterScenes();
    SceneManager.LoadScene("MainMenu");
    Engine.Frames(3);
    TestGame.Click(Object.FindObjectOfType<UI_MainMenu>(), button);
    Engine.Frames(60);
  }

  static SK_LoadGame Entrance(string game)
  {
    return Object.FindObjectsOfType<SK_LoadGame>().Single(e => e.gameName == game);
  }

  /// <summary>Walks right to the stage's entrance and enters it with the interaction key.</summary>
  static void Enter(string game)
  {
    Unit player = PlayTests.PlayerUnit(), e = Entrance(game).unit;
    PlayTests.HoldUntil(KeyCode.D, () => player.uc.GetAllCollisionUnit().Contains(e), 200);
    PlayTests.Hold(KeyCode.O, 1);
    Engine.Frames(60);
  }

  static string[] Palette()
  {
    return UI_GameEditor.GetInstance().pop.placeObject.List.Select(sf => sf.obj).OfType<UnitData>().Select(ud => ud.id).ToArray();
  }

  /// <summary>J23, J46, J57: stage 2 is locked until stage 1 is won; back on the map it is open, stage 1 is cleared for the hall and its editor units are unlocked.</summary>
  [Fact]
  public void TheFirstStageWonOpensTheSecondAndUnlocksItsEditorUnits()
  {
    FromMainMenu("GameWorldButton");
    Assert.Equal(TextData.GetText("@<LevelLock>"), Entrance("WL_2").GetPromptText());
    Enter("WL_1");
    Assert.Equal("WL_1", GameData.GetInstance().egid.id);
    PlayTests.HoldUntil(KeyCode.D, () => Object.FindObjectOfType<UI_WinPanel>(), 300);
    Engine.Frames(30);
    TestGame.Click(Object.FindObjectOfType<UI_WinPanel>().returnButton);
    Engine.Frames(60);
    TestGame.Click(Object.FindObjectOfType<UI_UnlockPanel>().OKButton);
    Engine.Frames(30);

    Assert.Equal("AG_World", GameData.GetInstance().gid.GetFileName());
    Assert.Equal(TextData.GetText("@<InteractionLoadGame>"), Entrance("WL_2").GetPromptText());
    Assert.NotNull(GameArchive.Load(GameWorld.gameWorldData).GetClearanceData("WL_1"));
    Assert.Equal(new[] { "Brick_Danger", "Brick_Hide" }, EditorManager.ED.availableDataDic[typeof(UnitData).ToString()].Select(ad => ad.id));
  }

  /// <summary>
  /// J5, J8, J36: the tutorial's editor level, back in the editor, offers the unit it allows; one placed
  /// over the pit is saved to 编辑器教程相关 by 测试 and played; 重置 brings back the official level, which
  /// 保存 then keeps.
  /// </summary>
  [Fact]
  public void TheEditorLevelIsEditedTestedResetAndSaved()
  {
    FromMainMenu("EditorTutorialButton");
    Enter("ET_1");
    TestGame.Press(KeyCode.Escape);
    TestGame.Click(UI_Menu.Instance.returnToEditorButton);
    Engine.Frames(60);
    UI_GameEditor editor = UI_GameEditor.GetInstance();
    Assert.Equal(new[] { "Brick" }, Palette());

    TestGame.Click(editor.pop.placeObject.List[0].button);
    EditorTests.ClickAt(new Vector2(8, 1.28f));
    TestGame.Click(editor.testButton);
    Engine.Frames(60);
    Assert.Equal("Game", Scene.SceneName);
    Assert.Equal(3, LevelManager.CurrentLevel.GetAllUnit().Count(u => u.UD.id == "Brick"));
    Assert.Equal(5, GameEditor.GameFileToGameData(Data.GameWorldLevelSavePath, "AG_ET_1").lda.ldArray[0].puda.pudArray.Length);

    TestGame.Press(KeyCode.Escape);
    TestGame.Click(UI_Menu.Instance.returnToEditorButton);
    Engine.Frames(60);
    TestGame.Click(UI_GameEditor.GetInstance().resettingButton);
    Engine.Frames(5);
    Assert.Equal(2, PlaceUnitManager.GetPlaceUnitCount(GameData.GetInstance().uda.GetUnitData("Brick")));
    TestGame.Click(UI_GameEditor.GetInstance(), "UI_Tool/SaveButton");
    Assert.Equal(4, GameEditor.GameFileToGameData(Data.GameWorldLevelSavePath, "AG_ET_1").lda.ldArray[0].puda.pudArray.Length);
  }

  /// <summary>J46: an editor level offers the units it allows and the unlocked ones; an unlock keeps only its own list.</summary>
  [Fact]
  public void AnEditorLevelOffersItsOwnAndTheUnlockedUnits()
  {
    TestGame.Fresh();
    TestGame.Forget(typeof(EditorManager), "editorData");
    GameEditor.GetInstance().CreateGame();
    Engine.Frames(2);
    new GameObject("Canvas").AddComponent<Canvas>();
    Game.gli.loadMode = GameLoadInfo.GameLoadMode.World;
    GameData.GetInstance().Gatd.ead.isEditorLevel = true;
    GameData.GetInstance().Gatd.ead.canUseUnitData = new[] { "Brick" };

    EditorManager.UnlockAvailableData(typeof(UnitData), new[] { new EditorManager.AvailableData("Spring") });
    Assert.Equal(new[] { "Brick", "Spring" }, GameData.GetInstance().uda.GetAllAvailableDataArray<UnitData>().Select(ud => ud.id));
    Assert.Equal(new[] { "Spring" }, EditorManager.ED.availableDataDic[typeof(UnitData).ToString()].Select(ad => ad.id));
  }
}
