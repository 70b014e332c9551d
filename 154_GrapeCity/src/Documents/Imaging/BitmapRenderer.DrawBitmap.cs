/*
 * Draws source bitmaps and cached glyph masks into the renderer's target bitmap. DrawBitmap checks
 * the source, picks a ColorSampler from the interpolation mode and the source's opacity, and fills
 * the destination rectangle through RenderBrushFill, intersected with the clip region when there
 * is one. DrawGlyph turns a glyph's oversampled mask into per-pixel coverage counts and clips
 * them. With a clip region it also paints through RenderBrushFill; otherwise it writes target
 * pixels directly, using a loop chosen by grayscale mask, blend mode and source opacity, and
 * updating the bilevel mask as it goes. The horizontal and vertical run methods walk a glyph run,
 * move the pen and call DrawGlyph for each rendered glyph, while BlendPixel serves the non-normal
 * blend-mode loops.
 */
using GlyphRun = GrapeCity.Documents.Text.GlyphRun;
using GlyphInfo = GrapeCity.Documents.Text.GlyphInfo;
namespace GrapeCity.Documents.Imaging
{
  using GrapeCity.Documents.Drawing;
  using GrapeCity.Documents.Imaging.Localization;
  using GrapeCity.Documents.OpenType;
  using GrapeCity.Documents.Text;
  using System;
  using System.Drawing;
  using System.Numerics;

  public partial class BitmapRenderer
  {
    /// <summary>
    /// Composites color src over pixel dest with a separable blend function: result color =
    /// sa*((1-da)*s + da*B(s,d)) + (1-sa)*da*d and result alpha = sa + (1-sa)*da, then divides by
    /// alpha to return a non-premultiplied packed pixel.
    /// </summary>
    static uint BlendPixel(uint dest, uint src, bool destOpaqueAlpha, PixelOps.BlendOperation blender)
    {
      // An opaque destination is treated as alpha 1, whatever its stored alpha byte holds.
      if (destOpaqueAlpha)
        dest |= 0xff000000;

      // to floating
      PixelOps.aj(src, out var sa, out var sr, out var sg, out var sb);
      PixelOps.aj(dest, out var da, out var dr, out var dg, out var db);

      // apply blender on floats
      var sr2 = sr;
      // Copies of the source channels are kept because blender overwrites sr, sg and sb with the
      // blended values.
      var sg2 = sg;
      var sb2 = sb;
      blender(ref sr, ref sg, ref sb, dr, dg, db);

      // oval is the weight of the destination color that shows through the source, (1 - sa) * da.
      float oval = (1 - sa) * da;
      // For sa = 0.5 and da = 0 this gives sr = 0.5 * s; the result alpha is 0.5, so dividing by
      // it below restores the channel to s.
      sr = ((sr - sr2) * da + sr2) * sa + dr * oval;
      sg = ((sg - sg2) * da + sg2) * sa + dg * oval;
      sb = ((sb - sb2) * da + sb2) * sa + db * oval;
      sa += oval;

      // to byte
      uint u = (uint)(Math.Max(0, Math.Min(1, sa)) * 255 + .5f);
      // A fully transparent result gets white color channels under a zero alpha byte.
      if (u == 0)
      {
        u = 0xffffff;
      }
      else
      {
        // The color channels are scaled by 255 / alpha to go from premultiplied floats to
        // non-premultiplied bytes, each clamped to 0..255 and rounded.
        sa = 255 / sa;
        u = u << 8 | (uint)(Math.Max(0, Math.Min(255, sr * sa)) + .5f);
        u = u << 8 | (uint)(Math.Max(0, Math.Min(255, sg * sa)) + .5f);
        u = u << 8 | (uint)(Math.Max(0, Math.Min(255, sb * sa)) + .5f);
      }

      // The alpha byte is forced to 255 again so that an opaque destination stays opaque after
      // rounding.
      if (destOpaqueAlpha)
        u |= 0xff000000;

      return u;
    }

