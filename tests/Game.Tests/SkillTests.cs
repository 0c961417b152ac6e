using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Gameplay on the package of PlayTests (ground, spike right of the spawn point, coin left of it),
/// with the units each job adds, played with the default key sets.
/// </summary>
public class SkillTests
{
  internal static Unit U(string id)
  {
    return UnitManager.GetInstance().GetUnit(id);
  }

  /// <summary>A skill of a unit type with attribute values set as the editor sets them.</summary>
  internal static SkillAssociationData Skill(string id, params (string name, object value)[] values)
  {
    SkillAssociationData sad = SkillAssociationData.Create(id);
    foreach (var v in values) sad.Oada.Add(typeof(Skill).Assembly.GetType(id), v.name, v.value);
    return sad;
  }

  internal static UnitData Type(string id, params SkillAssociationData[] sads)
  {
    return new UnitData { id = id, name = id, sads = sads };
  }

  internal static UnitData Type(string id, ColliderData.CollisionMode mode, params SkillAssociationData[] sads)
  {
    UnitData ud = Type(id, sads);
    ud.colliderData.collisionMode = mode;
    return ud;
  }

  internal static void Put(string level, params PlaceUnitData[] puds)
  {
    PlaceUnitManager.Place(puds, level == null ? LevelManager.GetAllLevel()[0] : LevelManager.GetLevel(level));
  }

  /// <summary>Holds the key until the player touches the unit (or 100 frames), then releases it.</summary>
  internal static void WalkTo(KeyCode key, Unit target)
  {
    Unit player = PlayTests.PlayerUnit();
    PlayTests.HoldUntil(key, () => player.uc.GetAllCollisionUnit().Contains(target));
    Engine.Tick();
  }

  /// <summary>Frames until the player stops rising; its height then.</summary>
  static float Apex()
  {
    Unit player = PlayTests.PlayerUnit();
    float y;
    do
    {
      y = player.Pos2D.y;
      Engine.Tick();
    } while (player.Pos2D.y > y);
    return y;
  }

  /// <summary>The program quit and started again on the same data, with the package started again.</summary>
  static void Restart(string dir)
  {
    Engine.Quit();
    TestGame.Fresh(dir);
    TestGame.RegisterScenes();
    PlayTests.Start(dir, "AG_Play");
  }

  static float Gold
  {
    get { return GameResourceManager.GetResourceData("Gold").value; }
  }

  /// <summary>The player unit falls from the point (x, y) at the start.</summary>
  static void SpawnAt(GameData gd, float x, float y)
  {
    gd.od.originPos = VectorData.Create(new Vector2(x, y));
  }

  /// <summary>A fresh start with the stage package AG_name, won at its goal, in the official world's folder (returned).</summary>
  static string WorldWithStage(string name)
  {
    TestGame.Fresh();
    TestGame.RegisterScenes();
    string world = Data.GameFilePath + "/官方/世界关卡";
    PlayTests.Build(world, name, gd =>
    {
      gd.uda.AddData(Type("Goal", ColliderData.CollisionMode.Trigger, Skill("SK_RunAction", ("action", Action("Win")))));
      Put(null, PlayTests.Place("goal", "Goal", 6.5f, 1.96f));
    });
    return world;
  }

  /// <summary>An action list adding 1 to a resource.</summary>
  static ActionDataArray Add(string resource)
  {
    return Action("AddResource", resource, 1f);
  }

  /// <summary>An action list of one script action with its parameter values.</summary>
  internal static ActionDataArray Action(string name, params object[] values)
  {
    FunctionData fd = new FunctionData(FunctionManager.GetFunctionInfos("A").First(f => f.Name == name));
    for (int i = 0; i < values.Length; i++) fd.varDataArray[i].Set(values[i]);
    ActionDataArray ada = new ActionDataArray();
    ada.Set();
    ada.fdArray = new[] { fd };
    return ada;
  }

