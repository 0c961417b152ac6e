/*
 * Holds one sound: the clip played at run time and, while the game has no folder yet, the bytes
 * and suffix of a file still to be written. Save either writes the file at once, first deleting
 * any file in the Audio folder with the same ID and a loadable suffix, or keeps the bytes for
 * later. SaveKept runs Save again with the kept bytes once a folder exists.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// 声音数据
/// 声音文件保存在游戏文件夹的 Audio 目录中,文件名(不含后缀)为数据的ID
/// </summary>
public class AudioData : ObjectData
{
  private AudioClip ac;
  /// <summary>
  /// 游戏还没有文件夹(未保存)时留下的声音文件与后缀,保存游戏时写出(SaveKept)
  /// </summary>
  private byte[] data;
  private string suffix;

  public AudioData()
  {
    this.name = "自定义声音";
  }

  public AudioClip GetAudioClip()
  {
    return ac;
  }

  public void SetAudioClip(AudioClip ac)
  {
    this.ac = ac;
  }

  /// <summary>
  /// 保存声音文件(替换该ID原有的文件);游戏还没有文件夹时先留着,保存游戏时写出
  /// </summary>
  /// <param name="suffix">后缀(含点,如 .ogg)</param>
  public void Save(byte[] data, string suffix)
  {
    string path = GameData.GetInstance().gid.GetAudioFilePath();
    // Bytes are kept only when there is no folder, so a SaveKept after a successful write does
    // nothing, and one that still finds no folder keeps them again.
    this.data = path == null ? data : null;
    this.suffix = suffix;
    if (path != null)
    {
      foreach (FileInfo fi in GameFile.GetAllFile(path, AudioDataArray.Suffixes))
      {
        if (System.IO.Path.GetFileNameWithoutExtension(fi.Name) == id)
          fi.Delete();
      }
      File.WriteAllBytes(path + "/" + id + suffix, data);
    }
    // The update event fires whether the file was written or only kept.
    EventManager.OnUpdateData(this);
  }

  /// <summary>
  /// 写出游戏保存前留下的声音文件
  /// </summary>
  public void SaveKept()
  {
    if (data != null)
      Save(data, suffix);
  }
}
