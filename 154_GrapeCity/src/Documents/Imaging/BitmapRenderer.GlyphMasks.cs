/*
 * Draws text into the target bitmap. DrawTextLayout validates the bitmap and the optional mask
 * bitmap, fills run backgrounds for every line, then hands each line to horizontal or vertical
 * drawing. The glyph helpers walk a glyph run, move a pen position by scaled advances and blit
 * each rendered glyph mask. BlitGlyphMask turns a 1-bit glyph bitmap, sampled at Quality subpixels
 * per pixel, into a stack buffer of per-pixel coverage counts, clips it and blends it into the
 * pixels. The glyph bitmap is read transposed: its rows become destination columns and its bits
 * become destination rows counted from the bottom, so the buffer is column-major and is read with
 * Y flipped.
 */
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Imaging.Localization;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Text;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Numerics;
using GlyphRun = GrapeCity.Documents.Text.GlyphRun;
using GlyphInfo = GrapeCity.Documents.Text.GlyphInfo;

namespace GrapeCity.Documents.Imaging
{
  public partial class BitmapRenderer
  {
    #region Glyph rendering

    /// <summary>
    /// Walks the run with the pen moving toward smaller x and places each rendered glyph through
    /// RenderGlyphBitmapRotated; every glyph, rendered or not, moves x by its scaled advance.
    /// </summary>
    void DrawVerticalGlyphs(GlyphEntry[] bitmaps, GlyphRun glyphs,
      FontTables tables, uint argb, float x, float y, float scale)
    {
      var vmtx = tables.VmtxData;
      // A CFF font may not have its vmtx table loaded yet, so it is loaded on demand; the top side
      // bearing can then replace the font-wide vertical offset.
      if (vmtx == null && tables.Font.HasCff)
      {
        tables.LoadTables(new TableTag[] { TableTag.vmtx });
        vmtx = tables.VmtxData;
      }
      var glyph = glyphs.FirstGlyph;
      float voff = scale * tables.Font.VerticalOffset;
      for (int i = 0; i < glyphs.GlyphCount; i++)
      {
        var b = bitmaps[i];
        if (b.IsRendered)
        {
          float bias = 0.0f;
          // Emulated upright glyphs get a bias of minus half of scale times ClusterIndex; for
          // example, scale 2 and ClusterIndex 10 give -10.
          if ((glyph.Flags & GlyphFlags.EmulatedUpright) != 0)
            bias = -scale * glyph.ClusterIndex / 2;
          float vo = voff;
          if (vmtx != null)
          {
            // With vmtx the offset is the scaled top side bearing plus the mask's Top, converted
            // from subpixels to pixels by dividing by Quality.
            vo = scale * vmtx.GetTopSideBearing(glyph.GlyphIndex);
            vo += (float)b.Top / b.Quality;
          }
          // Emboldened masks are moved half a pixel on both axes.
          if (b.IsEmboldened)
          {
            bias += 0.5f;
            vo += 0.5f;
          }
          RenderGlyphBitmapRotated(b, argb,
            (x - (scale * glyph.YPlacement + vo)),
            (y + (scale * glyph.XPlacement + bias))
            );
        }
        x -= scale * glyph.GlyphAdvance;
        glyph = glyph.NextGlyph;
      }
    }