  /// <summary>J16: with joining allowed, F2 adds player 2 (arrow keys) and removes it again.</summary>
  [Fact]
  public void F2LetsASecondPlayerJoinWithTheArrowKeysAndF2AgainLetsItLeave()
  {
    PlayTests.StartPackage(gd => gd.Gatd.canAddPlayersInTheGame = true);
    Unit first = PlayTests.PlayerUnit();

    PlayTests.Hold(KeyCode.F2, 1);
    Assert.Equal(2, PlayerManager.GetPlayerCount());
    Unit second = PlayerManager.GetPlayer_ID(1).uc.GetUnit(0);
    Engine.Frames(30);
    float x = second.Pos2D.x, x1 = first.Pos2D.x;
    PlayTests.Hold(KeyCode.LeftArrow, 10);
    Assert.True(second.Pos2D.x < x - 0.3f);
    Assert.Equal(x1, first.Pos2D.x, 2);

    PlayTests.Hold(KeyCode.F2, 1);
    Engine.Tick();
    Assert.Equal(1, PlayerManager.GetPlayerCount());
    Assert.True(second == null);
  }

  /// <summary>J17: the game camera follows the player unit.</summary>
  [Fact]
  public void TheCameraFollowsThePlayer()
  {
    PlayTests.StartPackage();
    Unit player = PlayTests.PlayerUnit();

    PlayTests.Hold(KeyCode.A, 40);
    Engine.Frames(100);
    Vector3 camera = Camera.main.transform.position;
    Assert.True(player.Pos2D.x < PlayTests.Spawn.x - 1);
    Assert.Equal(player.Pos2D.x, camera.x, 1);
  }

  /// <summary>J18: the time counts up each second, each death adds one, and the most deaths allowed end the game.</summary>
  [Fact]
  public void TheHudCountsTimeAndDeathsAndTheMaximumDeathsEndTheGame()
  {
    PlayTests.StartPackage(gd => gd.Gatd.maxDeath = 2);
    Engine.Frames(100);
    Assert.Equal(2, GameResourceManager.GetResourceData("Time").value);

    for (int death = 1; death <= 2; death++)
    {
      Unit player = PlayTests.PlayerUnit();
      PlayTests.HoldUntil(KeyCode.D, () => player.IsDeath());
      Engine.Tick();
      Assert.Equal(death, GameResourceManager.GetResourceData("Death").value);
      Assert.Equal(death == 2, Object.FindObjectOfType<UI_Over>() != null);
      PlayTests.Hold(KeyCode.R, 1);
    }
  }

  /// <summary>J22: a unit landing on a portal glides out on top of the portal's target unit.</summary>
  [Fact]
  public void APortalSendsAUnitLandingOnItOntoItsTarget()
  {
    PlayTests.StartPackage(gd =>
    {
      gd.uda.AddData(Type("Portal", Skill("SK_Portal")));
      PlaceUnitData portal = PlayTests.Place("p", "Portal", 5, 1.64f);
      portal.pointer = new VarData { type = typeof(Unit).ToString(), Value = "t" };
      Put(null, portal, PlayTests.Place("t", "Ground", 11, 1.64f));
      SpawnAt(gd, 5, 3);
    });
    Unit player = PlayTests.PlayerUnit();

    Engine.Frames(100);
    Assert.Equal(11, player.Pos2D.x, 1);
    Assert.Equal(U("t").GetRect().yMax, player.GetRect().yMin, 2);
  }

  /// <summary>J22: the interaction key at a level portal fades over to its level and position.</summary>
  [Fact]
  public void ALevelPortalTakesThePlayerToItsLevelBehindAFade()
  {
    PlayTests.StartPackage(gd =>
    {
      gd.uda.AddData(Type("LevelPortal", ColliderData.CollisionMode.Trigger, Skill("SK_LevelPortal", ("level", "L2"), ("pos", new Vector2(3, 2)))));
      Put(null, PlayTests.Place("lp", "LevelPortal", 5, 1.96f));
      LevelData l2 = new LevelData { id = "L2", name = "第二关" };
      gd.lda.AddData(l2);
      LevelManager.CreateLevel(l2);
      gd.uda.AddData(Type("PortalBack", ColliderData.CollisionMode.Trigger, Skill("SK_LevelPortal", ("level", gd.lda.ldArray[0].id), ("pos", new Vector2(2, 2)))));
      Put("L2", PlayTests.Place("g2", "Ground", 3, 1, 640), PlayTests.Place("back", "PortalBack", 3, 1.96f));
    });
    Unit player = PlayTests.PlayerUnit();
    Level first = LevelManager.CurrentLevel;

    PlayTests.Hold(KeyCode.O, 1);
    Assert.NotNull(Object.FindObjectOfType<UI_FilterPanel>());
    Engine.Frames(100);
    Assert.Equal("L2", LevelManager.CurrentLevel.ld.id);
    Assert.Equal(LevelManager.CurrentLevel, player.Level);
    Assert.Equal(3, player.Pos2D.x, 2);
    Assert.Equal(U("g2").GetRect().yMax, player.GetRect().yMin, 2);

    // The way back: the first portal's contact ended while the player moved (inactive) into L2.
    PlayTests.Hold(KeyCode.O, 1);
    Engine.Frames(100);
    Assert.Equal(first, LevelManager.CurrentLevel);
    Assert.Equal(2, player.Pos2D.x, 2);
  }

