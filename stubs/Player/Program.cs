// Stands in for the Unity player, written for this project: it sets the data paths, registers what each
// scene holds, loads "MainMenu" and runs frames, reading typed commands from standard input, one a line:
//   frames N | key K | hold K | release K | click PATH | type PATH TEXT | choose PATH N | screen | quit
//   mouse X Y | scroll N | axis NAME V | enter PATH | exit PATH | link PATH N | file PATH
// PATH is the path of an active object from a scene root, e.g. Canvas/UI_MainMenu/StartButton, where "name#N" is
// the N-th active child of that name (click and
// choose take names with spaces, type's TEXT runs to the end of the line); K is a KeyCode name, e.g. Escape.
// Usage: dotnet run --project stubs/Player -- [android] [DATA], DATA being Application.dataPath (default: the
// program's folder, which holds StreamingAssets/GameFile.zip). Started as android, the platform is Android,
// Application.dataPath is an app package DATA/app.apk that the host makes (a zip holding assets/GameFile.zip) and
// persistentDataPath is DATA/persistent.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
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
    bool android = args.Length > 0 && args[0] == "android";
    if (android) args = args[1..];
    string data = System.IO.Path.GetFullPath(args.Length > 0 ? args[0] : AppContext.BaseDirectory);
    Directory.CreateDirectory(data);
    Application.dataPath = android ? Package(data) : data;
    Application.persistentDataPath = System.IO.Path.Combine(data, "persistent");
    Directory.CreateDirectory(Application.persistentDataPath);
    Application.platform = android ? RuntimePlatform.Android : RuntimePlatform.LinuxPlayer;
    Application.isEditor = false;
    UnityEngine.Resources.folder = FindResources();
    // 载入游戏脚本的程序集（如同播放器所做），视图才能按名字找到组件类型
    Assembly.Load("Game");

    foreach (string name in Scenes)
    {
      string scene = name;
      SceneManager.RegisterScene(scene, () => Build(scene));
    }
    SceneManager.LoadScene("MainMenu");
    // 场景在第一帧末载入，第二帧是场景的第一帧（Start）
    Engine.Frames(2);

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
  /// 手机的安装包：data 下的 app.apk，一个压缩包，条目 assets/GameFile.zip 取自构建的 StreamingAssets
  /// </summary>
  static string Package(string data)
  {
    string apk = System.IO.Path.Combine(data, "app.apk");
    File.Delete(apk);
    using (var zip = ZipFile.Open(apk, ZipArchiveMode.Create))
      zip.CreateEntryFromFile(System.IO.Path.Combine(AppContext.BaseDirectory, "StreamingAssets", "GameFile.zip"), "assets/GameFile.zip");
    return apk;
  }

  /// <summary>
  /// 程序输出目录或其上级中的 Resources/，没有时从当前目录向上找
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
  /// 场景视图的根是不激活的容器：它的子物体依次成为场景的根物体（放好即 Awake、OnEnable），容器随后销毁
  /// </summary>
  static void Build(string scene)
  {
    var holder = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load<GameObject>("Scenes/" + scene));
    while (holder.transform.childCount > 0) holder.transform.GetChild(0).SetParent(null, false);
    UnityEngine.Object.Destroy(holder);
  }

  /// <summary>
  /// 执行一条命令，然后运行一帧（frames 按其帧数；key 自己运行按下的那一帧）。命令写错时在这里提示
  /// </summary>
  static void Run(string line)
  {
    int space = line.IndexOf(' ');
    string cmd = space < 0 ? line : line.Substring(0, space), rest = space < 0 ? "" : line.Substring(space + 1).Trim();
    int frames = 1;
    switch (cmd)
    {
      case "frames":
        if (!int.TryParse(rest, out frames))
        {
          Error("frames N");
          return;
        }
        break;
      case "key":
      case "hold":
      case "release":
        if (!Enum.TryParse(rest, true, out KeyCode key))
        {
          Error(cmd + " K (a KeyCode name)");
          return;
        }
        Input.SetKey(key, cmd != "release");
        if (cmd == "key")
        {
          // 按下一帧，松开再一帧，下一个命令再按同一键也是新的按下
          Engine.Tick();
          Input.SetKey(key, false);
        }
        break;
      case "click":
        var go = Find(rest);
        if (go == null) return;
        Click(go);
        break;
      case "type":
        int cut = rest.IndexOf(' ');
        var field = Find(cut < 0 ? rest : rest.Substring(0, cut))?.GetComponent<InputField>();
        if (field == null)
        {
          Error("type PATH TEXT (PATH an input field)");
          return;
        }
        field.Type(cut < 0 ? string.Empty : rest.Substring(cut + 1));
        break;
      case "choose":
        cut = rest.LastIndexOf(' ');
        var dd = cut < 0 ? null : Find(rest.Substring(0, cut))?.GetComponent<Dropdown>();
        int n;
        if (dd == null || !int.TryParse(rest.Substring(cut + 1), out n))
        {
          Error("choose PATH N (PATH a dropdown)");
          return;
        }
        dd.value = n;
        dd.Select();
        break;
      case "mouse":
        string[] xy = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (xy.Length != 2 || !float.TryParse(xy[0], out float x) || !float.TryParse(xy[1], out float y))
        {
          Error("mouse X Y (screen pixels, (0,0) bottom-left)");
          return;
        }
        Input.mousePosition = new Vector3(x, y, 0);
        break;
      case "scroll":
        if (!float.TryParse(rest, out float wheel))
        {
          Error("scroll N");
          return;
        }
        Input.SetAxis("Mouse ScrollWheel", wheel);
        Engine.Tick();
        Input.SetAxis("Mouse ScrollWheel", 0);
        frames = 0;
        break;
      case "axis":
        cut = rest.LastIndexOf(' ');
        if (cut < 0 || !float.TryParse(rest.Substring(cut + 1), out float v))
        {
          Error("axis NAME V");
          return;
        }
        Input.SetAxis(rest.Substring(0, cut), v);
        break;
      case "enter":
      case "exit":
        go = Find(rest);
        if (go == null) return;
        var hover = new PointerEventData(EventSystem.current) { position = Input.mousePosition };
        if (cmd == "enter") foreach (var h in On<IPointerEnterHandler>(go)) h.OnPointerEnter(hover);
        else foreach (var h in On<IPointerExitHandler>(go)) h.OnPointerExit(hover);
        break;
      case "link":
        cut = rest.LastIndexOf(' ');
        var link = cut < 0 ? null : Find(rest.Substring(0, cut))?.GetComponent<LinkImageText>();
        if (link == null || !int.TryParse(rest.Substring(cut + 1), out n))
        {
          Error("link PATH N (PATH a text with links, N from 1)");
          return;
        }
        link.selectedHref = n - 1;
        Click(link.gameObject);
        break;
      case "file":
        Dialogs.FileDialog.nextFile = System.IO.Path.GetFullPath(rest);
        frames = 0;
        break;
      case "screen":
        Console.WriteLine("Screen " + Screen.width + "x" + Screen.height);
        foreach (var root in Roots()) Print(root, 0);
        frames = 0;
        break;
      default:
        Error("frames N | key K | hold K | release K | click PATH | type PATH TEXT | choose PATH N | screen | quit"
          + " | mouse X Y | scroll N | axis NAME V | enter PATH | exit PATH | link PATH N | file PATH");
        return;
    }
    for (int i = 0; i < frames && !Engine.QuitRequested; i++) Engine.Tick();
  }

  static void Error(string usage)
  {
    Console.WriteLine("usage: " + usage);
  }

  /// <summary>
  /// 点击物体：先对按下、松开的处理者发按下、松开，再对点击的处理者（按钮、开关等）发点击；
  /// 刚松开右键或中键时点击的是那个键，否则是左键
  /// </summary>
  static void Click(GameObject go)
  {
    var button = Input.GetMouseButtonUp(1) ? 1 : Input.GetMouseButtonUp(2) ? 2 : 0;
    var data = new PointerEventData(EventSystem.current) { position = Input.mousePosition, button = (PointerEventData.InputButton)button };
    foreach (var h in On<IPointerDownHandler>(go)) h.OnPointerDown(data);
    foreach (var h in On<IPointerUpHandler>(go)) h.OnPointerUp(data);
    foreach (var h in On<IPointerClickHandler>(go)) h.OnPointerClick(data);
  }

  /// <summary>
  /// 物体自身上的 T 组件
  /// </summary>
  static List<T> On<T>(GameObject go)
  {
    var list = new List<T>(go.GetComponentsInChildren<T>(true));
    list.RemoveAll(c => ((Component)(object)c).gameObject != go);
    return list;
  }

  /// <summary>
  /// 场景中激活的根物体，按场景中的次序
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
  /// 路径所指的激活物体：先按名字找根物体，再逐级按名字找激活的子物体；没有时提示并返回 null
  /// </summary>
  static GameObject Find(string path)
  {
    string[] parts = path.Split('/');
    Transform t = Roots().Find(r => r.name == parts[0]);
    for (int i = 1; t != null && i < parts.Length; i++)
    {
      // "name#N": the N-th active child of that name (from 1), for siblings that share a name
      string name = parts[i];
      int n = 1, hash = name.LastIndexOf('#');
      if (hash > 0 && int.TryParse(name.Substring(hash + 1), out n)) name = name.Substring(0, hash);
      Transform next = null;
      for (int k = 0; k < t.childCount && next == null; k++)
        if (t.GetChild(k).name == name && t.GetChild(k).gameObject.activeSelf && --n == 0) next = t.GetChild(k);
      t = next;
    }
    if (t == null) Console.WriteLine("no active object at " + path);
    return t?.gameObject;
  }

  /// <summary>
  /// 每个激活物体一行，按深度缩进：名字，然后是它的文本、控件的值和按钮，有图像的物体与主相机还有世界位置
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
      // 显示的图片：单位的精灵图片，UI 的图像
      if (c is SpriteRenderer sr && sr.sprite != null) s.Append(" [sprite ").Append(sr.sprite.name).Append(']');
      else if (c is Image image && image.sprite != null) s.Append(" [image ").Append(image.sprite.name).Append(']');
    }
    // 单位、放置的单位、路径节点（有 SpriteRenderer 的物体）与主相机：世界位置，相机另有正交大小
    var cam = t.GetComponent<Camera>();
    if (t.GetComponent<SpriteRenderer>() != null || cam != null && cam == Camera.main)
      s.Append(" (").Append(t.position.x.ToString("0.##")).Append(", ").Append(t.position.y.ToString("0.##")).Append(')');
    if (cam != null && cam == Camera.main) s.Append(" [size ").Append(cam.orthographicSize).Append(']');
    Console.WriteLine(s);
    for (int i = 0; i < t.childCount; i++) Print(t.GetChild(i), depth + 1);
  }
}
