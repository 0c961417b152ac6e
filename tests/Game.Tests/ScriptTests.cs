using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Scripts: functions edited in the level editor's function editors, and the timers, timer windows
/// and tasks that script actions make in a game, and the sounds they play.
/// </summary>
public class ScriptTests
{
  internal static T Shown<T>() where T : Object
  {
    return Object.FindObjectOfType<T>();
  }

  /// <summary>The function editor's search picks the first function whose entry holds the text.</summary>
  internal static void Pick(UI_FunctionEditor fe, string text)
  {
    fe.searchInputField.text = text;
    fe.searchInputField.onValueChanged.Invoke(text);
    Engine.Tick();
  }

  /// <summary>A parameter link of the function's text clicked, "输入..." chosen and the value typed.</summary>
  internal static void Enter(UI_FunctionEditor fe, int parameter, string value)
  {
    fe.valueText.selectedHref = parameter;
    TestGame.Click(fe.valueText);
    TestGame.Click(Object.FindObjectsOfType<UI_SelectFrame>().First(f => f.value == "输入...").button);
    UI_TextInputBox box = Shown<UI_TextInputBox>();
    box.inputField.text = value;
    TestGame.Click(box, "Confirm");
  }

  /// <summary>J47: the function editor lists the actions (no events), refuses a function with an unset parameter, and hands back the chosen one with the parameters typed through its links.</summary>
  [Fact]
  public void TheFunctionEditorListsActionsAndBuildsTheChosenOneWithItsParametersSet()
  {
    EditorTests.OpenEditor();
    FunctionData picked = null;
    UI_FunctionEditor fe = UI_FunctionEditor.Create(fd => picked = fd);
    Engine.Tick();
    string[] options = fe.functionSelectFrame.options.Select(o => o.text).ToArray();
    Assert.Contains("[游戏资源] - 添加资源", options);
    Assert.DoesNotContain("[游戏] - 玩家跳跃", options);

    Pick(fe, "移动所有玩家单位到指定关卡");
    Assert.Equal("MovePlayerUnitToLevel", fe.CurrentFunctionData.name);
    TestGame.Click(fe, "Yes");
    Assert.Null(picked);
    Assert.NotNull(Shown<UI_FunctionEditor>());

    Pick(fe, "添加资源");
    Enter(fe, 0, "Diamond");
    Enter(fe, 1, "3");
    Assert.Contains("Diamond", fe.valueText.text);
    TestGame.Click(fe, "Yes");
    Assert.Equal("AddResource", picked.name);
    Assert.Equal(new object[] { "Diamond", 3f }, picked.varDataArray.Select(vd => vd.Get()));
    Assert.Null(Shown<UI_FunctionEditor>());
  }

  /// <summary>J48: an action-list value opens the function-list editor; functions added, moved and deleted come back as the value, in order.</summary>
  [Fact]
  public void AnActionListIsEditedByAddingMovingAndDeletingFunctions()
  {
    EditorTests.OpenEditor();
    VarData action = new VarData();
    action.SetType(typeof(ActionDataArray));
    action.Set();
    UI_FunctionArrayEditor fae = Shown<UI_FunctionArrayEditor>();
    foreach (string function in new[] { "暂停", "失败", "胜利" })
    {
      TestGame.Click(fae, "Add");
      UI_FunctionEditor fe = Shown<UI_FunctionEditor>();
      Pick(fe, "] - " + function);
      TestGame.Click(fe, "Yes");
    }
    UI_FunctionFrame[] frames = fae.grid.GetComponentsInChildren<UI_FunctionFrame>();
    Assert.Equal(new[] { "Pause", "Over", "Win" }, frames.Select(f => f.fd.name));

    TestGame.Click(frames[2]);
    TestGame.Click(fae, "Up");
    TestGame.Click(frames[0]);
    TestGame.Click(fae, "Delete");
    TestGame.Click(fae, "Yes");
    ActionDataArray ada = Assert.IsType<ActionDataArray>(action.Get());
    Assert.Equal(new[] { "Win", "Over" }, ada.fdArray.Select(fd => fd.name));
    Assert.Null(Shown<UI_FunctionArrayEditor>());
  }

  /// <summary>A script function of a class with its parameter values (a FunctionData value is a function giving it).</summary>
  static FunctionData F(string type, string name, params object[] values)
  {
    FunctionData fd = new FunctionData(FunctionManager.GetFunctionInfos(null).First(f => f.DeclaringType.Name == type && f.Name == name));
    for (int i = 0; i < values.Length; i++) fd.varDataArray[i].SetEnd(values[i]);
    return fd;
  }

