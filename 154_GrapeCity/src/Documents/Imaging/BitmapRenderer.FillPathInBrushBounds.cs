/*
 * Fills a vector path into the renderer's bitmap with a linear, radial or image brush, and fills
 * regions with a flat color. FillPath sends solid and hatch brushes, and any fill under a clip
 * region, to other members. Otherwise it flattens each figure under the current transform, takes
 * the bounding box of the result, builds a color sampler for the brush, and passes the rows of
 * that box to RenderScanlines, split over four tasks when allowed. RenderScanlines finds edge
 * crossings on each row and writes pixels using one sample per pixel or 3x3 or 5x5 coverage masks,
 * optionally scaled by a grayscale mask and recorded in a bilevel mask. The sampler is reset once
 * rendering ends.
 */
using System;
using System.Drawing;
using System.Numerics;
using System.Threading.Tasks;

using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.OpenType;

using Brush = GrapeCity.Documents.Drawing.Brush;
using SolidBrush = GrapeCity.Documents.Drawing.SolidBrush;
using HatchBrush = GrapeCity.Documents.Drawing.HatchBrush;

namespace GrapeCity.Documents.Imaging
{
  public partial class BitmapRenderer
  {
    /// <summary>
    /// brushBounds is handed to the gradient shaders and to RenderBrushRect as the rectangle the
    /// brush is laid out in; ImageBrushSampler is built without it.
    /// </summary>
    public void FillPath(GraphicsPath path, Brush brush, RectangleF brushBounds)
    {
      // The solid-brush shortcut runs before the null check on path, so for a SolidBrush argument
      // the color overload of FillPath decides what a null path does.
      SolidBrush solidBrush = brush as SolidBrush;
      if (solidBrush != null)
      {
        this.FillPath(path, solidBrush.Color);
        return;
      }
      if (path == null)
        throw new ArgumentNullException("path");
      // A null or invisible brush draws nothing and raises no error.
      if (brush == null || !brush.Visible)
        return;
      // Hatch brushes have their own fill routine and skip the sampler-based rasterizer below.
      HatchBrush hb = brush as HatchBrush;
      if (hb != null)
      {
        FillPathWithHatch(path, hb);
        return;
      }
      // With an active clip region the fill becomes a region fill. The clip is cloned so the
      // stored clip stays unchanged, and the current transform is applied while the path is
      // combined, so RenderBrushRect gets the identity matrix for geometry while brushTransform
      // still places the brush.
      if (this.clipRegion != null)
      {
        var rgn = this.clipRegion.Clone();
        rgn.CombineWithPath(path, RegionCombineMode.Intersect, transform);
        RenderBrushRect(rgn, brush, brushBounds, Matrix3x2.Identity, brushTransform);
        return;
      }
      // A null bitmap means the image was discarded. Premultiplied bitmaps are accepted only when
      // they are also opaque.
      var dest = this.bitmap;
      if (dest == null)
        throw new Exception(Localization.Strings.ImageDiscarded);
      if (dest.Premultiplied && !dest.Opaque) 
        throw new Exception(Localization.Strings.PremultipliedNotSupported);
      // When maskBitmap is set it supplies the pixels that are read and blended (the origin),
      // while results go to dest; hasBackground then lets non-opaque brush colors under a bilevel
      // mask write ClearOp of the origin pixel. Without it, dest is both read and written.
      var _source = this.maskBitmap;
      var hasBackground = true;
      if (_source == null)
      {
        _source = dest;
        hasBackground = false;
      }
      else
      {
        if (!_source.HasImage)
          throw new Exception(Localization.Strings.ImageRequired);
        // The sizes must match because RenderScanlines steps through origin rows with
        // dest.PixelWidth as the stride.
        if (_source.PixelWidth != dest.PixelWidth || _source.PixelHeight != dest.PixelHeight)
          throw new Exception(Localization.Strings.WrongSizeOfBackgroundBitmap);
        if (_source.Premultiplied && !_source.Opaque)
          throw new Exception(Localization.Strings.PremultipliedNotSupported);
      }

      // These hold the bounding box, in device pixels, of all figures that flatten successfully.
      float sxMin = 0, sxMax = 0, syMin = 0, syMax = 0;
      var figures = path.Figures;
      int validFigureCount = 0;
      Matrix3x2 matrix = this.transform;
      var brushMatrix = this.brushTransform;
      foreach (var figure in figures)
      {
        // Flatten applies the current transform. Figures for which it returns false are skipped
        // and do not widen the bounds.
        if (!figure.Flatten(matrix))
          continue;
        PointF[] points = figure.TransformedPoints;
        // The first valid figure seeds the box and later ones only widen it; for example, figures
        // spanning x 2..5 and 4..9 give sxMin 2 and sxMax 9.
        if (validFigureCount != 0)
        {
          if (sxMin > figure.TransformedMinX)
            sxMin = figure.TransformedMinX;
          if (sxMax < figure.TransformedMaxX)
            sxMax = figure.TransformedMaxX;
          if (syMin > figure.TransformedMinY)
            syMin = figure.TransformedMinY;
          if (syMax < figure.TransformedMaxY)
            syMax = figure.TransformedMaxY;
        }
        else
        {
          sxMin = figure.TransformedMinX;
          sxMax = figure.TransformedMaxX;
          syMin = figure.TransformedMinY;
          syMax = figure.TransformedMaxY;
        }
        ++validFigureCount;
      }
      // If no figure flattened there is nothing to fill.
      if (validFigureCount == 0)
        return;
      // Only linear, radial and image brushes get a sampler, and a radial brush with IsCircular
      // uses the focal shader. Any other brush type leaves gradient null, and the method returns
      // without drawing.
      ColorSampler gradient = null;
      {
        if (brush is LinearGradientBrush lgb)
        {
          gradient = new LinearGradientShader(lgb, brushBounds);
        }
        else if (brush is RadialGradientBrush rgb)
        {
          if (rgb.IsCircular)
            gradient = new FocalGradientShader(rgb, brushBounds);
          else
            gradient = new RadialGradientShader(rgb, brushBounds);
        }
        else if (brush is ImageBrush ib)
        {
          gradient = new ImageBrushSampler(ib);
        }
      }
      if (gradient == null)
        return;

      // lines collects the transformed point arrays of figures with a positive MaxIntersections.
      // totalIntersections is the sum of those counts and sizes the per-row intersection and
      // direction arrays that RenderScanlines allocates.
      PointF[][] lines = new PointF[validFigureCount][];
      int validFigureIdx = 0;
      int totalIntersections = 0;
      for (int figureIdx = 0; figureIdx < figures.Length; ++figureIdx)
      {
        var figure = figures[figureIdx];
        int n = figure.MaxIntersections;
        if (n <= 0)
          continue;
        lines[validFigureIdx] = figure.TransformedPoints;
        totalIntersections += n;
        ++validFigureIdx;
      }

      // Drawing is limited to the whole bitmap, or to clipBounds when useClipBounds is set.
      Rectangle imageRect;
      if (!useClipBounds)
        imageRect = new Rectangle(0, 0, dest.PixelWidth, dest.PixelHeight);
      else
        imageRect = this.clipBounds;
      // The float bounds are pushed outward by just under one pixel before truncation, then
      // clamped to imageRect. For example, sxMin 10.3 and sxMax 20.7 give x1 = 9 and x2 = 21
      // inside a 100-pixel-wide image; x2 and y2 are exclusive limits in the loops below.
      int x1 = Math.Max((int)(sxMin - 0.995f), imageRect.X);
      int x2 = Math.Min((int)(sxMax + 0.995f), imageRect.Right);
      // An empty column range ends the call, but the sampler already exists, so it is reset first.
      // An empty row range is not tested here; RenderScanlines then simply runs no rows.
      if (x1 >= x2)
      {
        gradient.Reset();
        return;
      }
      // Both masks are optional: a null bilevelMask means covered pixels are not recorded, and a
      // null grayscaleMask means colors are not alpha-scaled.
      var clipBmp = this.bilevelMask;
      var alphaBmp = this.grayscaleMask;
      int y1 = Math.Max((int)(syMin - 0.995f), imageRect.Y);
      int y2 = Math.Min((int)(syMax + 0.995f), imageRect.Bottom);

      // clearOutsideClip is passed to every ClearPixel call in RenderScanlines.
      bool clearOutsideClip = !maskInverted;
      // Winding fill makes RenderScanlines track edge direction in flippedLines; other fill modes
      // use the intersection overload without direction flags.
      bool nonzero = path.FillMode == FillMode.Winding;
      // UseLightHinting selects one sample at each pixel center with no antialiasing. Otherwise
      // UseFullHinting picks 5x5 coverage masks instead of 3x3.
      bool aliased = UseLightHinting;
      bool slowAntialiasing = UseFullHinting;
      // Rows are split into four consecutive bands. For y1 = 0 and y2 = 100 the split points are
      // g1 = 25, g2 = 50 and g3 = 75; at the 8-row minimum (0 to 8) they are 2, 4 and 6, so no
      // band is empty. Each task writes only its own rows and gets its own scratch arrays from
      // RenderScanlines.
      if (allowParallelRendering && (y2 - y1) >= 8)
      {
        int g1 = ((y2 - y1) >> 2) + y1;
        int g2 = (y2 - g1) / 3 + g1;
        int g3 = ((y2 - g2) >> 1) + g2;

        var tasks = new Task[4] {
                Task.Run(() => RenderScanlines(y1, g1, x1, x2, lines, gradient, brushMatrix, nonzero, totalIntersections, dest, _source, alphaBmp, clipBmp, hasBackground, clearOutsideClip, blendMode, aliased, slowAntialiasing)),
                Task.Run(() => RenderScanlines(g1, g2, x1, x2, lines, gradient, brushMatrix, nonzero, totalIntersections, dest, _source, alphaBmp, clipBmp, hasBackground, clearOutsideClip, blendMode, aliased, slowAntialiasing)),
                Task.Run(() => RenderScanlines(g2, g3, x1, x2, lines, gradient, brushMatrix, nonzero, totalIntersections, dest, _source, alphaBmp, clipBmp, hasBackground, clearOutsideClip, blendMode, aliased, slowAntialiasing)),
                Task.Run(() => RenderScanlines(g3, y2, x1, x2, lines, gradient, brushMatrix, nonzero, totalIntersections, dest, _source, alphaBmp, clipBmp, hasBackground, clearOutsideClip, blendMode, aliased, slowAntialiasing)),
            };
        // WaitAll makes every band finish before the sampler is reset.
        Task.WaitAll(tasks);
      }
      else
      {
        RenderScanlines(y1, y2, x1, x2, lines, gradient, brushMatrix, nonzero, totalIntersections, dest, _source, alphaBmp, clipBmp, hasBackground, clearOutsideClip, blendMode, aliased, slowAntialiasing);
      }
      // The sampler is reset only after all rows are drawn, including every parallel band.
      gradient.Reset();      
    }