    /// <summary>
    /// Draws an image.
    /// </summary>
    /// <param name="bitmap">Source bitmap.</param>
    /// <param name="rect">Destination rectangle.</param>
    /// <param name="opacity">Opacity.</param>
    public void DrawBitmap(GcBitmap bitmap, RectangleF rect, float opacity = 1f)
    {
      // Null and image-less sources throw, and so does a premultiplied source unless it is also
      // opaque.
      if (bitmap == null)
        throw new ArgumentNullException(nameof(bitmap));
      if (!bitmap.HasImage)
        throw new Exception(Strings.SourceImageRequired);
      if (bitmap.Premultiplied && !bitmap.Opaque)
        throw new Exception(Strings.SourcePremultiplied);

      // NaN opacity, very small opacity and near-zero rectangles return without drawing; only the
      // upper end of opacity needs clamping after this.
      if (opacity < 0.00192f || float.IsNaN(opacity) || rect.Width < .0001f || rect.Height < .0001f)
        return; // skip insignificant stuff

      if (opacity > 1)
        opacity = 1;

      bool disposeBitmap = false;
      // When the source is the target bitmap itself, the samplers read from a clone, so pixels
      // already written during the fill are not sampled again; only that clone is disposed at the
      // end.
      if (bitmap == this.bitmap)
      {
        bitmap = bitmap.Clone(false, false);
        disposeBitmap = true;
      }

      ColorSampler drawer = null;
      // Each mode has one sampler for sources with alpha and one for opaque sources; any other
      // mode value leaves drawer null, and it is passed on as is.
      switch (interpolationMode)
      {
        case InterpolationMode.NearestNeighbor:
          if (!bitmap.Opaque)
            drawer = new AlphaBitmapColorSampler(bitmap, rect, opacity);
          else
            drawer = new TintedBitmapColorSampler(bitmap, rect, opacity);
          break;

        case InterpolationMode.Linear:
          if (!bitmap.Opaque)
            drawer = new BilinearSampler(bitmap, rect, opacity);
          else
            drawer = new FixedAlphaBilinearSampler(bitmap, rect, opacity);
          break;

        case InterpolationMode.Cubic:
          if (!bitmap.Opaque)
            drawer = new BicubicSampler(bitmap, rect, opacity);
          else
            drawer = new BicubicSampler2(bitmap, rect, opacity);
          break;

        // The area samplers also take the current transform; when one reports that it is not
        // IsWithinLimits, the matching nearest-neighbor sampler is used instead.
        case InterpolationMode.Downscale:
          if (!bitmap.Opaque)
          {
            var drw = new OpacityAreaSampler(bitmap, rect, opacity, transform);
            drawer = drw.IsWithinLimits
              ? drw
              : new AlphaBitmapColorSampler(bitmap, rect, opacity); // fallback
          }
          else
          {
            var drw = new FixedAlphaAreaSampler(bitmap, rect, opacity, transform);
            drawer = drw.IsWithinLimits
              ? drw
              : new TintedBitmapColorSampler(bitmap, rect, opacity); // fallback
          }
          break;
      }

      Region zone = new Region(new IFigure[] { new RectangularFigure(rect) });

      // Without a clip region, RenderBrushFill maps the rectangle through the current transform.
      // With one, the rectangle is transformed while it is intersected with a clone of the clip,
      // so the renderer's own clip is left unchanged and the identity matrix is passed to avoid
      // transforming it twice.
      if (this.clipRegion == null)
        RenderBrushFill(zone, drawer, null, null, transform, brushTransform);
      else
      {
        var zone1 = this.clipRegion.Clone();
        zone1.CombineWithRegion(zone, RegionCombineMode.Intersect, transform);
        RenderBrushFill(zone1, drawer, null, null, Matrix3x2.Identity, brushTransform);
      }

      if (disposeBitmap)
        bitmap.Dispose();
    }