  /// <summary>J24: a checkpoint taken with the interaction key is where the player comes back after a death.</summary>
  [Fact]
  public void ACheckpointTakenWithTheInteractionKeyIsWhereThePlayerRevives()
  {
    PlayTests.StartPackage(gd =>
    {
      gd.uda.AddData(Type("Savepoint", Skill("SK_SaveSpawnPoint")));
      Put(null, PlayTests.Place("sp", "Savepoint", 6.5f, 1.96f));
    });
    Unit player = PlayTests.PlayerUnit();

    WalkTo(KeyCode.D, U("sp"));
    PlayTests.Hold(KeyCode.O, 1);
    PlayTests.HoldUntil(KeyCode.D, () => player.IsDeath());
    Assert.True(player.IsDeath());
    PlayTests.Hold(KeyCode.R, 1);
    Engine.Frames(20);
    Assert.Equal(6.5f, player.Pos2D.x, 2);
    Assert.True(PlayTests.OnGround(player));
  }

  /// <summary>J30: a monster stomped from above dies and bounces the player; touched from the side it kills.</summary>
  [Fact]
  public void StompingAMonsterKillsItAndBouncesButRunningIntoItKillsThePlayer()
  {
    PlayTests.StartPackage(gd =>
    {
      // The skill has no target type of its own: the package's skill data gives it the player
      gd.sda.AddData(new SkillData { id = "MonsterDamage", type = "SK_CollisionDamage_Monster", affectTargetType = "Player" });
      UnitData monster = Type("Monster", Skill("MonsterDamage"));
      monster.unitType = "CU";
      gd.uda.AddData(monster);
      Put(null, PlayTests.Place("m1", "Monster", 6.5f, 1.64f), PlayTests.Place("m2", "Monster", 4.2f, 1.64f));
      SpawnAt(gd, 6.5f, 4);
    });
    Unit player = PlayTests.PlayerUnit();
    Assert.True(U("m1").IsDeath());
    Assert.False(player.IsDeath());
    Assert.True(Apex() > 1.96f + 0.64f);

    Engine.Frames(50);
    PlayTests.HoldUntil(KeyCode.A, () => player.IsDeath());
    Assert.True(player.IsDeath());
    Assert.False(U("m2").IsDeath());
    Assert.False(U("g").IsDeath());
  }

  /// <summary>J30: an unrotated laser emitter right of the player shoots its beam to the left, harmless while it charges, then deadly.</summary>
  [Fact]
  public void ALaserFiringLeftKillsThePlayerOnceCharged()
  {
    PlayTests.StartPackage(gd =>
    {
      gd.uda.AddData(Type("Emitter", Skill("SK_Laser")));
      Put(null, PlayTests.Place("e", "Emitter", 7, 1.64f));
    });
    Unit player = PlayTests.PlayerUnit();

    for (int i = 0; i < 300 && !UnitManager.GetInstance().UnitList.Any(u => u.UD.id == "Laser_"); i++) Engine.Tick();
    Engine.Frames(60);
    Assert.False(player.IsDeath());
    Engine.Frames(30);
    Assert.True(player.IsDeath());
  }

