using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The editor's object editor, opened by its tool button in the editor scene as the main menu enters
/// it: the game's data objects by kind, each opened in the editor its kind has.
/// </summary>
public class ObjectEditorTests
{
  static UI_ObjectEditor OpenObjectEditor()
  {
    TestGame.RegisterScenes();
    Scene.LoadScene("GameEditor_", 0.5f);
    Engine.Frames(40);
    Click(UI_GameEditor.GetInstance().transform.Find("UI_Tool/ObjectEditorButton"));
    Engine.Frames(1);
    return UI_GameEditor.GetInstance().oe;
  }

  static void Click(Component c)
  {
    c.GetComponent<Button>().onClick.Invoke();
    Engine.Frames(2);
  }

  /// <summary>The listed entry of a data object.</summary>
  static UI_ObjectSelectFrame Entry(ObjectData od)
  {
    return Object.FindObjectsOfType<UI_ObjectSelectFrame>().Single(osf => osf.obj == od);
  }

  /// <summary>Picking the animation "Player" shows its five animations with their names and frames.</summary>
  [Fact]
  public void AnAnimationOpensInTheAnimationEditorWithItsFrames()
  {
    TestGame.Fresh();
    UI_ObjectEditor oe = OpenObjectEditor();
    AnimationData ad = GameData.GetInstance().ada.GetAnimationData("Player");
    Click(Entry(ad));

    Assert.True(oe.ane.gameObject.activeInHierarchy);
    UI_AnimationFrame[] frames = oe.ane.grid.GetComponentsInChildren<UI_AnimationFrame>();
    Assert.Equal(new[] { "Idle", "MoveRight", "JumpUp", "JumpFall", "Climb" }, frames.Select(af => af.nameInputField.text));
    Assert.Equal(new[] { "SanRen_Idle1", "SanRen_Idle2", "SanRen_Idle3", "SanRen_Idle4" },
      frames[0].grid.GetComponentsInChildren<Image>().Select(i => i.sprite.name));
  }

  /// <summary>
  /// A new sound gets its clip in the audio editor from a picked file, kept in the game's Audio folder:
  /// at once in a saved game, at the first save in a game not saved yet.
  /// </summary>
  [Theory]
  [InlineData(true)]
  [InlineData(false)]
  public void ANewSoundGetsItsClipInTheAudioEditor(bool saved)
  {
    string dir = TestGame.Fresh();
    GameEditor.GetInstance().CreateGame();
    Engine.Frames(2);
    if (saved)
    {
      GameEditor.SaveGame("Sounds", dir);
      GameData.Create(dir, "AG_Sounds");
    }
    UI_ObjectEditor oe = OpenObjectEditor();
    Click(oe.transform.Find("AddAudioButton"));
    string file = System.IO.Path.Combine(dir, "boom.wav");
    File.WriteAllBytes(file, Media.Wav(2.5f));
    Dialogs.FileDialog.nextFile = file;
    Click(oe.aue.setButton);
    Click(Object.FindObjectOfType<UI_AddResourcePanel>().transform.Find("LocalLoad"));
    Engine.Frames(5);

    AudioData ad = GameData.GetInstance().auda.GetDataArray<AudioData>().Single();
    Assert.Equal("声音", Entry(ad).ost.tag);
    Assert.Equal("2.50", oe.aue.ap.playMaxTimeText.text);
    if (!saved)
      GameEditor.SaveGame("Sounds", dir);
    Assert.Equal(File.ReadAllBytes(file), File.ReadAllBytes(System.IO.Path.Combine(dir, "AG_Sounds", "Audio", ad.id + ".wav")));
  }

  /// <summary>
  /// A sound's progress slider dragged before it is played seeks there, and stays there: when it is first
  /// picked, and when it is picked again after it was played and another object was picked.
  /// </summary>
  [Fact]
  public void ASoundIsSeekedBeforeItIsPlayed()
  {
    TestGame.Fresh();
    UI_ObjectEditor oe = OpenObjectEditor();
    for (int pick = 0; pick < 2; pick++)
    {
      Click(Entry(GameData.GetInstance().auda.GetAllDataArray<AudioData>().First(ad => ad.name == "TP")));
      UI_EventCallback ec = oe.aue.ap.playSlider.GetComponent<UI_EventCallback>();
      ec.OnPointerDown(null);
      oe.aue.ap.playSlider.value = 0.5f;
      ec.OnPointerUp(null);
      Engine.Frames(2);

      Assert.Equal(0.5f, oe.aue.ap.playSlider.value);
      Assert.Equal("0.50", oe.aue.ap.playTimeText.text);
      Click(oe.aue.ap.playButton);
      Click(Entry(GameData.GetInstance().ada.GetAnimationData("Player")));
    }
  }

