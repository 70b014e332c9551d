/*
 * Walks the image tile by tile, left to right and then down, passing each tile row of a packed
 * byte buffer and the matching run of 32-bit pixels to ck, or to cl when predicting. There is no
 * padding at the edges.
 */
namespace GrapeCity.Documents.OpenType
{
  internal unsafe class RgbPixelReader
  {
    private readonly byte* bytes;
    private readonly uint* pixels;
    private readonly int tileWidth, tileHeight, imageWidth, imageHeight;
    private readonly bool noAlpha;
    private int tileX, tileY;

    /// <summary>
    /// m and n are the tile size, m1 and n1 the image size, and m0 the noAlpha flag.
    /// </summary>
    internal RgbPixelReader(byte* f, int m, int n, uint* f1, int m1, int n1, bool m0)
    {
      bytes = f;
      pixels = f1;
      tileWidth = m;
      tileHeight = n;
      imageWidth = m1;
      imageHeight = n1;
      noAlpha = m0;
    }

    internal void ReadTile(bool predict)
    {
      int x = tileX, y = tileY, c = tileWidth;
      if ((tileX = x + c) >= imageWidth)
      {
        c = imageWidth - x;
        tileY += tileHeight;
        tileX = 0;
      }
      x <<= 2;

      int r = tileHeight;
      if (y + r > imageHeight)
        r = imageHeight - y;
      byte* x0 = bytes;
      // Buffer rows hold tileWidth pixels of 3 bytes when noAlpha is set, else 4 bytes. For 64
      // pixels that is a 192- or 256-byte stride, while image rows always use 4 bytes per pixel.
      int x1 = tileWidth * (noAlpha ? 3 : 4);
      int idx = imageWidth << 2;
      byte* y0 = (byte*)pixels + (idx * y + x);
      if (!predict)
      {
        for (int cr = 0; cr < r; cr++)
        {
          PixelOps.ck(x0, y0, c, noAlpha);
          x0 += x1;
          y0 += idx;
        }
      }
      else
      {
        for (int cr = 0; cr < r; cr++)
        {
          PixelOps.cl(x0, y0, 1, c, noAlpha);
          x0 += x1;
          y0 += idx;
        }
      }
    }
  }
}