  /// <summary>J31: a one-way platform is passed from below, stood on, and jumped from again.</summary>
  [Fact]
  public void APlayerJumpsUpThroughAPlatformAndStandsOnIt()
  {
    PlayTests.StartPackage(gd => Put(null, PlayTests.Place("p", "GrasslandPlatform", 5, 2.4f, 192)));
    Unit player = PlayTests.PlayerUnit();

    PlayTests.Hold(KeyCode.J, 1);
    Engine.Frames(10);
    PlayTests.Hold(KeyCode.J, 1);
    Engine.Frames(80);
    float top = player.Pos2D.y;
    Assert.Equal(U("p").GetRect().yMax, player.GetRect().yMin, 2);
    PlayTests.Hold(KeyCode.J, 1);
    Assert.True(Apex() > top + 1);
  }

  /// <summary>J31: a flashing block waits for its delay before its hiding time starts.</summary>
  [Fact]
  public void AFlashingBlockWaitsForItsDelayBeforeItFlashes()
  {
    PlayTests.StartPackage(gd =>
    {
      gd.uda.AddData(Type("Flash", Skill("SK_Flash", ("delay", 3f))));
      Put(null, PlayTests.Place("f", "Flash", 10, 4));
    });

    Engine.Frames(100);
    Assert.True(U("f").GetCollisionEnabled());
    Engine.Frames(150);
    Assert.False(U("f").GetCollisionEnabled());
  }

  /// <summary>J32: a line mover keeps its direction; a path mover runs node to node and back.</summary>
  [Fact]
  public void MoversGoAlongTheirLineAndBackAndForthAlongTheirPath()
  {
    PlayTests.StartPackage(gd =>
    {
      gd.uda.AddData(Type("Line", ColliderData.CollisionMode.None, Skill("SK_LineMove", ("speed", 2f), ("angle", -90f))));
      gd.uda.AddData(Type("Node", ColliderData.CollisionMode.None, Skill("SK_PathNode")));
      gd.uda.AddData(Type("Mover", ColliderData.CollisionMode.None, Skill("SK_PathMove")));
      PlaceUnitData n1 = PlayTests.Place("n1", "Node", 2, 6), mover = PlayTests.Place("m", "Mover", 2, 6);
      n1.pointer = new VarData { type = typeof(Unit).ToString(), Value = "n2" };
      mover.pointer = new VarData { type = typeof(Unit).ToString(), Value = "n1" };
      Put(null, PlayTests.Place("l", "Line", 2, 5), n1, PlayTests.Place("n2", "Node", 5, 6), mover);
    });
    Vector2 line = U("l").Pos2D, path = U("m").Pos2D;

    Engine.Frames(50);
    Assert.True(Vector2.Distance(line + new Vector2(2, 0), U("l").Pos2D) < 0.01f);
    Assert.True(Vector2.Distance(path + new Vector2(1.5f, 0), U("m").Pos2D) < 0.01f);
    float far = 0;
    for (int i = 0; i < 150; i++, Engine.Tick()) far = Mathf.Max(far, U("m").Pos2D.x);
    Assert.Equal(5, far, 3);
    Assert.True(U("m").Pos2D.x < 4 && U("m").Pos2D.y == 6);
  }

  /// <summary>J32: a path mover with no node set, placed on the first node of a path drawn with its level, runs along it.</summary>
  [Fact]
  public void AMoverOnTheFirstNodeOfADrawnPathRunsAlongIt()
  {
    PlayTests.StartPackage(gd =>
    {
      gd.uda.AddData(Type("Mover", ColliderData.CollisionMode.None, Skill("SK_PathMove")));
      Path path = Path.Create(LevelManager.GetAllLevel()[0]);
      path.AddNode(new Vector2(2, 6));
      path.AddNode(new Vector2(5, 6));
      Put(null, PlayTests.Place("m", "Mover", 2, 6));
    });

    float far = 0;
    for (int i = 0; i < 100; i++, Engine.Tick()) far = Mathf.Max(far, U("m").Pos2D.x);
    Assert.Equal(5, far, 3);
  }

