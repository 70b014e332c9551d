using System.IO;

namespace GrapeCity.Documents.OpenType
{
  internal partial class SampleDecoder
  {
    /// <summary>
    /// Reads rows of packed single-component samples (bits of 1, 2, 4, 8 or 16 per sample, most
    /// significant first, 16-bit samples big-endian, each row rowLength bytes) and writes the
    /// table entry of each sample value to the pixels. Rows the stream does not reach are left as
    /// they are.
    /// </summary>
    static unsafe void ExpandSamples<T>(Stream stream, T* pixels, int width, int height, int rowLength, T[] table, int bits) where T : unmanaged
    {
      byte[] row = new byte[rowLength];
      int mask = bits >= 16 ? 0xffff : (1 << bits) - 1;
      for (int y = 0; y < height; y++)
      {
        int read = 0;
        while (read < rowLength)
        {
          int n = stream.Read(row, read, rowLength - read);
          if (n <= 0)
            return;
          read += n;
        }
        T* dst = pixels + (long)y * width;
        for (int x = 0; x < width; x++)
        {
          int value;
          if (bits == 16)
            value = (row[2 * x] << 8) | row[2 * x + 1];
          else if (bits == 8)
            value = row[x];
          else
          {
            int bit = x * bits;
            value = (row[bit >> 3] >> (8 - bits - (bit & 7))) & mask;
          }
          dst[x] = table[value];
        }
      }
    }
  }
}
