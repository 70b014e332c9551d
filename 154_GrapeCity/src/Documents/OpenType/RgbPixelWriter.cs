/*
 * Walks the image tile by tile, left to right and then down, passing each run of 32-bit pixels and
 * its tile row in a packed byte buffer to cm, or to cn when predicting. The parts of the tile
 * beyond the image edge are handed to fp, so every tile keeps its full size.
 */
using static GrapeCity.Documents.OpenType.PixelOps;

namespace GrapeCity.Documents.OpenType
{
  internal unsafe class RgbPixelWriter
  {
    private readonly uint* pixels;
    private readonly byte* bytes;
    private readonly int imageWidth, imageHeight, tileWidth, tileHeight;
    private readonly bool noAlpha;
    private int tileX, tileY;

    /// <summary>
    /// Unlike RgbPixelReader, m and n here are the image size and m1 and n1 the tile size.
    /// </summary>
    internal RgbPixelWriter(uint* f, int m, int n, byte* f1, int m1, int n1, bool m0)
    {
      pixels = f;
      bytes = f1;
      imageWidth = m;
      imageHeight = n;
      tileWidth = m1;
      tileHeight = n1;
      noAlpha = m0;
    }

    internal void WriteTile(bool predict)
    {
      int x = tileX, y = tileY, c = tileWidth, c3 = 0, cy = 0;
      if ((tileX = x + c) >= imageWidth)
      {
        c3 = tileX - imageWidth;
        c -= c3;
        tileY += tileHeight;
        tileX = 0;
      }
      x <<= 2;

      int r = tileHeight;
      if (y + r > imageHeight)
      {
        cy = y + r - imageHeight;
        r -= cy;
      }
      int k = noAlpha ? 3 : 4;
      int skip_pitch = tileWidth * k;
      // Missing columns are converted to bytes: 28 columns without alpha become 84 bytes, handed
      // to fp after each row.
      c3 *= k;
      int byteWidth = c * k;
      int idx = imageWidth << 2;

      byte* x0 = (byte*)pixels + (idx * y + x), x1 = bytes;

      if (!predict)
      {
        for (int cr = 0; cr < r; cr++)
        {
          cm(x0, x1, c, noAlpha);
          if (c3 > 0)
            fp(x1 + byteWidth, c3, false);
          x0 += idx;
          x1 += skip_pitch;
        }
      }
      else
      {
        for (int cr = 0; cr < r; cr++)
        {
          cn(x0, x1, 1, c, noAlpha);
          if (c3 > 0)
            fp(x1 + byteWidth, c3, false);
          x0 += idx;
          x1 += skip_pitch;
        }
      }

      // Rows below the image bottom go to fp as one block of cy full tile rows.
      if (cy > 0)
        fp(x1, skip_pitch * cy, false);
    }
  }
}
