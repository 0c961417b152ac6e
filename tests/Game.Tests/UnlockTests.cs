/*
 * Saves a newly created game as the world, records a three-star clearance of stage WL_2 through
 * it, then expects a two-entry unlock panel and, once editorData is forgotten again, Spikes and
 * Spring as the only available unit types.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class UnlockTests
{
  /// <summary>Clearing world stage WL_2 shows and unlocks its editor units; they stay unlocked after a restart.</summary>
  [Fact]
  public void ClearingAWorldStageUnlocksItsEditorUnits()
  {
    string dir = TestGame.Fresh();
    TestGame.Forget(typeof(EditorManager), "editorData");
    GameEditor.GetInstance().CreateGame();
    Engine.Frames(2);
    GameEditor.SaveGame("World", dir);
    GameWorld.gameWorldData = GameEditor.GameFileToGameData(dir, "AG_World");
    new GameObject("Canvas").AddComponent<Canvas>();
    PlayerManager.Create(null);
    GameData stage = GameData.GetInstance();
    stage.egid.id = "WL_2";
    // The clearance's gameID matches egid.id, both WL_2.
    stage.Cd = new GameArchiveData.ClearanceData { gameID = "WL_2", star = 3 };

    GameWorld.SaveClearanceData(stage);
    GameWorld.gameWorldData = null;
    PlayerManager.Clear();
    Assert.Equal(2, Object.FindObjectOfType<UI_UnlockPanel>().grid.transform.childCount);
    // Forgetting editorData again makes the check below read the unlocks as after a restart.
    TestGame.Forget(typeof(EditorManager), "editorData");
    UnitDataArray uda = stage.uda;
    Assert.Equal(new[] { "Spikes", "Spring" }, uda.GetAllDataArray<UnitData>().Where(ud => EditorManager.IsAvailableData(typeof(UnitData), ud)).Select(ud => ud.id));
  }
}
