/*
 * Writes bit fields most significant bit first into 32-bit words by OR-ing single bits, so Clear
 * zeroes the area and rewinds before writing. BitMasks puts position 0 at 128 and position 8 at
 * 32768, which matches the byte order BitReader reads on little-endian hardware.
 */
using static GrapeCity.Documents.OpenType.PixelOps;

namespace GrapeCity.Documents.OpenType
{
  internal unsafe class BitWriter
  {
    private readonly uint* buffer;
    private uint position;

    internal BitWriter(uint* data)
    {
      buffer = data;
    }

    internal void Clear(int width)
    {
      position = 0;
      // width counts bytes and is rounded up to whole words: 10 gives 3.
      fq(buffer, (width + 3) >> 2, 0);
    }

    internal void Advance(int count)
    {
      position += (uint)count;
    }

    internal void WriteBits(int value, int count)
    {
      uint* t = buffer;
      uint v = position;
      int s = 1 << (count - 1);
      for (int j = 0; j < count; j++)
      {
        if ((value & s) != 0)
          t[v >> 5] |= BitMasks[v & 31];
        s >>= 1;
        v++;
      }
      position = v;
    }

    private static readonly uint[] BitMasks = new uint[]
    {
      128u, 64u, 32u, 16u, 8u, 4u, 2u, 1u,
      32768u, 16384u, 8192u, 4096u, 2048u, 1024u, 512u, 256u,
      8388608u, 4194304u, 2097152u, 1048576u, 524288u, 262144u, 131072u, 65536u,
      2147483648u, 1073741824u, 536870912u, 268435456u, 134217728u, 67108864u, 33554432u, 16777216u
    };
  }
}
