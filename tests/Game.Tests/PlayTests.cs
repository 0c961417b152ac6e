using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Playing a package made in the editor: one level with a long ground, a spike to the right of the
/// spawn point and a coin to its left, started as the game hall starts it. The player plays with the
/// default key set 按键1 (W S A D J I O R).
/// </summary>
public class PlayTests
{
  internal static readonly Vector2 Spawn = new Vector2(5, 2);

  /// <summary>A unit of a type placed with its centre at x, y, its size in pixels.</summary>
  internal static PlaceUnitData Place(string id, string type, float x, float y, float w = 64, float h = 64)
  {
    return new PlaceUnitData { ID = id, t = type, p = new VectorData(x, y), wh = new VectorData(w, h) };
  }

  /// <summary>
  /// The package is made and saved in the editor, then started as UI_GameHall.StartGame starts it,
  /// and run through the "Load" scene into "Game". more adds to the package before it is saved; the
  /// data folder is returned.
  /// </summary>
  internal static string StartPackage(System.Action<GameData> more = null)
  {
    string dir = TestGame.Fresh();
    TestGame.RegisterScenes();
    Build(dir, "Play", more);
    Start(dir, "AG_Play");
    return dir;
  }

  /// <summary>The package made in the editor and saved as dir/AG_name.</summary>
  internal static void Build(string dir, string name, System.Action<GameData> more = null)
  {
    GameEditor.GetInstance().CreateGame();
    Engine.Frames(2);
    GameData gd = GameData.GetInstance();
    gd.od.originPos = VectorData.Create(Spawn);

    SkillAssociationData damage = SkillAssociationData.Create("SK_CollisionDamage");
    damage.Oada.Add(typeof(SK_CollisionDamage), "damage", 1f);
    SkillAssociationData item = SkillAssociationData.Create("SK_Item");
    item.Oada.Add(typeof(SK_Item), "itemID", "Coin");
    gd.uda.AddData(new UnitData { id = "Ground", name = "地面" });
    gd.uda.AddData(new UnitData { id = "Spike", name = "尖刺", sads = new[] { damage } });
    gd.uda.AddData(new UnitData { id = "Coin", name = "金币", sads = new[] { item } });

    // The coin item: used when picked up, its action adds 1 to the "Gold" resource.
    FunctionData addGold = new FunctionData(FunctionManager.GetFunctionInfos("A").First(f => f.Name == "AddResource"));
    addGold.varDataArray[0].Set("Gold");
    addGold.varDataArray[1].Set(1f);
    ActionDataArray use = new ActionDataArray();
    use.Set();
    use.fdArray = new[] { addGold };
    gd.ida.AddData(new ItemData { id = "Coin", name = "金币", autoUse = true, canUseCount = 1, useAction = use });

    PlaceUnitManager.Place(new[] { Place("g", "Ground", 7, 1, 1200), Place("s", "Spike", 8, 1.64f), Place("c", "Coin", 3, 1.64f) },
      LevelManager.GetAllLevel()[0]);
    more?.Invoke(gd);
    GameEditor.SaveGame(name, dir);
  }

  /// <summary>Started as the hall starts it: a world-mode package through GameWorld.</summary>
  internal static void Start(string dir, string file)
  {
    if (GameEditor.GameFileToData<GameAttributeData>(dir, file).isWorldMode)
      GameWorld.ToGameWorld(dir, file, GameLoadInfo.GameLoadMode.Custom);
    else
    {
      GameData.Create(dir, file);
      Scene.LoadGameScene(file);
      Game.gli.loadMode = GameLoadInfo.GameLoadMode.Custom;
    }
    Engine.Frames(60);
  }

  internal static CharacterUnit PlayerUnit()
  {
    return (CharacterUnit)PlayerManager.GetPlayer(0).uc.GetUnit(0);
  }

  /// <summary>Holds a key for some frames, then releases it for one.</summary>
  internal static void Hold(KeyCode key, int frames)
  {
    Input.SetKey(key, true);
    Engine.Frames(frames);
    Input.SetKey(key, false);
    Engine.Tick();
  }

