/*
 * Paints a hatch pattern into a rectangle of a bitmap, limited to a clip region, by compositing
 * pattern colors over a background bitmap one row at a time. RenderPixels picks one of three
 * sampling paths: aliased filling of the pixels whose centers fall inside the region's spans, a
 * 3x3 subsample path, or a 5x5 subsample path when slow antialiasing is requested. Each path also
 * has variants with and without a grayscale transparency mask and with and without a bilevel pixel
 * mask. The subsample paths call FillMasks3x3 or FillMasks5x5 to mark per-row byte buffers, then
 * sum those bytes into a coverage count for each pixel. FillPathMasks3x3 and FillPathMasks5x5 mark
 * the same kind of buffers from polygon figures instead of a region scanner, and BlendWithAdjuster
 * handles a non-normal blend mode at fractional coverage.
 */
#nullable disable
using System;
using System.Drawing;
using System.Linq;

namespace GrapeCity.Documents.Imaging
{
  #region BitmapRenderer
  public partial class BitmapRenderer
  {
    /// <summary>
    /// Writes bitmap pixels in rows startY to endY-1 and columns startX to endX-1, reading the
    /// backdrop from background at the same index. The scanner restricts writes to the clip region,
    /// and pixels outside its spans are left untouched. The pixel mask, when given, records which
    /// pixels were written.
    /// </summary>
    private static unsafe void RenderPixels(int startY,
                                            int endY,
                                            int startX,
                                            int endX,
                                            OpenType.HatchPattern pattern,
                                            GcBitmap bitmap,
                                            GcBitmap background,
                                            GrayscaleBitmap transparencyMask,
                                            BilevelBitmap pixelMask,
                                            bool hasBackground,
                                            bool unmodifiedBackground,
                                            Region clip,
                                            Drawing.BlendMode blendMode,
                                            bool aliased,
                                            bool slowAntialiasing)
    {
      // The clip scanner takes float bounds, so the integer column range is widened once here and
      // reused for every Scan call below.
      float left = startX;
      float right = endX;
      // One scanner serves every row of the rectangle, and rows are scanned in increasing y order.
      Region.RegionScanner scanner = clip.CreateScanner();
      // A blend operation is looked up only for non-normal modes, and only the non-normal branches
      // below pass it on. The Normal branches call the PixelOps helpers directly and leave it
      // null.
      OpenType.PixelOps.BlendOperation blendOperation = null;
      if (blendMode != Drawing.BlendMode.Normal)
        blendOperation = OpenType.PixelOps.ak(blendMode);
      // Both row pointers use the destination bitmap's width, so the background must have the same
      // pixel width for srcRow[x] and dstRow[x] to refer to the same pixel.
      int pixelWidth = bitmap.PixelWidth;
      uint* dstRow = bitmap.PixelPointer + startY * pixelWidth;
      uint* srcRow = background.PixelPointer + startY * pixelWidth;
      // Every write below chooses between two helper variants depending on whether the background
      // is flagged opaque.
      bool opaque = background.Opaque;
      // Six branches follow: transparency mask absent or present, each split into aliased, fast
      // 3x3 and slow 5x5 sampling.
      if (transparencyMask == null)
      {
        // Aliased path: each pixel is either fully painted or left alone, with no partial
        // coverage.
        if (aliased)
        {
          for (int y = startY; y < endY; ++y)
          {
            float[] spans;
            // Sampling at y + 0.5 scans the vertical center of pixel row y. The result holds count
            // floats read as start/end pairs.
            int count = scanner.Scan(out spans, (float)y + 0.5f, left, right);
            if (pixelMask == null)
            {
              for (int k = 0; k < count; k += 2)
              {
                // Rounding both ends selects the pixels whose centers lie inside the span. For
                // example, a span from 3.4 to 7.6 gives x0 = 3 and x1 = 8, so pixels 3 to 7 are
                // painted.
                int x0 = (int)(spans[k] + 0.5f);
                int x1 = (int)(spans[k + 1] + 0.5f);
                if (blendMode == Drawing.BlendMode.Normal)
                {
                  for (int x = x0; x < x1; ++x)
                  {
                    // The pattern is queried in device pixel coordinates, so the hatch stays
                    // aligned to the bitmap grid rather than to the span.
                    uint color = pattern.GetPixelColor(x, y);
                    dstRow[x] = !opaque ? OpenType.PixelOps.bw(srcRow[x], color) : OpenType.PixelOps.by(srcRow[x], color);
                  }
                }
                else
                {
                  for (int x = x0; x < x1; ++x)
                  {
                    uint color = pattern.GetPixelColor(x, y);
                    // BlendPixel combines the backdrop, the pattern color and the blend operation
                    // at full coverage.
                    dstRow[x] = BlendPixel(srcRow[x], color, opaque, blendOperation);
                  }
                }
              }
            }
            else
            {
              // The bilevel row pointer for y is fetched once per row and then passed to each mask
              // update on that row.
              byte* bilevelRow = pixelMask.c(y);
              for (int k = 0; k < count; k += 2)
              {
                int x0 = (int)(spans[k] + 0.5f);
                int x1 = (int)(spans[k + 1] + 0.5f);
                if (blendMode == Drawing.BlendMode.Normal)
                {
                  for (int x = x0; x < x1; ++x)
                  {
                    uint color = pattern.GetPixelColor(x, y);
                    // Only colors that pass cb are composited and marked in the pixel mask with f.
                    // Others fall through to the background case.
                    if (OpenType.PixelOps.cb(color))
                    {
                      dstRow[x] = !opaque ? OpenType.PixelOps.bw(srcRow[x], color) : OpenType.PixelOps.by(srcRow[x], color);
                      pixelMask.f(bilevelRow, x);
                    }
                    else if (hasBackground)
                    {
                      dstRow[x] = OpenType.PixelOps.cc(srcRow[x], opaque);
                      pixelMask.e(bilevelRow, x, unmodifiedBackground);
                    }
                  }
                }
                else
                {
                  for (int x = x0; x < x1; ++x)
                  {
                    uint color = pattern.GetPixelColor(x, y);
                    if (OpenType.PixelOps.cb(color))
                    {
                      dstRow[x] = BlendPixel(srcRow[x], color, opaque, blendOperation);
                      pixelMask.f(bilevelRow, x);
                    }
                    else if (hasBackground)
                    {
                      dstRow[x] = OpenType.PixelOps.cc(srcRow[x], opaque);
                      pixelMask.e(bilevelRow, x, unmodifiedBackground);
                    }
                  }
                }
              }
            }
            // Both row pointers advance by one full bitmap row, so they stay in step with y.
            srcRow += pixelWidth;
            dstRow += pixelWidth;
          }
        }
        else if (!slowAntialiasing)
        {
          // Subsample buffers hold three columns per pixel, indexed from startX. For example, with
          // startX = 10 and endX = 14, offset is 30 and width is 12, and pixel 12 owns indexes 6,
          // 7 and 8.
          int offset = startX * 3;
          int width = (endX - startX) * 3;
          // C# allocates these arrays filled with zeros, and that is the state the first row
          // starts from.
          byte[] topArray = new byte[width];
          byte[] middleArray = new byte[width];
          byte[] bottomArray = new byte[width];
          fixed (byte* top = topArray, middle = middleArray, bottom = bottomArray)
          {
            for (int y = startY; y < endY; ++y)
            {
              // For every row after the first, each subsample row is passed through fp with false
              // before FillMasks3x3 marks this row's spans with fp and true.
              if (y != startY)
              {
                OpenType.PixelOps.fp(top, width, false);
                OpenType.PixelOps.fp(middle, width, false);
                OpenType.PixelOps.fp(bottom, width, false);
              }
              // FillMasks3x3 is passed the integer y (not y + 0.5), because it adds its own
              // offsets of 1/6, 1/2 and 5/6 to sample three bands within the pixel row.
              BitmapRenderer.FillMasks3x3(scanner, top, middle, bottom, offset, (float)y, left, right);
              // src and dst walk across the row one pixel at a time while i walks the subsample
              // buffers three bytes at a time.
              uint* src = srcRow + startX;
              uint* dst = dstRow + startX;
              int x = startX;
              if (pixelMask == null)
              {
                int i = 0;
                while (i < width)
                {
                  // Coverage is the sum of the pixel's nine subsample bytes. The code treats 9 as
                  // full coverage and 0 as none, and any value in between becomes the fraction
                  // coverage / 9, so a sum of 6 blends at about 0.667.
                  int coverage = top[i] + top[i + 1] + top[i + 2] + middle[i] + middle[i + 1] + middle[i + 2] + bottom[i] + bottom[i + 1] + bottom[i + 2];
                  uint color = pattern.GetPixelColor(x, y);
                  if (blendMode == Drawing.BlendMode.Normal)
                  {
                    // Full coverage uses the plain compositing helpers, partial coverage uses the
                    // variants that take a fraction, and a sum of 0 leaves the destination pixel
                    // unchanged.
                    if (coverage == 9)
                      *dst = opaque ? OpenType.PixelOps.by(*src, color) : OpenType.PixelOps.bw(*src, color);
                    else if (coverage != 0)
                      *dst = opaque ? OpenType.PixelOps.bx(*src, color, coverage / 9f) : OpenType.PixelOps.bv(*src, color, coverage / 9f);
                  }
                  else if (coverage == 9)
                  {
                    *dst = BlendPixel(*src, color, opaque, blendOperation);
                  }
                  else if (coverage != 0)
                  {
                    *dst = BitmapRenderer.BlendWithAdjuster(*src, color, opaque, blendOperation, coverage / 9f);
                  }
                  ++src;
                  ++dst;
                  // i advances by the three subsample columns of one pixel while x advances by one
                  // pixel, keeping both indexes on the same pixel.
                  i += 3;
                  ++x;
                }
              }
              else
              {
                // This variant also maintains the bilevel pixel mask, using the same coverage
                // rules as the unmasked loop above.
                byte* bilevelRow = pixelMask.c(y);
                int i = 0;
                while (i < width)
                {
                  int coverage = top[i] + top[i + 1] + top[i + 2] + middle[i] + middle[i + 1] + middle[i + 2] + bottom[i] + bottom[i + 1] + bottom[i + 2];
                  uint color = pattern.GetPixelColor(x, y);
                  // A color that fails cb does not paint the pattern at this pixel, whatever its
                  // coverage.
                  if (!OpenType.PixelOps.cb(color))
                  {
                    // The background is written only where some subsample is covered. Without this
                    // check, pixels entirely outside the clip would be changed and marked as well.
                    if (hasBackground && coverage != 0)
                    {
                      *dst = OpenType.PixelOps.cc(*src, opaque);
                      pixelMask.e(bilevelRow, x, unmodifiedBackground);
                    }
                  }
                  else if (blendMode == Drawing.BlendMode.Normal)
                  {
                    if (coverage == 9)
                    {
                      *dst = opaque ? OpenType.PixelOps.by(*src, color) : OpenType.PixelOps.bw(*src, color);
                      pixelMask.f(bilevelRow, x);
                    }
                    else if (coverage != 0)
                    {
                      *dst = opaque ? OpenType.PixelOps.bx(*src, color, coverage / 9f) : OpenType.PixelOps.bv(*src, color, coverage / 9f);
                      pixelMask.f(bilevelRow, x);
                    }
                  }
                  else if (coverage == 9)
                  {
                    *dst = BlendPixel(*src, color, opaque, blendOperation);
                    pixelMask.f(bilevelRow, x);
                  }
                  else if (coverage != 0)
                  {
                    *dst = BitmapRenderer.BlendWithAdjuster(*src, color, opaque, blendOperation, coverage / 9f);
                    pixelMask.f(bilevelRow, x);
                  }
                  ++src;
                  ++dst;
                  i += 3;
                  ++x;
                }
              }
              // The source and destination rows advance once per scanline. The subsample buffers
              // are reused for the next row rather than reallocated.
              srcRow += pixelWidth;
              dstRow += pixelWidth;
            }
            // Returning here leaves the method after the fixed block has released its pinned
            // arrays.
            return;
          }
        }
        else
        {
          // Slow antialiasing uses five subsample columns per pixel. For example, with startX = 4
          // and endX = 6, offset is 20 and width is 10, and pixel 5 owns indexes 5 to 9.
          int offset = startX * 5;
          int width = (endX - startX) * 5;
          byte[] row0Array = new byte[width];
          byte[] row1Array = new byte[width];
          byte[] row2Array = new byte[width];
          byte[] row3Array = new byte[width];
          byte[] row4Array = new byte[width];
          fixed (byte* row0 = row0Array, row1 = row1Array, row2 = row2Array, row3 = row3Array, row4 = row4Array)
          {
            // The five row buffers follow the same per-row order as the 3x3 path: fp with false on
            // rows after the first, then FillMasks5x5 marks the spans.
            for (int y = startY; y < endY; ++y)
            {
              if (y != startY)
              {
                OpenType.PixelOps.fp(row0, width, false);
                OpenType.PixelOps.fp(row1, width, false);
                OpenType.PixelOps.fp(row2, width, false);
                OpenType.PixelOps.fp(row3, width, false);
                OpenType.PixelOps.fp(row4, width, false);
              }
              // FillMasks5x5 samples five bands at y + 0.1, 0.3, 0.5, 0.7 and 0.9, so the integer
              // y is passed here.
              BitmapRenderer.FillMasks5x5(scanner, row0, row1, row2, row3, row4, offset, (float)y, left, right);
              uint* src = srcRow + startX;
              uint* dst = dstRow + startX;
              int x = startX;
              if (pixelMask == null)
              {
                int i = 0;
                while (i < width)
                {
                  // Coverage is the sum of 25 subsample bytes, and a value of 25 is treated as
                  // full coverage. For example, a sum of 10 blends at 10 / 25 = 0.4.
                  int coverage = row0[i] + row0[i + 1] + row0[i + 2] + row0[i + 3] + row0[i + 4] + row1[i] + row1[i + 1] + row1[i + 2] + row1[i + 3] + row1[i + 4] + row2[i] + row2[i + 1] + row2[i + 2] + row2[i + 3] + row2[i + 4] + row3[i] + row3[i + 1] + row3[i + 2] + row3[i + 3] + row3[i + 4] + row4[i] + row4[i + 1] + row4[i + 2] + row4[i + 3] + row4[i + 4];
                  uint color = pattern.GetPixelColor(x, y);
                  if (blendMode == Drawing.BlendMode.Normal)
                  {
                    // The same three-way choice as the 3x3 path, with 25 as full coverage and 0
                    // leaving the pixel untouched.
                    if (coverage == 25)
                      *dst = opaque ? OpenType.PixelOps.by(*src, color) : OpenType.PixelOps.bw(*src, color);
                    else if (coverage != 0)
                      *dst = opaque ? OpenType.PixelOps.bx(*src, color, coverage / 25f) : OpenType.PixelOps.bv(*src, color, coverage / 25f);
                  }
                  else if (coverage == 25)
                  {
                    *dst = BlendPixel(*src, color, opaque, blendOperation);
                  }
                  else if (coverage != 0)
                  {
                    *dst = BitmapRenderer.BlendWithAdjuster(*src, color, opaque, blendOperation, coverage / 25f);
                  }
                  ++src;
                  ++dst;
                  // Five buffer bytes per pixel, matching the five subsample columns laid out by
                  // FillMasks5x5.
                  i += 5;
                  ++x;
                }
              }
              else
              {
                // Mask maintenance mirrors the 3x3 masked loop, with 25 as the full-coverage
                // count.
                byte* bilevelRow = pixelMask.c(y);
                int i = 0;
                while (i < width)
                {
                  int coverage = row0[i] + row0[i + 1] + row0[i + 2] + row0[i + 3] + row0[i + 4] + row1[i] + row1[i + 1] + row1[i + 2] + row1[i + 3] + row1[i + 4] + row2[i] + row2[i + 1] + row2[i + 2] + row2[i + 3] + row2[i + 4] + row3[i] + row3[i + 1] + row3[i + 2] + row3[i + 3] + row3[i + 4] + row4[i] + row4[i + 1] + row4[i + 2] + row4[i + 3] + row4[i + 4];
                  uint color = pattern.GetPixelColor(x, y);
                  if (!OpenType.PixelOps.cb(color))
                  {
                    // As in the 3x3 path, the background is written only where the clip covers at
                    // least one subsample.
                    if (hasBackground && coverage != 0)
                    {
                      *dst = OpenType.PixelOps.cc(*src, opaque);
                      pixelMask.e(bilevelRow, x, unmodifiedBackground);
                    }
                  }
                  else if (blendMode == Drawing.BlendMode.Normal)
                  {
                    if (coverage == 25)
                    {
                      *dst = opaque ? OpenType.PixelOps.by(*src, color) : OpenType.PixelOps.bw(*src, color);
                      pixelMask.f(bilevelRow, x);
                    }
                    else if (coverage != 0)
                    {
                      *dst = opaque ? OpenType.PixelOps.bx(*src, color, coverage / 25f) : OpenType.PixelOps.bv(*src, color, coverage / 25f);
                      pixelMask.f(bilevelRow, x);
                    }
                  }
                  else if (coverage == 25)
                  {
                    *dst = BlendPixel(*src, color, opaque, blendOperation);
                    pixelMask.f(bilevelRow, x);
                  }
                  else if (coverage != 0)
                  {
                    *dst = BitmapRenderer.BlendWithAdjuster(*src, color, opaque, blendOperation, coverage / 25f);
                    pixelMask.f(bilevelRow, x);
                  }
                  ++src;
                  ++dst;
                  i += 5;
                  ++x;
                }
              }
              // Row pointers advance by one bitmap row per scanline, as in the other paths.
              srcRow += pixelWidth;
              dstRow += pixelWidth;
            }
            return;
          }
        }
      }
      else
      {
        // The transparency mask is addressed with the destination width, one byte per pixel, so
        // its rows must match the bitmap's layout.
        byte* maskRow = transparencyMask.fm_ + startY * pixelWidth;
        if (aliased)
        {
          for (int y = startY; y < endY; ++y)
          {
            float[] spans;
            // Aliased sampling with a transparency mask uses the same center-of-pixel scan and
            // span rounding as the unmasked aliased path.
            int count = scanner.Scan(out spans, (float)y + 0.5f, left, right);
            if (pixelMask == null)
            {
              for (int k = 0; k < count; k += 2)
              {
                int x0 = (int)(spans[k] + 0.5f);
                int x1 = (int)(spans[k + 1] + 0.5f);
                if (blendMode == Drawing.BlendMode.Normal)
                {
                  for (int x = x0; x < x1; ++x)
                  {
                    // The pattern color is combined with the mask byte at the same pixel through v
                    // before compositing. In the pixel-mask variant below, the cb test is then
                    // applied to this combined color.
                    uint color = OpenType.PixelOps.v(pattern.GetPixelColor(x, y), maskRow[x]);
                    dstRow[x] = !opaque ? OpenType.PixelOps.bw(srcRow[x], color) : OpenType.PixelOps.by(srcRow[x], color);
                  }
                }
                else
                {
                  for (int x = x0; x < x1; ++x)
                  {
                    uint color = OpenType.PixelOps.v(pattern.GetPixelColor(x, y), maskRow[x]);
                    dstRow[x] = BlendPixel(srcRow[x], color, opaque, blendOperation);
                  }
                }
              }
            }
            else
            {
              // The cb test here sees the mask-adjusted color, so the mask byte at a pixel affects
              // whether the pattern or the background branch is taken.
              byte* bilevelRow = pixelMask.c(y);
              for (int k = 0; k < count; k += 2)
              {
                int x0 = (int)(spans[k] + 0.5f);
                int x1 = (int)(spans[k + 1] + 0.5f);
                if (blendMode == Drawing.BlendMode.Normal)
                {
                  for (int x = x0; x < x1; ++x)
                  {
                    uint color = OpenType.PixelOps.v(pattern.GetPixelColor(x, y), maskRow[x]);
                    if (OpenType.PixelOps.cb(color))
                    {
                      dstRow[x] = !opaque ? OpenType.PixelOps.bw(srcRow[x], color) : OpenType.PixelOps.by(srcRow[x], color);
                      pixelMask.f(bilevelRow, x);
                    }
                    else if (hasBackground)
                    {
                      dstRow[x] = OpenType.PixelOps.cc(srcRow[x], opaque);
                      pixelMask.e(bilevelRow, x, unmodifiedBackground);
                    }
                  }
                }
                else
                {
                  for (int x = x0; x < x1; ++x)
                  {
                    uint color = OpenType.PixelOps.v(pattern.GetPixelColor(x, y), maskRow[x]);
                    if (OpenType.PixelOps.cb(color))
                    {
                      dstRow[x] = BlendPixel(srcRow[x], color, opaque, blendOperation);
                      pixelMask.f(bilevelRow, x);
                    }
                    else if (hasBackground)
                    {
                      dstRow[x] = OpenType.PixelOps.cc(srcRow[x], opaque);
                      pixelMask.e(bilevelRow, x, unmodifiedBackground);
                    }
                  }
                }
              }
            }
            // The mask row must advance together with the source and destination rows, or mask
            // bytes would be read from the wrong scanline.
            maskRow += pixelWidth;
            srcRow += pixelWidth;
            dstRow += pixelWidth;
          }
        }
        else if (!slowAntialiasing)
        {
          // The 3x3 buffers here are laid out as in the unmasked 3x3 path, and they are refreshed
          // in the same per-row order.
          int offset = startX * 3;
          int width = (endX - startX) * 3;
          byte[] topArray = new byte[width];
          byte[] middleArray = new byte[width];
          byte[] bottomArray = new byte[width];
          fixed (byte* top = topArray, middle = middleArray, bottom = bottomArray)
          {
            for (int y = startY; y < endY; ++y)
            {
              if (y != startY)
              {
                OpenType.PixelOps.fp(top, width, false);
                OpenType.PixelOps.fp(middle, width, false);
                OpenType.PixelOps.fp(bottom, width, false);
              }
              BitmapRenderer.FillMasks3x3(scanner, top, middle, bottom, offset, (float)y, left, right);
              // mask starts at startX within the current mask row and moves in step with src and
              // dst.
              byte* mask = maskRow + startX;
              uint* src = srcRow + startX;
              uint* dst = dstRow + startX;
              int x = startX;
              if (pixelMask == null)
              {
                int i = 0;
                while (i < width)
                {
                  // The color is adjusted by the mask byte before the coverage sum is applied, so
                  // the mask and the clip coverage both reduce the pattern's effect.
                  uint color = OpenType.PixelOps.v(pattern.GetPixelColor(x, y), *mask);
                  int coverage = top[i] + top[i + 1] + top[i + 2] + middle[i] + middle[i + 1] + middle[i + 2] + bottom[i] + bottom[i + 1] + bottom[i + 2];
                  if (blendMode == Drawing.BlendMode.Normal)
                  {
                    if (coverage == 9)
                      *dst = opaque ? OpenType.PixelOps.by(*src, color) : OpenType.PixelOps.bw(*src, color);
                    else if (coverage != 0)
                      *dst = opaque ? OpenType.PixelOps.bx(*src, color, coverage / 9f) : OpenType.PixelOps.bv(*src, color, coverage / 9f);
                  }
                  else if (coverage == 9)
                  {
                    *dst = BlendPixel(*src, color, opaque, blendOperation);
                  }
                  else if (coverage != 0)
                  {
                    *dst = BitmapRenderer.BlendWithAdjuster(*src, color, opaque, blendOperation, coverage / 9f);
                  }
                  ++mask;
                  ++src;
                  ++dst;
                  i += 3;
                  ++x;
                }
              }
              else
              {
                byte* bilevelRow = pixelMask.c(y);
                int i = 0;
                while (i < width)
                {
                  uint color = OpenType.PixelOps.v(pattern.GetPixelColor(x, y), *mask);
                  int coverage = top[i] + top[i + 1] + top[i + 2] + middle[i] + middle[i + 1] + middle[i + 2] + bottom[i] + bottom[i + 1] + bottom[i + 2];
                  // This cb test is applied to the mask-adjusted color, as in the aliased masked
                  // path.
                  if (!OpenType.PixelOps.cb(color))
                  {
                    // The background is written only where the clip covers at least one of the
                    // nine subsamples.
                    if (hasBackground && coverage != 0)
                    {
                      *dst = OpenType.PixelOps.cc(*src, opaque);
                      pixelMask.e(bilevelRow, x, unmodifiedBackground);
                    }
                  }
                  else if (blendMode == Drawing.BlendMode.Normal)
                  {
                    if (coverage == 9)
                    {
                      *dst = opaque ? OpenType.PixelOps.by(*src, color) : OpenType.PixelOps.bw(*src, color);
                      pixelMask.f(bilevelRow, x);
                    }
                    else if (coverage != 0)
                    {
                      *dst = opaque ? OpenType.PixelOps.bx(*src, color, coverage / 9f) : OpenType.PixelOps.bv(*src, color, coverage / 9f);
                      pixelMask.f(bilevelRow, x);
                    }
                  }
                  else if (coverage == 9)
                  {
                    *dst = BlendPixel(*src, color, opaque, blendOperation);
                    pixelMask.f(bilevelRow, x);
                  }
                  else if (coverage != 0)
                  {
                    *dst = BitmapRenderer.BlendWithAdjuster(*src, color, opaque, blendOperation, coverage / 9f);
                    pixelMask.f(bilevelRow, x);
                  }
                  ++mask;
                  ++src;
                  ++dst;
                  i += 3;
                  ++x;
                }
              }
              // All three row pointers move down one row together before the next y.
              maskRow += pixelWidth;
              srcRow += pixelWidth;
              dstRow += pixelWidth;
            }
            return;
          }
        }
        else
        {
          // Same five-column layout as the unmasked 5x5 path: offset and width are five times the
          // pixel values.
          int offset = startX * 5;
          int width = (endX - startX) * 5;
          byte[] row0Array = new byte[width];
          byte[] row1Array = new byte[width];
          byte[] row2Array = new byte[width];
          byte[] row3Array = new byte[width];
          byte[] row4Array = new byte[width];
          fixed (byte* row0 = row0Array, row1 = row1Array, row2 = row2Array, row3 = row3Array, row4 = row4Array)
          {
            for (int y = startY; y < endY; ++y)
            {
              if (y != startY)
              {
                OpenType.PixelOps.fp(row0, width, false);
                OpenType.PixelOps.fp(row1, width, false);
                OpenType.PixelOps.fp(row2, width, false);
                OpenType.PixelOps.fp(row3, width, false);
                OpenType.PixelOps.fp(row4, width, false);
              }
              // The subsample rows for this y are marked here after the per-row fp calls above.
              BitmapRenderer.FillMasks5x5(scanner, row0, row1, row2, row3, row4, offset, (float)y, left, right);
              byte* mask = maskRow + startX;
              uint* src = srcRow + startX;
              uint* dst = dstRow + startX;
              int x = startX;
              if (pixelMask == null)
              {
                int i = 0;
                while (i < width)
                {
                  // The mask-adjusted color is computed first, then weighted by the 25-sample
                  // coverage.
                  uint color = OpenType.PixelOps.v(pattern.GetPixelColor(x, y), *mask);
                  int coverage = row0[i] + row0[i + 1] + row0[i + 2] + row0[i + 3] + row0[i + 4] + row1[i] + row1[i + 1] + row1[i + 2] + row1[i + 3] + row1[i + 4] + row2[i] + row2[i + 1] + row2[i + 2] + row2[i + 3] + row2[i + 4] + row3[i] + row3[i + 1] + row3[i + 2] + row3[i + 3] + row3[i + 4] + row4[i] + row4[i + 1] + row4[i + 2] + row4[i + 3] + row4[i + 4];
                  if (blendMode == Drawing.BlendMode.Normal)
                  {
                    if (coverage == 25)
                      *dst = opaque ? OpenType.PixelOps.by(*src, color) : OpenType.PixelOps.bw(*src, color);
                    else if (coverage != 0)
                      *dst = opaque ? OpenType.PixelOps.bx(*src, color, coverage / 25f) : OpenType.PixelOps.bv(*src, color, coverage / 25f);
                  }
                  else if (coverage == 25)
                  {
                    *dst = BlendPixel(*src, color, opaque, blendOperation);
                  }
                  else if (coverage != 0)
                  {
                    *dst = BitmapRenderer.BlendWithAdjuster(*src, color, opaque, blendOperation, coverage / 25f);
                  }
                  ++mask;
                  ++src;
                  ++dst;
                  i += 5;
                  ++x;
                }
              }
              else
              {
                byte* bilevelRow = pixelMask.c(y);
                int i = 0;
                while (i < width)
                {
                  // In the pixel-mask variant, the cb test on the adjusted color decides between
                  // painting the pattern and restoring the background.
                  uint color = OpenType.PixelOps.v(pattern.GetPixelColor(x, y), *mask);
                  int coverage = row0[i] + row0[i + 1] + row0[i + 2] + row0[i + 3] + row0[i + 4] + row1[i] + row1[i + 1] + row1[i + 2] + row1[i + 3] + row1[i + 4] + row2[i] + row2[i + 1] + row2[i + 2] + row2[i + 3] + row2[i + 4] + row3[i] + row3[i + 1] + row3[i + 2] + row3[i + 3] + row3[i + 4] + row4[i] + row4[i + 1] + row4[i + 2] + row4[i + 3] + row4[i + 4];
                  if (!OpenType.PixelOps.cb(color))
                  {
                    // The background is written only where at least one of the 25 subsamples is
                    // covered.
                    if (hasBackground && coverage != 0)
                    {
                      *dst = OpenType.PixelOps.cc(*src, opaque);
                      pixelMask.e(bilevelRow, x, unmodifiedBackground);
                    }
                  }
                  else if (blendMode == Drawing.BlendMode.Normal)
                  {
                    if (coverage == 25)
                    {
                      *dst = opaque ? OpenType.PixelOps.by(*src, color) : OpenType.PixelOps.bw(*src, color);
                      pixelMask.f(bilevelRow, x);
                    }
                    else if (coverage != 0)
                    {
                      *dst = opaque ? OpenType.PixelOps.bx(*src, color, coverage / 25f) : OpenType.PixelOps.bv(*src, color, coverage / 25f);
                      pixelMask.f(bilevelRow, x);
                    }
                  }
                  else if (coverage == 25)
                  {
                    *dst = BlendPixel(*src, color, opaque, blendOperation);
                    pixelMask.f(bilevelRow, x);
                  }
                  else if (coverage != 0)
                  {
                    *dst = BitmapRenderer.BlendWithAdjuster(*src, color, opaque, blendOperation, coverage / 25f);
                    pixelMask.f(bilevelRow, x);
                  }
                  ++mask;
                  ++src;
                  ++dst;
                  i += 5;
                  ++x;
                }
              }
              // Advancing maskRow together with srcRow and dstRow keeps all three on scanline y +
              // 1.
              maskRow += pixelWidth;
              srcRow += pixelWidth;
              dstRow += pixelWidth;
            }
          }
        }
      }
    }