  /// <summary>A hidden block shown by the player's touch fades again when the player leaves, though a drawn path's node lies on it.</summary>
  [Fact]
  public void AShownBlockFadesWhenThePlayerLeavesThoughAPathNodeLiesOnIt()
  {
    PlayTests.StartPackage(gd =>
    {
      UnitData hidden = Type("Hidden", Skill("SK_CollisionShow", ("fadeTime", 0.2f)));
      hidden.unitType = "MUS";
      gd.uda.AddData(hidden);
      Path.Create(LevelManager.GetAllLevel()[0]).AddNode(new Vector2(6.2f, 1.7f));
      Put(null, PlayTests.Place("h", "Hidden", 6.2f, 1.7f));
    });

    WalkTo(KeyCode.D, U("h"));
    Assert.Equal(1, U("h").us.sr.color.a);
    PlayTests.Hold(KeyCode.A, 20);
    Engine.Frames(20);
    Assert.Equal(0, U("h").us.sr.color.a);
  }

  /// <summary>J33: a launcher's bullets fly at the player and kill it.</summary>
  [Fact]
  public void ALauncherFiresBulletsThatKillThePlayer()
  {
    PlayTests.StartPackage(gd =>
    {
      gd.uda.AddData(Type("Launcher", ColliderData.CollisionMode.None, Skill("SK_LaunchUnit")));
      Put(null, PlayTests.Place("l", "Launcher", 7, 1.96f));
    });
    Unit player = PlayTests.PlayerUnit();

    for (int i = 0; i < 200 && !player.IsDeath(); i++) Engine.Tick();
    Assert.True(player.IsDeath());
    Assert.Contains(UnitManager.GetInstance().UnitList, u => u.UD.id == "Bullet");
  }

  /// <summary>Walking into a unit deleted on touch (a gem) deletes it, and the step's other contacts and the next frames run.</summary>
  [Fact]
  public void WalkingIntoAGemDeletesItAndPlayGoesOn()
  {
    PlayTests.StartPackage(gd =>
    {
      gd.uda.AddData(Type("Gem", ColliderData.CollisionMode.Trigger, Skill("SK_CollisionDelete")));
      Put(null, PlayTests.Place("gem", "Gem", 6, 1.96f));
    });
    Unit player = PlayTests.PlayerUnit();

    PlayTests.Hold(KeyCode.D, 30);
    Assert.Null(U("gem"));
    Assert.True(player.Pos2D.x > 6.5f);
  }

  /// <summary>J34: no jump inside a no-jumping region; a jump from a spring gives the air jumps back.</summary>
  [Fact]
  public void NoJumpingInsideItsRegionAndASpringGivesBackTheJumps()
  {
    PlayTests.StartPackage(gd =>
    {
      gd.uda.AddData(Type("NoJump", ColliderData.CollisionMode.Trigger, Skill("SK_NoJumping")));
      Put(null, PlayTests.Place("n", "NoJump", 5, 1.96f), PlayTests.Place("sp", "Spring", 6.6f, 1.64f));
    });
    Unit player = PlayTests.PlayerUnit();
    float ground = player.Pos2D.y;

    PlayTests.Hold(KeyCode.J, 1);
    Engine.Frames(20);
    Assert.Equal(ground, player.Pos2D.y, 2);

    WalkTo(KeyCode.D, U("sp"));
    PlayTests.Hold(KeyCode.J, 1);
    float apex = Apex();
    PlayTests.Hold(KeyCode.J, 1);
    apex = Apex();
    PlayTests.Hold(KeyCode.J, 1);
    Assert.True(Apex() > apex + 1);
  }

  /// <summary>J34: a player leaving a no-jumping region jumps again while a second player is still inside.</summary>
  [Fact]
  public void APlayerLeavingANoJumpingRegionJumpsAgainWhileAnotherIsInside()
  {
    PlayTests.StartPackage(gd =>
    {
      gd.Gatd.canAddPlayersInTheGame = true;
      gd.uda.AddData(Type("NoJump", ColliderData.CollisionMode.Trigger, Skill("SK_NoJumping")));
      Put(null, PlayTests.Place("n", "NoJump", 5, 1.96f));
    });
    Unit player = PlayTests.PlayerUnit();
    PlayTests.Hold(KeyCode.F2, 1);
    Engine.Frames(30);

    PlayTests.Hold(KeyCode.A, 15);
    float ground = player.Pos2D.y;
    PlayTests.Hold(KeyCode.J, 1);
    Assert.True(Apex() > ground + 1);
  }

