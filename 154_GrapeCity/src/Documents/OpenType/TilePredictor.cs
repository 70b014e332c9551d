/*
 * Moves byte tiles between a tile buffer and a larger byte image, walking tiles left to right and
 * then down. CopyTiles treats pitchA and rowsA as the tile and pitchB and rowsB as the image.
 * PredictTiles swaps those roles and reads from the source image into a pitchB by rowsB tile
 * buffer. The cursor starts at zero and only moves forward, so each instance serves one pass.
 */
using System;
using static GrapeCity.Documents.OpenType.PixelOps;

namespace GrapeCity.Documents.OpenType
{
  internal unsafe class TilePredictor
  {
    private readonly byte* source, target;
    private readonly int pitchA, rowsA, pitchB, rowsB;
    private int tileX, tileY;

    internal TilePredictor(byte* source, int pitchA, int rowsA, byte* target, int pitchB, int rowsB)
    {
      this.source = source;
      this.target = target;
      this.pitchA = pitchA;
      this.rowsA = rowsA;
      this.pitchB = pitchB;
      this.rowsB = rowsB;
    }

    internal void CopyTiles()
    {
      int x = tileX, y = tileY, width = pitchA;
      // Clips the last tile of a row. With pitchB 100 and pitchA 64, the second tile copies 36
      // bytes per row.
      if ((tileX = x + width) >= pitchB)
      {
        width = pitchB - x;
        tileY += rowsA;
        tileX = 0;
      }
      int rows = rowsA;
      if (y + rows > rowsB)
        rows = rowsB - y;
      byte* sp = source, dp = target + (pitchB * y + x);
      // Rows go through fy when both pitches are multiples of 4, and through Buffer.MemoryCopy
      // otherwise.
      if (((pitchA | pitchB) & 3) == 0)
      {
        for (int ix = 0; ix < rows; ix++)
        {
          fy(sp, dp, width);
          sp += pitchA;
          dp += pitchB;
        }
      }
      else
      {
        for (int ix = 0; ix < rows; ix++)
        {
          System.Buffer.MemoryCopy(sp, dp, width, width);
          sp += pitchA;
          dp += pitchB;
        }
      }
    }

    internal void PredictTiles(bool predict)
    {
      int x = tileX, y = tileY, width = pitchB, pad = 0, padRows = 0;
      if ((tileX = x + width) >= pitchA)
      {
        pad = tileX - pitchA;
        width -= pad;
        tileY += rowsB;
        tileX = 0;
      }
      int rows = rowsB;
      if (y + rows > rowsA)
      {
        padRows = y + rows - rowsA;
        rows -= padRows;
      }

      byte* sp = source + (pitchA * y + x), dp = target;
      if (predict)
      {
        for (int i9 = 0; i9 < rows; i9++)
        {
          *dp = *sp; byte* spx = sp + pitchA;
          dp++;
          // Each byte after the first is stored as its difference from the byte to its left,
          // wrapping modulo 256: 10, 13, 11 becomes 10, 3, 254.
          for (int ia = 1; ia < width; ia++)
          {
            byte* spx2 = sp + 1;
            *dp = (byte)(*spx2 - *sp);
            sp = spx2;
            dp++;
          }
          if (pad > 0)
          {
            fp(dp, pad, false);
            dp += pad;
          }
          // sp was walked along the row, so it jumps to the saved next-row start. dp has advanced
          // width plus pad, which equals pitchB.
          sp = spx;
        }
      }
      else if (((pitchA | pitchB) & 3) == 0)
      {
        for (int i9 = 0; i9 < rows; i9++)
        {
          fy(sp, dp, width);
          if (pad > 0)
            fp(dp + width, pad, false);
          sp += pitchA;
          dp += pitchB;
        }
      }
      else
      {
        for (int i9 = 0; i9 < rows; i9++)
        {
          System.Buffer.MemoryCopy(sp, dp, width, width);
          if (pad > 0)
            fp(dp + width, pad, false);
          sp += pitchA;
          dp += pitchB;
        }
      }
      // Tile rows lying below the image are handed to fp in one block.
      if (padRows > 0)
        fp(dp, pitchB * padRows, false);
    }
  }
}