    /// <summary>
    /// Marks the clip region's coverage at three sample heights in pixel row y, one buffer per
    /// height. Span x coordinates are scaled to thirds of a pixel, and offset is subtracted so that
    /// index 0 is the first subsample of the caller's startX. The buffer indexes stay in range only
    /// while the scanner returns spans within left and right.
    /// </summary>
    private static unsafe void FillMasks3x3(Region.RegionScanner scanner,
                                            byte* top,
                                            byte* middle,
                                            byte* bottom,
                                            int offset,
                                            float y,
                                            float left,
                                            float right)
    {
      float[] spans;
      // 1/6, 1/2 and 5/6 are the centers of three equal horizontal bands of the pixel row.
      int count = scanner.Scan(out spans, y + 1f / 6f, left, right);
      for (int k = 0; k < count; k += 2)
      {
        // Span ends are scaled by 3 and rounded to the nearest subsample boundary. For example, a
        // span from 10.4 to 12.0 with offset 30 gives start 31 and end 36, so fp marks indexes 1
        // to 5, and pixel 10 gets two of its three top samples.
        int start = (int)(spans[k] * 3f + 0.5f);
        OpenType.PixelOps.fp(top + (start - offset), (int)(spans[k + 1] * 3f + 0.5f) - start, true);
      }
      // The spans array is reused for each call, so each band's spans are fully consumed before
      // the next Scan.
      count = scanner.Scan(out spans, y + 0.5f, left, right);
      for (int k = 0; k < count; k += 2)
      {
        int start = (int)(spans[k] * 3f + 0.5f);
        OpenType.PixelOps.fp(middle + (start - offset), (int)(spans[k + 1] * 3f + 0.5f) - start, true);
      }
      // The bottom band at 5/6 completes the three rows summed by RenderPixels' 3x3 coverage
      // loops.
      count = scanner.Scan(out spans, y + 5f / 6f, left, right);
      for (int k = 0; k < count; k += 2)
      {
        int start = (int)(spans[k] * 3f + 0.5f);
        OpenType.PixelOps.fp(bottom + (start - offset), (int)(spans[k + 1] * 3f + 0.5f) - start, true);
      }
    }

