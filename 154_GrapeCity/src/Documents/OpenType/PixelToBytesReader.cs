/*
 * Pairs each row of a tile-sized byte buffer with the matching run of one channel byte in a
 * 32-bit-per-pixel image, using cf, or cg when predicting. Tiles are walked left to right and then
 * down, and SetChannelOffset picks the channel and rewinds.
 */
namespace GrapeCity.Documents.OpenType
{
  internal unsafe class PixelToBytesReader
  {
    private readonly byte* bytes;
    private readonly uint* pixels;
    private readonly int tileWidth, tileHeight, imageWidth, imageHeight;
    private int tileX, tileY, channel;

    /// <summary>
    /// m and n are the tile size; m1 and n1 are the image size.
    /// </summary>
    internal PixelToBytesReader(byte* data, int m, int n, uint* data0, int m1, int n1)
    {
      bytes = data;
      pixels = data0;
      tileWidth = m;
      tileHeight = n;
      imageWidth = m1;
      imageHeight = n1;
    }

    internal void SetChannelOffset(int offset)
    {
      channel = offset;
      tileX = 0;
      tileY = 0;
    }

    internal void CopyTile(bool predict)
    {
      int x = tileX, y = tileY, c = tileWidth;
      if ((tileX = x + c) >= imageWidth)
      {
        // At the right edge only the columns inside the image are handled and nothing is padded.
        // The buffer still steps by tileWidth per row.
        c = imageWidth - x;
        tileY += tileHeight;
        tileX = 0;
      }

      x <<= 2;
      int h = tileHeight;
      if (y + h > imageHeight)
        h = imageHeight - y;

      byte* x0 = bytes;
      int y0 = imageWidth << 2;
      byte* x1 = (byte*)pixels + (y0 * y + x + channel);

      for (int cr = 0; cr < h; cr++)
      {
        if (!predict)
          PixelOps.cf(x0, x1, c);
        else
          PixelOps.cg(x0, x1, 1, c);
        x0 += tileWidth;
        x1 += y0;
      }
    }
  }
}
