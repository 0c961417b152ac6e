/*
 * Extracts a zip held in memory into a folder with SharpZipLib, letting a callback object filter
 * each entry, see each finished entry and learn the overall result. Entries are handled in stream
 * order: directories are created, and each file is written after its parent folder is created. Any
 * exception stops extraction, is logged and is reported as a false result; OnFinished runs whether
 * extraction succeeded or failed.
 */
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;

/// <summary>
/// 压缩包工具 (SharpZipLib)
/// </summary>
public static class ZipTool
{
  /// <summary>
  /// 解压回调
  /// </summary>
  public class UnzipCallback
  {
    /// <summary>
    /// 解压一个条目前调用,返回 false 时跳过该条目
    /// </summary>
    public virtual bool OnPreUnzip(ZipEntry _entry)
    {
      return true;
    }

    /// <summary>
    /// 解压一个条目后调用
    /// </summary>
    public virtual void OnPostUnzip(ZipEntry _entry)
    {
    }

    /// <summary>
    /// 解压结束时调用
    /// </summary>
    /// <param name="_result">是否成功</param>
    public virtual void OnFinished(bool _result)
    {
    }
  }

  /// <summary>
  /// 把压缩包数据解压到目录中(已有的文件被覆盖)
  /// </summary>
  /// <param name="password">没有密码时为 null</param>
  public static void UnzipFile(byte[] data, string outDir, string password, UnzipCallback cb)
  {
    // Stays true unless an exception is caught; files written before a failure stay on disk.
    bool result = true;
    try
    {
      using (ZipInputStream zis = new ZipInputStream(new MemoryStream(data)))
      {
        if (password != null)
          zis.Password = password;

        ZipEntry entry;
        while ((entry = zis.GetNextEntry()) != null)
        {
          // Skipped entries get no OnPostUnzip call.
          if (!cb.OnPreUnzip(entry))
            continue;

          string path = System.IO.Path.Combine(outDir, entry.Name);
          if (entry.IsDirectory)
          {
            Directory.CreateDirectory(path);
          }
          else
          {
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
            using (FileStream fs = File.Create(path))
            {
              // Reading the ZipInputStream yields only the current entry's bytes, so each file
              // receives just its own content.
              zis.CopyTo(fs);
            }
          }

          cb.OnPostUnzip(entry);
        }
      }
    }
    catch (System.Exception e)
    {
      Debug.LogError("解压失败 - " + e.Message);
      result = false;
    }

    cb.OnFinished(result);
  }
}