    //x, y: left and top coordinates
    internal unsafe void BlitGlyphMask(GlyphEntry glyph, uint argb, float x, float y)
    {
      // Positions are scaled to subpixel units, Quality per pixel, and the mask's Top is
      // subtracted; the mask's Height spans destination x.
      int factor = glyph.Quality;
      x = x * factor - glyph.Top;
      // Rounds half away from zero, so negative positions round the same way as positive ones.
      int ix = x >= 0.0f ? (int)(x + 0.5f) : (int)(x - 0.5f);
      // xoff is the number of subpixels in the first, possibly partial, column. With factor 4, ix
      // 5 gives 3 (subpixels 5..7) and ix -3 gives 3 (subpixels -3..-1); an aligned ix gives a
      // full 4.
      int xoff = ix % factor;
      if (xoff != 0)
        xoff = xoff < 0 ? -xoff : factor - xoff;
      else
        xoff = factor;
      int srcWidth = glyph.Height;
      // ex counts the subpixels of the last column, worked out from the right edge; if the
      // remainder is negative the method returns without drawing.
      int ex = ((ix + srcWidth) % factor);
      if (ex < 0)
        return;
      if (ex == 0)
        ex = factor;
      // Middle full columns plus the two edge columns: factor 4, ix 5 and width 10 give xoff 3, ex
      // 3 and (10-3-3)/4+2 = 3.
      int wc = (srcWidth - xoff - ex) / factor + 2;  //number of buffer bytes to allocate per scan line
      // Biases negative values so the division floors instead of truncating: ix -3 with factor 4
      // becomes -6/4 = -1.
      if (ix < 0)
        ix -= factor - 1;
      ix = ix / factor;

      // The rounded y is taken as the bottom edge of the mask, and glyph.Width spans destination
      // y; a negative bottom edge draws nothing.
      y = y * factor - glyph.Left;
      int iy = y >= 0.0f ? (int)(y + 0.5f) : (int)(y - 0.5f);
      if (iy < 0)
        return;
      // yoff counts the subpixels of the bottom partial row. It is passed to PackBilevelRows as
      // the size of the first bit group, so later groups line up with pixel rows.
      int yoff = iy % factor;
      if (yoff == 0)
        yoff = factor;
      int srcHeight = glyph.Width;
      // Moving to the top edge; ey counts the subpixels of the top partial row in the same way as
      // xoff.
      iy -= srcHeight;
      int ey = iy % factor;
      if (ey != 0)
        ey = ey < 0 ? -ey : factor - ey;
      else
        ey = factor;
      int hc = (srcHeight - yoff - ey) / factor + 2;  //number of scan lines to allocate
      if (iy < 0)
        iy -= factor - 1;
      iy = iy / factor;

      // itx is the number of buffer columns skipped on the left and ity the number of buffer rows
      // skipped at the bottom. Buffer row 0 is the bottom, so rows cut at the top are dropped just
      // by reducing hl.
      int itx = 0, ity = 0;
      int wl = wc, hl = hc;

      // Without clip bounds the area is clipped to the bitmap size; otherwise it is clipped to
      // clipBounds.
      if (!useClipBounds)
      {
        //clipping
        if (ix < 0)
        {
          wl += ix; itx = -ix; ix = 0;
        }
        if (ix + wl > bitmap.PixelWidth)
          wl = bitmap.PixelWidth - ix;

        if (iy < 0)
        {
          hl += iy; iy = 0;
        }
        if (iy + hl > bitmap.PixelHeight)
        {
          ity = iy + hl - bitmap.PixelHeight;
          hl -= ity;
        }
      }
      else
      {
        //drawing restricted by the clipping rectangle
        if (ix < clipBounds.X)
        {
          // ix briefly holds the amount cut on the left; that amount is removed from wl and
          // becomes itx.
          ix = clipBounds.X - ix; wl -= ix; itx = ix; ix = clipBounds.X;
        }
        if (ix + wl > clipBounds.Right)
          wl = clipBounds.Right - ix;

        if (iy < clipBounds.Y)
        {
          hl += iy - clipBounds.Y; iy = clipBounds.Y;
        }
        if (iy + hl > clipBounds.Bottom)
        {
          ity = iy + hl - clipBounds.Bottom;
          hl -= ity;
        }
      }

      // Nothing visible remains after clipping.
      if (wl <= 0 || hl <= 0)
        return;

      // Column-major coverage buffer: column col starts at col*hc and holds hc counts, bottom row
      // first.
      byte* buffer = stackalloc byte[hc * wc];

      // With factor 1 each bit is its own pixel, so bits are unpacked to 0/1 bytes. Otherwise bits
      // are summed per pixel, with yoff as the first row group, xoff as the first column group and
      // hc as the column stride.
      if (factor == 1)
        UnpackBilevelMask(glyph, buffer);
      else
        PackBilevelRows(glyph, buffer, yoff, xoff, hc);

      // Counts now range up to factor squared, and a smaller count is partial coverage vm*c; for
      // example, Quality 4 gives 16, so a count of 8 means 0.5.
      factor *= factor;

      //drawing

      if (this.clipRegion != null)
      {
        // With a clip region, the glyph rectangle is intersected with a copy of that region and
        // filled through a sampler that reads the buffer with Y flipped; the renderer's own region
        // is left unchanged.
        var r = new Region(new IFigure[] { new RectangularFigure(ix, iy, wl, hl) });
        var clip = this.clipRegion.Clone();
        clip.CombineWithRegion(r, RegionCombineMode.Intersect, Matrix3x2.Identity);
        var rd = new MaskColorSamplerFlipY(buffer, hc, ity, itx, ix, iy, wl, hl, argb, factor);

        RenderBrushFill(clip, rd, null, null, Matrix3x2.Identity, Matrix3x2.Identity);
        return;
      }

      // Pixels are read from the mask bitmap when one exists and written to the target bitmap;
      // without one, both pointers address the target.
      var bmp = this.bitmap;
      var bl = this.bilevelMask;
      bool comp = !this.maskInverted;
      bool check = true;
      var bm = this.maskBitmap;
      if (bm == null)
      {
        // Without a mask bitmap, a color that fails WithoutPremultiplication draws nothing, and
        // check stays false so the grayscale-masked loops skip their fallback copy.
        if (!PixelOps.WithoutPremultiplication(argb))
          return;

        bm = bmp;
        check = false;
      }

      // xcoord keeps the clipped start column for addressing the bilevel mask, before ix becomes a
      // linear offset.
      int xcoord = ix;

      // Stride is in pixels because the pointers are uint per pixel. The same offset indexes the
      // mask bitmap, so it must have the target's width, which DrawTextLayout checks.
      int stride = bmp.PixelWidth;
      ix += iy * stride;
      var dp = bm.PixelPointer + ix;
      var dp2 = bmp.PixelPointer + ix;

      float vm = 1.0f / factor;

      // wl becomes the end column, so col runs from itx through itx+wl-1.
      wl += itx;

      if (grayscaleMask == null)
      {
        // Non-normal blend modes use the mode's blend function; coverage below full goes through
        // BlendWithAdjuster with the fraction vm*c.
        if (this.blendMode != BlendMode.Normal)
        {
          var blend = PixelOps.GetBlendFuncBetween(blendMode);

          bool opaque = bm.Opaque;
          // The bitmap is walked top to bottom while row counts down, so the first line drawn
          // reads buffer entry hl-1+ity, the top of each column.
          for (int row = hl - 1; row >= 0; row--)
          {
            uint* dpC = dp;
            uint* dpB = dp2;
            if (bl == null)
            {
              for (int col = itx; col < wl; col++)
              {
                int c = buffer[col * hc + row + ity];
                if (c != 0)
                {
                  if (c < factor)
                    *dpB = BlendWithAdjuster(*dpC, argb, opaque, blend, vm * c);
                  else
                    *dpB = BlendPixel(*dpC, argb, opaque, blend);
                }
                dpC++;
                dpB++;
              }
            }
            else
            {
              // With a bilevel mask, drawn pixels are set in it. When the color fails
              // WithoutPremultiplication, covered pixels get CreateOpaque of the source pixel and
              // are cleared in the mask using comp.
              byte* dpM = bl.GetLine(iy);
              int x2 = xcoord;
              if (PixelOps.WithoutPremultiplication(argb))
              {
                for (int col = itx; col < wl; col++)
                {
                  int c = buffer[col * hc + row + ity];
                  if (c != 0)
                  {
                    if (c < factor)
                      *dpB = BlendWithAdjuster(*dpC, argb, opaque, blend, vm * c);
                    else
                      *dpB = BlendPixel(*dpC, argb, opaque, blend);

                    bl.SetPixel(dpM, x2);
                  }

                  dpC++;
                  dpB++;
                  x2++;
                }
              }
              else
              {
                for (int col = itx; col < wl; col++)
                {
                  if (buffer[col * hc + row + ity] != 0)
                  {
                    *dpB = PixelOps.CreateOpaque(*dpC, opaque);
                    bl.ClearPixel(dpM, x2, comp);
                  }
                  dpC++;
                  dpB++;
                  x2++;
                }
              }
              // iy is advanced only here, because it is needed only to fetch bilevel mask lines.
              iy++;
            }
            dp += stride;
            dp2 += stride;
          }
          return;
        }
        // Opaque source bitmaps use the plain normal blends; their fallback copies the source
        // pixel with alpha set to 0xFF.
        if (bm.Opaque)
        {
          for (int row = hl - 1; row >= 0; row--)
          {
            uint* dpC = dp;
            uint* dpB = dp2;

            if (bl == null)
            {
              for (int col = itx; col < wl; col++)
              {
                int c = buffer[col * hc + row + ity];
                if (c != 0)
                {
                  if (c < factor)
                    *dpB = PixelOps.NormalCoverageBlend(*dpC, argb, vm * c);
                  else
                    *dpB = PixelOps.NormalBlend(*dpC, argb);
                }
                dpC++;
                dpB++;
              }
            }
            else
            {
              byte* dpM = bl.GetLine(iy);
              int x2 = xcoord;
              if (PixelOps.WithoutPremultiplication(argb))
              {
                for (int col = itx; col < wl; col++)
                {
                  int c = buffer[col * hc + row + ity];
                  if (c != 0)
                  {
                    if (c < factor)
                      *dpB = PixelOps.NormalCoverageBlend(*dpC, argb, vm * c);
                    else
                      *dpB = PixelOps.NormalBlend(*dpC, argb);

                    bl.SetPixel(dpM, x2);
                  }

                  dpC++;
                  dpB++;
                  x2++;
                }
              }
              else
              {
                for (int col = itx; col < wl; col++)
                {
                  if (buffer[col * hc + row + ity] != 0)
                  {
                    *dpB = *dpC | 0xFF000000;
                    bl.ClearPixel(dpM, x2, comp);
                  }

                  dpC++;
                  dpB++;
                  x2++;
                }
              }
              iy++;
            }
            dp += stride;
            dp2 += stride;
          }
          return;
        }

        // Non-opaque sources use the Norm variants of normal blending, and their fallback copies
        // the source pixel unchanged.
        for (int row = hl - 1; row >= 0; row--)
        {
          uint* dpC = dp;
          uint* dpB = dp2;
          if (bl == null)
          {
            for (int col = itx; col < wl; col++)
            {
              int c = buffer[col * hc + row + ity];
              if (c != 0)
              {
                if (c < factor)
                  *dpB = PixelOps.NormalCoverageNormBlend(*dpC, argb, vm * c);
                else
                  *dpB = PixelOps.NormalNormBlend(*dpC, argb);
              }
              dpC++;
              dpB++;
            }
          }
          else
          {
            byte* dpM = bl.GetLine(iy);
            int x2 = xcoord;
            if (PixelOps.WithoutPremultiplication(argb))
            {
              for (int col = itx; col < wl; col++)
              {
                int c1 = buffer[col * hc + row + ity];
                if (c1 != 0)
                {
                  if (c1 < factor)
                    *dpB = PixelOps.NormalCoverageNormBlend(*dpC, argb, vm * c1);
                  else
                    *dpB = PixelOps.NormalNormBlend(*dpC, argb);

                  bl.SetPixel(dpM, x2);
                }
                dpC++;
                dpB++;
                x2++;
              }
            }
            else
            {
              for (int col = itx; col < wl; col++)
              {
                if (buffer[col * hc + row + ity] != 0)
                {
                  *dpB = *dpC;
                  bl.ClearPixel(dpM, x2, comp);
                }
                dpC++;
                dpB++;
                x2++;
              }
            }
            iy++;
          }
          dp += stride;
          dp2 += stride;
        }
        return;
      }

      //drawing with a mask

      byte* maskBuffer = grayscaleMask.PixelPointer + ix;

      // With a grayscale mask, each covered pixel's color is first combined with its mask byte by
      // PixelOps.Norm, and the bilevel check uses that combined color; the fallback copy runs only
      // when a mask bitmap exists.
      if (this.blendMode != BlendMode.Normal)
      {
        var blend = PixelOps.GetBlendFuncBetween(blendMode);

        bool opaque = bm.Opaque;
        for (int row = hl - 1; row >= 0; row--)
        {
          byte* maskPtr = maskBuffer;
          uint* dpC = dp;
          uint* dpB = dp2;

          if (bl == null)
          {
            for (int col = itx; col < wl; col++)
            {
              int c = buffer[col * hc + row + ity];
              if (c != 0)
              {
                uint wm = PixelOps.Norm(argb, *maskPtr);
                if (c < factor)
                  *dpB = BlendWithAdjuster(*dpC, wm, opaque, blend, vm * c);
                else
                  *dpB = BlendPixel(*dpC, wm, opaque, blend);
              }

              maskPtr++;
              dpC++;
              dpB++;
            }
          }
          else
          {
            byte* dpM = bl.GetLine(iy);
            int x2 = xcoord;
            for (int col = itx; col < wl; col++)
            {
              int c1 = buffer[col * hc + row + ity];
              if (c1 != 0)
              {
                uint wm = PixelOps.Norm(argb, *maskPtr);
                if (PixelOps.WithoutPremultiplication(wm))
                {
                  if (c1 < factor)
                    *dpB = BlendWithAdjuster(*dpC, wm, opaque, blend, vm * c1);
                  else
                    *dpB = BlendPixel(*dpC, wm, opaque, blend);

                  bl.SetPixel(dpM, x2);
                }
                else if (check)
                {
                  *dpB = PixelOps.CreateOpaque(*dpC, opaque);
                  bl.ClearPixel(dpM, x2, comp);
                }
              }
              maskPtr++;
              dpC++;
              dpB++;
              x2++;
            }
            iy++;
          }
          // The grayscale mask holds one byte per pixel and moves by the same pixel stride.
          maskBuffer += stride;
          dp += stride;
          dp2 += stride;
        }
        return;
      }

      if (bm.Opaque)
      {
        for (int row = hl - 1; row >= 0; row--)
        {
          byte* maskPtr = maskBuffer;
          uint* dpC = dp;
          uint* dpB = dp2;
          if (bl == null)
          {
            for (int col = itx; col < wl; col++)
            {
              int c = buffer[col * hc + row + ity];
              if (c != 0)
              {
                uint wm = PixelOps.Norm(argb, *maskPtr);
                if (c < factor)
                  *dpB = PixelOps.NormalCoverageBlend(*dpC, wm, vm * c);
                else
                  *dpB = PixelOps.NormalBlend(*dpC, wm);
              }
              maskPtr++;
              dpC++;
              dpB++;
            }
          }
          else
          {
            byte* dpM = bl.GetLine(iy);
            int x2 = xcoord;
            for (int col = itx; col < wl; col++)
            {
              int c1 = buffer[col * hc + row + ity];
              if (c1 != 0)
              {
                uint wm = PixelOps.Norm(argb, *maskPtr);
                if (PixelOps.WithoutPremultiplication(wm))
                {
                  if (c1 < factor)
                    *dpB = PixelOps.NormalCoverageBlend(*dpC, wm, vm * c1);
                  else
                    *dpB = PixelOps.NormalBlend(*dpC, wm);

                  bl.SetPixel(dpM, x2);
                }
                else if (check)
                {
                  *dpB = *dpC | 0xFF000000;
                  bl.ClearPixel(dpM, x2, comp);
                }
              }

              maskPtr++;
              dpC++;
              dpB++;
              x2++;
            }
            iy++;
          }
          maskBuffer += stride;
          dp += stride;
          dp2 += stride;
        }
        return;
      }

      for (int row = hl - 1; row >= 0; row--)
      {
        byte* maskPtr = maskBuffer;
        uint* dpC = dp;
        uint* dpB = dp2;
        if (bl == null)
        {
          for (int col = itx; col < wl; col++)
          {
            int c = buffer[col * hc + row + ity];
            if (c != 0)
            {
              uint wm = PixelOps.Norm(argb, *maskPtr);
              if (c < factor)
                *dpB = PixelOps.NormalCoverageNormBlend(*dpC, wm, vm * c);
              else
                *dpB = PixelOps.NormalNormBlend(*dpC, wm);
            }
            maskPtr++;
            dpC++;
            dpB++;
          }
        }
        else
        {
          byte* dpM = bl.GetLine(iy);
          int x2 = xcoord;
          for (int col = itx; col < wl; col++)
          {
            int c1 = buffer[col * hc + row + ity];
            if (c1 != 0)
            {
              uint wm = PixelOps.Norm(argb, *maskPtr);
              if (PixelOps.WithoutPremultiplication(wm))
              {
                if (c1 < factor)
                  *dpB = PixelOps.NormalCoverageNormBlend(*dpC, wm, vm * c1);
                else
                  *dpB = PixelOps.NormalNormBlend(*dpC, wm);

                bl.SetPixel(dpM, x2);
              }
              else if (check)
              {
                *dpB = *dpC;
                bl.ClearPixel(dpM, x2, comp);
              }
            }

            maskPtr++;
            dpC++;
            dpB++;
            x2++;
          }
          iy++;
        }
        maskBuffer += stride;
        dp += stride;
        dp2 += stride;
      }
    }

