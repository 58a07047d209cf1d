using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Melvitia.StringUtils
{
  public class StreamSearcher
  {
    readonly Stream stream;

    public StreamSearcher(Stream stream)
    {
      this.stream = stream;
    }

    // reads from the current position up to the key (or the end), writes what came before the key
    // to output, steps past the key and returns the count of bytes before the key
    public long ReadUntilKey(string key, Stream output)
    {
      byte[] data = ReadUntilKey(Encoding.UTF8.GetBytes(key));
      output.Write(data, 0, data.Length);
      return data.Length;
    }

    /// <summary>
    /// Returns the byte count, not the character count; for example, "é" before the key gives 2.
    /// </summary>
    public long ReadUntilKey(string key, ref string buffer)
    {
      byte[] data = ReadUntilKey(Encoding.UTF8.GetBytes(key));
      buffer = Encoding.UTF8.GetString(data);
      return data.Length;
    }

    /// <summary>
    /// If the key never appears, every remaining byte is returned and the stream is left at its
    /// end. An empty key stops after one byte.
    /// </summary>
    byte[] ReadUntilKey(byte[] key)
    {
      var data = new List<byte>();
      int b;
      while ((b = stream.ReadByte()) >= 0)
      {
        data.Add((byte)b);
        if (EndsWithKey(data, key))
        {
          data.RemoveRange(data.Count - key.Length, key.Length);
          break;
        }
      }
      return data.ToArray();
    }

    static bool EndsWithKey(List<byte> data, byte[] key)
    {
      if (data.Count < key.Length) { return false; }
      for (int i = 0; i < key.Length; i++)
      {
        if (data[data.Count - key.Length + i] != key[i]) { return false; }
      }
      return true;
    }
  }
}
