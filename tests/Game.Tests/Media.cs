/*
 * Builds minimal but valid PNG and WAV files in memory so that tests can put real images and
 * sounds in a game's folders. Png writes a signature, an IHDR, an IDAT and an IEND chunk through
 * Chunk, which frames each chunk's data with a big-endian length from BE and a CRC-32 over the
 * type and data. Wav writes a RIFF header for 8-bit mono PCM, so its length in seconds equals the
 * data size divided by 8000.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

/// <summary>Small real image and sound files for the tests.</summary>
static class Media
{
  public static byte[] Png(int w, int h)
  {
    var ms = new MemoryStream();
    // These are the eight fixed bytes that the PNG standard requires at the start of every PNG
    // file.
    ms.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
    var ihdr = new MemoryStream();
    BE(ihdr, w); BE(ihdr, h);
    // Following the PNG standard: 8 bits per channel, colour type 6 (RGBA), then the default
    // compression, the default filter and no interlace.
    ihdr.Write(new byte[] { 8, 6, 0, 0, 0 });
    Chunk(ms, "IHDR", ihdr.ToArray());
    var raw = new MemoryStream();
    // leaveOpen is true so that raw can still be read once the using block has disposed z, and the
    // dispose is needed first to flush the complete zlib stream.
    using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
      z.Write(new byte[(w * 4 + 1) * h]);
    Chunk(ms, "IDAT", raw.ToArray());
    Chunk(ms, "IEND", new byte[0]);
    return ms.ToArray();
  }

  public static byte[] Wav(float seconds)
  {
    // For example, Wav(0.5f) gives 4000 data bytes and a RIFF size of 36 + 4000.
    int rate = 8000, size = (int)(rate * seconds);
    var ms = new MemoryStream();
    var w = new BinaryWriter(ms);
    w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + size); w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
    // The fields are the fmt size 16, PCM format 1, one channel, the sample rate, a byte rate
    // equal to the rate (one byte per sample), block align 1 and 8 bits per sample. BinaryWriter
    // writes all of them little-endian, as WAV requires.
    w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(rate); w.Write(rate); w.Write((short)1); w.Write((short)8);
    w.Write(Encoding.ASCII.GetBytes("data")); w.Write(size); w.Write(new byte[size]);
    return ms.ToArray();
  }

  static void BE(Stream s, int v)
  {
    // PNG stores integers most significant byte first. The byte casts keep only the low 8 bits of
    // each shift.
    s.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v });
  }

  static void Chunk(Stream s, string type, byte[] data)
  {
    BE(s, data.Length);
    byte[] t = Encoding.ASCII.GetBytes(type);
    s.Write(t); s.Write(data);
    // The CRC covers the type bytes and the data but not the length, so the two are joined first.
    BE(s, (int)Crc(Concat(t, data)));
  }

  static uint Crc(byte[] bytes)
  {
    // This is the standard reflected CRC-32 that PNG uses: it starts from all ones, processes
    // eight bits per byte and inverts the result at the end.
    uint c = 0xFFFFFFFF;
    foreach (byte b in bytes)
    {
      c ^= b;
      for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
    }
    return ~c;
  }

  static byte[] Concat(byte[] a, byte[] b)
  {
    byte[] r = new byte[a.Length + b.Length];
    a.CopyTo(r, 0); b.CopyTo(r, a.Length);
    return r;
  }
}