    /// <summary>
    /// Steps the pen along the y argument, decreasing it for left-to-right runs and increasing it
    /// for right-to-left runs, and blits each rendered glyph with BlitGlyphMask; x changes only by
    /// YPlacement.
    /// </summary>
    void DrawHorizontalGlyphs(GlyphEntry[] bitmaps, GlyphRun glyphs,
      uint argb, float x, float y, float scale)
    {
      var glyph = glyphs.FirstGlyph;
      bool rtl = glyphs.RightToLeft;
      for (int i = 0; i < glyphs.GlyphCount; i++)
      {
        // yp keeps the position from before the advance, so a left-to-right glyph is drawn at its
        // starting pen position.
        float yp = y;
        float hOff = scale * glyph.XPlacement;
        if (!rtl)
          y -= scale * glyph.GlyphAdvance;
        else
        {
          y += scale * glyph.GlyphAdvance;
          // Right-to-left glyphs are shifted by scale times RunIndex, and the sign of XPlacement
          // is flipped.
          yp += scale * glyph.RunIndex;
          hOff = -hOff;
        }

        var b = bitmaps[i];
        if (b.IsRendered)
        {
          if (b.IsEmboldened)
            hOff += 0.5f;
          BlitGlyphMask(b, argb,
            (x - scale * glyph.YPlacement),
            (yp - hOff)
            );
        }
        glyph = glyph.NextGlyph;
      }
    }

