/*
 * Lists the subfolders of a game folder and the files there whose extension is in a given set.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// 游戏文件夹中的目录与文件
/// </summary>
public static class GameFile
{
  /// <summary>
  /// 目录下的子目录(不存在时先创建)
  /// </summary>
  public static DirectoryInfo[] GetAllDirectory(string path)
  {
    return IO.GetAllGameDirectory(path);
  }

  /// <summary>
  /// 目录下后缀名(不含点,不分大小写)属于 suffixes 的文件
  /// </summary>
  public static FileInfo[] GetAllFile(string path, string[] suffixes)
  {
    List<FileInfo> list = new List<FileInfo>();
    foreach (FileInfo fi in new DirectoryInfo(path).GetFiles())
    {
      // ".PNG" becomes "png", so suffixes must be lowercase and written without the dot to match.
      string suffix = fi.Extension.TrimStart('.').ToLower();
      if (System.Array.IndexOf(suffixes, suffix) >= 0)
        list.Add(fi);
    }
    return list.ToArray();
  }
}