  /// <summary>J35: touching runs SK_RunAction's actions up to its count and SK_RunTrigger's every time.</summary>
  [Fact]
  public void TouchingRunsTheActionOfRunActionUpToItsCountAndOfRunTriggerEveryTime()
  {
    PlayTests.StartPackage(gd =>
    {
      gd.uda.AddData(Type("Plate", ColliderData.CollisionMode.Trigger,
        Skill("SK_RunAction", ("action", Add("Diamond"))), Skill("SK_RunTrigger", ("ada", Add("Star")))));
      Put(null, PlayTests.Place("p", "Plate", 4.3f, 1.96f, 32));
    });

    PlayTests.Hold(KeyCode.A, 30);
    PlayTests.Hold(KeyCode.D, 30);
    PlayTests.Hold(KeyCode.A, 30);
    Assert.Equal(1, GameResourceManager.GetResourceData("Diamond").value);
    Assert.Equal(3, GameResourceManager.GetResourceData("Star").value);
  }

  /// <summary>
  /// J23, J57: the official world holds a map with two stage entrances, the second led by the first, and the
  /// two stage packages beside it. Entered from the main menu, the first stage is won at its goal;
  /// back on the map its clearance opens the second entrance, and in the game hall the first stage.
  /// </summary>
  [Fact]
  public void AClearedWorldStageOpensTheNextEntranceAndItsPackageInTheHall()
  {
    string world = WorldWithStage("S1");
    PlayTests.Build(world, "S2");
    PlayTests.Build(world, "World", gd =>
    {
      gd.Gatd.isWorldMode = true;
      gd.uda.AddData(Type("Stage1", ColliderData.CollisionMode.Trigger, Skill("SK_LoadGame", ("gameName", "S1"))));
      gd.uda.AddData(Type("Stage2", ColliderData.CollisionMode.Trigger, Skill("SK_LoadGame", ("gameName", "S2"))));
      PlaceUnitData e2 = PlayTests.Place("e2", "Stage2", 5, 1.96f);
      e2.pointer = new VarData { type = typeof(Unit).ToString(), Value = "e1" };
      Put(null, e2, PlayTests.Place("e1", "Stage1", 6.5f, 1.96f));
    });
    UnityEngine.SceneManagement.SceneManager.LoadScene("MainMenu");
    Engine.Frames(3);
    TestGame.Click(Object.FindObjectOfType<UI_MainMenu>().transform.Find("GameWorldButton"));
    Engine.Frames(60);
    Assert.Equal("AG_World", GameData.GetInstance().gid.GetFileName());
    Assert.Contains(U("e2"), PlayTests.PlayerUnit().uc.GetAllCollisionUnit());

    PlayTests.Hold(KeyCode.O, 1);
    Engine.Frames(60);
    Assert.Equal("AG_World", GameData.GetInstance().gid.GetFileName());
    WalkTo(KeyCode.D, U("e1"));
    PlayTests.Hold(KeyCode.O, 1);
    Engine.Frames(60);
    Assert.Equal("AG_S1", GameData.GetInstance().gid.GetFileName());

    WalkTo(KeyCode.D, U("goal"));
    TestGame.Click(Object.FindObjectOfType<UI_WinPanel>().returnButton);
    Engine.Frames(60);
    Assert.Equal("AG_World", GameData.GetInstance().gid.GetFileName());
    GameData s1 = GameEditor.GameFileToGameData(world, "AG_S1");
    Assert.NotNull(GameArchive.Load(GameWorld.gameWorldData).GetClearanceData(s1.egid.id));
    WalkTo(KeyCode.A, U("e2"));
    PlayTests.Hold(KeyCode.O, 1);
    Engine.Frames(60);
    Assert.Equal("AG_S2", GameData.GetInstance().gid.GetFileName());

    UnityEngine.SceneManagement.SceneManager.LoadScene("MainMenu");
    Engine.Frames(3);
    TestGame.Click(Object.FindObjectOfType<UI_MainMenu>().transform.Find("StartButton"));
    TestGame.Click(Object.FindObjectOfType<UI_GameHall>().transform.Find("Panel/SelectGameFileButton"));
    foreach (string folder in new[] { "官方", "世界关卡" })
      TestGame.Click(Object.FindObjectsOfType<UI_SelectFrame>().First(f => f.text && f.text.text == folder).button);
    var frames = Object.FindObjectsOfType<UI_GameFileSelectFrame>().ToDictionary(f => f.fileNameText.text);
    Assert.Equal("未解锁", frames["AG_S2"].gameNameText.text);
    Assert.NotEqual("未解锁", frames["AG_S1"].gameNameText.text);
    TestGame.Click(frames["AG_S2"].button);
    Assert.False(Object.FindObjectOfType<UI_GameFielSelectPanel>().confirmButton.gameObject.activeSelf);
    TestGame.Click(frames["AG_S1"].button);
    Assert.True(Object.FindObjectOfType<UI_GameFielSelectPanel>().confirmButton.gameObject.activeSelf);
  }