    /// <summary>
    /// Marks three subsample rows like FillMasks3x3, but takes spans from polygon figures rather
    /// than a region scanner. The caller-supplied buffer receives the spans for each sample height
    /// and is overwritten by the next one, so each height's spans are consumed before the next is
    /// computed.
    /// </summary>
    private static unsafe void FillPathMasks3x3(
      float[] buffer,
      byte* top,
      byte* middle,
      byte* bottom,
      int offset,
      PointF[][] figures,
      bool[] figureFlags,
      bool useFigureFlags,
      float y,
      float left,
      float right)
    {
      // With useFigureFlags the crossings are computed by r, which also receives figureFlags;
      // otherwise n is used. Both return how many floats they wrote into buffer.
      int count = useFigureFlags ? OpenType.PixelOps.r(figures, buffer, figureFlags, y + 1f / 6f) : OpenType.PixelOps.n(figures, buffer, y + 1f / 6f);
      // i is given the raw span count and the left and right limits, and the count it returns is
      // the one used for the marking loop.
      count = OpenType.PixelOps.i(buffer, count, left, right);
      for (int index = 0; index < count; index += 2)
      {
        // Scaling and rounding match FillMasks3x3, so both sources produce identical buffer
        // layouts for the same spans.
        int start = (int)(buffer[index] * 3f + 0.5f);
        OpenType.PixelOps.fp(top + (start - offset), (int)(buffer[index + 1] * 3f + 0.5f) - start, true);
      }
      // Same computation for the middle band at y + 0.5.
      count = useFigureFlags ? OpenType.PixelOps.r(figures, buffer, figureFlags, y + 0.5f) : OpenType.PixelOps.n(figures, buffer, y + 0.5f);
      count = OpenType.PixelOps.i(buffer, count, left, right);
      for (int index = 0; index < count; index += 2)
      {
        int start = (int)(buffer[index] * 3f + 0.5f);
        OpenType.PixelOps.fp(middle + (start - offset), (int)(buffer[index + 1] * 3f + 0.5f) - start, true);
      }
      // Same computation for the bottom band at y + 5/6.
      count = useFigureFlags ? OpenType.PixelOps.r(figures, buffer, figureFlags, y + 5f / 6f) : OpenType.PixelOps.n(figures, buffer, y + 5f / 6f);
      count = OpenType.PixelOps.i(buffer, count, left, right);
      for (int index = 0; index < count; index += 2)
      {
        int start = (int)(buffer[index] * 3f + 0.5f);
        OpenType.PixelOps.fp(bottom + (start - offset), (int)(buffer[index + 1] * 3f + 0.5f) - start, true);
      }
    }

