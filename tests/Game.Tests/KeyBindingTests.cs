/*
 * Checks the default key sets a new KeyManager starts with, then that a set created under a taken
 * name is renamed and that all three sets come back after Save when the instance is cleared and
 * fetched again.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class KeyBindingTests
{
  [Fact]
  public void DefaultsAndANamedSetAreSavedAndLoadedBack()
  {
    TestGame.Fresh();
    TestGame.Forget(typeof(KeyManager), "instance");
    KeyManager km = KeyManager.GetInstance();
    Assert.Equal(new[] { "按键1", "按键2" }, km.list.Select(k => k.Name));
    Assert.Equal("W", km.list[0].GetKeyCodeName((int)ControlKey.Up));

    // 按键1 is already the first default set's name, so the created set is named 按键1_1, as asserted
    // next.
    Key mine = KeyManager.CreateKey("按键1", new[] { new KeyCodeArray(KeyCode.T), new KeyCodeArray(KeyCode.G) });
    Assert.Equal("按键1_1", mine.Name);
    KeyManager.Save();

    TestGame.Forget(typeof(KeyManager), "instance");
    km = KeyManager.GetInstance();
    Assert.Equal(new[] { "按键1", "按键2", "按键1_1" }, km.list.Select(k => k.Name));
    // Index 0 of the second default set reads UpArrow, while the first set's ControlKey.Up slot
    // reads W.
    Assert.Equal("UpArrow", km.list[1].GetKeyCodeName(0));
    Assert.Equal("G", km.list[2].GetKeyCodeName(1));
  }
}
