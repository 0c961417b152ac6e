// Stand-in for the Unity engine, written for this project: own code from the game's callers, not Unity's source.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
  /// <summary>
  /// 贴图：只记尺寸
  /// </summary>
  public class Texture : Object
  {
    public int width { get; protected set; }
    public int height { get; protected set; }
  }

  /// <summary>
  /// 二维贴图。不解码像素：LoadImage 从 PNG/JPEG 文件头取尺寸与格式并保留原文件，
  /// 编码时交回原文件；没有载入过图片的贴图编码为同尺寸的空白图。
  /// </summary>
  public class Texture2D : Texture
  {
    public TextureFormat format { get; private set; }
    byte[] png;
    byte[] jpg;

    public Texture2D(int width, int height)
    {
      this.width = width;
      this.height = height;
      format = TextureFormat.RGBA32;
    }

    /// <summary>
    /// 载入 PNG（格式变为 ARGB32）或 JPEG（格式变为 RGB24），尺寸取自文件头；不是这两种图片时返回 false，贴图不变
    /// </summary>
    public bool LoadImage(byte[] data)
    {
      if (data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
      {
        width = BigEndian(data, 16, 4);
        height = BigEndian(data, 20, 4);
        format = TextureFormat.ARGB32;
        png = data;
        jpg = null;
        return true;
      }
      if (data.Length >= 4 && data[0] == 0xFF && data[1] == 0xD8)
      {
        // 逐段跳过，直到帧头 SOF0（基线）或 SOF2（渐进）
        int i = 2;
        while (i + 9 < data.Length && data[i] == 0xFF)
        {
          byte marker = data[i + 1];
          if (marker == 0xC0 || marker == 0xC2)
          {
            height = BigEndian(data, i + 5, 2);
            width = BigEndian(data, i + 7, 2);
            format = TextureFormat.RGB24;
            jpg = data;
            png = null;
            return true;
          }
          i += 2 + BigEndian(data, i + 2, 2);
        }
      }
      return false;
    }

    /// <summary>
    /// Returns the loaded PNG bytes or a blank image, so a texture filled from a JPEG also encodes
    /// as blank, whereas Unity encodes the pixels the texture holds.
    /// </summary>
    public byte[] EncodeToPNG() => png ?? BlankPng(width, height);

    /// <summary>
    /// Returns the loaded JPEG bytes or a flat gray image, whereas Unity re-encodes the texture's
    /// pixels, so its JPEG output never equals the file that was loaded.
    /// </summary>
    public byte[] EncodeToJPG() => jpg ?? BlankJpg(width, height);

    static int BigEndian(byte[] d, int at, int count)
    {
      int v = 0;
      for (int i = 0; i < count; i++) v = (v << 8) | d[at + i];
      return v;
    }

    static void WriteBigEndian(Stream s, int v, int count)
    {
      for (int i = count - 1; i >= 0; i--) s.WriteByte((byte)(v >> (8 * i)));
    }

    /// <summary>
    /// 全透明的 8 位 RGBA PNG
    /// </summary>
    static byte[] BlankPng(int w, int h)
    {
      var pixels = new MemoryStream();
      using (var z = new ZLibStream(pixels, CompressionLevel.Optimal, true))
      {
        byte[] row = new byte[1 + w * 4]; // 过滤类型 0，随后全为 0 的像素
        for (int y = 0; y < h; y++) z.Write(row, 0, row.Length);
      }
      var header = new MemoryStream();
      WriteBigEndian(header, w, 4);
      WriteBigEndian(header, h, 4);
      header.Write(new byte[] { 8, 6, 0, 0, 0 }, 0, 5); // 位深 8，RGBA，默认压缩/过滤，无隔行

      var png = new MemoryStream();
      png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
      PngChunk(png, "IHDR", header.ToArray());
      PngChunk(png, "IDAT", pixels.ToArray());
      PngChunk(png, "IEND", new byte[0]);
      return png.ToArray();
    }

    static void PngChunk(Stream s, string type, byte[] data)
    {
      byte[] typeData = new byte[4 + data.Length];
      for (int i = 0; i < 4; i++) typeData[i] = (byte)type[i];
      Array.Copy(data, 0, typeData, 4, data.Length);
      WriteBigEndian(s, data.Length, 4);
      s.Write(typeData, 0, typeData.Length);
      WriteBigEndian(s, (int)Crc32(typeData), 4);
    }

    static uint Crc32(byte[] d)
    {
      uint c = 0xFFFFFFFF;
      foreach (byte b in d)
      {
        c ^= b;
        for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
      }
      return c ^ 0xFFFFFFFF;
    }

    /// <summary>
    /// 全灰的基线灰度 JPEG：每个 8x8 块只有直流差值 0 和块结束，两张哈夫曼表各只有一个长 1 位的码，
    /// 所以每块两个 0 位
    /// </summary>
    static byte[] BlankJpg(int w, int h)
    {
      var s = new MemoryStream();
      s.Write(new byte[] { 0xFF, 0xD8, 0xFF, 0xDB, 0, 67, 0 }, 0, 7); // SOI，量化表 0
      for (int i = 0; i < 64; i++) s.WriteByte(1);
      s.Write(new byte[] { 0xFF, 0xC0, 0, 11, 8 }, 0, 5); // SOF0，8 位
      WriteBigEndian(s, h, 2);
      WriteBigEndian(s, w, 2);
      s.Write(new byte[] { 1, 1, 0x11, 0 }, 0, 4); // 一个分量
      foreach (byte table in new byte[] { 0x00, 0x10 }) // 直流表 0、交流表 0，只有符号 0
      {
        s.Write(new byte[] { 0xFF, 0xC4, 0, 20, table, 1 }, 0, 6);
        s.Write(new byte[16], 0, 16); // 其余 15 个码长计数为 0，随后是符号 0
      }
      s.Write(new byte[] { 0xFF, 0xDA, 0, 8, 1, 1, 0, 0, 63, 0 }, 0, 10); // SOS
      int bits = ((w + 7) / 8) * ((h + 7) / 8) * 2;
      byte[] scan = new byte[(bits + 7) / 8];
      if (bits % 8 != 0) scan[scan.Length - 1] = (byte)((1 << (8 - bits % 8)) - 1); // 末字节用 1 补齐
      s.Write(scan, 0, scan.Length);
      s.Write(new byte[] { 0xFF, 0xD9 }, 0, 2);
      return s.ToArray();
    }
  }
}