  /// <summary>
  /// J25, J23: a stage entrance locked for sale (关卡解锁) is bought where the player stands, and the
  /// interaction key then enters the stage without stepping out and back in.
  /// </summary>
  [Fact]
  public void ABoughtStageEntranceIsEnteredAtOnce()
  {
    TestGame.Fresh();
    TestGame.RegisterScenes();
    string world = Data.GameFilePath + "/官方/世界关卡";
    PlayTests.Build(world, "S1");
    PlayTests.Build(world, "World", gd =>
    {
      gd.Gatd.isWorldMode = true;
      gd.uda.AddData(Type("Stage1", ColliderData.CollisionMode.Trigger, Skill("SK_LoadGame", ("gameName", "S1")),
        Skill("SK_LevelUnlock", ("needResourceCount", 0))));
      Put(null, PlayTests.Place("e1", "Stage1", 5, 1.96f));
    });
    GameWorld.ToGameWorld();
    Engine.Frames(60);
    PlayTests.Hold(KeyCode.O, 1);
    Assert.Null(U("e1").GetSkill(typeof(SK_LevelUnlock)));
    PlayTests.Hold(KeyCode.O, 1);
    Engine.Frames(60);
    Assert.Equal("AG_S1", GameData.GetInstance().gid.GetFileName());
  }

  /// <summary>J23: a gate checking a whole chain stays shut when its stage is bought and won but the stage before is not cleared.</summary>
  [Fact]
  public void AGateCheckingTheWholeChainStaysShutWhileAnEarlierStageIsNotCleared()
  {
    string world = WorldWithStage("S2");
    PlayTests.Build(world, "World", gd =>
    {
      gd.Gatd.isWorldMode = true;
      gd.uda.AddData(Type("Stage1", ColliderData.CollisionMode.Trigger, Skill("SK_LoadGame", ("gameName", "S1"))));
      gd.uda.AddData(Type("Stage2", ColliderData.CollisionMode.Trigger, Skill("SK_LoadGame", ("gameName", "S2")),
        Skill("SK_LevelUnlock", ("needResourceCount", 0))));
      gd.uda.AddData(Type("Gate", Skill("SK_PassInspection", ("checkAll", true))));
      PlaceUnitData e2 = PlayTests.Place("e2", "Stage2", 5, 1.96f), gate = PlayTests.Place("gate", "Gate", 7, 1.64f);
      e2.pointer = new VarData { type = typeof(Unit).ToString(), Value = "e1" };
      gate.pointer = new VarData { type = typeof(Unit).ToString(), Value = "e2" };
      Put(null, e2, gate, PlayTests.Place("e1", "Stage1", 2, 1.96f));
    });
    GameWorld.ToGameWorld();
    Engine.Frames(60);
    PlayTests.Hold(KeyCode.O, 1);
    PlayTests.Hold(KeyCode.O, 1);
    Engine.Frames(60);
    WalkTo(KeyCode.D, U("goal"));
    TestGame.Click(Object.FindObjectOfType<UI_WinPanel>().returnButton);
    Engine.Frames(60);

    Assert.Equal("AG_World", GameData.GetInstance().gid.GetFileName());
    Assert.False(U("gate").GetSkill(typeof(SK_PassInspection)).c2d.isTrigger);
  }

