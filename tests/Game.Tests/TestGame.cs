using System;
using System.IO;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the way the program does: an empty engine, a fresh data folder, and the views
/// of the repository's Resources folder.
/// </summary>
static class TestGame
{
  public static string Fresh()
  {
    Engine.Reset();
    Forget(typeof(MusicManager), "isDestroy");
    string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
    Directory.CreateDirectory(dir);
    Application.dataPath = dir;
    Application.persistentDataPath = System.IO.Path.Combine(dir, "persistent");
    PlayerPrefs.path = null;
    Resources.folder = System.IO.Path.Combine(Root(), "Resources");
    return dir;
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
}
