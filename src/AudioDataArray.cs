/*
 * Collects sound data from two sources: the music manager's clips, added as default internal data
 * classified as internal music or internal sound, and the sound files in the game folder's Audio
 * directory and the directories found in it. All files share one FileLoader, which raises the
 * load-end event once every asynchronous clip has arrived. Without a game file path, the base
 * class ends the load at once. A file whose name is already an ID gives its clip to that data
 * instead of adding new data.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// 声音数据集
/// 内部数据: 声音管理器中的音乐与音效(ID为声音名字);
/// 外部数据: 游戏文件夹 Audio 目录(子目录名为分类)中的声音文件,文件名为ID;已有同ID的数据(如 AudioData.Save 保存的)使用该文件的声音。
/// </summary>
public class AudioDataArray : DataArray
{
  /// <summary>
  /// 可以加载的声音文件后缀
  /// </summary>
  public static readonly string[] Suffixes = new string[] { "ogg", "wav", "mp3" };

  public AudioDataArray()
  {
    SetType<AudioData>();
    // da starts empty so that lookups, which append da to the internal list, work before any saved
    // data is assigned.
    da = new AudioData[0];
  }

  public override void LoadInternalData()
  {
    base.LoadInternalData();
    AddAudioClips(MusicManager.GetMusicAudioClip(), "内部音乐");
    AddAudioClips(MusicManager.GetSoundAudioClip(), "内部音效");
  }

  private void AddAudioClips(AudioClip[] acArray, string classify)
  {
    for (int i = 0; i < acArray.Length; i++)
    {
      AudioData ad = new AudioData();
      ad.classify = classify;
      ad.name = acArray[i].name;
      ad.id = acArray[i].name;
      ad.SetAudioClip(acArray[i]);
      // With isRepeat false, a clip whose name is already an ID is skipped, so if two clips share
      // a name, only the first one added is kept.
      AddInternalData(ad, isDefault: true, isRepeat: false);
    }
  }

  public override void LoadExternalData()
  {
    GameData gameData = GameData.GetInstance();

    if (gameData.gid != null && gameData.gid.GetFilePath() != null)
    {
      FileLoader fl = FileLoader.Create();
      fl.De_OnAllLoadEnd = OnLoadEnd;
      string audioPath = gameData.gid.GetAudioFilePath(true);
      LoadExternalData(fl, audioPath);

      DirectoryInfo[] dirArray = GameFile.GetAllDirectory(audioPath);
      for (int i = 0; i < dirArray.Length; i++)
      {
        // Files directly in the Audio folder get no classify; files in each directory found there
        // take that directory's name as their classify.
        LoadExternalData(fl, dirArray[i].FullName, dirArray[i].Name);
      }

      // Called after every file is queued, so the end event cannot fire while files are still
      // being added.
      fl.LoadEndDetection();
    }
    else
    {
      base.LoadExternalData();
    }
  }

  private void LoadExternalData(FileLoader fl, string path, string classify = null)
  {
    FileInfo[] fia = GameFile.GetAllFile(path, Suffixes);

    for (int i = 0; i < fia.Length; i++)
    {
      string name = System.IO.Path.GetFileNameWithoutExtension(fia[i].Name);
      AudioData ad = GetData<AudioData>(name);
      if (ad == null)
      {
        ad = new AudioData();
        ad.classify = classify;
        ad.name = name;
        ad.id = name;
        AddInternalData(ad, isDefault: false, isRepeat: true);
      }

      // A clip already cached for this file is reused at once; otherwise it loads asynchronously
      // and is set on the data when it arrives.
      AudioClip ac = ResourceDataManager.GetInstance().Get<AudioClip>(fia[i]);
      if (ac)
      {
        ad.SetAudioClip(ac);
      }
      else
      {
        fl.LoadAudioClip(fia[i], ad.SetAudioClip);
      }
    }
  }

  public AudioClip GetAudioClip(string id)
  {
    AudioData ad = GetData<AudioData>(id);
    if (ad != null)
    {
      return ad.GetAudioClip();
    }
    return null;
  }
}
