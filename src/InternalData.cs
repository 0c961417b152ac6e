/*
 * Stores and reads objects as XJson text in PlayerPrefs, keyed by string.
 */
using UnityEngine;

/// <summary>
/// 内部存储(存档、设置等),以 XJson 文本保存在 PlayerPrefs 中
/// </summary>
public static class InternalData
{
  public static void Save(string key, object obj)
  {
    PlayerPrefs.SetString(key, XJson.ToJson(obj));
  }

  /// <summary>
  /// 不存在时返回默认值
  /// </summary>
  public static T Load<T>(string key)
  {
    // A missing key returns default(T) without parsing: null for reference types, zero for
    // numbers.
    if (!PlayerPrefs.HasKey(key))
      return default(T);
    return XJson.ToObject<T>(PlayerPrefs.GetString(key));
  }

  public static void Clear(string key)
  {
    PlayerPrefs.DeleteKey(key);
  }

  public static bool IsExists(string key)
  {
    return PlayerPrefs.HasKey(key);
  }
}