  /// <summary>Holds a key until the condition holds (or the frames pass), then releases it.</summary>
  internal static void HoldUntil(KeyCode key, System.Func<bool> done, int frames = 100)
  {
    Input.SetKey(key, true);
    for (int i = 0; i < frames && !done(); i++) Engine.Tick();
    Input.SetKey(key, false);
  }

  /// <summary>Resting on the top of the ground.</summary>
  internal static bool OnGround(Unit u)
  {
    float top = UnitManager.GetInstance().GetUnit("g").GetRect().yMax;
    return Mathf.Abs(u.GetRect().yMin - top) < 0.01f && u.uc.IsCollisionDown;
  }

  [Fact]
  public void StartingALevelSetBuildsItsLevelsUnitsAndThePlayerOnTheGround()
  {
    StartPackage();

    Assert.Equal("Game", Scene.SceneName);
    Assert.True(Game.GetInstance().IsStart);
    Assert.Equal(new[] { GameData.GetInstance().lda.ldArray[0].id }, LevelManager.GetAllLevel().Select(l => l.ld.id));
    Assert.NotNull(UnitManager.GetInstance().GetUnit("s").GetSkill(typeof(SK_CollisionDamage)));
    Assert.NotNull(UnitManager.GetInstance().GetUnit("c").GetSkill(typeof(SK_Item)));
    CharacterUnit player = PlayerUnit();
    Assert.NotNull(player.GetSkill(typeof(SK_PlayerControl)));
    Assert.Equal(Spawn.x, player.Pos2D.x, 2);
    Assert.True(OnGround(player));
  }

  [Fact]
  public void ThePlayerMovesRightWhileDIsHeldAndJumpsOnJ()
  {
    StartPackage();
    CharacterUnit player = PlayerUnit();
    float x = player.Pos2D.x, ground = player.Pos2D.y;

    Hold(KeyCode.D, 10);
    Assert.True(player.Pos2D.x > x + 0.3f);
    x = player.Pos2D.x;
    Engine.Frames(10);
    Assert.Equal(x, player.Pos2D.x, 2);

    float top = ground;
    Hold(KeyCode.J, 1);
    for (int i = 0; i < 100; i++)
    {
      Engine.Tick();
      top = Mathf.Max(top, player.Pos2D.y);
    }
    Assert.True(top > ground + 1);
    Assert.True(OnGround(player));
  }

  [Fact]
  public void WalkingIntoTheSpikeKillsThePlayerAndRBringsItBackAtItsSpawnPoint()
  {
    StartPackage();
    CharacterUnit player = PlayerUnit();

    HoldUntil(KeyCode.D, () => player.IsDeath());
    Engine.Tick();
    Assert.True(player.IsDeath());
    Assert.Equal(1, Game.deathPlayerCount);
    Assert.True(Game.isAllPlayerDeath);

    Hold(KeyCode.R, 1);
    Assert.False(player.IsDeath());
    Assert.True(player.gameObject.activeSelf);
    Assert.True(Vector2.Distance(Spawn, player.Pos2D) < 0.05f);
    Engine.Frames(50);
    Assert.True(OnGround(player));
  }

  [Fact]
  public void ACoinPickedUpWithTheInteractionKeyRaisesGold()
  {
    StartPackage();
    Assert.Equal(0, GameResourceManager.GetResourceData("Gold").value);

    Hold(KeyCode.A, 25);
    Assert.Equal(0, GameResourceManager.GetResourceData("Gold").value);
    Hold(KeyCode.O, 1);
    Assert.Equal(1, GameResourceManager.GetResourceData("Gold").value);
    // the gold shown pulses for the change
    Engine.Frames(5);
    Assert.True(Object.FindObjectsOfType<UI_GameResourceFrame>().Single(f => f.grd.name == "Gold").text.transform.localScale.x > 1.1f);
  }
}