    /// <summary>
    /// Draws one cached glyph at a pen position given in target pixels; the glyph mask has Quality
    /// subsamples per pixel on each axis, so each target pixel gets a coverage count from 0 to
    /// Quality squared.
    /// </summary>
    unsafe internal void DrawGlyph(GlyphEntry g, uint color, float x, float y)
    {
      int hm = g.Quality;
      x = x * hm + g.Left;
      // x is now in subsample units and is rounded half away from zero.
      int xi = x >= 0 ? (int)(x + .5f) : (int)(x - .5f);

      // da is the number of glyph subsample columns that fall into the first target column: with
      // hm = 4, xi = 5 gives 4 - 1 = 3 (subsamples 5..7), xi = -3 gives 3 (subsamples -3..-1), and
      // an aligned start gives a full 4.
      int da = xi % hm;
      if (da != 0)
        da = da < 0 ? -da : hm - da;
      else
        da = hm;

      int c = g.Width;
      // t is the number of subsample columns in the last target column; a negative remainder means
      // the right edge xi + c lies left of zero, and the glyph is skipped.
      int t = (xi + c) % hm;
      if (t < 0)
        return;
      if (t == 0)
        t = hm;

      // Counts target columns as the first and last partial columns plus the full ones between
      // them: xi = 5, c = 10, hm = 4 gives da = 3, t = 3 and w = 1 + 2 = 3, which are pixels 1 to
      // 3 for subsamples 5..14.
      int w = (c - da - t) / hm + 2;

      // C# division truncates toward zero, so negative positions are shifted first to get floor
      // division: xi = -3, hm = 4 becomes -6 / 4 = -1.
      if (xi < 0)
        xi -= hm - 1;

      xi /= hm;

      // Rows use the same scheme as columns, except that g.Top is subtracted where g.Left was
      // added.
      y = y * hm - g.Top;
      int yi = y >= 0 ? (int)(y + .5f) : (int)(y - .5f);

      int ya = yi % hm;
      if (ya != 0)
        ya = ya < 0 ? -ya : hm - ya;
      else
        ya = hm;

      int d = g.Height;
      int vt = (yi + d) % hm;
      if (vt < 0)
        return;
      if (vt == 0)
        vt = hm;

      int h = (d - ya - vt) / hm + 2;

      if (yi < 0)
        yi -= hm - 1;

      yi /= hm;

      // xo and yo count the coverage columns and rows cut off at the leading edges, while xw and
      // yw are the visible extents; they start as the full w by h block.
      int xo = 0, yo = 0;
      int xw = w, yw = h;

      if (!useClipBounds)
      {
        if (xi < 0)
        {
          xw += xi;
          xo = -xi;
          xi = 0;
        }
        if (xi + xw > bitmap.PixelWidth)
          xw = bitmap.PixelWidth - xi;

        if (yi < 0)
        {
          yw += yi;
          yo = -yi;
          yi = 0;
        }
        if (yi + yw > bitmap.PixelHeight)
          yw = bitmap.PixelHeight - yi;
      }
      else
      {
        // Here xi briefly holds the number of columns clipped off on the left before it is reset
        // to the clip edge; yi does the same for rows below.
        if (xi < clipBounds.X)
        {
          xi = clipBounds.X - xi;
          xw -= xi;
          xo = xi;
          xi = clipBounds.X;
        }
        if (xi + xw > clipBounds.Right)
          xw = clipBounds.Right - xi;

        if (yi < clipBounds.Y)
        {
          yi = clipBounds.Y - yi;
          yw -= yi;
          yo = yi;
          yi = clipBounds.Y;
        }
        if (yi + yw > clipBounds.Bottom)
          yw = clipBounds.Bottom - yi;
      }

      if (xw <= 0 || yw <= 0)
        return;

      // One coverage byte per target pixel, row-major with row length w. A quality of 1 needs no
      // packing; otherwise da, ya and w let the subsample grid be split on target pixel
      // boundaries.
      byte* cov = stackalloc byte[w * h];
      if (hm == 1)
        UnpackBilevelMask(g, cov);
      else
        PackBilevelRows(g, cov, da, ya, w);

      // A coverage value equal to denom means the pixel is fully covered; smaller values are
      // scaled by divider, so with hm = 4 a count of 8 blends at 0.5.
      int denom = hm * hm;

      // With a clip region, the visible pixel block is intersected with a clone of the clip and
      // painted by a mask sampler. Both matrices are identity because xi and yi are already in
      // target pixels.
      if (this.clipRegion != null)
      {
        var zone = new Region(new IFigure[] { new RectangularFigure((float)xi, (float)yi, (float)xw, (float)yw) });
        var clipIn = this.clipRegion.Clone();
        clipIn.CombineWithRegion(zone, RegionCombineMode.Intersect, Matrix3x2.Identity);
        var drw = new MaskColorSampler(cov, w, xo, yo, xi, yi, xw, yw, color, denom);
        RenderBrushFill(clipIn, drw, null, null, Matrix3x2.Identity, Matrix3x2.Identity);
        return;
      }

      GcBitmap img = this.bitmap;
      BilevelBitmap mask = this.bilevelMask;
      bool maskValue = !maskInverted;
      // With a mask bitmap, pixels are read from it and written into the target; without one the
      // target is its own source and each pixel is blended in place.
      bool hasMaskBitmap = true;
      GcBitmap src = this.maskBitmap;

      if (src == null)
      {
        if (!PixelOps.cb(color))
          return; // nothing to draw
        src = img;
        hasMaskBitmap = false;
      }

      int x0 = xi;
      int stride = img.PixelWidth;
      // xi becomes a linear offset, used for the mask bitmap and later the grayscale mask as well,
      // so both are addressed with the target's width as their stride; x0 keeps the column for
      // bilevel mask indexing.
      xi += yi * stride;

      uint* srcRow = src.PixelPointer + xi;
      uint* dstRow = img.PixelPointer + xi;

      float divider = 1f / denom;

      // yw and xw become exclusive end indices in coverage coordinates, so i and j index cov
      // directly while the pixel pointers step from the clipped start.
      yw += yo;
      xw += xo;

      if (this.grayscaleMask == null)
      {
        // The bilevel mask branches below update it only where coverage is nonzero: f is called
        // for painted pixels, and e, with the mask value, where the source pixel is copied
        // instead. Without a mask bitmap the copy branch cannot be reached here, because that case
        // has already returned.
        if (this.blendMode != BlendMode.Normal)
        {
          var blender = PixelOps.ak(this.blendMode);
          bool destOpaqueAlpha = src.Opaque;

          for (int i = yo; i < yw; i++)
          {
            uint* sp = srcRow;
            uint* dp = dstRow;

            if (mask == null)
            {
              for (int j = xo; j < xw; j++)
              {
                int a = cov[i * w + j];
                if (a != 0)
                {
                  if (a < denom)
                    *dp = BlendWithAdjuster(*sp, color, destOpaqueAlpha, blender, divider * a);
                  else
                    *dp = BlendPixel(*sp, color, destOpaqueAlpha, blender);
                }

                sp++;
                dp++;
              }
            }
            else
            {
              // yi is advanced only inside the mask branch because only the bilevel mask rows use
              // it.
              byte* maskRow = mask.c(yi);
              int mi = x0;

              if (PixelOps.cb(color))
              {
                for (int j = xo; j < xw; j++)
                {
                  int a = cov[i * w + j];
                  if (a != 0)
                  {
                    if (a < denom)
                      *dp = BlendWithAdjuster(*sp, color, destOpaqueAlpha, blender, divider * a);
                    else
                      *dp = BlendPixel(*sp, color, destOpaqueAlpha, blender);
                    mask.f(maskRow, mi);
                  }

                  sp++;
                  dp++;
                  mi++;
                }
              }
              else
              {
                for (int j = xo; j < xw; j++)
                {
                  if (cov[i * w + j] != 0)
                  {
                    *dp = PixelOps.cc(*sp, destOpaqueAlpha);
                    mask.e(maskRow, mi, maskValue);
                  }

                  sp++;
                  dp++;
                  mi++;
                }
              }

              yi++;
            }

            srcRow += stride;
            dstRow += stride;
          }

          return;
        }

        // Opaque sources go through bx and by, and the loop further down handles sources with
        // alpha through bv and bw; each uses the fractional form for partial coverage.
        if (src.Opaque)
        {
          for (int i = yo; i < yw; i++)
          {
            uint* sp = srcRow;
            uint* dp = dstRow;

            if (mask == null)
            {
              for (int j = xo; j < xw; j++)
              {
                int a = cov[i * w + j];
                if (a != 0)
                {
                  if (a < denom)
                    *dp = PixelOps.bx(*sp, color, divider * a);
                  else
                    *dp = PixelOps.by(*sp, color);
                }

                sp++;
                dp++;
              }
            }
            else
            {
              byte* maskRow = mask.c(yi);
              int mi = x0;

              if (PixelOps.cb(color))
              {
                for (int j = xo; j < xw; j++)
                {
                  int a = cov[i * w + j];
                  if (a != 0)
                  {
                    if (a < denom)
                      *dp = PixelOps.bx(*sp, color, divider * a);
                    else
                      *dp = PixelOps.by(*sp, color);
                    mask.f(maskRow, mi);
                  }

                  sp++;
                  dp++;
                  mi++;
                }
              }
              else
              {
                for (int j = xo; j < xw; j++)
                {
                  if (cov[i * w + j] != 0)
                  {
                    *dp = *sp | 0xff000000;
                    mask.e(maskRow, mi, maskValue);
                  }

                  sp++;
                  dp++;
                  mi++;
                }
              }

              yi++;
            }

            srcRow += stride;
            dstRow += stride;
          }

          return;
        }

        for (int i = yo; i < yw; i++)
        {
          uint* sp = srcRow;
          uint* dp = dstRow;

          if (mask == null)
          {
            for (int j = xo; j < xw; j++)
            {
              int a = cov[i * w + j];
              if (a != 0)
              {
                if (a < denom)
                  *dp = PixelOps.bv(*sp, color, divider * a);
                else
                  *dp = PixelOps.bw(*sp, color);
              }

              sp++;
              dp++;
            }
          }
          else
          {
            byte* maskRow = mask.c(yi);
            int mi = x0;

            if (PixelOps.cb(color))
            {
              for (int j = xo; j < xw; j++)
              {
                int a = cov[i * w + j];
                if (a != 0)
                {
                  if (a < denom)
                    *dp = PixelOps.bv(*sp, color, divider * a);
                  else
                    *dp = PixelOps.bw(*sp, color);
                  mask.f(maskRow, mi);
                }

                sp++;
                dp++;
                mi++;
              }
            }
            else
            {
              for (int j = xo; j < xw; j++)
              {
                if (cov[i * w + j] != 0)
                {
                  *dp = *sp;
                  mask.e(maskRow, mi, maskValue);
                }

                sp++;
                dp++;
                mi++;
              }
            }

            yi++;
          }

          srcRow += stride;
          dstRow += stride;
        }

        return;
      }

      // The grayscale mask is addressed with the same offset and stride as the target, and
      // PixelOps.v combines each of its bytes with the glyph color, so the tested color varies per
      // pixel.
      byte* alphaRow = grayscaleMask.fm_ + xi;

      if (blendMode != BlendMode.Normal)
      {
        var blender = PixelOps.ak(blendMode);
        bool destOpaqueAlpha = src.Opaque;

        for (int i = yo; i < yw; i++)
        {
          byte* ap = alphaRow;
          uint* sp = srcRow;
          uint* dp = dstRow;

          if (mask == null)
          {
            for (int j = xo; j < xw; j++)
            {
              int a = cov[i * w + j];
              if (a != 0)
              {
                uint col = PixelOps.v(color, *ap);
                if (a < denom)
                  *dp = BlendWithAdjuster(*sp, col, destOpaqueAlpha, blender, divider * a);
                else
                  *dp = BlendPixel(*sp, col, destOpaqueAlpha, blender);
              }

              ap++;
              sp++;
              dp++;
            }
          }
          else
          {
            byte* maskRow = mask.c(yi);
            int mi = x0;

            for (int j = xo; j < xw; j++)
            {
              int a = cov[i * w + j];
              if (a != 0)
              {
                uint col = PixelOps.v(color, *ap);
                if (PixelOps.cb(col))
                {
                  if (a < denom)
                    *dp = BlendWithAdjuster(*sp, col, destOpaqueAlpha, blender, divider * a);
                  else
                    *dp = BlendPixel(*sp, col, destOpaqueAlpha, blender);
                  mask.f(maskRow, mi);
                }
                else if (hasMaskBitmap)
                {
                  *dp = PixelOps.cc(*sp, destOpaqueAlpha);
                  mask.e(maskRow, mi, maskValue);
                }
              }

              ap++;
              sp++;
              dp++;
              mi++;
            }

            yi++;
          }

          alphaRow += stride;
          srcRow += stride;
          dstRow += stride;
        }

        return;
      }

      if (src.Opaque)
      {
        for (int i = yo; i < yw; i++)
        {
          byte* ap = alphaRow;
          uint* sp = srcRow;
          uint* dp = dstRow;

          if (mask == null)
          {
            for (int j = xo; j < xw; j++)
            {
              int a = cov[i * w + j];
              if (a != 0)
              {
                uint col = PixelOps.v(color, *ap);
                if (a < denom)
                  *dp = PixelOps.bx(*sp, col, divider * a);
                else
                  *dp = PixelOps.by(*sp, col);
              }

              ap++;
              sp++;
              dp++;
            }
          }
          else
          {
            byte* maskRow = mask.c(yi);
            int mi = x0;

            for (int j = xo; j < xw; j++)
            {
              int a = cov[i * w + j];
              if (a != 0)
              {
                uint col = PixelOps.v(color, *ap);
                if (PixelOps.cb(col))
                {
                  if (a < denom)
                    *dp = PixelOps.bx(*sp, col, divider * a);
                  else
                    *dp = PixelOps.by(*sp, col);
                  mask.f(maskRow, mi);
                }
                else if (hasMaskBitmap)
                {
                  *dp = *sp | 0xff000000;
                  mask.e(maskRow, mi, maskValue);
                }
              }

              ap++;
              sp++;
              dp++;
              mi++;
            }

            yi++;
          }

          alphaRow += stride;
          srcRow += stride;
          dstRow += stride;
        }

        return;
      }

      for (int i = yo; i < yw; i++)
      {
        byte* ap = alphaRow;
        uint* sp = srcRow;
        uint* dp = dstRow;

        if (mask == null)
        {
          for (int j = xo; j < xw; j++)
          {
            int a = cov[i * w + j];
            if (a != 0)
            {
              uint col = PixelOps.v(color, *ap);
              if (a < denom)
                *dp = PixelOps.bv(*sp, col, divider * a);
              else
                *dp = PixelOps.bw(*sp, col);
            }

            ap++;
            sp++;
            dp++;
          }
        }
        else
        {
          byte* maskRow = mask.c(yi);
          int mi = x0;

          for (int j = xo; j < xw; j++)
          {
            int a = cov[i * w + j];
            if (a != 0)
            {
              uint col = PixelOps.v(color, *ap);
              if (PixelOps.cb(col))
              {
                if (a < denom)
                  *dp = PixelOps.bv(*sp, col, divider * a);
                else
                  *dp = PixelOps.bw(*sp, col);
                mask.f(maskRow, mi);
              }
              else if (hasMaskBitmap)
              {
                *dp = *sp;
                mask.e(maskRow, mi, maskValue);
              }
            }

            ap++;
            sp++;
            dp++;
            mi++;
          }

          yi++;
        }

        alphaRow += stride;
        srcRow += stride;
        dstRow += stride;
      }
    }