    /// <summary>
    /// Mirrors DrawVerticalGlyphs with the pen moving toward larger x and the offset signs
    /// reversed, and draws through BlitGlyphMask instead of the rotated renderer.
    /// </summary>
    void DrawVerticalGlyphsReversed(GlyphEntry[] bitmaps, GlyphRun glyphs, FontTables tables,
      uint argb, float x, float y, float scale)
    {
      var vmtx = tables.VmtxData;
      if (vmtx == null && tables.Font.HasCff)
      {
        tables.LoadTables(new TableTag[] { TableTag.vmtx });
        vmtx = tables.VmtxData;
      }
      var glyph = glyphs.FirstGlyph;
      float hOff = scale * tables.Font.VerticalOffset;
      for (int i = 0; i < glyphs.GlyphCount; i++)
      {
        var b = bitmaps[i];
        if (b.IsRendered)
        {
          float bias = 0.0f;
          if ((glyph.Flags & GlyphFlags.EmulatedUpright) != 0)
            bias = -scale * glyph.ClusterIndex / 2;
          float vo = hOff;
          if (vmtx != null)
          {
            vo = scale * vmtx.GetTopSideBearing(glyph.GlyphIndex);
            vo += (float)b.Top / b.Quality;
          }
          if (b.IsEmboldened)
          {
            bias += 0.5f;
            vo += 0.5f;
          }
          BlitGlyphMask(b, argb,
            (x + (scale * glyph.YPlacement + vo)),
            (y - (scale * glyph.XPlacement + bias))
            );
        }
        x += scale * glyph.GlyphAdvance;
        glyph = glyph.NextGlyph;
      }
    }