    /// <summary>
    /// Marks the clip region's coverage at five sample heights, with x scaled to fifths of a pixel.
    /// It is the 5x5 counterpart of FillMasks3x3 and uses the same offset rule: offset is startX *
    /// 5, and spans must stay within left and right for the indexes to fit the buffers.
    /// </summary>
    private static unsafe void FillMasks5x5(Region.RegionScanner scanner,
                                            byte* row0,
                                            byte* row1,
                                            byte* row2,
                                            byte* row3,
                                            byte* row4,
                                            int offset,
                                            float y,
                                            float left,
                                            float right)
    {
      float[] spans;
      // 0.1, 0.3, 0.5, 0.7 and 0.9 are the centers of five equal bands of the pixel row, one per
      // buffer.
      int count = scanner.Scan(out spans, y + 1f / 10f, left, right);
      for (int k = 0; k < count; k += 2)
      {
        // For example, a span starting at 4.5 gives start (int)(22.5 + 0.5) = 23, which with
        // offset 20 is index 3, the fourth subsample of pixel 4.
        int start = (int)(spans[k] * 5f + 0.5f);
        OpenType.PixelOps.fp(row0 + (start - offset), (int)(spans[k + 1] * 5f + 0.5f) - start, true);
      }
      count = scanner.Scan(out spans, y + 0.3f, left, right);
      for (int k = 0; k < count; k += 2)
      {
        int start = (int)(spans[k] * 5f + 0.5f);
        OpenType.PixelOps.fp(row1 + (start - offset), (int)(spans[k + 1] * 5f + 0.5f) - start, true);
      }
      // The middle band at y + 0.5 is the same height the aliased path samples.
      count = scanner.Scan(out spans, y + 0.5f, left, right);
      for (int k = 0; k < count; k += 2)
      {
        int start = (int)(spans[k] * 5f + 0.5f);
        OpenType.PixelOps.fp(row2 + (start - offset), (int)(spans[k + 1] * 5f + 0.5f) - start, true);
      }
      count = scanner.Scan(out spans, y + 0.7f, left, right);
      for (int k = 0; k < count; k += 2)
      {
        int start = (int)(spans[k] * 5f + 0.5f);
        OpenType.PixelOps.fp(row3 + (start - offset), (int)(spans[k + 1] * 5f + 0.5f) - start, true);
      }
      // The last band at 0.9 fills row4, completing the 25 subsamples per pixel.
      count = scanner.Scan(out spans, y + 9f / 10f, left, right);
      for (int k = 0; k < count; k += 2)
      {
        int start = (int)(spans[k] * 5f + 0.5f);
        OpenType.PixelOps.fp(row4 + (start - offset), (int)(spans[k + 1] * 5f + 0.5f) - start, true);
      }
    }