    /// <summary>
    /// Glyph i of the run is drawn with glyphs[i], so the array must hold at least GlyphCount
    /// entries; advances and placements are in font units and are scaled by ems to pixels.
    /// </summary>
    void DrawGlyphRunHorizontal(GlyphEntry[] glyphs, Text.GlyphRun gr, uint color, float x, float y, float ems)
    {
      var g1 = gr.FirstGlyph;
      var rtl = gr.RightToLeft;
      for (int i = 0; i < gr.GlyphCount; i++)
      {
        float x0 = x;
        float slant = ems * g1.XPlacement;

        // Left to right, the glyph is drawn at the pen position before the advance. Right to left,
        // the pen moves left first, x0 is moved back by ems * RunIndex, and the x placement is
        // negated.
        if (!rtl)
          x += ems * g1.GlyphAdvance;
        else
        {
          x -= ems * g1.GlyphAdvance;
          x0 -= ems * g1.RunIndex;
          slant = -slant;
        }

        var gb = glyphs[i];
        if (gb.IsRendered)
        {
          // Emboldened glyphs are shifted half a pixel to the right.
          if (gb.IsEmboldened)
            slant += .5f;
          // Y placement is subtracted from y.
          DrawGlyph(gb, color, x0 + slant, y - ems * g1.YPlacement);
        }
        g1 = g1.NextGlyph;
      }
    }

