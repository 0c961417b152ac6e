/*
 * Builds a trigger from the event, condition and action lists, passes it through the JSON a
 * package stores, registers it, and checks whether a player jump pauses the game through the time
 * scale.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TriggerTests
{
  static FunctionData Function(string filter, string name)
  {
    // First throws when the filter's list holds no function with that name.
    return new FunctionData(FunctionManager.GetFunctionInfos(filter).First(f => f.Name == name));
  }

  /// <summary>"When a player jumps, if a == b, pause the game", stored as a package stores it.</summary>
  static TriggerData Trigger(bool a, bool b)
  {
    TriggerData td = new TriggerData();
    td.eventData.fdArray = new[] { Function("E", "E_PlayerJump") };
    FunctionData condition = Function("C", "BooleanComparison");
    condition.varDataArray[0].Set(a);
    condition.varDataArray[1].Set(new ComparisonOperator2());
    condition.varDataArray[2].Set(b);
    td.conditionData.fdArray = new[] { condition };
    td.actionData.fdArray = new[] { Function("A", "Pause") };
    // The round trip makes the test run the trigger as read back from its stored form.
    return XJson.ToObject<TriggerData>(XJson.ToJson(td));
  }

  [Fact]
  public void AnEventRunsTheActionOnlyWhenTheConditionHolds()
  {
    TestGame.Fresh();
    TriggerData held = Trigger(true, false);
    held.RegisterEvent();
    Game.OnPlayerJump();
    Assert.Equal(1f, Time.timeScale);

    TriggerData runs = Trigger(true, true);
    runs.RegisterEvent();
    // Both triggers are registered here; only the second one's comparison holds.
    Game.OnPlayerJump();
    Assert.Equal(0f, Time.timeScale);

    held.Close();
    runs.Close();
  }
}
