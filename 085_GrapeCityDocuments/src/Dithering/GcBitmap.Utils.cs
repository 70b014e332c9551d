/*
 * Converts rows of 32-bit pixels into 8-bit or packed 4-bit palette indices in one of two ways.
 * Map4BitRows and Map8BitPixels walk an OctreeNode tree keyed on successive bits of the three
 * color bytes. DitherPixels instead does a nearest-color search with error diffusion. It keeps up
 * to three rows of unpacked channels in a DitherContext, filled by SplitChannels;
 * MatchNearestPalette picks the closest palette entry per pixel and passes the color error to the
 * selected kernel, which adds weighted shares of it into not-yet-matched pixels of the same and
 * following rows. A pixel whose top bit is clear gets the transparent index when that index is
 * non-negative, and 4-bit output packs two indices per byte with a caller-chosen nibble order.
 */
using GrapeCity.Documents.Imaging;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace GrapeCity.Documents.Dithering
{
  internal static partial class Dither
  {
    #region 抖動
    /// <summary>
    /// Maps height rows of width pixels through the tree, then packs each row into (width + 1) / 2
    /// bytes written back to back with no row padding. The indices are not masked, so every value
    /// the tree yields must fit in 4 bits or it spills into the neighbouring nibble.
    /// </summary>
    internal static unsafe void Map4BitRows(uint* srcPtr, byte* destPtr, OctreeNode root, int width, int height, bool lowNibbleFirst, int transparentColorIndex)
    {
      // Unmanaged scratch row of width ints, reused for every row; it must be freed in the finally
      // block because the GC does not track it.
      var row = (int*)Marshal.AllocHGlobal(width << 2);
      try
      {
        for (int j = 0; j < height; j++)
        {
          // The scratch row is refilled from its start each row; srcPtr is not reset, so it keeps
          // advancing through consecutive source rows.
          var rowPtr = row;
          for (int i = 0; i < width; i++)
          {
            uint pixel = *srcPtr;
            // A pixel below 0x80000000, i.e. with its top bit clear, is only treated as
            // transparent when a transparent index was given; with a negative index it is mapped
            // by color like any other pixel.
            if (pixel < 0x80000000 && transparentColorIndex >= 0)
            {
              *rowPtr = transparentColorIndex;
            }
            else
            {
              // The low 24 bits are split so that g is bits 16-23, r bits 8-15 and b bits 0-7; the
              // tree keys below depend on exactly this assignment.
              int bgr = (int)pixel & 0xffffff;
              int g = bgr >> 16;
              int r = (bgr >> 8) & 0xff;
              int b = bgr & 0xff;

              // Each level builds a 3-bit child key from one bit per channel, g giving 4, r giving
              // 2 and b giving 1, starting with bit 7. Example: g = 192, r = 64, b = 128 gives (6
              // & 4) | (1 & 2) | (1 & 1) = 5.
              OctreeNode q = root.a[((g >> 5) & 4) | ((r >> 6) & 2) | ((b >> 7) & 1)];
              // Descent stops at the first node whose a array is null, so shallower branches end
              // early and the f value of that node is used.
              if (q.a != null)
              {
                q = q.a[((g >> 4) & 4) | ((r >> 5) & 2) | ((b >> 6) & 1)];
                if (q.a != null)
                {
                  q = q.a[((g >> 3) & 4) | ((r >> 4) & 2) | ((b >> 5) & 1)];
                  if (q.a != null)
                  {
                    q = q.a[((g >> 2) & 4) | ((r >> 3) & 2) | ((b >> 4) & 1)];
                    if (q.a != null)
                    {
                      q = q.a[((g >> 1) & 4) | ((r >> 2) & 2) | ((b >> 3) & 1)];
                      if (q.a != null)
                      {
                        q = q.a[(g & 4) | ((r >> 1) & 2) | ((b >> 2) & 1)];
                        if (q.a != null)
                        {
                          q = q.a[((g << 1) & 4) | (r & 2) | ((b >> 1) & 1)];
                          if (q.a != null)
                          {
                            // The eighth level uses bit 0 of each channel; shifting g left by 2
                            // and r left by 1 moves those bits to positions 4 and 2.
                            q = q.a[((g << 2) & 4) | ((r << 1) & 2) | (b & 1)];
                          }
                        }
                      }
                    }
                  }
                }
              }
              *rowPtr = q.f;
            }
            ++rowPtr;
            ++srcPtr;
          }

          // Second pass over the scratch row: pairs of indices are combined into bytes.
          rowPtr = row;
          int count = width;

          // High-nibble-first order: the left pixel of each pair goes into bits 4-7. Example:
          // indices 3 and 10 give 0x3A.
          if (!lowNibbleFirst)
          {
            while (count >= 2)
            {
              *destPtr = (byte)((*rowPtr << 4) | rowPtr[1]);
              rowPtr += 2;
              ++destPtr;
              count -= 2;
            }
            // With an odd width the last index takes the high nibble alone and the low nibble is
            // written as 0.
            if (count != 0)
            {
              *destPtr = (byte)(*rowPtr << 4);
              ++rowPtr;
              ++destPtr;
            }
          }
          else
          {
            // Low-nibble-first order: indices 3 and 10 give 0xA3, and an odd trailing index sits
            // alone in the low nibble.
            while (count >= 2)
            {
              *destPtr = (byte)(*rowPtr | (rowPtr[1] << 4));
              rowPtr += 2;
              ++destPtr;
              count -= 2;
            }
            if (count != 0)
            {
              *destPtr = (byte)(*rowPtr);
              ++rowPtr;
              ++destPtr;
            }
          }
        }
      }
      finally
      {
        // Runs even if a lookup throws, so the scratch row is never leaked.
        Marshal.FreeHGlobal((IntPtr)row);
      }
    }

    /// <summary>
    /// Same tree lookup and transparency rule as Map4BitRows, but for a single row of width pixels,
    /// writing one byte per pixel straight to destPtr with no scratch buffer. The f value is
    /// truncated to a byte.
    /// </summary>
    internal static unsafe void Map8BitPixels(uint* srcPtr, byte* destPtr, OctreeNode root, int width, int transparentColorIndex)
    {
      // The loop ends when srcPtr reaches one past the last pixel of the row, so width of 0 writes
      // nothing.
      uint* nextRowPtr = srcPtr + width;
      while (srcPtr != nextRowPtr)
      {
        uint pixel = *srcPtr;
        if (pixel < 0x80000000 && transparentColorIndex >= 0)
        {
          *destPtr = (byte)transparentColorIndex;
        }
        else
        {
          int bgr = (int)pixel & 0xffffff;
          int g = bgr >> 16;
          int r = (bgr >> 8) & 0xff;
          int b = bgr & 0xff;

          OctreeNode q = root.a[((g >> 5) & 4) | ((r >> 6) & 2) | ((b >> 7) & 1)];
          if (q.a != null)
          {
            q = q.a[((g >> 4) & 4) | ((r >> 5) & 2) | ((b >> 6) & 1)];
            if (q.a != null)
            {
              q = q.a[((g >> 3) & 4) | ((r >> 4) & 2) | ((b >> 5) & 1)];
              if (q.a != null)
              {
                q = q.a[((g >> 2) & 4) | ((r >> 3) & 2) | ((b >> 4) & 1)];
                if (q.a != null)
                {
                  q = q.a[((g >> 1) & 4) | ((r >> 2) & 2) | ((b >> 3) & 1)];
                  if (q.a != null)
                  {
                    q = q.a[(g & 4) | ((r >> 1) & 2) | ((b >> 2) & 1)];
                    if (q.a != null)
                    {
                      q = q.a[((g << 1) & 4) | (r & 2) | ((b >> 1) & 1)];
                      if (q.a != null)
                      {
                        q = q.a[((g << 2) & 4) | ((r << 1) & 2) | (b & 1)];
                      }
                    }
                  }
                }
              }
            }
          }
          *destPtr = (byte)q.f;
        }
        ++destPtr;
        ++srcPtr;
      }
    }

    /// <summary>
    /// Error-diffusion quantizer: each row is matched against the palette given in dic and emitted
    /// either as one byte per pixel or packed nibbles, like Map4BitRows. The source rows are read
    /// in order, and each is read once. A colorCount below 1 writes nothing, and an unknown method
    /// throws before any output.
    /// </summary>
    internal static unsafe void DitherPixels(uint* srcPtr, byte* destPtr, uint[] dic, int colorCount, int width, int height, bool fourBit, bool lowNibbleFirst, DitheringMethod method, int tc)
    {
      if (colorCount < 1)
        return;

      var d = new DitherContext(dic, colorCount);

      // Per-row transparency flag arrays exist only when tc is non-negative. When tc is negative
      // d.n stays null, which MatchNearestPalette and SplitChannels read as "no pixel is
      // transparent".
      if (tc >= 0)
      {
        d.n = new bool[width];
        if (height > 1)
        {
          d.o = new bool[width];
          if (height > 2)
            d.p = new bool[width];
        }
      }

      // Primes the window: row 0 goes into d.e, d.f and d.g; rows 1 and 2 follow when they exist.
      // d.v and d.w record whether a second and third row are present, and the kernels only write
      // into those rows when the flags are set.
      SplitChannels(srcPtr, width, d.e = new int[width], d.f = new int[width], d.g = new int[width], d.n);
      if (height > 1)
      {
        // srcPtr is advanced as it is passed, so after priming it points at the last row read; the
        // refill further down relies on this to reach row y + 3.
        SplitChannels(srcPtr += width, width, d.h = new int[width], d.i = new int[width], d.j = new int[width], d.o);
        d.v = true;
      }
      if (height > 2)
      {
        SplitChannels(srcPtr += width, width, d.k = new int[width], d.l = new int[width], d.m = new int[width], d.p);
        d.w = true;
      }

      DiffusionKernel kernel = null;
      // Maps the method to a kernel that receives the per-channel error of one pixel. NoDithering
      // still does the nearest-color search but spreads nothing.
      switch (method)
      {
        case DitheringMethod.NoDithering: kernel = ApplyNoDithering; break;
        case DitheringMethod.FloydSteinberg: kernel = DiffuseFloydSteinberg; break;
        case DitheringMethod.JarvisJudiceNinke: kernel = DiffuseJarvisJudiceNinke; break;
        case DitheringMethod.Stucki: kernel = DiffuseStucki; break;
        case DitheringMethod.Atkinson: kernel = DiffuseAtkinson; break;
        case DitheringMethod.Burkes: kernel = DiffuseBurkes; break;
        case DitheringMethod.Sierra: kernel = PropagateErrorWide; break;
        case DitheringMethod.TwoRowSierra: kernel = PropagateErrorMedium; break;
        case DitheringMethod.SierraLite: kernel = PropagateErrorNarrow; break;
        // An unlisted enum value is rejected here, before the unmanaged buffer is allocated, so
        // nothing needs freeing.
        default: throw new ArgumentOutOfRangeException(nameof(method));
      }

      // Holds the palette index chosen for each pixel of the current row; MatchNearestPalette
      // fills it and the packing code below reads it.
      d.t = (int*)Marshal.AllocHGlobal(4 * width);
      try
      {
        // The three palette channel arrays stay pinned for the whole loop because d.q, d.r and d.s
        // keep raw pointers into them. Those pointers are invalid once this block is left.
        fixed (int* ptrR1 = d.b, ptrG1 = d.c, ptrB1 = d.d)
        {
          d.q = ptrR1;
          d.r = ptrG1;
          d.s = ptrB1;
          for (int y = 0; y < height; ++y)
          {
            // Matching must finish for the whole row before packing, since each kernel call may
            // change later pixels of the same row.
            MatchNearestPalette(d, width, tc, kernel);

            int* colorRow = d.t;
            int count = width;
            if (!fourBit)
            {
              // Unrolled by 8; the loop after it handles the remaining 0-7 pixels. Indices are
              // truncated to a byte.
              while (count >= 8)
              {
                *destPtr = (byte)(*colorRow);
                destPtr[1] = (byte)(colorRow[1]);
                destPtr[2] = (byte)(colorRow[2]);
                destPtr[3] = (byte)(colorRow[3]);
                destPtr[4] = (byte)(colorRow[4]);
                destPtr[5] = (byte)(colorRow[5]);
                destPtr[6] = (byte)(colorRow[6]);
                destPtr[7] = (byte)(colorRow[7]);
                colorRow += 8;
                destPtr += 8;
                count -= 8;
              }
              while (count != 0)
              {
                *destPtr = (byte)(*colorRow);
                ++colorRow;
                ++destPtr;
                --count;
              }
            }
            else
            {
              // Same nibble packing as Map4BitRows, including a lone last nibble on odd widths.
              if (!lowNibbleFirst)
              {
                while (count >= 2)
                {
                  *destPtr = (byte)((*colorRow << 4) | colorRow[1]);
                  colorRow += 2;
                  ++destPtr;
                  count -= 2;
                }
                if (count != 0)
                {
                  *destPtr = (byte)(*colorRow << 4);
                  ++colorRow;
                  ++destPtr;
                }
              }
              else
              {
                while (count >= 2)
                {
                  *destPtr = (byte)(*colorRow | (colorRow[1] << 4));
                  colorRow += 2;
                  ++destPtr;
                  count -= 2;
                }
                if (count != 0)
                {
                  *destPtr = (byte)(*colorRow);
                  ++colorRow;
                  ++destPtr;
                }
              }
            }

            // Called after the row is written out and before the refill below writes new channel
            // data into d.k, d.l and d.m.
            d.a();

            // Loads source row y + 3 into the third-row arrays. Example: with height 5, rows 3 and
            // 4 are loaded after rows 0 and 1 are emitted, and from y = 2 on nothing more is read.
            if (y + 3 < height)
            {
              SplitChannels(srcPtr += width, width, d.k, d.l, d.m, d.p);
            }
            else
            {
              // Past the last source row, the third-row arrays are dropped and d.w is cleared so
              // the kernels stop writing two rows ahead.
              d.k = null;
              d.l = null;
              d.m = null;
              d.w = false;
            }
          }
        }
      }
      finally
      {
        // Frees the index buffer on every exit path, including exceptions from a kernel.
        Marshal.FreeHGlobal((IntPtr)d.t);
      }
    }
    #endregion

    /// <summary>
    /// Unpacks width 32-bit pixels into separate int arrays. Bits 16-23 go to r, bits 8-15 to g and
    /// bits 0-7 to b, each in the range 0-255. It can also flag pixels whose top bit is clear. Each
    /// channel is a separate pass over the same source, so each array is pinned only while it is
    /// filled.
    /// </summary>
    private static unsafe void SplitChannels(uint* srcPtr, int width, int[] r, int[] g, int[] b, bool[] c)
    {
      uint* ptr = srcPtr;
      fixed (int* ptrR = r)
      {
        int* r2 = ptrR;
        int count = width;
        // Unrolled by 4, with a single-step tail for the remaining 0-3 pixels.
        while (count >= 4)
        {
          *r2 = (int)(*ptr >> 16) & 0xff;
          r2[1] = (int)(ptr[1] >> 16) & 0xff;
          r2[2] = (int)(ptr[2] >> 16) & 0xff;
          r2[3] = (int)(ptr[3] >> 16) & 0xff;
          ptr += 4;
          r2 += 4;
          count -= 4;
        }
        while (count != 0)
        {
          *r2 = (int)(*ptr >> 16) & 0xff;
          ++ptr;
          ++r2;
          --count;
        }
      }

      // Rewinds to the row start, since the red pass left ptr at the end of the row.
      ptr = srcPtr;
      fixed (int* ptrG = g)
      {
        int* g2 = ptrG;
        int count = width;
        while (count >= 4)
        {
          *g2 = (int)(*ptr >> 8) & 0xff;
          g2[1] = (int)(ptr[1] >> 8) & 0xff;
          g2[2] = (int)(ptr[2] >> 8) & 0xff;
          g2[3] = (int)(ptr[3] >> 8) & 0xff;
          ptr += 4;
          g2 += 4;
          count -= 4;
        }
        while (count != 0)
        {
          *g2 = (int)(*ptr >> 8) & 0xff;
          ++ptr;
          ++g2;
          --count;
        }
      }

      ptr = srcPtr;
      fixed (int* ptrB = b)
      {
        int* b2 = ptrB;
        int count = width;
        while (count >= 4)
        {
          *b2 = (int)*ptr & 0xff;
          b2[1] = (int)ptr[1] & 0xff;
          b2[2] = (int)ptr[2] & 0xff;
          b2[3] = (int)ptr[3] & 0xff;
          ptr += 4;
          b2 += 4;
          count -= 4;
        }
        while (count != 0)
        {
          *b2 = (int)(*ptr) & 0xff;
          ++ptr;
          ++b2;
          --count;
        }
      }

      // Flags are written only when a flag array was supplied, which happens only when a
      // transparent index is in use.
      if (c != null)
      {
        ptr = srcPtr;
        fixed (bool* ptrA = c)
        {
          bool* a2 = ptrA;
          int count = width;
          while (count >= 4)
          {
            *a2 = *ptr < 0x80000000;
            a2[1] = ptr[1] < 0x80000000;
            a2[2] = ptr[2] < 0x80000000;
            a2[3] = ptr[3] < 0x80000000;
            ptr += 4;
            a2 += 4;
            count -= 4;
          }
          while (count != 0)
          {
            *a2 = *ptr < 0x80000000;
            ++ptr;
            ++a2;
            --count;
          }
        }
      }
    }

    /// <summary>
    /// Fills d.t with one palette index per pixel of the current row in d.e, d.f and d.g. It uses
    /// squared RGB distance over all paletteSize entries and caches the result per exact color in
    /// d.fpd. After each opaque pixel it calls the kernel with the signed error, pixel minus chosen
    /// palette color.
    /// </summary>
    private static unsafe void MatchNearestPalette(DitherContext d, int width, int tc, DiffusionKernel kernel)
    {
      int paletteSize = d.u;
      // Bound for the 4-at-a-time loop: i < paletteSize - 3 guarantees that i + 3 is still a valid
      // entry.
      int limit = paletteSize - 3;
      bool[] transparentRow = d.n;

      for (int n = 0; n < width; ++n)
      {
        // Transparent pixels take tc directly and spread no error, so neighbours keep their own
        // values.
        if (transparentRow != null && transparentRow[n])
        {
          d.t[n] = tc;
        }
        else
        {
          int r = d.e[n];
          int g = d.f[n];
          int b = d.g[n];

          // Cache key for the current color. It is built from values that may already include
          // diffused error, so the same source color can hit different keys.
          int bgr123 = (r << 16) | (g << 8) | b;

          // A miss sets index to 0, and that default doubles as the starting best entry, since
          // entry 0's distance is computed first.
          if (!d.fpd.TryGetValue(bgr123, out int index))
          {
            // Caps memory: once more than 25000 colors are cached, the whole cache is dropped
            // rather than evicted piece by piece.
            if (d.fpd.Count > 25000)
              d.fpd.Clear();

            int* rr2 = d.q;
            int* g2 = d.r;
            int* b2 = d.s;

            int dr0 = *rr2 - r;
            int dg0 = *g2 - g;
            int db0 = *b2 - b;
            int diff0 = (dr0 * dr0) + (dg0 * dg0) + (db0 * db0);

            ++rr2;
            ++g2;
            ++b2;

            int i = 1;
            // Example with paletteSize 16: limit is 13, so this loop checks entries 1-12 in blocks
            // of four and the tail loop checks 13-15.
            for (; i < limit; i += 4)
            {
              dr0 = *rr2 - r;
              dg0 = *g2 - g;
              db0 = *b2 - b;
              int diff = (dr0 * dr0) + (dg0 * dg0) + (db0 * db0);

              // Strict less-than keeps the lowest index among equally distant entries.
              if (diff < diff0)
              {
                diff0 = diff;
                index = i;
              }

              dr0 = rr2[1] - r;
              dg0 = g2[1] - g;
              db0 = b2[1] - b;
              diff = (dr0 * dr0) + (dg0 * dg0) + (db0 * db0);

              if (diff < diff0)
              {
                diff0 = diff;
                index = i + 1;
              }

              dr0 = rr2[2] - r;
              dg0 = g2[2] - g;
              db0 = b2[2] - b;
              diff = (dr0 * dr0) + (dg0 * dg0) + (db0 * db0);

              if (diff < diff0)
              {
                diff0 = diff;
                index = i + 2;
              }

              dr0 = rr2[3] - r;
              dg0 = g2[3] - g;
              db0 = b2[3] - b;
              diff = (dr0 * dr0) + (dg0 * dg0) + (db0 * db0);

              if (diff < diff0)
              {
                diff0 = diff;
                index = i + 3;
              }

              rr2 += 4;
              g2 += 4;
              b2 += 4;
            }

            for (; i < paletteSize; ++i)
            {
              dr0 = *rr2 - r;
              dg0 = *g2 - g;
              db0 = *b2 - b;
              int diff = (dr0 * dr0) + (dg0 * dg0) + (db0 * db0);

              if (diff < diff0)
              {
                diff0 = diff;
                index = i;
              }

              ++rr2;
              ++g2;
              ++b2;
            }

            // Add cannot find a duplicate key here, because this branch only runs after
            // TryGetValue missed.
            d.fpd.Add(bgr123, index);
          }

          // Error is computed even on a cache hit, from the pixel's current value minus the chosen
          // palette color. A positive error means the pixel was brighter than its match.
          kernel(d, n, width, r - d.q[index], g - d.r[index], b - d.s[index]);

          d.t[n] = index;
        }
      }
    }

    /// <summary>
    /// Kernel for NoDithering: discards the error, so each pixel is matched independently.
    /// </summary>
    private static void ApplyNoDithering(DitherContext d, int n, int width, float r, float g, float b)
    {
    }

    /// <summary>
    /// Adds a float error to a 0-255 channel value, rounding half away from zero, and clamps only
    /// on the side the error pushes toward. Example: 250 + 7.6 gives 258, clamped to 255; 10 - 0.3
    /// gives (int)(-0.8) = 0, leaving 10 unchanged.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static int AddClampedError(int c, float dif) // clamps the result
    {
      if (dif > 0.0f)
      {
        c += (int)(dif + 0.5f);
        return c >= 256 ? 255 : c;
      }
      else
      {
        c += (int)(dif - 0.5f);
        return c < 0 ? 0 : c;
      }
    }

    /// <summary>
    /// Spreads the error with weights out of 16: 7 to the right neighbour, and 3, 5 and 1 to the
    /// lower-left, lower and lower-right pixels of the next row. Example: an error of 32 adds 14 to
    /// the right pixel and 6, 10 and 2 below.
    /// </summary>
    private static void DiffuseFloydSteinberg(DitherContext d, int n, int width, float r, float g, float b)
    {
      // The right neighbour exists only for n < width - 1, so the last column sends nothing
      // rightward.
      int widthLimit = width - 1;
      r /= 16.0f;
      g /= 16.0f;
      b /= 16.0f;
      int[] nc;

      nc = d.e;
      if (n < widthLimit)
        nc[n + 1] = AddClampedError(nc[n + 1], r * 7.0f);

      nc = d.f;
      if (n < widthLimit)
        nc[n + 1] = AddClampedError(nc[n + 1], g * 7.0f);

      nc = d.g;
      if (n < widthLimit)
        nc[n + 1] = AddClampedError(nc[n + 1], b * 7.0f);

      // Next-row shares are skipped on the last row, where d.v is false; n > 0 guards the
      // lower-left write on the first column.
      if (d.v)
      {
        nc = d.h;
        if (n > 0)
          nc[n - 1] = AddClampedError(nc[n - 1], r * 3.0f);
        nc[n] = AddClampedError(nc[n], r * 5.0f);
        if (n < widthLimit)
          nc[n + 1] = AddClampedError(nc[n + 1], r);

        nc = d.i;
        if (n > 0)
          nc[n - 1] = AddClampedError(nc[n - 1], g * 3.0f);
        nc[n] = AddClampedError(nc[n], g * 5.0f);
        if (n < widthLimit)
          nc[n + 1] = AddClampedError(nc[n + 1], g);

        nc = d.j;
        if (n > 0)
          nc[n - 1] = AddClampedError(nc[n - 1], b * 3.0f);
        nc[n] = AddClampedError(nc[n], b * 5.0f);
        if (n < widthLimit)
          nc[n + 1] = AddClampedError(nc[n + 1], b);
      }
    }

    /// <summary>
    /// Spreads the error with weights out of 48 over up to 12 pixels: 7 and 5 to the right in the
    /// current row; 3, 5, 7, 5, 3 across n - 2 to n + 2 of the next row; and 1, 3, 5, 3, 1 across
    /// the row after.
    /// </summary>
    private static void DiffuseJarvisJudiceNinke(DitherContext d, int n, int width, float r, float g, float b)
    {
      // n < width - 2 allows both n + 1 and n + 2, n == width - 2 only n + 1, and the last column
      // writes nothing to the right. The left side mirrors this with n > 1 and n == 1.
      int widthLimit = width - 2;
      r /= 48.0f;
      g /= 48.0f;
      b /= 48.0f;
      // Precomputed shares: r1 is 7/48, r2 is 5/48 and r3 is 3/48 of the error, and plain r is the
      // 1/48 share used two rows down.
      float r1 = r * 7.0f;
      float g1 = g * 7.0f;
      float b1 = b * 7.0f;
      float r2 = r * 5.0f;
      float g2 = g * 5.0f;
      float b2 = b * 5.0f;
      float r3 = r * 3.0f;
      float g3 = g * 3.0f;
      float b3 = b * 3.0f;
      int[] ptr;

      ptr = d.e;
      if (n < widthLimit)
      {
        ptr[n + 1] = AddClampedError(ptr[n + 1], r1);
        ptr[n + 2] = AddClampedError(ptr[n + 2], r2);
      }
      else if (n == widthLimit)
      {
        ptr[n + 1] = AddClampedError(ptr[n + 1], r1);
      }

      ptr = d.f;
      if (n < widthLimit)
      {
        ptr[n + 1] = AddClampedError(ptr[n + 1], g1);
        ptr[n + 2] = AddClampedError(ptr[n + 2], g2);
      }
      else if (n == widthLimit)
      {
        ptr[n + 1] = AddClampedError(ptr[n + 1], g1);
      }

      ptr = d.g;
      if (n < widthLimit)
      {
        ptr[n + 1] = AddClampedError(ptr[n + 1], b1);
        ptr[n + 2] = AddClampedError(ptr[n + 2], b2);
      }
      else if (n == widthLimit)
      {
        ptr[n + 1] = AddClampedError(ptr[n + 1], b1);
      }

      // Row below, weighted 3, 5, 7, 5, 3; skipped on the last row.
      if (d.v)
      {
        ptr = d.h;
        if (n > 1)
        {
          ptr[n - 2] = AddClampedError(ptr[n - 2], r3);
          ptr[n - 1] = AddClampedError(ptr[n - 1], r2);
        }
        else if (n == 1)
        {
          ptr[n - 1] = AddClampedError(ptr[n - 1], r2);
        }
        ptr[n] = AddClampedError(ptr[n], r1);
        if (n < widthLimit)
        {
          ptr[n + 1] = AddClampedError(ptr[n + 1], r2);
          ptr[n + 2] = AddClampedError(ptr[n + 2], r3);
        }
        else if (n == widthLimit)
        {
          ptr[n + 1] = AddClampedError(ptr[n + 1], r2);
        }

        ptr = d.i;
        if (n > 1)
        {
          ptr[n - 2] = AddClampedError(ptr[n - 2], g3);
          ptr[n - 1] = AddClampedError(ptr[n - 1], g2);
        }
        else if (n == 1)
        {
          ptr[n - 1] = AddClampedError(ptr[n - 1], g2);
        }
        ptr[n] = AddClampedError(ptr[n], g1);
        if (n < widthLimit)
        {
          ptr[n + 1] = AddClampedError(ptr[n + 1], g2);
          ptr[n + 2] = AddClampedError(ptr[n + 2], g3);
        }
        else if (n == widthLimit)
        {
          ptr[n + 1] = AddClampedError(ptr[n + 1], g2);
        }

        ptr = d.j;
        if (n > 1)
        {
          ptr[n - 2] = AddClampedError(ptr[n - 2], b3);
          ptr[n - 1] = AddClampedError(ptr[n - 1], b2);
        }
        else if (n == 1)
        {
          ptr[n - 1] = AddClampedError(ptr[n - 1], b2);
        }
        ptr[n] = AddClampedError(ptr[n], b1);
        if (n < widthLimit)
        {
          ptr[n + 1] = AddClampedError(ptr[n + 1], b2);
          ptr[n + 2] = AddClampedError(ptr[n + 2], b3);
        }
        else if (n == widthLimit)
        {
          ptr[n + 1] = AddClampedError(ptr[n + 1], b2);
        }
      }

      // Two rows below, weighted 1, 3, 5, 3, 1. It is only written while d.w is set, i.e. while a
      // source row exists there.
      if (d.w)
      {
        ptr = d.k;
        if (n > 1)
        {
          ptr[n - 2] = AddClampedError(ptr[n - 2], r);
          ptr[n - 1] = AddClampedError(ptr[n - 1], r3);
        }
        else if (n == 1)
        {
          ptr[n - 1] = AddClampedError(ptr[n - 1], r3);
        }
        ptr[n] = AddClampedError(ptr[n], r2);
        if (n < widthLimit)
        {
          ptr[n + 1] = AddClampedError(ptr[n + 1], r3);
          ptr[n + 2] = AddClampedError(ptr[n + 2], r);
        }
        else if (n == widthLimit)
        {
          ptr[n + 1] = AddClampedError(ptr[n + 1], r3);
        }

        ptr = d.l;
        if (n > 1)
        {
          ptr[n - 2] = AddClampedError(ptr[n - 2], g);
          ptr[n - 1] = AddClampedError(ptr[n - 1], g3);
        }
        else if (n == 1)
        {
          ptr[n - 1] = AddClampedError(ptr[n - 1], g3);
        }
        ptr[n] = AddClampedError(ptr[n], g2);
        if (n < widthLimit)
        {
          ptr[n + 1] = AddClampedError(ptr[n + 1], g3);
          ptr[n + 2] = AddClampedError(ptr[n + 2], g);
        }
        else if (n == widthLimit)
        {
          ptr[n + 1] = AddClampedError(ptr[n + 1], g3);
        }

        ptr = d.m;
        if (n > 1)
        {
          ptr[n - 2] = AddClampedError(ptr[n - 2], b);
          ptr[n - 1] = AddClampedError(ptr[n - 1], b3);
        }
        else if (n == 1)
        {
          ptr[n - 1] = AddClampedError(ptr[n - 1], b3);
        }
        ptr[n] = AddClampedError(ptr[n], b2);
        if (n < widthLimit)
        {
          ptr[n + 1] = AddClampedError(ptr[n + 1], b3);
          ptr[n + 2] = AddClampedError(ptr[n + 2], b);
        }
        else if (n == widthLimit)
        {
          ptr[n + 1] = AddClampedError(ptr[n + 1], b3);
        }
      }
    }

    /// <summary>
    /// Same footprint and edge handling as DiffuseJarvisJudiceNinke but with weights out of 42: 8
    /// and 4 to the right; 2, 4, 8, 4, 2 on the next row; and 1, 2, 4, 2, 1 on the row after.
    /// </summary>
    private static void DiffuseStucki(DitherContext d, int n, int width, float r, float g, float b)
    {
      int widthLimit = width - 2;
      r /= 42.0f;
      g /= 42.0f;
      b /= 42.0f;

      // r1, r2 and r3 are the 8/42, 4/42 and 2/42 shares, and r is the 1/42 share.
      float r1 = r * 8.0f;
      float g1 = g * 8.0f;
      float b1 = b * 8.0f;
      float r2 = r * 4.0f;
      float g2 = g * 4.0f;
      float b2 = b * 4.0f;
      float r3 = r * 2.0f;
      float g3 = g * 2.0f;
      float b3 = b * 2.0f;

      int[] ptr;

      ptr = d.e;
      if (n < widthLimit)
      {
        ptr[n + 1] = AddClampedError(ptr[n + 1], r1);
        ptr[n + 2] = AddClampedError(ptr[n + 2], r2);
      }
      else if (n == widthLimit)
      {
        ptr[n + 1] = AddClampedError(ptr[n + 1], r1);
      }

      ptr = d.f;
      if (n < widthLimit)
      {
        ptr[n + 1] = AddClampedError(ptr[n + 1], g1);
        ptr[n + 2] = AddClampedError(ptr[n + 2], g2);
      }
      else if (n == widthLimit)
      {
        ptr[n + 1] = AddClampedError(ptr[n + 1], g1);
      }

      ptr = d.g;
      if (n < widthLimit)
      {
        ptr[n + 1] = AddClampedError(ptr[n + 1], b1);
        ptr[n + 2] = AddClampedError(ptr[n + 2], b2);
      }
      else if (n == widthLimit)
      {
        ptr[n + 1] = AddClampedError(ptr[n + 1], b1);
      }

      // Next-row shares, weighted 2, 4, 8, 4, 2 from n - 2 to n + 2.
      if (d.v)
      {
        ptr = d.h;
        if (n > 1)
        {
          ptr[n - 2] = AddClampedError(ptr[n - 2], r3);
          ptr[n - 1] = AddClampedError(ptr[n - 1], r2);
        }
        else if (n == 1)
        {
          ptr[n - 1] = AddClampedError(ptr[n - 1], r2);
        }
        ptr[n] = AddClampedError(ptr[n], r1);
        if (n < widthLimit)
        {
          ptr[n + 1] = AddClampedError(ptr[n + 1], r2);
          ptr[n + 2] = AddClampedError(ptr[n + 2], r3);
        }
        else if (n == widthLimit)
        {
          ptr[n + 1] = AddClampedError(ptr[n + 1], r2);
        }

        ptr = d.i;
        if (n > 1)
        {
          ptr[n - 2] = AddClampedError(ptr[n - 2], g3);
          ptr[n - 1] = AddClampedError(ptr[n - 1], g2);
        }
        else if (n == 1)
        {
          ptr[n - 1] = AddClampedError(ptr[n - 1], g2);
        }
        ptr[n] = AddClampedError(ptr[n], g1);
        if (n < widthLimit)
        {
          ptr[n + 1] = AddClampedError(ptr[n + 1], g2);
          ptr[n + 2] = AddClampedError(ptr[n + 2], g3);
        }
        else if (n == widthLimit)
        {
          ptr[n + 1] = AddClampedError(ptr[n + 1], g2);
        }

        ptr = d.j;
        if (n > 1)
        {
          ptr[n - 2] = AddClampedError(ptr[n - 2], b3);
          ptr[n - 1] = AddClampedError(ptr[n - 1], b2);
        }
        else if (n == 1)
        {
          ptr[n - 1] = AddClampedError(ptr[n - 1], b2);
        }
        ptr[n] = AddClampedError(ptr[n], b1);
        if (n < widthLimit)
        {
          ptr[n + 1] = AddClampedError(ptr[n + 1], b2);
          ptr[n + 2] = AddClampedError(ptr[n + 2], b3);
        }
        else if (n == widthLimit)
        {
          ptr[n + 1] = AddClampedError(ptr[n + 1], b2);
        }
      }

      // Third-row shares, weighted 1, 2, 4, 2, 1, written only while d.w is set.
      if (d.w)
      {
        ptr = d.k;
        if (n > 1)
        {
          ptr[n - 2] = AddClampedError(ptr[n - 2], r);
          ptr[n - 1] = AddClampedError(ptr[n - 1], r3);
        }
        else if (n == 1)
        {
          ptr[n - 1] = AddClampedError(ptr[n - 1], r3);
        }
        ptr[n] = AddClampedError(ptr[n], r2);
        if (n < widthLimit)
        {
          ptr[n + 1] = AddClampedError(ptr[n + 1], r3);
          ptr[n + 2] = AddClampedError(ptr[n + 2], r);
        }
        else if (n == widthLimit)
        {
          ptr[n + 1] = AddClampedError(ptr[n + 1], r3);
        }

        ptr = d.l;
        if (n > 1)
        {
          ptr[n - 2] = AddClampedError(ptr[n - 2], g);
          ptr[n - 1] = AddClampedError(ptr[n - 1], g3);
        }
        else if (n == 1)
        {
          ptr[n - 1] = AddClampedError(ptr[n - 1], g3);
        }
        ptr[n] = AddClampedError(ptr[n], g2);
        if (n < widthLimit)
        {
          ptr[n + 1] = AddClampedError(ptr[n + 1], g3);
          ptr[n + 2] = AddClampedError(ptr[n + 2], g);
        }
        else if (n == widthLimit)
        {
          ptr[n + 1] = AddClampedError(ptr[n + 1], g3);
        }

        ptr = d.m;
        if (n > 1)
        {
          ptr[n - 2] = AddClampedError(ptr[n - 2], b);
          ptr[n - 1] = AddClampedError(ptr[n - 1], b3);
        }
        else if (n == 1)
        {
          ptr[n - 1] = AddClampedError(ptr[n - 1], b3);
        }
        ptr[n] = AddClampedError(ptr[n], b2);
        if (n < widthLimit)
        {
          ptr[n + 1] = AddClampedError(ptr[n + 1], b3);
          ptr[n + 2] = AddClampedError(ptr[n + 2], b);
        }
        else if (n == widthLimit)
        {
          ptr[n + 1] = AddClampedError(ptr[n + 1], b3);
        }
      }
    }

    /// <summary>
    /// Gives 1/8 of the error to each of six pixels: n + 1 and n + 2 in this row, n - 1, n and n +
    /// 1 in the next row, and n two rows down. Only 6/8 of the error is passed on in total.
    /// Example: an error of 16 adds 2 to each of the six.
    /// </summary>
    private static void DiffuseAtkinson(DitherContext d, int n, int width, float r, float g, float b)
    {
      // widthLimit1 bounds the two-step right reach in the current row, and widthLimit2 bounds the
      // single-step right reach on the next row.
      int widthLimit1 = width - 2;
      int widthLimit2 = width - 1;

      r /= 8.0f;
      g /= 8.0f;
      b /= 8.0f;

      int[] ptr;

      ptr = d.e;
      if (n < widthLimit1)
      {
        ptr[n + 1] = AddClampedError(ptr[n + 1], r);
        ptr[n + 2] = AddClampedError(ptr[n + 2], r);
      }
      else if (n == widthLimit1)
      {
        ptr[n + 1] = AddClampedError(ptr[n + 1], r);
      }

      ptr = d.f;
      if (n < widthLimit1)
      {
        ptr[n + 1] = AddClampedError(ptr[n + 1], g);
        ptr[n + 2] = AddClampedError(ptr[n + 2], g);
      }
      else if (n == widthLimit1)
      {
        ptr[n + 1] = AddClampedError(ptr[n + 1], g);
      }

      ptr = d.g;
      if (n < widthLimit1)
      {
        ptr[n + 1] = AddClampedError(ptr[n + 1], b);
        ptr[n + 2] = AddClampedError(ptr[n + 2], b);
      }
      else if (n == widthLimit1)
      {
        ptr[n + 1] = AddClampedError(ptr[n + 1], b);
      }

      // Next-row shares, skipped on the last row; n != 0 guards the left pixel.
      if (d.v)
      {
        ptr = d.h;
        if (n != 0)
        {
          ptr[n - 1] = AddClampedError(ptr[n - 1], r);
        }
        ptr[n] = AddClampedError(ptr[n], r);
        if (n < widthLimit2)
        {
          ptr[n + 1] = AddClampedError(ptr[n + 1], r);
        }

        ptr = d.i;
        if (n != 0)
        {
          ptr[n - 1] = AddClampedError(ptr[n - 1], g);
        }
        ptr[n] = AddClampedError(ptr[n], g);
        if (n < widthLimit2)
        {
          ptr[n + 1] = AddClampedError(ptr[n + 1], g);
        }

        ptr = d.j;
        if (n != 0)
        {
          ptr[n - 1] = AddClampedError(ptr[n - 1], b);
        }
        ptr[n] = AddClampedError(ptr[n], b);
        if (n < widthLimit2)
        {
          ptr[n + 1] = AddClampedError(ptr[n + 1], b);
        }
      }

      // The pixel two rows down is straight below, so it needs no column bound check.
      if (d.w)
      {
        ptr = d.k;
        ptr[n] = AddClampedError(ptr[n], r);

        ptr = d.l;
        ptr[n] = AddClampedError(ptr[n], g);

        ptr = d.m;
        ptr[n] = AddClampedError(ptr[n], b);
      }
    }

    /// <summary>
    /// Spreads the error over two rows with weights out of 32: 8 and 4 to the right, and 2, 4, 8,
    /// 4, 2 across n - 2 to n + 2 of the next row. Nothing reaches the row after, so d.w is
    /// ignored.
    /// </summary>
    private static void DiffuseBurkes(DitherContext d, int n, int width, float r, float g, float b)
    {
      int widthLimit = width - 2;
      r /= 32.0f;
      g /= 32.0f;
      b /= 32.0f;
      // r1, r2 and r3 are the 8/32, 4/32 and 2/32 shares. Example: an error of 64 adds 16 and 8 to
      // the right, and 4, 8, 16, 8, 4 below.
      float r1 = r * 8.0f;
      float g1 = g * 8.0f;
      float b1 = b * 8.0f;
      float r2 = r * 4.0f;
      float g2 = g * 4.0f;
      float b2 = b * 4.0f;
      float r3 = r * 2.0f;
      float g3 = g * 2.0f;
      float b3 = b * 2.0f;

      int[] ptr;

      ptr = d.e;
      if (n < widthLimit)
      {
        ptr[n + 1] = AddClampedError(ptr[n + 1], r1);
        ptr[n + 2] = AddClampedError(ptr[n + 2], r2);
      }
      else if (n == widthLimit)
      {
        ptr[n + 1] = AddClampedError(ptr[n + 1], r1);
      }

      ptr = d.f;
      if (n < widthLimit)
      {
        ptr[n + 1] = AddClampedError(ptr[n + 1], g1);
        ptr[n + 2] = AddClampedError(ptr[n + 2], g2);
      }
      else if (n == widthLimit)
      {
        ptr[n + 1] = AddClampedError(ptr[n + 1], g1);
      }

      ptr = d.g;
      if (n < widthLimit)
      {
        ptr[n + 1] = AddClampedError(ptr[n + 1], b1);
        ptr[n + 2] = AddClampedError(ptr[n + 2], b2);
      }
      else if (n == widthLimit)
      {
        ptr[n + 1] = AddClampedError(ptr[n + 1], b1);
      }

      // Next-row shares use the same column guards as the other wide kernels and are skipped on
      // the last row.
      if (d.v)
      {
        ptr = d.h;
        if (n > 1)
        {
          ptr[n - 2] = AddClampedError(ptr[n - 2], r3);
          ptr[n - 1] = AddClampedError(ptr[n - 1], r2);
        }
        else if (n == 1)
        {
          ptr[n - 1] = AddClampedError(ptr[n - 1], r2);
        }
        ptr[n] = AddClampedError(ptr[n], r1);
        if (n < widthLimit)
        {
          ptr[n + 1] = AddClampedError(ptr[n + 1], r2);
          ptr[n + 2] = AddClampedError(ptr[n + 2], r3);
        }
        else if (n == widthLimit)
        {
          ptr[n + 1] = AddClampedError(ptr[n + 1], r2);
        }

        ptr = d.i;
        if (n > 1)
        {
          ptr[n - 2] = AddClampedError(ptr[n - 2], g3);
          ptr[n - 1] = AddClampedError(ptr[n - 1], g2);
        }
        else if (n == 1)
        {
          ptr[n - 1] = AddClampedError(ptr[n - 1], g2);
        }
        ptr[n] = AddClampedError(ptr[n], g1);
        if (n < widthLimit)
        {
          ptr[n + 1] = AddClampedError(ptr[n + 1], g2);
          ptr[n + 2] = AddClampedError(ptr[n + 2], g3);
        }
        else if (n == widthLimit)
        {
          ptr[n + 1] = AddClampedError(ptr[n + 1], g2);
        }

        ptr = d.j;
        if (n > 1)
        {
          ptr[n - 2] = AddClampedError(ptr[n - 2], b3);
          ptr[n - 1] = AddClampedError(ptr[n - 1], b2);
        }
        else if (n == 1)
        {
          ptr[n - 1] = AddClampedError(ptr[n - 1], b2);
        }
        ptr[n] = AddClampedError(ptr[n], b1);
        if (n < widthLimit)
        {
          ptr[n + 1] = AddClampedError(ptr[n + 1], b2);
          ptr[n + 2] = AddClampedError(ptr[n + 2], b3);
        }
        else if (n == widthLimit)
        {
          ptr[n + 1] = AddClampedError(ptr[n + 1], b2);
        }
      }
    }
  }
}