  /// <summary>
  /// Picking a unit type lists its fields; a class typed into its row (unset before) files the type under it,
  /// which the saved game keeps for the built-in type in a new start. A number row keeps only the digits typed
  /// into it, and its value when none is.
  /// </summary>
  [Fact]
  public void AUnitTypeIsEditedFieldByField()
  {
    string dir = TestGame.Fresh();
    UI_ObjectEditor oe = OpenObjectEditor();
    UnitData ud = GameData.GetInstance().uda.GetData<UnitData>("Player");
    Click(Entry(ud));
    UI_ExtendedAttributesFrame[] rows = oe.ea.grid.GetComponentsInChildren<UI_ExtendedAttributesFrame>();

    TestGame.Type(rows.Single(eaf => eaf.nameText.text == Language.GetEditorValue("classify")).inputField, "角色");
    Assert.Equal("角色", ud.classify);
    InputField width = rows.Single(eaf => eaf.nameText.text == "初始宽度").inputField;
    int before = ud.width;
    TestGame.Type(width, "宽");
    Assert.Equal(before, ud.width);
    TestGame.Type(width, "1宽2");
    Assert.Equal(12, ud.width);
    GameEditor.SaveGame("Types", dir);

    TestGame.Fresh(dir);
    GameData.Create(dir, "AG_Types").LoadData();
    Assert.Equal("角色", GameData.GetInstance().uda.GetData<UnitData>("Player").classify);
  }

  /// <summary>A unit type's skill list (its skill row): after a skill is opened and 返回 pressed, × on one of two
  /// same skills deletes that one from the type.</summary>
  [Fact]
  public void OneOfTwoSameSkillsIsDeletedAfterASkillWasOpened()
  {
    TestGame.Fresh();
    UI_ObjectEditor oe = OpenObjectEditor();
    UnitData ud = GameData.GetInstance().uda.GetData<UnitData>("Brick");
    ud.skill = new[] { "SK_Portal", "SK_Portal", "SK_Laser" };
    Click(Entry(ud));
    oe.ea.grid.GetComponentsInChildren<UI_ExtendedAttributesFrame>().Single(eaf => eaf.nameText.text == "skill").OnClickEnd();
    Click(oe.ea.grid.GetComponentsInChildren<UI_ExtendedAttributesButton>()[0]);
    Click(oe.ea.returnButton);
    Click(oe.ea.grid.GetComponentsInChildren<UI_ExtendedAttributesButton>()[0].deleteButton);

    Assert.Equal(new[] { "SK_Portal", "SK_Laser" }, ud.skill);
  }

  /// <summary>An image picked in the add-resource panel's file dialog becomes a sprite of the game, listed under 图片;
  /// picked as a unit type's 图标 it is still that type's icon when the saved game is loaded in a new start.</summary>
  [Fact]
  public void AnImportedImageIsAddedToTheGamesSpritesAndServesAsATypesIcon()
  {
    string dir = TestGame.Fresh();
    UI_ObjectEditor oe = OpenObjectEditor();
    string file = System.IO.Path.Combine(dir, "tree.png");
    File.WriteAllBytes(file, Media.Png(48, 32));
    Dialogs.FileDialog.nextFile = file;
    Click(oe.transform.Find("AddSpriteButton"));
    Click(Object.FindObjectOfType<UI_AddResourcePanel>().transform.Find("LocalLoad"));
    Engine.Frames(5);

    SpriteData sd = GameData.GetInstance().spda.GetDataArray<SpriteData>().Single();
    Assert.Equal("图片", Entry(sd).ost.tag);
    Click(Entry(GameData.GetInstance().uda.GetData<UnitData>("Brick")));
    oe.ea.grid.GetComponentsInChildren<UI_ExtendedAttributesFrame>().Single(eaf => eaf.nameText.text == "图标").OnClickImage();
    Object.FindObjectOfType<UI_SpritePanel>().sp.List.Single(sf => sf.obj == sd).OnClick();
    GameEditor.SaveGame("Sprites", dir);

    TestGame.Fresh(dir);
    GameData.Create(dir, "AG_Sprites").LoadData();
    Sprite icon = SpriteManager.GetSprite(GameData.GetInstance().uda.GetData<UnitData>("Brick").iconPath);
    Assert.Equal(new[] { 48, 32 }, new[] { icon.texture.width, icon.texture.height });
  }
}