    unsafe void UnpackBilevelMask(GlyphEntry glyph, byte* buffer)
    {
      // Expands each byte of the 1-bit mask into eight 0/1 bytes, least significant bit first;
      // rowsize is the total byte count, Width/8 bytes for each of Height rows.
      int rowsize = (glyph.Width >> 3) * glyph.Height;
      fixed (byte* p = glyph.Bitmap)
      {
        var it = p;
        for (int i = 0; i < rowsize; i++)
        {
          uint v = *it;
          buffer[0] = (byte)(v & 1u);
          buffer[1] = (byte)(v >> 1 & 1u);
          buffer[2] = (byte)(v >> 2 & 1u);
          buffer[3] = (byte)(v >> 3 & 1u);
          buffer[4] = (byte)(v >> 4 & 1u);
          buffer[5] = (byte)(v >> 5 & 1u);
          buffer[6] = (byte)(v >> 6 & 1u);
          buffer[7] = (byte)(v >> 7);
          buffer += 8;
          ++it;
        }
      }
    }


    /// <summary>
    /// Sums each source row's bits into counts in the current column: the first group has factor
    /// bits (the bottom partial row) and each later group has Quality bits. Source rows are grouped
    /// the same way, xOff rows for the first column and then Quality rows each.
    /// </summary>
    unsafe void PackBilevelRows(GlyphEntry glyph, byte* buffer, int factor, int xOff, int columns)
    {
      int factor2 = glyph.Quality;
      int src = glyph.Width >> 3;  //bytes per line in 1bpp image
      int height = glyph.Height;
      int vh = src - 1;
      fixed (byte* it = glyph.Bitmap)
      {
        //combine bpp bits in a row
        var bp = it;
        int yo = xOff;
        for (int y = 0; y < height; y++)
        {
          byte* dp = buffer;
          // c starts from the byte already stored, so the counts of several source rows that share
          // one column add up.
          uint c = *buffer;
          int frc = factor;
          for (int x = 0; x < src; x++)
          {
            uint v = *bp;
            bp++;
            c += (v & 1u);
            // With Quality 4 and factor 1, bit 0 fills dp[0], bits 1..4 go to dp[1] and bits 5..7
            // start dp[2].
            if (--frc == 0)
            {
              *dp = (byte)c;
              c = dp[1];
              frc = factor2;
              dp++;
            }
            c += (v >> 1 & 1u);
            if (--frc == 0)
            {
              *dp = (byte)c;
              c = dp[1];
              frc = factor2;
              dp++;
            }
            c += (v >> 2 & 1u);
            if (--frc == 0)
            {
              *dp = (byte)c;
              c = dp[1];
              frc = factor2;
              dp++;
            }
            c += (v >> 3 & 1u);
            if (--frc == 0)
            {
              *dp = (byte)c;
              c = dp[1];
              frc = factor2;
              dp++;
            }
            c += (v >> 4 & 1u);
            if (--frc == 0)
            {
              *dp = (byte)c;
              c = dp[1];
              frc = factor2;
              dp++;
            }
            c += (v >> 5 & 1u);
            if (--frc == 0)
            {
              *dp = (byte)c;
              c = dp[1];
              frc = factor2;
              dp++;
            }
            c += (v >> 6 & 1u);
            if (--frc == 0)
            {
              *dp = (byte)c;
              c = dp[1];
              frc = factor2;
              dp++;
            }
            c += (v >> 7);
            if (--frc == 0)
            {
              *dp = (byte)c;
              frc = factor2;
              // On the row's last bit, a completed group ends the row without loading dp[1], which
              // would lie past the column's last count.
              if (x == vh)
                break;
              c = dp[1];
              dp++;
            }
          }

          // A group still open at the row's end is written out.
          if (frc < factor2)
            *dp = (byte)c;

          // After xOff rows, and then after every Quality rows, the next column begins, columns
          // bytes further on.
          if (--yo == 0)
          {
            yo = factor2;
            buffer += columns;
          }
        }
      }
    }

