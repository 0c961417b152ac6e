using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests
{
  /// <summary>A level added and the first one deleted in the editor: the game's level data and its saved package follow the list.</summary>
  [Fact]
  public void TheLevelDataFollowsTheLevelListIntoTheSavedGame()
  {
    string dir = TestGame.Fresh();
    GameEditor.GetInstance().CreateGame();
    Engine.Frames(2);
    Level first = LevelManager.GetAllLevel()[0];
    LevelManager.CreateLevel(new LevelData { id = "L2", name = "第二关" });

    Assert.True(LevelManager.Delete(first));
    Assert.Equal(new[] { "L2" }, GameData.GetInstance().lda.ldArray.Select(ld => ld.id));
    GameEditor.SaveGame("Levels", dir);
    Assert.Equal(new[] { "L2" }, GameEditor.GameFileToGameData(dir, "AG_Levels").lda.ldArray.Select(ld => ld.id));
  }
}
