// Stands in for the Unity player, written for this project: it sets the data paths, registers what each
// scene holds, loads "MainMenu" and runs frames, reading typed commands from standard input, one a line:
//   frames N | key K | hold K | release K | click PATH | type PATH TEXT | choose PATH N | screen | quit
// PATH is a hierarchy path from a scene root, e.g. Canvas/UI_MainMenu/StartButton; K is a KeyCode name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Program
{
  static readonly string[] Scenes = { "MainMenu", "Load", "Game", "GameEditor_" };

  static void Main(string[] args)
  {
    string data = System.IO.Path.GetFullPath(args.Length > 0 ? args[0] : System.IO.Path.Combine("run", "data"));
    Directory.CreateDirectory(data);
    Application.dataPath = data;
    Application.persistentDataPath = System.IO.Path.Combine(data, "persistent");
    Directory.CreateDirectory(Application.persistentDataPath);
    Application.platform = RuntimePlatform.LinuxPlayer;
    Application.isEditor = false;
    UnityEngine.Resources.folder = FindResources();
    // the game's scripts, loaded as the player loads them, so that views find their component types
    Assembly.Load("Game");

    foreach (string name in Scenes)
    {
      string scene = name;
      SceneManager.RegisterScene(scene, () => Build(scene));
    }
    SceneManager.LoadScene("MainMenu");
    Engine.Tick();

    string line;
    while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
    {
      line = line.Trim();
      if (line.Length == 0) continue;
      if (line == "quit") break;
      try
      {
        Run(line);
      }
      catch (Exception e)
      {
        Debug.LogError(e.ToString());
      }
    }
    Engine.Quit();
  }

  /// <summary>
  /// Resources/ next to the build output or above it, else from the current directory up
  /// </summary>
  static string FindResources()
  {
    foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
      for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
        if (File.Exists(System.IO.Path.Combine(d.FullName, "Resources", "Scenes", "MainMenu.json")))
          return System.IO.Path.Combine(d.FullName, "Resources");
    throw new DirectoryNotFoundException("Resources/Scenes/MainMenu.json not found");
  }

  /// <summary>
  /// The scene's view is an inactive holder; its children become the scene's roots, each one waking as it is placed
  /// </summary>
  static void Build(string scene)
  {
    var holder = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load<GameObject>("Scenes/" + scene));
    while (holder.transform.childCount > 0) holder.transform.GetChild(0).SetParent(null, false);
    UnityEngine.Object.Destroy(holder);
  }

  static void Run(string line)
  {
    string[] w = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
    string cmd = w[0], arg = w.Length > 1 ? w[1] : null;
    int frames = 1;
    switch (cmd)
    {
      case "frames":
        frames = int.Parse(arg);
        break;
      case "key":
        Input.SetKey(Key(arg), true);
        Engine.Tick();
        Input.SetKey(Key(arg), false);
        frames = 0;
        break;
      case "hold":
        Input.SetKey(Key(arg), true);
        break;
      case "release":
        Input.SetKey(Key(arg), false);
        break;
      case "click":
        Click(Find(arg));
        break;
      case "type":
        var field = Find(arg).GetComponent<InputField>();
        field.text = w.Length > 2 ? w[2] : string.Empty;
        field.onEndEdit.Invoke(field.text);
        break;
      case "choose":
        var dd = Find(arg).GetComponent<Dropdown>();
        dd.value = int.Parse(w[2]);
        dd.Select();
        break;
      case "screen":
        foreach (var root in Roots()) Print(root, 0);
        frames = 0;
        break;
      default:
        Console.WriteLine("unknown command: " + line);
        return;
    }
    for (int i = 0; i < frames && !Engine.QuitRequested; i++) Engine.Tick();
  }

  static KeyCode Key(string name) => (KeyCode)Enum.Parse(typeof(KeyCode), name, true);

  /// <summary>
  /// Press and release for pointer handlers, then a click for buttons, toggles and other click handlers
  /// </summary>
  static void Click(GameObject go)
  {
    var data = new PointerEventData(EventSystem.current) { position = Input.mousePosition };
    foreach (var h in On<IPointerDownHandler>(go)) h.OnPointerDown(data);
    foreach (var h in On<IPointerUpHandler>(go)) h.OnPointerUp(data);
    foreach (var h in On<IPointerClickHandler>(go)) h.OnPointerClick(data);
  }

  /// <summary>
  /// The components of type T on the object itself
  /// </summary>
  static List<T> On<T>(GameObject go)
  {
    var list = new List<T>(go.GetComponentsInChildren<T>(true));
    list.RemoveAll(c => ((Component)(object)c).gameObject != go);
    return list;
  }

  /// <summary>
  /// The scene's active roots, in scene order
  /// </summary>
  static List<Transform> Roots()
  {
    var roots = new List<Transform>();
    foreach (var c in UnityEngine.Object.FindObjectsOfType<Component>())
      if (!roots.Contains(c.transform.root)) roots.Add(c.transform.root);
    roots.Sort((a, b) => a.GetSiblingIndex().CompareTo(b.GetSiblingIndex()));
    return roots;
  }

  /// <summary>
  /// The active object at PATH: a root by name, then active children by name
  /// </summary>
  static GameObject Find(string path)
  {
    string[] parts = path.Split('/');
    Transform t = Roots().Find(r => r.name == parts[0]);
    for (int i = 1; t != null && i < parts.Length; i++)
    {
      Transform next = null;
      for (int k = 0; k < t.childCount && next == null; k++)
        if (t.GetChild(k).name == parts[i] && t.GetChild(k).gameObject.activeSelf) next = t.GetChild(k);
      t = next;
    }
    if (t == null) throw new ArgumentException("no active object at " + path);
    return t.gameObject;
  }

  /// <summary>
  /// One line an active object, indented by depth: name, then its texts, values and buttons
  /// </summary>
  static void Print(Transform t, int depth)
  {
    if (!t.gameObject.activeSelf) return;
    var s = new StringBuilder(new string(' ', depth * 2)).Append(t.name);
    foreach (var c in On<Component>(t.gameObject))
    {
      if (c is Text text) s.Append(" \"").Append(text.text.Replace("\n", "\\n")).Append('"');
      else if (c is InputField field) s.Append(" [input \"").Append(field.text).Append("\"]");
      else if (c is Toggle toggle) s.Append(toggle.isOn ? " [toggle on]" : " [toggle off]");
      else if (c is Slider slider) s.Append(" [slider ").Append(slider.value).Append(']');
      else if (c is Dropdown dd) s.Append(" [dropdown ").Append(dd.value).Append(": ").Append(string.Join(" | ", dd.options.ConvertAll(o => o.text))).Append(']');
      else if (c is Button button) s.Append(button.interactable ? " [button]" : " [button, off]");
    }
    Console.WriteLine(s);
    for (int i = 0; i < t.childCount; i++) Print(t.GetChild(i), depth + 1);
  }
}