    void DrawGlyphRunVertical(GlyphEntry[] glyphs, Text.GlyphRun gr, FontTables ft, uint color, float x, float y, float ems)
    {
      // Vertical metrics are loaded on demand when absent and Font.cq is set; without them, each
      // glyph's top falls back to ems * Font.cx.
      var hm = ft.VmtxData;
      if (hm == null && ft.Font.cq)
      {
        ft.LoadTables(new TableTag[] { TableTag.vmtx });
        hm = ft.VmtxData;
      }

      var g1 = gr.FirstGlyph;
      var scale = ems * ft.Font.cx;

      for (int i = 0; i < gr.GlyphCount; i++)
      {
        var gb = glyphs[i];
        if (gb.IsRendered)
        {
          float slant = 0;
          if ((g1.Flags & GlyphFlags.EmulatedUpright) != 0)
            slant = -ems * g1.ClusterIndex / 2;

          float yp = scale;
          if (hm != null)
          {
            yp = ems * hm.GetTopSideBearing(g1.GlyphIndex);
            // Adding Top / Quality cancels the g.Top that DrawGlyph subtracts, since (y + Top /
            // hm) * hm - Top = y * hm, so the glyph box is placed by its top side bearing.
            yp += (float)gb.Top / gb.Quality;
          }

          if (gb.IsEmboldened)
          {
            slant += .5f;
            yp += .5f;
          }

          DrawGlyph(gb, color, x + (ems * g1.XPlacement + slant), y + (ems * g1.YPlacement + yp));
        }

        // The pen moves down for every glyph in the run, whether or not it is rendered.
        y += ems * g1.GlyphAdvance;
        g1 = g1.NextGlyph;
      }
    }
  }
}
