// Stand-in for the Unity engine, written for this project: own code from the game's callers, not Unity's source.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
  /// <summary>
  /// 键值存储：一个 JSON 文件 {"键": 字符串 | 小数}，每次修改即写入；
  /// 第一次用到时读入，文件路径变了就重新读。
  /// </summary>
  public static class PlayerPrefs
  {
    /// <summary>
    /// 存储文件；为 null 时是 persistentDataPath 下的 PlayerPrefs.json
    /// </summary>
    public static string path;

    static Dictionary<string, object> data;
    static string loaded;

    static Dictionary<string, object> Data()
    {
      string file = path ?? System.IO.Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
      if (data == null || loaded != file)
      {
        loaded = file;
        data = new Dictionary<string, object>();
        if (File.Exists(file))
          foreach (var p in JObject.Parse(File.ReadAllText(file)).Properties())
            data[p.Name] = p.Value.Type == JTokenType.Float ? (float)p.Value : (object)(string)p.Value;
      }
      return data;
    }

    static void Set(string key, object value)
    {
      Data()[key] = value;
      // The file is written on every change. Unity keeps changes in memory until Save is called or
      // the application quits.
      Write();
    }

    static T Get<T>(string key, T defaultValue) => Data().TryGetValue(key, out var v) && v is T t ? t : defaultValue;

    public static bool HasKey(string key) => Data().ContainsKey(key);
    public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
    public static void SetString(string key, string value) => Set(key, value);
    public static float GetFloat(string key, float defaultValue = 0) => Get(key, defaultValue);
    public static void SetFloat(string key, float value) => Set(key, value);

    public static void DeleteKey(string key)
    {
      Data().Remove(key);
      Write();
    }

    static void Write()
    {
      Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(loaded)));
      File.WriteAllText(loaded, JsonConvert.SerializeObject(data, Formatting.Indented));
    }
  }
}