    /// <summary>
    /// Five-band counterpart of FillPathMasks3x3: each sample height computes crossings into the
    /// shared buffer, limits them with i, then marks fifths of a pixel in the matching row.
    /// </summary>
    private static unsafe void FillPathMasks5x5(
      float[] buffer,
      byte* row0,
      byte* row1,
      byte* row2,
      byte* row3,
      byte* row4,
      int offset,
      PointF[][] figures,
      bool[] figureFlags,
      bool useFigureFlags,
      float y,
      float left,
      float right)
    {
      // The same choice between r with figureFlags and n without them is made again at each of the
      // five heights.
      int count = useFigureFlags ? OpenType.PixelOps.r(figures, buffer, figureFlags, y + 1f / 10f) : OpenType.PixelOps.n(figures, buffer, y + 1f / 10f);
      // The marking loop below uses the count returned by i, not the raw count.
      count = OpenType.PixelOps.i(buffer, count, left, right);
      for (int index = 0; index < count; index += 2)
      {
        // Scaled by 5 and rounded to the nearest fifth-pixel boundary, as in FillMasks5x5.
        int start = (int)(buffer[index] * 5f + 0.5f);
        OpenType.PixelOps.fp(row0 + (start - offset), (int)(buffer[index + 1] * 5f + 0.5f) - start, true);
      }
      count = useFigureFlags ? OpenType.PixelOps.r(figures, buffer, figureFlags, y + 0.3f) : OpenType.PixelOps.n(figures, buffer, y + 0.3f);
      count = OpenType.PixelOps.i(buffer, count, left, right);
      for (int index = 0; index < count; index += 2)
      {
        int start = (int)(buffer[index] * 5f + 0.5f);
        OpenType.PixelOps.fp(row1 + (start - offset), (int)(buffer[index + 1] * 5f + 0.5f) - start, true);
      }
      count = useFigureFlags ? OpenType.PixelOps.r(figures, buffer, figureFlags, y + 0.5f) : OpenType.PixelOps.n(figures, buffer, y + 0.5f);
      count = OpenType.PixelOps.i(buffer, count, left, right);
      for (int index = 0; index < count; index += 2)
      {
        int start = (int)(buffer[index] * 5f + 0.5f);
        OpenType.PixelOps.fp(row2 + (start - offset), (int)(buffer[index + 1] * 5f + 0.5f) - start, true);
      }
      count = useFigureFlags ? OpenType.PixelOps.r(figures, buffer, figureFlags, y + 0.7f) : OpenType.PixelOps.n(figures, buffer, y + 0.7f);
      count = OpenType.PixelOps.i(buffer, count, left, right);
      for (int index = 0; index < count; index += 2)
      {
        int start = (int)(buffer[index] * 5f + 0.5f);
        OpenType.PixelOps.fp(row3 + (start - offset), (int)(buffer[index + 1] * 5f + 0.5f) - start, true);
      }
      count = useFigureFlags ? OpenType.PixelOps.r(figures, buffer, figureFlags, y + 9f / 10f) : OpenType.PixelOps.n(figures, buffer, y + 9f / 10f);
      count = OpenType.PixelOps.i(buffer, count, left, right);
      for (int index = 0; index < count; index += 2)
      {
        int start = (int)(buffer[index] * 5f + 0.5f);
        OpenType.PixelOps.fp(row4 + (start - offset), (int)(buffer[index + 1] * 5f + 0.5f) - start, true);
      }
    }

