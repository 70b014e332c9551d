/*
 * Reads bit fields most significant bit first from a byte buffer, keeping a bit position that
 * SetBuffer rewinds and Advance skips forward. For byte 0xA0, ReadBits(3) returns 101, that is 5.
 */
namespace GrapeCity.Documents.OpenType
{
  internal unsafe class BitReader
  {
    private byte* buffer;
    private uint position;

    internal BitReader()
    {
    }

    internal void SetBuffer(byte* data)
    {
      buffer = data;
      position = 0;
    }

    internal void Advance(int count)
    {
      position += (uint)count;
    }

    internal int ReadBits(int count)
    {
      byte* t = buffer;
      uint v = position;
      int s = 1 << (count - 1), result = 0;
      for (int j = 0; j < count; j++)
      {
        if ((t[v >> 3] & (1 << (7 - ((int)v & 7)))) != 0)
          result |= s;
        s >>= 1;
        v++;
      }
      position = v;
      return result;
    }
  }
}
