using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class GameFileTests
{
  static string[] Parts(GameData gd)
  {
    return typeof(GameData).GetFields(BindingFlags.Public | BindingFlags.Instance)
      .Where(f => !f.IsDefined(typeof(Newtonsoft.Json.JsonIgnoreAttribute), false))
      .Select(f => XJson.ToJson(f.GetValue(gd))).ToArray();
  }

  /// <summary>The editor's New, a unit type and a placed unit added, Save; the package reads back the same.</summary>
  [Fact]
  public void ANewGameIsSavedAndReadBackWhole()
  {
    string dir = TestGame.Fresh();
    GameEditor.GetInstance().CreateGame();
    Engine.Frames(2);
    GameData gd = GameData.GetInstance();
    gd.gid.name = "测试";
    gd.uda.AddData(new UnitData { id = "Wall", name = "墙" });
    PlaceUnitManager.Place(new[] { new PlaceUnitData { ID = "w1", t = "Wall", p = new VectorData(2, 3) } }, LevelManager.GetAllLevel()[0]);

    GameEditor.SaveGame("Test", dir);
    GameData back = GameEditor.GameFileToGameData(dir, "AG_Test");

    Assert.NotNull(back);
    Assert.Equal(Parts(gd), Parts(back));
    Assert.Equal("Wall", back.uda.GetUnitData("Wall").id);
    Assert.Equal(new Vector2(2, 3), back.lda.ldArray[0].puda.pudArray.Single(p => p.ID == "w1").p.ToVector2());
    Assert.Equal("AG_Test", back.gid.GetFileName());
    File.Delete(System.IO.Path.Combine(dir, "AG_Test", "LevelDataArray.AG"));
    Assert.Null(GameEditor.GameFileToGameData(dir, "AG_Test"));
  }

  /// <summary>The Load scene waits for one end event of the data sets, with and without files to load.</summary>
  [Fact]
  public void LoadingAPackageEndsOnceWithAndWithoutFiles()
  {
    string dir = TestGame.Fresh();
    GameEditor.GetInstance().CreateGame();
    Engine.Frames(2);
    GameEditor.SaveGame("Load", dir);

    GameData gd = GameEditor.GameFileToGameData(dir, "AG_Load");
    int ends = 0;
    gd.E_OnLoadAllDataEnd += () => ends++;
    gd.LoadData();
    Engine.Frames(3);
    Assert.Equal(1, ends);

    string folder = System.IO.Path.Combine(dir, "AG_Load");
    Directory.CreateDirectory(System.IO.Path.Combine(folder, "Sprite"));
    Directory.CreateDirectory(System.IO.Path.Combine(folder, "Audio"));
    File.WriteAllBytes(System.IO.Path.Combine(folder, "Sprite", "Box.png"), Media.Png(48, 32));
    File.WriteAllBytes(System.IO.Path.Combine(folder, "Audio", "Ding.wav"), Media.Wav(0.5f));
    gd = GameEditor.GameFileToGameData(dir, "AG_Load");
    ends = 0;
    gd.E_OnLoadAllDataEnd += () => ends++;
    gd.LoadData();
    Engine.Frames(3);
    Assert.Equal(1, ends);
    Assert.Equal(48, gd.spda.GetSpriteData("ES_Box").GetSprite().rect.width);
    Assert.Equal(0.5f, gd.auda.GetAudioClip("Ding").length, 2);
  }

  /// <summary>A sound set whose files are still being read until the test ends its load.</summary>
  class SlowAudioDataArray : AudioDataArray
  {
    public override void LoadExternalData()
    {
    }
  }

  /// <summary>The Load scene with the data still loading when its countdown ends goes on to Game once the data ends.</summary>
  [Fact]
  public void TheGameSceneIsLoadedWhenTheDataEndsAfterTheCountdown()
  {
    string dir = TestGame.Fresh();
    TestGame.RegisterScenes();
    PlayTests.Build(dir, "Slow");
    GameData.Create(dir, "AG_Slow");
    GameData.GetInstance().auda = new SlowAudioDataArray();
    Scene.LoadGameScene("AG_Slow");
    Engine.Frames(60);
    Assert.Null(Object.FindObjectOfType<Game>());

    GameData.GetInstance().auda.OnLoadEnd();
    Engine.Frames(30);
    Assert.NotNull(PlayTests.PlayerUnit());
  }

  /// <summary>A game's archive is kept under its key, loaded back, and cleared.</summary>
  [Fact]
  public void AnArchiveIsSavedLoadedAndClearedByKey()
  {
    string dir = TestGame.Fresh();
    GameEditor.GetInstance().CreateGame();
    Engine.Frames(2);
    GameData gd = GameData.GetInstance();
    gd.Gad.GetUnitArchiveData("u1", true).isDelete = true;
    gd.Gad.GetGameResourcesArchiveData("Gold", true).value = 7;
    GameArchive.Save(gd);

    GameArchiveData back = GameArchive.Load(gd);
    Assert.True(back.GetUnitArchiveData("u1", false).isDelete);
    Assert.Equal(7, back.GetGameResourcesArchiveData("Gold", false).value);
    Assert.True(GameArchive.ArchiveIsExists(GameArchive.GetKey(gd).Substring(GameArchive.KEY.Length)));

    GameArchive.Clear(gd);
    Assert.Null(GameArchive.Load(gd));
  }
}
