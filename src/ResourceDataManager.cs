/*
 * Singleton cache that maps FileInfo keys to loaded objects. GetInstance empties the cache when
 * the current GameData's file path differs from the one stored in gd. Get finds an entry by full
 * name, creation date, write date and length.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// 资源加载器
/// </summary>
public class ResourceDataManager
{
  private GameData gd;
  public static ResourceDataManager instance;

  private Dictionary<FileInfo, object> dic = new Dictionary<FileInfo, object>();

  public static ResourceDataManager GetInstance()
  {
    if (instance == null)
    {
      instance = new ResourceDataManager();
    }

    if (instance.gd == null)
    {
      instance.gd = GameData.GetInstance();
    }
    else if (instance.gd.gid.GetFileFullPath() != GameData.GetInstance().gid.GetFileFullPath())
    {
      instance.dic.Clear();
    }
    return instance;
  }

  public T Get<T>(FileInfo fi)
  {
    if (fi == null) return default;

    // Dates are compared only as short date strings, so a file rewritten on the same day with the
    // same length still matches. The first matching key decides the result, and a stored value of
    // another type yields default.
    foreach (var item in dic.Keys) if (item.FullName == fi.FullName && item.CreationTime.ToShortDateString() == fi.CreationTime.ToShortDateString() && item.LastWriteTime.ToShortDateString() == fi.LastWriteTime.ToShortDateString() && item.Length == fi.Length)
      {
        if (dic[item] is T)
        {
          return (T)(dic[item]);
        }
        else
        {
          return default(T);
        }
      }
    return default(T);
  }

  public void Add(FileInfo fi, object value)
  {
    // FileInfo does not override equality, so keys compare by reference. Adding the same FileInfo
    // twice throws, while a new FileInfo for the same file adds a second entry.
    dic.Add(fi, value);
  }
}
