// Stand-in for the Unity engine, written for this project: own code from the game's callers, not Unity's source.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
  /// <summary>
  /// 读取本地文件：file://路径、jar:file://压缩包!/条目，或普通路径。在构造时同步读完，
  /// 所以 yield return 它的协程在下一帧继续。
  /// </summary>
  public class WWW : CustomYieldInstruction
  {
    public string url { get; }
    /// <summary>
    /// 读取失败时为空数组
    /// </summary>
    public byte[] bytes { get; } = new byte[0];
    /// <summary>
    /// 成功为 null，否则为出错信息
    /// </summary>
    public string error { get; }
    public bool isDone { get; }
    /// <summary>
    /// isDone is set at the end of the constructor even when the read throws, so progress is always
    /// 1 here; Unity's WWW reports a fraction between 0 and 1 while a download runs.
    /// </summary>
    public float progress => isDone ? 1 : 0;
    public override bool keepWaiting => !isDone;

    public WWW(string url)
    {
      this.url = url;
      try
      {
        bytes = Read(url);
      }
      catch (Exception e)
      {
        error = e.Message;
      }
      isDone = true;
    }

    static byte[] Read(string url)
    {
      if (url.StartsWith("jar:file://"))
      {
        string path = url.Substring("jar:file://".Length);
        int bang = path.IndexOf("!/");
        using (ZipArchive zip = ZipFile.OpenRead(path.Substring(0, bang)))
        {
          ZipArchiveEntry entry = zip.GetEntry(path.Substring(bang + 2));
          if (entry == null) throw new FileNotFoundException("Entry not found: " + path.Substring(bang + 2));
          using (Stream s = entry.Open())
          {
            var m = new MemoryStream();
            s.CopyTo(m);
            return m.ToArray();
          }
        }
      }
      if (url.StartsWith("file://")) url = url.Substring("file://".Length);
      return File.ReadAllBytes(url);
    }

    /// <summary>
    /// 以读到的数据新建一张贴图（不是图片时为 2x2 的空白贴图）
    /// </summary>
    public Texture2D texture
    {
      get
      {
        var t = new Texture2D(2, 2);
        t.LoadImage(bytes);
        return t;
      }
    }

    /// <summary>
    /// 以文件名命名的音频片段；WAV 的长度取自文件头（数据大小 / 每秒字节数），其它格式长度为 0
    /// </summary>
    public AudioClip GetAudioClip()
    {
      string name = System.IO.Path.GetFileNameWithoutExtension(url);
      int channels = 0, frequency = 0, blockAlign = 0;
      if (bytes.Length >= 12 && Encoding.ASCII.GetString(bytes, 0, 4) == "RIFF" && Encoding.ASCII.GetString(bytes, 8, 4) == "WAVE")
      {
        for (int i = 12; i + 8 <= bytes.Length; )
        {
          string id = Encoding.ASCII.GetString(bytes, i, 4);
          int size = BitConverter.ToInt32(bytes, i + 4);
          if (id == "fmt ")
          {
            channels = BitConverter.ToInt16(bytes, i + 10);
            frequency = BitConverter.ToInt32(bytes, i + 12);
            blockAlign = BitConverter.ToInt16(bytes, i + 20);
          }
          else if (id == "data" && blockAlign > 0)
          {
            return AudioClip.Create(name, size / blockAlign, channels, frequency, false);
          }
          i += 8 + size + (size & 1);
        }
      }
      return new AudioClip { name = name };
    }
  }
}