  static T List<T>(params FunctionData[] fds) where T : FunctionDataArray, new()
  {
    T fda = new T();
    fda.Set();
    fda.fdArray = fds;
    return fda;
  }

  /// <summary>"所有玩家" fetched for the first time after "创建玩家组" leaves "最后创建的玩家组" the script's own group.</summary>
  [Fact]
  public void TheLastCreatedPlayerGroupIsTheScriptsOwnAfterAllPlayersAreFetched()
  {
    PlayTests.StartPackage();
    List<ActionDataArray>(F("PlayerGroup", "Create")).Run();
    PlayerGroup own = PlayerGroup.LastCreatePlayerGroup();
    List<ActionDataArray>(F("PlayerGroup", "SelectPlayerGroupRunAction", F("PlayerGroup", "GetAllPlayer"),
      List<ActionDataArray>(F("PlayerGroup", "AddPlayer", F("PlayerGroup", "LastCreatePlayerGroup"), F("PlayerGroup", "SelectPlayer"))))).Run();
    Assert.Equal(1, own.GetPlayerCount());
  }

  /// <summary>"移动(指定速度、位置)" to the origin stops the unit there; "缩放(指定时间、固定大小)" shrinks a unit to the size in the time; "设置最大缩放大小" sets where a scaling ends.</summary>
  [Fact]
  public void AUnitMovedToTheOriginStopsThereAndOneShrunkOverTimeEndsAtTheSize()
  {
    PlayTests.StartPackage();
    Unit coin = SkillTests.U("c"), spike = SkillTests.U("s");
    List<ActionDataArray>(F("Unit", "Move_SpeedPos", coin, 10f, Vector2.zero),
      F("Unit", "Scale_TimeSize", spike, 0.5f, new Vector2(0.32f, 0.32f))).Run();
    Engine.Frames(10);
    Assert.Equal(0.512f, spike.GetSize().x, 2);
    Engine.Frames(40);
    Assert.Equal(Vector2.zero, coin.Pos2D);
    Assert.False(coin.TIsMove());
    Assert.Equal(0.32f, spike.GetSize().x, 3);

    // "设置最大缩放大小" during a growth ends it at that offset (0.32 + 0.2)
    List<ActionDataArray>(F("Unit", "Scale_SpeedOffsetSize", spike, Vector2.one, Vector2.one),
      F("Unit", "SetScaleSize", spike, new Vector2(0.2f, 0.2f))).Run();
    Engine.Frames(60);
    Assert.Equal(0.52f, spike.GetSize().x, 3);
  }

  /// <summary>J51: Timer.Create calls back after its time; script actions make a timer with its window under UI_TimerManager (gone when it runs out) and a task whose reward comes once its condition holds.</summary>
  [Fact]
  public void ScriptActionsMakeATimerInItsWindowAndATaskRewardedWhenItsConditionHolds()
  {
    PlayTests.StartPackage();
    int fired = 0;
    Timer.Create(() => fired++, 0.5f);
    List<ActionDataArray>(
      F("Timer", "TCreate", 1f, false),
      F("UI_TimerWindow", "Create", F("Timer", "lastCreatedTimer")),
      F("Task", "Create"),
      F("Task", "SetAction", F("Task", "lastCreatedTask"), List<ActionDataArray>(F("GameResourceManager", "AddResource", "Diamond", 1f))),
      F("Task", "SetCondition", F("Task", "lastCreatedTask"),
        List<ConditionDataArray>(F("ConditionFunction", "BooleanComparison", F("Game", "isAllPlayerDeath"), new ComparisonOperator2(), true)))
    ).Run();
    UI_TimerWindow window = Shown<UI_TimerWindow>();
    Assert.Equal("UI_TimerManager", window.transform.parent.name);

    Engine.Frames(24);
    Assert.Equal(0, fired);
    Engine.Frames(2);
    Assert.Equal(1, fired);
    Assert.Equal("0", window.time.text);
    Engine.Frames(30);
    Assert.True(window == null);
    Assert.Equal(1, fired);

    PlayTests.HoldUntil(KeyCode.D, () => PlayTests.PlayerUnit().IsDeath());
    Assert.Equal(0, GameResourceManager.GetResourceData("Diamond").value);
    Engine.Frames(50);
    Assert.Equal(1, GameResourceManager.GetResourceData("Diamond").value);
  }