    #endregion

    /// <summary>
    /// Renders the specified text layout.
    /// </summary>
    /// <param name="layout">The text layout.</param>
    /// <param name="x">The horizontal coordinate of the location of the text layout.</param>
    /// <param name="y">The vertical coordinate of the location of the text layout.</param>
    public void DrawTextLayout(TextLayout layout, float x, float y)
    {
      // A discarded image, a premultiplied non-opaque target, or a mask bitmap that lacks an
      // image, differs in size or is premultiplied and non-opaque each throws before anything is
      // drawn.
      var bitmap = this.bitmap ?? throw new Exception(Strings.ImageDiscarded);
      if (bitmap.Premultiplied && !bitmap.Opaque)
        throw new Exception(Strings.PremultipliedNotSupported);

      var destMask = this.maskBitmap;
      if (destMask != null)
      {
        if (!destMask.HasImage)
          throw new Exception(Strings.ImageRequired);

        if (destMask.PixelWidth != bitmap.PixelWidth || destMask.PixelHeight != bitmap.PixelHeight)
          throw new Exception(Strings.WrongSizeOfBackgroundBitmap);

        if (destMask.Premultiplied && !destMask.Opaque)
          throw new Exception(Strings.PremultipliedNotSupported);
      }

      // A false result from Truncate means nothing is drawn.
      if (!layout.Truncate(TrimmingGranularity.None))
        return;

      // Layout units are converted to 96 dpi pixels; for example, a layout at 72 dpi gives a scale
      // of about 1.333.
      float scale = 96.0f / layout.Resolution;

      var layoutBounds = new RectangleF(
        (layout.ContentX * scale) + x,
        (layout.ContentY * scale) + y,
        layout.ContentWidth * scale,
        layout.ContentHeight * scale
        );

      // Backgrounds for all lines are filled before any glyphs, so a later line's background
      // cannot cover earlier text.
      foreach (var line in layout.Lines)
      {
        if (line.GlyphRuns != null)
          FillLineBackgrounds(layout, scale, line, x, y);
      }

      // The decoration lists are shared by all lines of the layout.
      var underlines = new List<GcGraphics.DecorationRun>();
      var strikethroughs = new List<GcGraphics.DecorationRun>();

      bool verticalDirection = layout.VerticalDirection;

      // When antialiasing is forced, light hinting is turned off for the whole layout and restored
      // in finally even if drawing throws; the return skips the second loop.
      if (UseLightHinting && forceAntialiasingForText)
      {
        UseLightHinting = false;
        try
        {
          foreach (var line in layout.Lines)
          {
            if (line.GlyphRuns != null)
            {
              // Horizontal layouts go to BuildDecorationRuns and vertical ones to DrawTextLayout2.
              if (!verticalDirection)
                BuildDecorationRuns(layout, scale, line, x, y, layoutBounds, underlines, strikethroughs);
              else
                DrawTextLayout2(layout, scale, line, x, y, layoutBounds, underlines, strikethroughs);
            }
          }
        }
        finally
        {
          UseLightHinting = true;
        }
        return;
      }

      foreach (var line in layout.Lines)
      {
        if (line.GlyphRuns != null)
        {
          if (!verticalDirection)
            BuildDecorationRuns(layout, scale, line, x, y, layoutBounds, underlines, strikethroughs);
          else
            DrawTextLayout2(layout, scale, line, x, y, layoutBounds, underlines, strikethroughs);
        }
      }
    }

