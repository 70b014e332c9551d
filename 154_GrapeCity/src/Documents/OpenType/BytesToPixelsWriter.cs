/*
 * Moves one byte channel between a 32-bit-per-pixel image and a tile-sized byte buffer, tile by
 * tile, left to right and then down. SetChannelOffset picks the byte inside each pixel and rewinds
 * to the first tile. Each tile row goes through ch, or through ci when predicting. Buffer space
 * beyond the image edge (c3 columns at the end of a row and cy whole rows at the bottom) is handed
 * to fp, so every tile spans tileWidth by tileHeight bytes.
 */
using static GrapeCity.Documents.OpenType.PixelOps;

namespace GrapeCity.Documents.OpenType
{
  internal unsafe class BytesToPixelsWriter
  {
    private readonly uint* pixels;
    private readonly byte* bytes;
    private readonly int imageWidth, imageHeight, tileWidth, tileHeight;
    private int tileX, tileY, channel;

    internal BytesToPixelsWriter(uint* data, int width, int height, byte* data0, int tileWidth, int tileHeight)
    {
      pixels = data;
      bytes = data0;
      imageWidth = width;
      imageHeight = height;
      this.tileWidth = tileWidth;
      this.tileHeight = tileHeight;
    }

    internal void SetChannelOffset(int offset)
    {
      channel = offset;
      tileX = 0;
      tileY = 0;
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
      int h = tileHeight;
      if (y + h > imageHeight)
      {
        cy = y + h - imageHeight;
        h -= cy;
      }

      int cw = imageWidth << 2;
      byte* x1 = (byte*)pixels + (cw * y + x + channel), y1 = bytes;
      for (int cl = 0; cl < h; cl++)
      {
        if (!predict)
          ch(x1, y1, c);
        else
          ci(x1, y1, 1, c);
        if (c3 > 0)
          fp(y1 + c, c3, false);
        x1 += cw;
        y1 += tileWidth;
      }
      if (cy > 0)
        fp(y1, tileWidth * cy, false);
    }
  }
}