  /// <summary>A timer window deleted by a script while its timer runs lets go of the timer.</summary>
  [Fact]
  public void ATimerWindowDeletedWhileItsTimerRunsLetsGoOfIt()
  {
    PlayTests.StartPackage();
    List<ActionDataArray>(
      F("Timer", "TCreate", 1f, false),
      F("UI_TimerWindow", "Create", F("Timer", "lastCreatedTimer")),
      F("UI_TimerWindow", "Delete", F("UI_TimerWindow", "lastCreatedTimerWindow"))
    ).Run();
    Engine.Tick();
    Assert.Null(Timer.lastCreatedTimer.Callback);
  }

  /// <summary>A whole-number text box made by a script and confirmed with a lone minus sign gives "0" as the last text.</summary>
  [Fact]
  public void AWholeNumberTextBoxConfirmedWithALoneMinusGivesZero()
  {
    PlayTests.StartPackage();
    F("UI_TextInputBox", "Create_T", "数量", "", InputField.ContentType.IntegerNumber).Run();
    UI_TextInputBox box = Shown<UI_TextInputBox>();
    box.inputField.text = "-";
    TestGame.Click(box, "Confirm");
    Assert.Equal("0", F("UI_TextInputBox", "LastInputText").Run());
  }

  /// <summary>"绑定单位" of a floating text made bound to a unit gives that unit.</summary>
  [Fact]
  public void AFloatingTextBoundToAUnitGivesThatUnit()
  {
    PlayTests.StartPackage();
    Unit spike = UnitManager.GetInstance().GetUnit("s");
    F("UI_FloatingText", "TCreate_Unit", "!", 14, spike).Run();
    Assert.Same(spike, F("UI_FloatingText", "GetTarget_Unit", F("UI_FloatingText", "LastCreatedFloatingText")).Run());
  }

  /// <summary>"设置图标" on an item: an item unit made after it and the picked-up item in the backpack show the picture, until the item's 图标 is edited.</summary>
  [Fact]
  public void AnItemsSetPictureIsShownByItsUnitAndInTheBackpackUntilItsIconIsEdited()
  {
    PlayTests.StartPackage(gd =>
    {
      gd.ida.AddData(new ItemData { id = "Key", name = "钥匙", iconPath = "Gold&Idle&1" });
      gd.uda.AddData(SkillTests.Type("KeyUnit", SkillTests.Skill("SK_Item", ("itemID", "Key"))));
    });
    SpriteDataArray spda = GameData.GetInstance().spda;
    ItemData key = GameData.GetInstance().ida.GetItemData("Key");
    Sprite set = spda.GetSprite("Star_Idle1");
    List<ActionDataArray>(F("ItemData", "SetSprite", key, set)).Run();

    Unit keyUnit = Unit.Create("KeyUnit", PlayTests.PlayerUnit().Pos2D + new Vector2(1, 0));
    Engine.Tick();
    Assert.Same(set, keyUnit.GetSprite());
    SkillTests.WalkTo(KeyCode.D, keyUnit);
    PlayTests.Hold(KeyCode.O, 1);
    PlayTests.Hold(KeyCode.I, 1);
    Assert.Same(set, Shown<UI_ItemFrame>().image.sprite);

    key.iconPath = "Gold&Idle&2";
    Assert.Same(spda.GetSprite("Gold&Idle&2"), key.GetSprite());
  }

  /// <summary>"添加技能" on a paused unit: the skill acts only once "恢复" resumes the unit, contact damage too; adding it again makes no second template skill.</summary>
  [Fact]
  public void ASkillAddedToAPausedUnitActsOnlyOnceTheUnitIsResumed()
  {
    PlayTests.StartPackage(gd =>
    {
      gd.uda.AddData(SkillTests.Type("Box", ColliderData.CollisionMode.None));
      gd.uda.AddData(SkillTests.Type("Trap"));
    });
    Unit box = Unit.Create("Box", new Vector2(2, 4));
    SkillData follow = GameData.GetInstance().sda.GetSkillData("SK_FollowMove");
    List<ActionDataArray>(F("Unit", "Pause", box), F("Unit", "AddSkill_SD", box, follow), F("Unit", "AddSkill_SD", box, follow)).Run();
    Engine.Frames(20);
    Assert.Equal(new Vector2(2, 4), box.Pos2D);
    Assert.Single(Object.FindObjectOfType<SkillObjectManager>().GetComponentsInChildren<Skill>());

    List<ActionDataArray>(F("Unit", "UnPause", box)).Run();
    Engine.Frames(20);
    Assert.True(box.Pos2D.x > 2.5f);

    // Contact damage can't be switched off: added while the unit is paused, it acts once resumed.
    Unit trap = Unit.Create("Trap", new Vector2(6.5f, 1.64f));
    SkillData damage = GameData.GetInstance().sda.GetSkillData("SK_CollisionDamage");
    List<ActionDataArray>(F("Unit", "Pause", trap), F("Unit", "AddSkill_SD", trap, damage), F("Unit", "UnPause", trap)).Run();
    CharacterUnit player = PlayTests.PlayerUnit();
    PlayTests.HoldUntil(KeyCode.D, () => player.IsDeath());
    Assert.True(player.IsDeath());
    Assert.True(player.Pos2D.x < 6.5f);
  }