    /// <summary>
    /// Rasterizes rows y1 (inclusive) to y2 (exclusive) between columns x1 and x2 into dest,
    /// reading the existing pixels from origin. dest, origin and the grayscale mask are all stepped
    /// with dest.PixelWidth as the row stride. The branches cover every combination of grayscale
    /// mask or none, aliased, 3x3 or 5x5 sampling, and bilevel mask or none. In each one, Normal
    /// blend uses the NormalOp variant chosen by origin opacity, and other modes use the blend
    /// delegate. Scratch arrays are allocated on each call, so concurrent calls on separate row
    /// bands do not share them.
    /// </summary>
    private unsafe static void RenderScanlines(int y1, int y2, int x1, int x2,
        PointF[][] lines,
        ColorSampler gradient,
        Matrix3x2 brushMatrix,
        bool windingFill,
        int totalIntersections,
        GcBitmap dest,
        GcBitmap origin,
        GrayscaleBitmap alphaBmp,
        BilevelBitmap clipBmp, 
        bool hasBackground,
        bool clearOutsideClip,
        BlendMode blendMode,
        bool aliased,
        bool slowAntialiasing)
    {
      float sxMin = x1;
      float sxMax = x2;
      bool[] flippedLines = null;
      // Edge-direction flags are needed only for winding fill, one per possible crossing.
      if (windingFill)
        flippedLines = new bool[totalIntersections];
      float[] intersections = new float[totalIntersections];

      // The blend delegate stays null in Normal mode; those branches never call it.
      PixelOps.BlendOperation blend = null;
      if (blendMode != BlendMode.Normal)
        blend = PixelOps.GetBlendOperation(blendMode);

      // dest and origin pixels are uint, so the stride counts pixels, not bytes.
      int _stride = dest.PixelWidth;

      // Both row pointers start at row y1 and move down one stride per row.
      uint* dp = dest.PixelPointer + y1 * _stride;
      uint* op = origin.PixelPointer + y1 * _stride;

      bool opaqueOrigin = origin.Opaque;
      // Without a grayscale mask, brush colors are used exactly as the sampler returns them.
      if (alphaBmp == null)
      {
        if (aliased)
        {
          for (int h = y1; h < y2; ++h)
          {
            // Aliased rows are sampled once, at the vertical pixel center h + 0.5.
            float cy = 0.5f + h;
            int n;
            if (windingFill)
            { 
              n = PixelOps.ComputeIntersections(lines, intersections, flippedLines, cy);
            }
            else
            { 
              n = PixelOps.ComputeIntersections(lines, intersections, cy);
            }
            // Crossings are clipped to [x1, x2] and then read in pairs, each pair bounding one
            // filled span.
            n = PixelOps.ClipIntersections(intersections, n, sxMin, sxMax); 
            if (clipBmp == null)
            {
              for (int spanIdx = 0; spanIdx < n; spanIdx += 2)
              {
                // Crossings are rounded to the nearest column and the right end is exclusive:
                // crossings at 10.4 and 15.6 give l = 10 and r = 16, filling columns 10 to 15.
                int l = (int)(intersections[spanIdx] + 0.5f);
                int r = (int)(intersections[spanIdx + 1] + 0.5f);
                if (blendMode == BlendMode.Normal)
                {
                  for (int x = l; x < r; ++x)
                  {                   
                    // The brush is sampled at the pixel center mapped through brushMatrix.
                    uint c = gradient.GetColor(PixelOps.TransformPoint(0.5f + x, cy, brushMatrix));
                    dp[x] = opaqueOrigin ? PixelOps.NormalOp(op[x], c) : PixelOps.NormalOpNonOpaque(op[x], c);
                  }
                }
                else
                {
                  for (int x = l; x < r; ++x)
                  {
                    uint c = gradient.GetColor(PixelOps.TransformPoint(0.5f + x, cy, brushMatrix));
                    dp[x] = (BlendPixel(op[x], c, opaqueOrigin, blend));
                  }
                }
              }
            }
            else
            {
              // With a bilevel mask, a fully opaque brush color is drawn and its mask bit is set.
              // A non-opaque color writes ClearOp of the origin pixel and clears the bit only when
              // a background bitmap exists; otherwise the pixel is left as it was.
              byte* clipLine = clipBmp.GetScan0(h);
              for (int spanIdx = 0; spanIdx < n; spanIdx += 2)
              {
                int l = (int)(intersections[spanIdx] + 0.5f);
                int r = (int)(intersections[spanIdx + 1] + 0.5f);
                if (blendMode == BlendMode.Normal)
                {
                  for (int x = l; x < r; ++x)
                  {
                    uint c = gradient.GetColor(PixelOps.TransformPoint(0.5f + x, cy, brushMatrix));
                    if (PixelOps.IsFullyOpaque(c))
                    {
                      dp[x] = opaqueOrigin ? PixelOps.NormalOp(op[x], c) : PixelOps.NormalOpNonOpaque(op[x], c);
                      clipBmp.SetPixel(clipLine, x);
                    }
                    else if (hasBackground)
                    {
                      dp[x] = PixelOps.ClearOp(op[x], opaqueOrigin);
                      clipBmp.ClearPixel(clipLine, x, clearOutsideClip);
                    }
                  }
                }
                else
                {
                  for (int x = l; x < r; ++x)
                  {
                    uint c = gradient.GetColor(PixelOps.TransformPoint(0.5f + x, cy, brushMatrix));
                    if (PixelOps.IsFullyOpaque(c))
                    {
                      dp[x] = (BlendPixel(op[x], c, opaqueOrigin, blend));
                      clipBmp.SetPixel(clipLine, x);
                    }
                    else if (hasBackground)
                    {
                      dp[x] = (PixelOps.ClearOp(op[x], opaqueOrigin));
                      clipBmp.ClearPixel(clipLine, x, clearOutsideClip);
                    }
                  }
                }
              }
            }
            // Both row pointers advance together so origin and dest stay on the same row.
            op += _stride;
            dp += _stride;
          }
        }
        else
        {
          if (!slowAntialiasing)
          {
            // Each pixel owns three subsample bytes per mask row. For x1 = 10 and x2 = 20, l1 = 30
            // is the subsample offset of column x1 and l2 = 30 bytes covers the ten pixels; factor
            // 9 is full coverage.
            int l1 = x1 * 3;
            int l2 = (x2 - x1) * 3;
            const int factor = 3 * 3;
            var buffer0 = new byte[l2];
            var buffer1 = new byte[l2];
            var buffer2 = new byte[l2];
            fixed (byte* pS0 = buffer0, pS1 = buffer1, pS2 = buffer2)
            {
              var s0 = pS0;
              var s1 = pS1;
              var s2 = pS2;
              for (int h = y1; h < y2; ++h)
              {
                // Freshly allocated arrays start zeroed, so only rows after the first need
                // clearing, and each row then starts from the same empty state.
                if (h != y1)
                {
                  PixelOps.ClearMemory(s0, l2, false);
                  PixelOps.ClearMemory(s1, l2, false);
                  PixelOps.ClearMemory(s2, l2, false);
                }
                // The three buffers receive the subsample masks for pixel row h, shifted by l1 so
                // that index 0 corresponds to column x1.
                FillPathMasks3x3(intersections, s0, s1, s2, l1, lines, flippedLines,
                    windingFill, h, sxMin, sxMax);
                // d and oo walk dest and origin from column x1, and ix keeps the pixel column used
                // for sampling.
                var d = dp + x1;
                var oo = op + x1;
                int ix = x1;
                if (clipBmp == null)
                {
                  int i = 0;
                  while (i < l2)
                  {
                    // m counts covered subsamples of this pixel. m == 9 draws at full strength, m
                    // == 0 leaves the pixel alone, and anything else passes coverage m / 9 as a
                    // weight; for example m = 3 gives about 0.333.
                    int m = s0[i] + s0[i + 1] + s0[i + 2] + s1[i] + s1[i + 1] + s1[i + 2] + s2[i] + s2[i + 1] + s2[i + 2];
                    // One brush color per pixel, sampled at its center, whatever its coverage.
                    uint cm = gradient.GetColor(PixelOps.TransformPoint(0.5f + ix, 0.5f + h, brushMatrix));
                    if (blendMode == BlendMode.Normal)
                    {
                      if (m == factor)
                        *d = opaqueOrigin ? PixelOps.NormalOp(*oo, cm) : PixelOps.NormalOpNonOpaque(*oo, cm);
                      else if (m != 0)
                        *d = opaqueOrigin ? PixelOps.NormalOp(*oo, cm, m / (float)factor) :
                            PixelOps.NormalOpNonOpaque(*oo, cm, m / (float)factor);
                    }
                    else
                    {
                      if (m == factor)
                        *d = (BlendPixel(*oo, cm, opaqueOrigin, blend));
                      else if (m != 0)
                        *d = BlendWithAdjuster(*oo, cm, opaqueOrigin, blend, m / (float)factor);
                    }
                    ++d;
                    ++oo;
                    i += 3;
                    ++ix;
                  }
                }
                else
                {
                  // With a bilevel mask, a non-opaque brush color on a touched pixel writes
                  // ClearOp of the origin pixel and clears the bit, but only when a background
                  // exists. An opaque color sets the bit for any nonzero coverage, partial or
                  // full.
                  byte* clipLine = clipBmp.GetScan0(h);
                  int i = 0;
                  while (i < l2)
                  {
                    int m = s0[i] + s0[i + 1] + s0[i + 2] + s1[i] + s1[i + 1] + s1[i + 2] + s2[i] + s2[i + 1] + s2[i + 2];
                    uint cm = gradient.GetColor(PixelOps.TransformPoint(0.5f + ix, 0.5f + h, brushMatrix));
                    if (!PixelOps.IsFullyOpaque(cm))
                    {
                      if (hasBackground && m != 0)
                      {
                        *d = PixelOps.ClearOp(*oo, opaqueOrigin);
                        clipBmp.ClearPixel(clipLine, ix, clearOutsideClip);
                      }
                    }
                    else
                    {
                      if (blendMode == BlendMode.Normal)
                      {
                        if (m == factor)
                        {
                          *d = opaqueOrigin ? PixelOps.NormalOp(*oo, cm) : PixelOps.NormalOpNonOpaque(*oo, cm);
                          clipBmp.SetPixel(clipLine, ix);
                        }
                        else if (m != 0)
                        {
                          *d = opaqueOrigin ? PixelOps.NormalOp(*oo, cm, m / (float)factor) : PixelOps.NormalOpNonOpaque(*oo, cm, m / (float)factor);
                          clipBmp.SetPixel(clipLine, ix);
                        }
                      }
                      else
                      {
                        if (m == factor)
                        {
                          *d = (BlendPixel(*oo, cm, opaqueOrigin, blend));
                          clipBmp.SetPixel(clipLine, ix);
                        }
                        else if (m != 0)
                        {
                          *d = (BlendWithAdjuster(*oo, cm, opaqueOrigin, blend, m / (float)factor));
                          clipBmp.SetPixel(clipLine, ix);
                        }
                      }
                    }
                    ++d;
                    ++oo;
                    i += 3;
                    ++ix;
                  }
                }

                // Advances to the next row of both bitmaps once the whole row is written.
                op += _stride;
                dp += _stride;
              }
            }
          }
          else
          {
            // Same layout as the 3x3 path with five subsamples per axis. For x1 = 10 and x2 = 20,
            // l1 = 50 and l2 = 50; factor 25 is full coverage, so m = 10 gives weight 0.4.
            int l1 = x1 * 5;
            int l2 = (x2 - x1) * 5;
            const int factor = 5 * 5;
            var buffer0 = new byte[l2];
            var buffer1 = new byte[l2];
            var buffer2 = new byte[l2];
            var buffer3 = new byte[l2];
            var buffer4 = new byte[l2];
            fixed (byte* pS0 = buffer0, pS1 = buffer1, pS2 = buffer2, pS3 = buffer3, pS4 = buffer4)
            {
              var s0 = pS0;
              var s1 = pS1;
              var s2 = pS2;
              var s3 = pS3;
              var s4 = pS4;
              for (int h = y1; h < y2; ++h)
              {
                // As in the 3x3 path, rows after the first start by zeroing all five buffers.
                if (h != y1)
                {
                  PixelOps.ClearMemory(s0, l2, false);
                  PixelOps.ClearMemory(s1, l2, false);
                  PixelOps.ClearMemory(s2, l2, false);
                  PixelOps.ClearMemory(s3, l2, false);
                  PixelOps.ClearMemory(s4, l2, false);
                }
                // Fills the five subsample rows for pixel row h, again offset by l1.
                FillPathMasks5x5(intersections, s0, s1, s2, s3, s4, l1, lines, flippedLines,
                    windingFill, h, sxMin, sxMax);
                var d = dp + x1;
                var oo = op + x1;
                int ix = x1;
                if (clipBmp == null)
                {
                  int  i = 0;
                  while (i < l2)
                  {
                    // Sums the 25 subsamples; 25 means full coverage and 0 means untouched.
                    int m = s0[i] + s0[i + 1] + s0[i + 2] + s0[i + 3] + s0[i + 4] +
                        s1[i] + s1[i + 1] + s1[i + 2] + s1[i + 3] + s1[i + 4] +
                        s2[i] + s2[i + 1] + s2[i + 2] + s2[i + 3] + s2[i + 4] +
                        s3[i] + s3[i + 1] + s3[i + 2] + s3[i + 3] + s3[i + 4] +
                        s4[i] + s4[i + 1] + s4[i + 2] + s4[i + 3] + s4[i + 4];
                    uint cm = gradient.GetColor(PixelOps.TransformPoint(0.5f + ix, 0.5f + h, brushMatrix));
                    if (blendMode == BlendMode.Normal)
                    {
                      if (m == factor)
                        *d = opaqueOrigin ? PixelOps.NormalOp(*oo, cm) : PixelOps.NormalOpNonOpaque(*oo, cm);
                      else if (m != 0)
                        *d = opaqueOrigin ? PixelOps.NormalOp(*oo, cm, m / (float)factor) :
                            PixelOps.NormalOpNonOpaque(*oo, cm, m / (float)factor);
                    }
                    else
                    {
                      if (m == factor)
                        *d = (BlendPixel(*oo, cm, opaqueOrigin, blend));
                      else if (m != 0)
                        *d = BlendWithAdjuster(*oo, cm, opaqueOrigin, blend, m / (float)factor);
                    }
                    ++d;
                    ++oo;
                    i += 5;
                    ++ix;
                  }
                }
                else
                {
                  // The clip rules match the 3x3 case: non-opaque colors clear only with a
                  // background, and opaque colors set the bit for any nonzero coverage.
                  byte* clipLine = clipBmp.GetScan0(h);
                  int i = 0;
                  while (i < l2)
                  {
                    int m = s0[i] + s0[i + 1] + s0[i + 2] + s0[i + 3] + s0[i + 4] +
                        s1[i] + s1[i + 1] + s1[i + 2] + s1[i + 3] + s1[i + 4] +
                        s2[i] + s2[i + 1] + s2[i + 2] + s2[i + 3] + s2[i + 4] +
                        s3[i] + s3[i + 1] + s3[i + 2] + s3[i + 3] + s3[i + 4] +
                        s4[i] + s4[i + 1] + s4[i + 2] + s4[i + 3] + s4[i + 4];
                    uint cm = gradient.GetColor(PixelOps.TransformPoint(0.5f + ix, 0.5f + h, brushMatrix));
                    if (!PixelOps.IsFullyOpaque(cm))
                    {
                      if (hasBackground && m != 0)
                      {
                        *d = PixelOps.ClearOp(*oo, opaqueOrigin);
                        clipBmp.ClearPixel(clipLine, ix, clearOutsideClip);
                      }
                    }
                    else
                    {
                      if (blendMode == BlendMode.Normal)
                      {
                        if (m == factor)
                        {
                          *d = opaqueOrigin ? PixelOps.NormalOp(*oo, cm) : PixelOps.NormalOpNonOpaque(*oo, cm);
                          clipBmp.SetPixel(clipLine, ix);
                        }
                        else if (m != 0)
                        {
                          *d = opaqueOrigin ? PixelOps.NormalOp(*oo, cm, m / (float)factor) : PixelOps.NormalOpNonOpaque(*oo, cm, m / (float)factor);
                          clipBmp.SetPixel(clipLine, ix);
                        }
                      }
                      else
                      {
                        if (m == factor)
                        {
                          *d = (BlendPixel(*oo, cm, opaqueOrigin, blend));
                          clipBmp.SetPixel(clipLine, ix);
                        }
                        else if (m != 0)
                        {
                          *d = (BlendWithAdjuster(*oo, cm, opaqueOrigin, blend, m / (float)factor));
                          clipBmp.SetPixel(clipLine, ix);
                        }
                      }
                    }
                    ++d;
                    ++oo;
                    i += 5;
                    ++ix;
                  }
                }

                // Moves both bitmaps on to the next row.
                op += _stride;
                dp += _stride;
              }
            }
          }
        }
      }
      else
      {
        // The grayscale mask is read one byte per pixel, with the same stride as dest, starting at
        // row y1.
        byte* am = alphaBmp.Scan0 + y1 * _stride;

        if (aliased)
        {
          for (int h = y1; h < y2; ++h)
          {
            float cy = 0.5f + h;
            int n;
            if (windingFill)
            { 
              n = PixelOps.ComputeIntersections(lines, intersections, flippedLines, cy);
            }
            else
            { 
              n = PixelOps.ComputeIntersections(lines, intersections, cy);
            }
            // The clipped crossings are read in pairs as spans, exactly as in the unmasked aliased
            // path.
            n = PixelOps.ClipIntersections(intersections, n, sxMin, sxMax); 
            if (clipBmp == null)
            {
              for (int spanIdx = 0; spanIdx < n; spanIdx += 2)
              {
                int l = (int)(intersections[spanIdx] + 0.5f);
                int r = (int)(intersections[spanIdx + 1] + 0.5f);
                if (blendMode == BlendMode.Normal)
                {
                  for (int x = l; x < r; ++x)
                  {
                    // MulAlpha scales the sampled color by the mask byte at this column before it
                    // is blended.
                    uint c = PixelOps.MulAlpha(gradient.GetColor(PixelOps.TransformPoint(0.5f + x, cy, brushMatrix)), am[x]);
                    dp[x] = opaqueOrigin ? PixelOps.NormalOp(op[x], c) : PixelOps.NormalOpNonOpaque(op[x], c);
                  }
                }
                else
                {
                  for (int x = l; x < r; ++x)
                  {
                    uint c = PixelOps.MulAlpha(gradient.GetColor(PixelOps.TransformPoint(0.5f + x, cy, brushMatrix)), am[x]);
                    dp[x] = (BlendPixel(op[x], c, opaqueOrigin, blend));
                  }
                }
              }
            }
            else
            {
              byte* clipLine = clipBmp.GetScan0(h);
              for (int spanIdx = 0; spanIdx < n; spanIdx += 2)
              {
                int l = (int)(intersections[spanIdx] + 0.5f);
                int r = (int)(intersections[spanIdx + 1] + 0.5f);
                if (blendMode == BlendMode.Normal)
                {
                  for (int x = l; x < r; ++x)
                  {
                    // The opacity test below sees the color after mask scaling, not the raw brush
                    // color.
                    uint c = PixelOps.MulAlpha(gradient.GetColor(PixelOps.TransformPoint(0.5f + x, cy, brushMatrix)), am[x]);

                    if (PixelOps.IsFullyOpaque(c))
                    {
                      dp[x] = opaqueOrigin ? PixelOps.NormalOp(op[x], c) : PixelOps.NormalOpNonOpaque(op[x], c);
                      clipBmp.SetPixel(clipLine, x);
                    }
                    else if (hasBackground)
                    {
                      dp[x] = PixelOps.ClearOp(op[x], opaqueOrigin);
                      clipBmp.ClearPixel(clipLine, x, clearOutsideClip);
                    }
                  }
                }
                else
                {
                  for (int x = l; x < r; ++x)
                  {
                    uint c = PixelOps.MulAlpha(gradient.GetColor(PixelOps.TransformPoint(0.5f + x, cy, brushMatrix)), am[x]);

                    if (PixelOps.IsFullyOpaque(c))
                    {
                      dp[x] = (BlendPixel(op[x], c, opaqueOrigin, blend));
                      clipBmp.SetPixel(clipLine, x);
                    }
                    else if (hasBackground)
                    {
                      dp[x] = (PixelOps.ClearOp(op[x], opaqueOrigin));
                      clipBmp.ClearPixel(clipLine, x, clearOutsideClip);
                    }
                  }
                }
              }
            }
            // The mask pointer must advance with the pixel rows, or it would drift out of step
            // with dest.
            am += _stride;
            op += _stride;
            dp += _stride;
          }
        }
        else
        {
          if (!slowAntialiasing)
          {
            // The 3x3 buffers are sized and offset as in the unmasked path.
            int l1 = x1 * 3;
            int l2 = (x2 - x1) * 3;
            const int factor = 3 * 3;
            var buffer0 = new byte[l2];
            var buffer1 = new byte[l2];
            var buffer2 = new byte[l2];
            fixed (byte* pS0 = buffer0, pS1 = buffer1, pS2 = buffer2)
            {
              var s0 = pS0;
              var s1 = pS1;
              var s2 = pS2;
              for (int h = y1; h < y2; ++h)
              {
                if (h != y1)
                {
                  PixelOps.ClearMemory(s0, l2, false);
                  PixelOps.ClearMemory(s1, l2, false);
                  PixelOps.ClearMemory(s2, l2, false);
                }
                FillPathMasks3x3(intersections, s0, s1, s2, l1, lines, flippedLines,
                    windingFill, h, sxMin, sxMax);
                var d = dp + x1;
                var oo = op + x1;
                int ix = x1;
                if (clipBmp == null)
                {
                  int i = 0;
                  while (i < l2)
                  {
                    // Mask scaling is applied once per pixel, before coverage weighting.
                    uint cm = PixelOps.MulAlpha(gradient.GetColor(PixelOps.TransformPoint(0.5f + ix, 0.5f + h, brushMatrix)), am[ix]);
                    int m = s0[i] + s0[i + 1] + s0[i + 2] + s1[i] + s1[i + 1] + s1[i + 2] + s2[i] + s2[i + 1] + s2[i + 2];
                    if (blendMode == BlendMode.Normal)
                    {
                      if (m == factor)
                        *d = opaqueOrigin ? PixelOps.NormalOp(*oo, cm) : PixelOps.NormalOpNonOpaque(*oo, cm);
                      else if (m != 0)
                        *d = opaqueOrigin ? PixelOps.NormalOp(*oo, cm, m / (float)factor) :
                            PixelOps.NormalOpNonOpaque(*oo, cm, m / (float)factor);
                    }
                    else
                    {
                      if (m == factor)
                        *d = (BlendPixel(*oo, cm, opaqueOrigin, blend));
                      else if (m != 0)
                        *d = BlendWithAdjuster(*oo, cm, opaqueOrigin, blend, m / (float)factor);
                    }
                    ++d;
                    ++oo;
                    i += 3;
                    ++ix;
                  }
                }
                else
                {
                  byte* clipLine = clipBmp.GetScan0(h);
                  int i = 0;
                  while (i < l2)
                  {
                    uint cm = PixelOps.MulAlpha(gradient.GetColor(PixelOps.TransformPoint(0.5f + ix, 0.5f + h, brushMatrix)), am[ix]);
                    var m = s0[i] + s0[i + 1] + s0[i + 2] + s1[i] + s1[i + 1] + s1[i + 2] + s2[i] + s2[i + 1] + s2[i + 2];
                    // Whether the pixel is drawn or cleared depends on the mask-scaled color.
                    if (!PixelOps.IsFullyOpaque(cm))
                    {
                      if (hasBackground && m != 0)
                      {
                        *d = PixelOps.ClearOp(*oo, opaqueOrigin);
                        clipBmp.ClearPixel(clipLine, ix, clearOutsideClip);
                      }
                    }
                    else
                    {
                      if (blendMode == BlendMode.Normal)
                      {
                        if (m == factor)
                        {
                          *d = opaqueOrigin ? PixelOps.NormalOp(*oo, cm) : PixelOps.NormalOpNonOpaque(*oo, cm);
                          clipBmp.SetPixel(clipLine, ix);
                        }
                        else if (m != 0)
                        {
                          *d = opaqueOrigin ? PixelOps.NormalOp(*oo, cm, m / (float)factor) : PixelOps.NormalOpNonOpaque(*oo, cm, m / (float)factor);
                          clipBmp.SetPixel(clipLine, ix);
                        }
                      }
                      else
                      {
                        if (m == factor)
                        {
                          *d = (BlendPixel(*oo, cm, opaqueOrigin, blend));
                          clipBmp.SetPixel(clipLine, ix);
                        }
                        else if (m != 0)
                        {
                          *d = (BlendWithAdjuster(*oo, cm, opaqueOrigin, blend, m / (float)factor));
                          clipBmp.SetPixel(clipLine, ix);
                        }
                      }
                    }
                    ++d;
                    ++oo;
                    i += 3;
                    ++ix;
                  }
                }

                // All three row pointers move down one row together.
                am += _stride;
                op += _stride;
                dp += _stride;
              }
            }
          }
          else
          {
            // Same 5x5 layout and factor 25 as the unmasked path, with colors scaled by the mask
            // byte.
            int l1 = x1 * 5;
            int l2 = (x2 - x1) * 5;
            const int factor = 5 * 5;
            var buffer0 = new byte[l2];
            var buffer1 = new byte[l2];
            var buffer2 = new byte[l2];
            var buffer3 = new byte[l2];
            var buffer4 = new byte[l2];
            fixed (byte* pS0 = buffer0, pS1 = buffer1, pS2 = buffer2, pS3 = buffer3, pS4 = buffer4)
            {
              var s0 = pS0;
              var s1 = pS1;
              var s2 = pS2;
              var s3 = pS3;
              var s4 = pS4;
              for (int h = y1; h < y2; ++h)
              {
                if (h != y1)
                {
                  PixelOps.ClearMemory(s0, l2, false);
                  PixelOps.ClearMemory(s1, l2, false);
                  PixelOps.ClearMemory(s2, l2, false);
                  PixelOps.ClearMemory(s3, l2, false);
                  PixelOps.ClearMemory(s4, l2, false);
                }
                FillPathMasks5x5(intersections, s0, s1, s2, s3, s4, l1, lines, flippedLines,
                    windingFill, h, sxMin, sxMax);
                var d = dp + x1;
                var oo = op + x1;
                int ix = x1;
                if (clipBmp == null)
                {
                  int  i = 0;
                  while (i < l2)
                  {
                    // The color is scaled by the grayscale mask before the coverage sum decides
                    // how much of it is applied.
                    uint cm = PixelOps.MulAlpha(gradient.GetColor(PixelOps.TransformPoint(0.5f + ix, 0.5f + h, brushMatrix)), am[ix]);
                    if (blendMode == BlendMode.Normal)
                    {
                      int m = s0[i] + s0[i + 1] + s0[i + 2] + s0[i + 3] + s0[i + 4] +
                        s1[i] + s1[i + 1] + s1[i + 2] + s1[i + 3] + s1[i + 4] +
                        s2[i] + s2[i + 1] + s2[i + 2] + s2[i + 3] + s2[i + 4] +
                        s3[i] + s3[i + 1] + s3[i + 2] + s3[i + 3] + s3[i + 4] +
                        s4[i] + s4[i + 1] + s4[i + 2] + s4[i + 3] + s4[i + 4];
                      if (m == factor)
                        *d = opaqueOrigin ? PixelOps.NormalOp(*oo, cm) : PixelOps.NormalOpNonOpaque(*oo, cm);
                      else if (m != 0)
                        *d = opaqueOrigin ? PixelOps.NormalOp(*oo, cm, m / (float)factor) : 
                            PixelOps.NormalOpNonOpaque(*oo, cm, m / (float)factor);
                    }
                    else
                    {
                      int m = s0[i] + s0[i + 1] + s0[i + 2] + s0[i + 3] + s0[i + 4] +
                        s1[i] + s1[i + 1] + s1[i + 2] + s1[i + 3] + s1[i + 4] +
                        s2[i] + s2[i + 1] + s2[i + 2] + s2[i + 3] + s2[i + 4] +
                        s3[i] + s3[i + 1] + s3[i + 2] + s3[i + 3] + s3[i + 4] +
                        s4[i] + s4[i + 1] + s4[i + 2] + s4[i + 3] + s4[i + 4];
                      if (m == factor)
                        *d = (BlendPixel(*oo, cm, opaqueOrigin, blend));
                      else if (m != 0)
                        *d = (BlendWithAdjuster(*oo, cm, opaqueOrigin, blend, m / (float)factor));
                    }
                    ++d;
                    ++oo;
                    i += 5;
                    ++ix;
                  }
                }
                else
                {
                  byte* clipLine = clipBmp.GetScan0(h);
                  int i = 0;
                  while (i < l2)
                  {
                    uint cm = PixelOps.MulAlpha(gradient.GetColor(PixelOps.TransformPoint(0.5f + ix, 0.5f + h, brushMatrix)), am[ix]);
                    var m = s0[i] + s0[i + 1] + s0[i + 2] + s0[i + 3] + s0[i + 4] +
                        s1[i] + s1[i + 1] + s1[i + 2] + s1[i + 3] + s1[i + 4] +
                        s2[i] + s2[i + 1] + s2[i + 2] + s2[i + 3] + s2[i + 4] +
                        s3[i] + s3[i + 1] + s3[i + 2] + s3[i + 3] + s3[i + 4] +
                        s4[i] + s4[i + 1] + s4[i + 2] + s4[i + 3] + s4[i + 4];
                    // The opacity test again uses the mask-scaled color; non-opaque colors clear
                    // only when a background exists.
                    if (!PixelOps.IsFullyOpaque(cm))
                    {
                      if (hasBackground && m != 0)
                      {
                        *d = PixelOps.ClearOp(*oo, opaqueOrigin);
                        clipBmp.ClearPixel(clipLine, ix, clearOutsideClip);
                      }
                    }
                    else
                    {
                      if (blendMode == BlendMode.Normal)
                      {
                        if (m == factor)
                        {
                          *d = opaqueOrigin ? PixelOps.NormalOp(*oo, cm) : PixelOps.NormalOpNonOpaque(*oo, cm);
                          clipBmp.SetPixel(clipLine, ix);
                        }
                        else if (m != 0)
                        {
                          *d = opaqueOrigin ? PixelOps.NormalOp(*oo, cm, m / (float)factor) : PixelOps.NormalOpNonOpaque(*oo, cm, m / (float)factor);
                          clipBmp.SetPixel(clipLine, ix);
                        }
                      }
                      else
                      {
                        if (m == factor)
                        {
                          *d = (BlendPixel(*oo, cm, opaqueOrigin, blend));
                          clipBmp.SetPixel(clipLine, ix);
                        }
                        else if (m != 0)
                        {
                          *d = (BlendWithAdjuster(*oo, cm, opaqueOrigin, blend, m / (float)factor));
                          clipBmp.SetPixel(clipLine, ix);
                        }
                      }
                    }
                    ++d;
                    ++oo;
                    i += 5;
                    ++ix;
                  }
                }

                // The mask, origin and dest row pointers advance in step.
                am += _stride;
                op += _stride;
                dp += _stride;
              }
            }
          }
        }
      }
    }

    public void FillRegion(Region region, System.Drawing.Color color)
    {
      // The color is converted with ToArgb into the packed uint form that the other overload
      // takes.
      this.FillRegion(region, (uint)color.ToArgb());
    }

    /// <summary>
    /// A null region throws ArgumentNullException. Without a clip region the region is rendered
    /// with the current transform. With one, a clone of the clip is intersected with the region
    /// using that transform and then rendered with the identity matrix, since the combine has
    /// already applied the transform; the stored clip is left unchanged.
    /// </summary>
    public void FillRegion(Region region, uint color)
    {
      if (region == null)
      {
        throw new ArgumentNullException("region");
      }
      if (this.clipRegion == null)
      {
        this.RenderMaskedRegion(region, color, this.transform);
        return;
      }
      var between = this.clipRegion.Clone();
      between.CombineWithRegion(region, RegionCombineMode.Intersect, this.transform);
      RenderMaskedRegion(between, color, Matrix3x2.Identity);
    }
  }

}
