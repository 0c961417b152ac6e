using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the way the program does: an empty engine, a fresh data folder, and the views
/// of the repository's Resources folder.
/// </summary>
static class TestGame
{
  /// <summary>dir: the data folder of an earlier run, for the program started again on it.</summary>
  public static string Fresh(string dir = null)
  {
    Engine.Reset();
    Forget(typeof(MusicManager), "isDestroy");
    // What a run keeps in statics: the bundle unpacked once, the hall's last choices, the load info and
    // world, the editor's place to return to, and the key sets, players and resolution read from the
    // PlayerPrefs of the previous data folder
    Forget(typeof(UI_MainMenu), "loadGameEnd");
    Forget(typeof(UI_GameHall), "lastSelectGameInfo");
    Forget(typeof(UI_GameHall), "lastSelectGameMode");
    Forget(typeof(UI_GameHall), "pis");
    Forget(typeof(KeyManager), "instance");
    Forget(typeof(PlayerInfoManager), "instance");
    // the group of all players, made at its first fetch
    Forget(typeof(PlayerGroup), "apg");
    Forget(typeof(GameWorld), "gameWorldData");
    Forget(typeof(Data), "resolutionData");
    typeof(GameWorld).GetField("gld", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, GameLoadInfo.GameLoadMode.Game);
    Game.gli = new GameLoadInfo();
    GameEditor.useLevelId = null;
    GameEditor.usePos = Data.NullVector2;
    dir ??= System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
    Directory.CreateDirectory(dir);
    Application.dataPath = dir;
    Application.persistentDataPath = System.IO.Path.Combine(dir, "persistent");
    PlayerPrefs.path = null;
    Resources.folder = System.IO.Path.Combine(Root(), "Resources");
    PlayerManager.gamePlayerInfoArray = new[] { PlayerInfoManager.GetInstance().Get(0) };
    return dir;
  }

  /// <summary>
  /// The shipped games zipped into StreamingAssets/GameFile.zip of the data folder, as the build puts
  /// them beside the program for the main menu to unpack.
  /// </summary>
  public static void ShipGames(string dir)
  {
    Directory.CreateDirectory(System.IO.Path.Combine(dir, "StreamingAssets"));
    System.IO.Compression.ZipFile.CreateFromDirectory(System.IO.Path.Combine(Root(), "StreamingAssets", "GameFile"),
      System.IO.Path.Combine(dir, "StreamingAssets", "GameFile.zip"));
  }

  /// <summary>
  /// The scenes registered as stubs/Player registers them: each scene's view is instantiated and its
  /// children become the scene's roots.
  /// </summary>
  public static void RegisterScenes()
  {
    foreach (string name in new[] { "MainMenu", "Load", "Game", "GameEditor_" })
    {
      string scene = name;
      UnityEngine.SceneManagement.SceneManager.RegisterScene(scene, () =>
      {
        var holder = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Scenes/" + scene));
        while (holder.transform.childCount > 0) holder.transform.GetChild(0).SetParent(null, false);
        UnityEngine.Object.Destroy(holder);
      });
    }
  }

  /// <summary>A static field set back to null, as a new start of the program finds it.</summary>
  public static void Forget(Type type, string field)
  {
    type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, null);
  }

  public static string Root()
  {
    // Written into the test assembly by Game.Tests.csproj, so the tests find it wherever they are built
    foreach (var a in typeof(TestGame).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>())
      if (a.Key == "RepoRoot") return System.IO.Path.GetFullPath(a.Value);
    throw new DirectoryNotFoundException("RepoRoot");
  }

  /// <summary>A click on the pointer handler of the object (or of its child at a path), as the player's "click" does, then a frame.</summary>
  public static void Click(Component c, string child = null)
  {
    Transform t = child == null ? c.transform : c.transform.Find(child);
    t.GetComponent<IPointerClickHandler>().OnPointerClick(new PointerEventData(EventSystem.current));
    Engine.Tick();
  }

  /// <summary>A key pressed for one frame, then released.</summary>
  public static void Press(KeyCode key)
  {
    Input.SetKey(key, true);
    Engine.Tick();
    Input.SetKey(key, false);
    Engine.Tick();
  }

  /// <summary>Text typed into an input field and the edit ended, as the player's "type" does.</summary>
  public static void Type(InputField field, string text)
  {
    field.Type(text);
  }
}
