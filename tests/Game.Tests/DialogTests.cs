/*
 * Checks, in a new game with a main camera and a canvas, that a player unit with SK_Interaction
 * opens the dialog box of a unit with SK_DialogBox it overlaps when it gets the interaction key,
 * and that the box shows the default text.
 */
using UnityEngine;
using Xunit;

public class DialogTests
{
  /// <summary>A player touching a sign presses the interaction key: the sign's dialog opens.</summary>
  [Fact]
  public void ThePlayersInteractionKeyOpensTheDialogOfTheSignItTouches()
  {
    TestGame.Fresh();
    GameEditor.GetInstance().CreateGame();
    Engine.Frames(2);
    new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
    new GameObject("Canvas").AddComponent<Canvas>();
    UnitData pud = new UnitData { id = "Hero", unitType = "CU", sads = new[] { SkillAssociationData.Create("SK_Interaction") } };
    UnitData sud = new UnitData { id = "Sign", sads = new[] { SkillAssociationData.Create("SK_DialogBox") } };
    Unit player = Unit.Create(pud, Vector3.zero);
    player.IsPlayerUnit = true;
    // Both units are created at Vector3.zero, so the player overlaps the sign.
    Unit sign = Unit.Create(sud, Vector3.zero);
    Engine.Frames(2);

    Assert.False(UI_DialogBox.IsOpen());
    player.OnPlayerInput(ControlKey.Interaction, 0);
    Assert.True(UI_DialogBox.IsOpen());
    Assert.Equal("上面什么也没写！", Object.FindObjectOfType<UI_DialogBox>().text.text);
  }
}