    /// <summary>
    /// Composites source over backdrop with a non-normal blend operation when only a fraction of
    /// the pixel is covered. Coverage scales the source alpha, and the result is rebuilt as a
    /// 32-bit value with alpha in the top byte, as the shifts at the end show.
    /// </summary>
    private static uint BlendWithAdjuster(uint backdrop,
                                          uint source,
                                          bool opaque,
                                          OpenType.PixelOps.BlendOperation blend,
                                          float coverage)
    {
      // An opaque backdrop is treated as fully opaque by setting its top byte, which is the byte
      // the result-building code below uses for alpha.
      if (opaque)
        backdrop |= 4278190080U;
      float srcAlpha;
      float srcRed;
      float srcGreen;
      float srcBlue;
      // The clamping at the end treats these components as values from 0 to 1.
      OpenType.PixelOps.aj(source, out srcAlpha, out srcRed, out srcGreen, out srcBlue);
      // For example, a fully opaque source at coverage 4/9 ends up with srcAlpha of about 0.444.
      srcAlpha *= coverage;
      float dstAlpha;
      float dstRed;
      float dstGreen;
      float dstBlue;
      OpenType.PixelOps.aj(backdrop, out dstAlpha, out dstRed, out dstGreen, out dstBlue);
      // The unblended source channels are kept so they can be mixed with the blended ones
      // according to the backdrop's alpha.
      float origRed = srcRed;
      float origGreen = srcGreen;
      float origBlue = srcBlue;
      // The blend operation replaces the source channels in place, using the backdrop channels as
      // input.
      blend(ref srcRed, ref srcGreen, ref srcBlue, dstRed, dstGreen, dstBlue);
      // The share of the backdrop that shows through is what the source leaves uncovered, scaled
      // by the backdrop's own alpha.
      float backdropWeight = (1f - srcAlpha) * dstAlpha;
      // Each channel becomes orig*(1 - dstAlpha) + blended*dstAlpha, weighted by srcAlpha, plus
      // the backdrop's share. For example, with orig 0.8, blended 0.2, dstAlpha 1, srcAlpha 0.444
      // and dstRed 0.25, red is 0.2*0.444 + 0.25*0.556 = about 0.228.
      srcRed = ((srcRed - origRed) * dstAlpha + origRed) * srcAlpha + dstRed * backdropWeight;
      srcGreen = ((srcGreen - origGreen) * dstAlpha + origGreen) * srcAlpha + dstGreen * backdropWeight;
      srcBlue = ((srcBlue - origBlue) * dstAlpha + origBlue) * srcAlpha + dstBlue * backdropWeight;
      // Resulting alpha is srcAlpha + (1 - srcAlpha) * dstAlpha. With an opaque backdrop this is 1
      // for any coverage.
      srcAlpha += backdropWeight;
      // Alpha is clamped to the range 0 to 1, then scaled to 0 to 255 and rounded.
      uint result = (uint)(Math.Max(0f, Math.Min(1f, srcAlpha)) * 255f + 0.5f);
      // When the rounded alpha is 0, the channels are not divided. The fixed value 16777215 is
      // returned instead, which has a zero top byte.
      if (result == 0U)
      {
        result = 16777215U;
      }
      else
      {
        // Dividing by alpha turns the premultiplied channels back into straight color. In the
        // example above, 0.228 * 255 / 1 = 58.08, which rounds to 58.
        float scale = 255f / srcAlpha;
        result = result << 8 | (uint)(Math.Max(0f, Math.Min(255f, srcRed * scale)) + 0.5f);
        result = result << 8 | (uint)(Math.Max(0f, Math.Min(255f, srcGreen * scale)) + 0.5f);
        result = result << 8 | (uint)(Math.Max(0f, Math.Min(255f, srcBlue * scale)) + 0.5f);
      }
      // An opaque backdrop yields an opaque result, so the alpha byte is forced back to full after
      // rounding.
      if (opaque)
        result |= 4278190080U;
      return result;
    }
  }
  #endregion
}