  /// <summary>J23: an interaction lock that names a resource but sets no count stays locked for a player who enters it.</summary>
  [Fact]
  public void ALockNamingAResourceWithoutACountStaysLocked()
  {
    PlayTests.StartPackage(gd =>
    {
      gd.uda.AddData(Type("Lock", Skill("SK_InteractiveLock", ("needResource", new[] { "Gold" }))));
      Put(null, PlayTests.Place("l", "Lock", 6, 1.96f));
    });
    WalkTo(KeyCode.D, U("l"));
    Assert.True(((SK_InteractiveLock)U("l").GetSkill(typeof(SK_InteractiveLock))).CanInteractive);
  }

  /// <summary>J25: with too little gold a shop sells nothing; with a coin picked up it takes the gold, gives the item and lowers its stock, which a restart keeps (world mode saves the archive).</summary>
  [Fact]
  public void BuyingTakesTheGoldAndTheShopsStockIsKeptAcrossARestart()
  {
    string dir = PlayTests.StartPackage(gd =>
    {
      gd.Gatd.isWorldMode = true;
      gd.ida.AddData(new ItemData { id = "Key", name = "钥匙" });
      gd.uda.AddData(Type("Shop", Skill("SK_Item", ("itemID", "Key"), ("needBuy", true), ("stock", 2))));
      Put(null, PlayTests.Place("shop", "Shop", 5, 1.96f));
    });
    SK_Item shop = (SK_Item)U("shop").GetSkill(typeof(SK_Item));

    PlayTests.Hold(KeyCode.O, 1);
    Assert.Equal(2, shop.stock);
    PlayTests.Hold(KeyCode.A, 25);
    PlayTests.Hold(KeyCode.O, 1);
    Assert.Equal(1, Gold);
    WalkTo(KeyCode.D, U("shop"));
    PlayTests.Hold(KeyCode.O, 1);
    Assert.Equal(0, Gold);
    Assert.Equal(1, shop.stock);
    Assert.NotNull(((SK_ItemControl)PlayTests.PlayerUnit().GetSkill(typeof(SK_ItemControl))).GetItem_ID("Key"));

    Restart(dir);
    Assert.Equal(1, ((SK_Item)U("shop").GetSkill(typeof(SK_Item))).stock);
    Assert.Null(U("c"));
  }

  /// <summary>J25: "删除物品" with the package's item removes the copy the player holds.</summary>
  [Fact]
  public void RemovingThePackagesItemRemovesTheHeldCopy()
  {
    PlayTests.StartPackage(gd =>
    {
      gd.ida.AddData(new ItemData { id = "Key", name = "钥匙" });
      gd.uda.AddData(Type("KeyUnit", Skill("SK_Item", ("itemID", "Key"))));
      Put(null, PlayTests.Place("k", "KeyUnit", 5, 1.96f));
    });
    PlayTests.Hold(KeyCode.O, 1);
    SK_ItemControl ic = SK_ItemControl.GetItemControlFromUnit(PlayTests.PlayerUnit());
    ItemData key = GameData.GetInstance().ida.GetItemData("Key");
    Assert.True(ic.HoldItem(key));

    ic.Remove(key);
    Assert.False(ic.HoldItem(key));
  }

  /// <summary>J55: a world-mode game's progress is saved on quit and back after a restart; Ctrl+F12 clears it.</summary>
  [Fact]
  public void AWorldGamesArchiveIsSavedOnQuitAndCtrlF12ClearsIt()
  {
    string dir = PlayTests.StartPackage(gd => gd.Gatd.isWorldMode = true);
    PlayTests.Hold(KeyCode.A, 25);
    PlayTests.Hold(KeyCode.O, 1);

    Restart(dir);
    Assert.Equal(1, Gold);
    Assert.Null(U("c"));

    Input.SetKey(KeyCode.LeftControl, true);
    PlayTests.Hold(KeyCode.F12, 1);
    Input.SetKey(KeyCode.LeftControl, false);
    Restart(dir);
    Assert.Equal(0, Gold);
    Assert.NotNull(U("c"));
  }
}
