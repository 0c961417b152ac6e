using System;
using System.IO;
using System.Reflection;
using Xunit;

public class StartTests
{
  /// <summary>
  /// The start as a user runs it: typed commands open the game hall, pick the shipped editor
  /// tutorial, start it, and the screen shows its level with the player's unit.
  /// </summary>
  [Fact]
  public void ThePlayerStartsAShippedGameFromTheHall()
  {
    string dir = TestGame.Fresh();
    TestGame.ShipGames(dir);
    string panel = "Canvas/UI_GameFileSelectPanel(Clone)", grid = panel + "/Left/SR/Grid";
    string commands = string.Join("\n",
      "click Canvas/UI_MainMenu/StartButton",
      "click Canvas/UI_MainMenu/UI_GameHall/Panel/SelectGameFileButton",
      "click " + grid + "/SelectFrame(Clone)",
      "click " + grid + "/SelectFrame(Clone)#2",
      "click " + grid + "/GameFileSelectFrame(Clone)",
      "click " + panel + "/Right/Confirm",
      "click Canvas/UI_MainMenu/UI_GameHall/Panel/StartGameButton",
      "frames 80",
      "screen",
      "quit");
    TextReader stdin = Console.In;
    TextWriter stdout = Console.Out;
    string cwd = Directory.GetCurrentDirectory();
    var output = new StringWriter();
    try
    {
      // Started from the repository, as the README's command is, so the player finds Resources/
      Directory.SetCurrentDirectory(TestGame.Root());
      Console.SetIn(new StringReader(commands));
      Console.SetOut(output);
      Assembly.Load("Player").GetType("Program").GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic)
        .Invoke(null, new object[] { new[] { dir } });
    }
    finally
    {
      Console.SetIn(stdin);
      Console.SetOut(stdout);
      Directory.SetCurrentDirectory(cwd);
    }
    string screen = output.ToString();
    Assert.Contains("\nGame\n", screen);
    Assert.Contains("\n  New Level\n    玩家\n", screen);
  }
}
