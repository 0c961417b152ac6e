using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static SkillTests;

/// <summary>
/// Issue 19 on the package of PlayTests: the camera on a locked area, competitive scores, the skills
/// ice, climbing, following, a line mover with a body, the range turret, the hall's folder button and
/// the key sets.
/// </summary>
public class PlayFixTests
{
  /// <summary>A display area around the player locks the camera on the area's centre; the window sized to the
  /// area (wide, but less so than the saved 1280x720) stays within the saved height.</summary>
  [Fact]
  public void TheCameraIsCentredOnALockedArea()
  {
    PlayTests.StartPackage(gd =>
    {
      gd.uda.AddData(Type("Area", ColliderData.CollisionMode.Trigger, Skill("SK_DisplayArea")));
      Put(null, PlayTests.Place("a", "Area", 6.5f, 3, 640, 384));
    });
    Engine.Frames(5);

    Assert.Equal(6.5f, Camera.main.transform.position.x, 2);
    Assert.Equal(3, Camera.main.transform.position.y, 2);
    Assert.Equal(720, Screen.height);
  }

  /// <summary>In competitive mode the goal's 500 go to the first player there and a coin's score to the player who took it.</summary>
  [Fact]
  public void InCompetitiveModeTheGoalAndTheCoinScoreForThePlayerWhoTookThem()
  {
    PlayTests.StartPackage(gd =>
    {
      Game.gli.gameMode = GameMode.Competitive;
      PlayerManager.gamePlayerInfoArray = new[] { PlayerInfoManager.GetInstance().Get(0), PlayerInfoManager.GetInstance().Get(1) };
      gd.uda.AddData(Type("Goal", ColliderData.CollisionMode.Trigger, Skill("SK_RunAction", ("action", Action("Win")))));
      Put(null, PlayTests.Place("goal", "Goal", 3.8f, 1.96f), PlayTests.Place("c2", "Coin", 6.2f, 1.64f));
    });

    // The two players stand side by side at the spawn point, player 2 on the left
    PlayTests.Hold(KeyCode.LeftArrow, 10);
    WalkTo(KeyCode.D, U("c2"));
    PlayTests.Hold(KeyCode.O, 1);
    Assert.Equal(500, GameResourceManager.GetResourceData("玩家2").value);
    Assert.Equal(50, GameResourceManager.GetResourceData("玩家1").value);
  }

  /// <summary>The player slides on ice, climbs a climbable wall with W (moving all the way up), and a follower comes up to it.</summary>
  [Fact]
  public void ThePlayerSlidesOnIceAndClimbsAWallWhileAFollowerComesAlong()
  {
    PlayTests.StartPackage(gd =>
    {
      gd.uda.AddData(Type("Ice", Skill("SK_Ice")));
      gd.uda.AddData(Type("Wall", Skill("SK_CanClimb")));
      gd.uda.AddData(Type("Follower", ColliderData.CollisionMode.None, Skill("SK_FollowMove")));
      Put(null, PlayTests.Place("i", "Ice", 5, 1.64f, 192), PlayTests.Place("w", "Wall", 7, 2.6f, 64, 256),
        PlayTests.Place("f", "Follower", 2, 4));
    });
    Unit player = PlayTests.PlayerUnit();

    PlayTests.Hold(KeyCode.D, 25);
    float x = player.Pos2D.x;
    Engine.Frames(10);
    Assert.True(player.Pos2D.x > x + 0.15f);

    WalkTo(KeyCode.D, U("w"));
    float y = player.Pos2D.y;
    PlayTests.HoldUntil(KeyCode.W, () => player.Pos2D.y > y + 0.5f);
    Assert.True(player.Pos2D.y > y + 0.5f);
    // Climbing straight up is still a move
    Assert.True(player.ContainsState(UnitStateType.Move));
    Assert.Equal(1, Vector2.Distance(player.Pos2D, U("f").Pos2D), 1);
  }

  /// <summary>A line mover with a Rigidbody2D goes along its angle.</summary>
  [Fact]
  public void ALineMoverWithABodyGoesAlongItsAngle()
  {
    PlayTests.StartPackage(gd =>
    {
      UnitData line = Type("Line", ColliderData.CollisionMode.None, Skill("SK_LineMove", ("speed", 2f), ("angle", -90f)));
      line.unitType = "MU";
      line.rigidbodyData.gravity = 0;
      gd.uda.AddData(line);
      Put(null, PlayTests.Place("l", "Line", 2, 5));
    });
    Vector2 start = U("l").Pos2D;

    Engine.Frames(50);
    Assert.True(Vector2.Distance(start + new Vector2(2, 0), U("l").Pos2D) < 0.05f);
  }

  /// <summary>A range turret above and right of the player turns to it and its bullets kill it.</summary>
  [Fact]
  public void ARangeTurretShootsThePlayer()
  {
    PlayTests.StartPackage(gd =>
    {
      gd.uda.AddData(Type("Turret", ColliderData.CollisionMode.None, Skill("SK_LaunchUnit_RI")));
      Put(null, PlayTests.Place("t", "Turret", 8, 4));
    });
    Unit player = PlayTests.PlayerUnit();

    for (int i = 0; i < 300 && !player.IsDeath(); i++) Engine.Tick();
    Assert.True(player.IsDeath());
  }

  static void MainMenu()
  {
    TestGame.Fresh();
    TestGame.RegisterScenes();
    SceneManager.LoadScene("MainMenu");
    Engine.Frames(3);
  }

  /// <summary>打开文件夹 with no package selected does nothing.</summary>
  [Fact]
  public void OpenFolderWithNothingSelectedDoesNothing()
  {
    MainMenu();
    TestGame.Click(Object.FindObjectOfType<UI_MainMenu>(), "StartButton");
    TestGame.Click(Object.FindObjectOfType<UI_GameHall>(), "Panel/SelectGameFileButton");
    TestGame.Click(Object.FindObjectOfType<UI_GameFielSelectPanel>(), "Right/OpenFolder");
    Assert.NotNull(Object.FindObjectOfType<UI_GameFielSelectPanel>());
  }

  /// <summary>The last key set can't be deleted, so a game still starts after deleting all the others.</summary>
  [Fact]
  public void DeletingKeySetsKeepsTheLastAndAGameStillStarts()
  {
    MainMenu();
    TestGame.Click(Object.FindObjectOfType<UI_MainMenu>(), "SetButton");
    TestGame.Click(UI_SetMenu.Instance, "KeySet");
    Engine.Tick();
    UI_KeySetPanel panel = Object.FindObjectOfType<UI_KeySetPanel>();
    for (int i = 0; i < 5; i++) TestGame.Click(panel, "Delete");
    TestGame.Click(panel, "Save");
    Assert.Single(KeyManager.GetInstance().list);

    PlayTests.Build(Application.dataPath, "Play");
    PlayTests.Start(Application.dataPath, "AG_Play");
    Assert.NotNull(PlayTests.PlayerUnit());
  }
}