  /// <summary>"添加技能" and "删除技能" with a skill whose type the game lacks: a plain skill stands in for it and is removed, and play goes on.</summary>
  [Fact]
  public void ASkillOfAMissingTypeIsAddedAndRemovedByScript()
  {
    PlayTests.StartPackage(gd => gd.sda.AddData(new SkillData { id = "Gone", type = "SK_Gone" }));
    Unit spike = SkillTests.U("s");
    SkillData gone = GameData.GetInstance().sda.GetSkillData("Gone");
    List<ActionDataArray>(F("Unit", "AddSkill_SD", spike, gone), F("Unit", "RemoveSkill_SD", spike, gone)).Run();
    Engine.Tick();
    Assert.Single(spike.GetAllSkill());
  }

  /// <summary>
  /// A unit's box in the script functions: "向量在单位内" holds over the whole box, centred on the
  /// unit, and "设置坐标(指定中心点)" puts the given edge of the box at the point.
  /// </summary>
  [Fact]
  public void AUnitsBoxIsCentredOnItAndPlacedByItsEdges()
  {
    PlayTests.StartPackage();
    Unit spike = UnitManager.GetInstance().GetUnit("s");
    Vector2 at = spike.Pos2D;

    Assert.True(spike.ContainsVector(at + new Vector2(-0.3f, -0.3f)));
    Assert.False(spike.ContainsVector(at + new Vector2(0.5f, 0.5f)));

    spike.SetPos_Pivot(new Vector2(10, 3), new Vector2(1, 0));
    Assert.Equal(10f, spike.GetRect().xMax, 3);
    Assert.Equal(3f, spike.Pos2D.y, 3);
  }

  /// <summary>
  /// Script sounds: background music added again comes back on top, and a paused one that doesn't loop
  /// plays again when the music above it is removed.
  /// </summary>
  [Fact]
  public void BackgroundMusicAddedAgainIsOnTopAndAPausedOneResumes()
  {
    PlayTests.StartPackage();
    AudioClip level = MusicManager.GetCurrentBGMusic().clip;
    FunctionData current = F("MusicManager", "GetCurrentBGMusic");
    List<ActionDataArray>(F("MusicManager", "AddBGMusic", MusicManager.Get("MainMenu")), F("MusicManager", "SetLoopState", current, false),
      F("MusicManager", "AddBGMusic", level)).Run();
    Assert.Same(level, MusicManager.GetCurrentBGMusic().clip);

    Engine.Frames(2);
    List<ActionDataArray>(F("MusicManager", "RemoveBGMusic", level)).Run();
    Assert.True(MusicManager.GetCurrentBGMusic() != null && MusicManager.GetCurrentBGMusic().isPlaying);
  }

  /// <summary>Script sounds: a sound stopped by "停止播放" plays again on "恢复播放".</summary>
  [Fact]
  public void AStoppedSoundPlaysAgain()
  {
    PlayTests.StartPackage();
    FunctionData last = F("MusicManager", "LastCreatedAudioSource");
    List<ActionDataArray>(F("MusicManager", "CreateSound", MusicManager.Get("Save")), F("MusicManager", "StopPlaying", last)).Run();
    AudioSource sound = MusicManager.LastCreatedAudioSource();

    Engine.Frames(2);
    List<ActionDataArray>(F("MusicManager", "StartPlaying", last)).Run();
    Assert.True(sound != null && sound.isPlaying);
  }

  /// <summary>Script sounds: after "设置状态" off and on, returning to the main menu still ends the level's music.</summary>
  [Fact]
  public void TheLevelsMusicEndsOnReturnAfterTheSoundWasTurnedOffAndOn()
  {
    PlayTests.StartPackage();
    AudioSource level = MusicManager.GetCurrentBGMusic();
    List<ActionDataArray>(F("MusicManager", "SetActive", false), F("MusicManager", "SetActive", true)).Run();

    TestGame.Press(KeyCode.Escape);
    TestGame.Click(UI_Menu.Instance, "Return");
    Engine.Frames(60);
    Assert.True(level == null);
  }
}
