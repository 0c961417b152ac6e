using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The data the program ships: the built-in unit types (Resources/Unit.json) and the game packages
/// (StreamingAssets/GameFile).
/// </summary>
public class BuiltInDataTests
{
  /// <summary>A new game's unit palette (classes, then the types of each) offers the built-in types; the Player type exists.</summary>
  [Fact]
  public void ANewGameOffersTheBuiltInUnitTypes()
  {
    TestGame.Fresh();
    GameEditor.GetInstance().CreateGame();
    Engine.Frames(2);
    UnitDataArray uda = GameData.GetInstance().uda;

    string[] palette = uda.GetAllClassifyData()
      .SelectMany(cd => uda.GetAllDataArray<UnitData>().Where(ud => ud.classify == cd.id))
      .Select(ud => ud.id).ToArray();
    Assert.Equal(new[] { "Brick", "Brick_Danger", "Brick_Hide", "GrasslandPlatform", "Spikes", "Spring", "Slime", "Origin_Test", "Origin" }, palette);

    UnitData player = uda.GetUnitData("Player");
    Assert.True(player.IsInternalData);
    Assert.Equal("CU", player.unitType);
    Assert.Equal(new[] { "SK_PlayerControl", "SK_Interaction", "SK_PlayerRevive", "SK_ItemControl" }, player.sads.Select(sad => sad.SD.type));
  }

  /// <summary>Each shipped package reads back whole: a world-mode game whose player starts on the ground and whose goal wins it.</summary>
  [Theory]
  [InlineData("官方/世界关卡", "AG_World")]
  [InlineData("官方/编辑器教程", "AG_EditorTutorial")]
  public void AShippedPackageReadsBackWhole(string folder, string name)
  {
    TestGame.Fresh();
    string root = System.IO.Path.GetDirectoryName(Resources.folder);

    GameData gd = GameEditor.GameFileToGameData(root + "/StreamingAssets/GameFile/" + folder, name);

    Assert.NotNull(gd);
    Assert.Equal(name, gd.egid.id);
    Assert.True(gd.gatd.isWorldMode);
    PlaceUnitData[] puds = gd.lda.ldArray.Single(ld => ld.isInit).puda.pudArray;
    PlaceUnitData ground = puds.Single(pud => pud.t == "Brick");
    Vector2 origin = gd.od.originPos.ToVector2();
    Assert.Equal(ground.p.y + 0.64f, origin.y, 3);
    Assert.InRange(origin.x, ground.p.x - ground.wh.x / 200, ground.p.x + ground.wh.x / 200);
    UnitData goal = gd.uda.GetUnitData(puds.Single(pud => pud.t == "Goal").t);
    ActionDataArray win = (ActionDataArray)goal.GetSkill(typeof(SK_RunAction)).oada.oadArray.Single().Get();
    Assert.Equal("Game.Win", win.fdArray.Single().declaringType + "." + win.fdArray.Single().name);
  }
}