    /// <summary>
    /// Draws the background backColor for each glyph run
    /// </summary>
    void FillLineBackgrounds(TextLayout layout, float scale, TextLine line, float x, float y)
    {
      // Only HorizontalTopToBottom takes this branch; every other flow direction is handled by the
      // vertical code below.
      if (layout.FlowDirection == FlowDirection.HorizontalTopToBottom)
      {
        foreach (var run in line.GlyphRuns)
        {
          if (run.Length == 0)
            continue;

          var fmt = run.Format;

          uint argbFmt = unchecked((uint)fmt.BackColor.ToArgb());
          // Runs whose background color has zero alpha are skipped.
          if ((argbFmt & 0xFF000000u) != 0)
          {
            RectangleF rtFmt;
            var obj = run.InlineObject;
            bool rtl = run.RightToLeft;
            // A text run covers its Offset and Length along the line and the full line height; an
            // inline object uses its own rectangle.
            if (obj == null)
            {
              rtFmt = new RectangleF(
                (run.Offset * scale) + x,
                (line.Position * scale) + y,
                (run.Length * scale),
                line.Height * scale);

              // For right-to-left runs Offset marks the right edge, so the rectangle is moved left
              // by its width.
              if (rtl)
                rtFmt.X -= rtFmt.Width;
            }
            else
            {
              var objRect = obj.ObjectRect;
              rtFmt = new RectangleF(
                (objRect.X * scale) + x,
                (objRect.Y * scale) + y,
                objRect.Width * scale,
                objRect.Height * scale);
            }

            var reg = new Region(new IFigure[] { new RectangularFigure(rtFmt) });
            FillRegion(reg, argbFmt);
          }
        }
        return;
      }

      //vertical layout
      bool rotateCCW = layout.RotateSidewaysCounterclockwise;

      foreach (var run in line.GlyphRuns)
      {
        if (run.Length == 0)
          continue;

        var fmt = run.Format;

        uint argbFmt = unchecked((uint)fmt.BackColor.ToArgb());
        if ((argbFmt & 0xFF000000u) != 0)
        {
          RectangleF rtFmt;
          var obj = run.InlineObject;
          bool rtl = run.RightToLeft;
          if (obj == null)
          {
            // In vertical layouts the axes swap: line position and width go across, and run offset
            // and length go along y.
            rtFmt = new RectangleF(
              (line.Position * scale) + x,
              (run.Offset * scale) + y,
              (line.Width * scale),
              (run.Length * scale));

            // The rectangle is moved up when exactly one of right-to-left and counterclockwise
            // rotation holds; when both hold they cancel.
            if (rtl ^ rotateCCW)
              rtFmt.Y -= rtFmt.Height;
          }
          else
          {
            var objRect = obj.ObjectRect;
            rtFmt = new RectangleF(
              (objRect.X * scale) + x,
              (objRect.Y * scale) + y,
              objRect.Width * scale,
              objRect.Height * scale);
          }

          var reg = new Region(new IFigure[] { new RectangularFigure(rtFmt) });
          FillRegion(reg, argbFmt);
        }
      }
    }
  }
}
