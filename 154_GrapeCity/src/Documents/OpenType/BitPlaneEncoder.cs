/*
 * Packs one channel of an interleaved pixel buffer into a BitWriter, one tile at a time, walking
 * tiles left to right and then down the image. Each EncodeRows call writes the next tile and moves
 * the tile cursor on. Configure picks the channel and the sample width and rewinds the cursor to
 * the top left, so a new channel pass starts with it. Samples are cut to bitsPerSample bits and
 * can be written as differences from their left neighbour.
 */
namespace GrapeCity.Documents.OpenType
{
  internal unsafe class BitPlaneEncoder
  {
    private readonly byte* data;
    private readonly BitWriter writer;
    private readonly int imageWidth, imageHeight, tileWidth, tileHeight;
    private int tileX, tileY, bitsPerSample, clearWidth;
    private readonly int bytesPerPixel;
    private int channel;

    internal BitPlaneEncoder(byte* data, int bytesPerPixel, int width, int height, BitWriter writer, int bitsPerSample, int tileWidth, int tileHeight, int clearWidth)
    {
      this.data = data;
      this.writer = writer;
      imageWidth = width;
      imageHeight = height;
      this.tileWidth = tileWidth;
      this.tileHeight = tileHeight;
      this.bitsPerSample = bitsPerSample;
      this.clearWidth = clearWidth;
      this.bytesPerPixel = bytesPerPixel;
    }

    internal void Configure(int channel, int bitsPerSample, int clearWidth)
    {
      this.channel = channel;
      this.bitsPerSample = bitsPerSample;
      this.clearWidth = clearWidth;
      tileX = 0;
      tileY = 0;
    }

    internal void EncodeRows(bool predict, bool reset)
    {
      int x = tileX, y = tileY, c = tileWidth, c3 = 0;
      // When the tile reaches the right edge, c3 is the number of its columns that lie outside the
      // image, c shrinks to the columns that remain, and the cursor drops to the next tile row.
      // Example: with width 100 and tile width 64, the second tile at x 64 gives c3 28 and c 36.
      if ((tileX = x + c) >= imageWidth)
      {
        c3 = tileX - imageWidth;
        c -= c3;
        tileY += tileHeight;
        tileX = 0;
      }
      int h = tileHeight;
      if (y + h > imageHeight)
        h = imageHeight - y;
      BitWriter u = writer;
      // WriteBits only sets bits and never clears them, so the target area has to be cleared
      // before a fresh tile.
      if (reset)
        u.Clear(clearWidth);
      int b = bytesPerPixel;
      byte* x1 = data + (imageWidth * y + x) * b + channel;
      // x3 keeps the top bitsPerSample bits. For 4 bits, byte 0xAB shifts right by 4 to 0xA. Above
      // 8 bits the byte is first repeated into 16 bits, so for 12 bits 0xAB becomes 0xABAB >> 4 =
      // 0xABA.
      int x2 = bitsPerSample, x3 = x2 <= 8 ? 8 - x2 : 16 - x2;
      // c3 becomes the bit count of the missing columns, skipped after each row so every tile row
      // takes the full tile width.
      c3 *= x2;
      for (int row = 0; row < h; row++)
      {
        byte* x0 = x1 + c * b;
        byte* next = x1 + imageWidth * b;
        if (!predict)
        {
          if (x2 <= 8)
          {
            for (; x1 < x0; x1 += b)
              u.WriteBits(*x1 >> x3, x2);
          }
          else
          {
            for (; x1 < x0; x1 += b)
            {
              int b1 = *x1;
              u.WriteBits((b1 << 8 | b1) >> x3, x2);
            }
          }
        }
        else if (x2 <= 8)
        {
          // The first sample is written as it is and each later one as its difference from the
          // previous sample. WriteBits keeps only the low bits, so a negative step wraps: 3 then 1
          // in 4 bits writes 1110.
          int v1 = (*x1) >> x3;
          u.WriteBits(v1, x2);
          while ((x1 += b) < x0)
          {
            int d = (*x1) >> x3;
            u.WriteBits(d - v1, x2);
            v1 = d;
          }
        }
        else
        {
          int v1 = (*x1);
          v1 = (v1 << 8 | v1) >> x3;
          u.WriteBits(v1, x2);
          while ((x1 += b) < x0)
          {
            int d = (*x1);
            d = (d << 8 | d) >> x3;
            u.WriteBits(d - v1, x2);
            v1 = d;
          }
        }
        x1 = next;
        u.Advance(c3);
      }
    }
  }
}
