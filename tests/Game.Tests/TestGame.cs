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

  /// <summary>A static field set back to null, as a new start of the program finds it.</summary>
  public static void Forget(Type type, string field)
  {
    type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, null);
  }

  static string Root()
  {
    string d = AppContext.BaseDirectory;
    while (!File.Exists(System.IO.Path.Combine(d, "Game.sln"))) d = System.IO.Path.GetDirectoryName(d);
    return d;
  }
}
