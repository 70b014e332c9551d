/*
 * Turns glyph runs into vector paths and fills for bitmap rendering. Outlines come either from
 * TrueType glyf data or from CFF/CFF2 charstrings, and color glyphs are drawn layer by layer from
 * a COLR table, with colors taken from a CPAL palette. Font tables are loaded on demand into the
 * shared FontTables object. Horizontal runs move along x and honor right-to-left order; vertical
 * runs add the running advance to y and place each glyph from a vertical origin. AppendOutline
 * turns charstring segments into PathBuilder figures with y flipped, and
 * DrawGlyphOutline/DrawGlyphById fill the result, optionally unioned with a widened pen outline.
 */
using System;
using System.Linq;
using System.Numerics;

using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Text;
using GrapeCity.Documents.Dithering;
using GrapeCity.Documents.Imaging.Localization;
using PointF = System.Drawing.PointF;

#pragma warning disable CA1825
#pragma warning disable CA1834

namespace GrapeCity.Documents.Imaging
{
  /// <summary>
  /// Provides features for rendering bitmap images.
  /// </summary>
  public partial class BitmapRenderer
  {
    /// <summary>
    /// Draws a vertical run of glyf-outline glyphs, and expands each glyph that has a COLR entry
    /// into its colored layers. The accumulated advance is added to y, so glyphs stack downward
    /// from the run origin. Every layer of a glyph is drawn at the base glyph's position.
    /// </summary>
    private void DrawColorGlyphRun(GlyphRun glyphRun, FontTables tables, float scale, uint textColor, CpalPalette palette, Matrix3x2 transform, Pen outline)
    {
      // One builder serves the whole run; DrawGlyphOutline clears it before each outline.
      var pb = new PathBuilder(16, false);

      var glyf = tables.GlyfDraw;
      var vmtx = tables.vmtx;
      var colr = tables.COLR;
      // A missing COLR table triggers loading glyf, vmtx and COLR in one call. Otherwise only vmtx
      // is fetched, and only when the font declares vertical metrics.
      if (colr == null)
      {
        tables.LoadTables(TableTag.GlyfDraw, TableTag.vmtx, TableTag.COLR);
        glyf = tables.GlyfDraw;
        vmtx = tables.vmtx;
        colr = tables.COLR;
      }
      else if (vmtx == null && tables.Font.HasVerticalMetrics)
      {
        tables.LoadTables(TableTag.vmtx);
        vmtx = tables.vmtx;
      }

      var layers = colr.Layers;
      var colors = palette.Colors;
      var nColors = colors.Length;

      var g = glyphRun.FirstGlyph;
      int voffset = 0;
      // The fallback vertical origin is WinAscent; when vmtx is present it is replaced for each
      // glyph that has an outline.
      int voriginY = tables.Font.WinAscent;
      float x = 0;

      for (int i = 0, ng = glyphRun.GlyphCount; i < ng; i++)
      {
        // Emulated upright glyphs are shifted left by half their average width so they sit
        // centered on the vertical line. For example, AvgWidth 1000 gives voffset -500. The
        // variable keeps its value for later glyphs in the run.
        if ((g.Flags & GlyphFlags.EmulatedUpright) != 0) 
          voffset = -g.AvgWidth / 2;

        int glyphIndex = g.GlyphIndex;
        GlyfTable.GlyphOutline gr = glyf.Glyphs[glyphIndex];
        // A glyph with no outline draws nothing, but it still consumes its advance at the end of
        // the loop.
        if (gr != null)
        {
          if (vmtx != null)
            voriginY = vmtx.GetVOrg(glyphIndex) + gr.YMax;

          // Font units are scaled to output units. For example, XPlacement 0, voffset -500 and
          // scale 0.012 give xx = -6.
          var xx = (g.XPlacement + voffset) * scale;
          var yy = (g.YPlacement + voriginY) * scale + x;

          // A negative layer index means the glyph has no color layers. It is then drawn once in
          // the text color and with the caller's outline pen.
          var layerIndex = colr.GetLayerIndex(glyphIndex);
          if (layerIndex < 0)
          {
            DrawGlyphOutline(gr, pb, scale, xx, yy, textColor, transform, outline);
          }
          else
          {
            var glu = colr.BaseGlyphs[layerIndex];
            var first = glu.First;
            var limit = first + glu.Count;
            // Layers First through First+Count-1 are drawn in order, so later layers paint over
            // earlier ones.
            for (var k = first; k < limit; k++)
            {
              var l = layers[k];
              uint color;
              // Color index 65535 selects the text color. Any other index must fall inside the
              // palette or an exception is thrown. For example, index 5 with a 4-color palette
              // fails.
              if (l.Color == 65535)
                color = textColor;
              else if (l.Color < nColors)
                color = colors[l.Color];
              else
                throw new Exception(string.Format(Strings.ColorGlyphV0, l.Color, nColors));
              // Layers are filled without the outline pen; only plain glyphs get the stroke.
              DrawGlyphOutline(glyf.Glyphs[l.Glyph], pb, scale, xx, yy, color, transform, null);
            }
          }
        }
        x += scale * g.GlyphAdvance;
        g = g.NextGlyph;
      }
    }

    /// <summary>
    /// Rebuilds the shared builder with one glyph outline and converts it under winding fill with
    /// the given transform. Without a pen the path is simply filled. With a pen, the widened stroke
    /// and the interior are merged into one region and filled in a single pass. A null outline
    /// draws nothing.
    /// </summary>
    private void DrawGlyphOutline(GlyfTable.GlyphOutline gr, PathBuilder pb, float scale, float x, float y, uint color, Matrix3x2 m, Pen outline)
    {
      if(gr != null)
      {
        pb.Clear();
        AddGlyphOutline(gr, pb, scale, x, y);
        GraphicsPath p = pb.ToPath(FillMode.Winding, m);
        if (outline == null)
        {
          FillPath(p, color);
          return;
        }

        Region r = new Region(p.Widen(outline), false);
        r.CombineWithPath(p, RegionCombineMode.Union, false);
        FillRegion(r, color);
      }
    }

    /// <summary>
    /// Builds one path for a horizontal run of CFF or CFF2 glyphs at the given scale. The capacity
    /// hint is two entries per glyph.
    /// </summary>
    private static PathBuilder BuildCffPath(GlyphRun glyphRun, FontTables tables, float scale)
    {
      int nGlyphs = glyphRun.GlyphCount;
      PathBuilder pb = new PathBuilder(nGlyphs << 1, false);

      var cff = tables.CFF;
      var cff2 = tables.CFF2;
      // CFF2 is loaded when the font is CFF2 and the table is absent; otherwise CFF is loaded if
      // absent. In the loop CFF2 takes precedence whenever it is loaded.
      if (cff2 == null && tables.Font.IsCff2)
      {
        tables.LoadTables(TableTag.CFF2);
        cff2 = tables.CFF2;
      }
      else if (cff == null)
      {
        tables.LoadTables(TableTag.CFF);
        cff = tables.CFF;
      }

      GlyphInfo glyphInfo = glyphRun.FirstGlyph;
      float x = 0;
      bool r2l = glyphRun.RightToLeft;
      for (int i = 0; i < nGlyphs; i++)
      {
        PathSegment[] data;
        float st, xp;

        if (cff2 != null)
        {
          var charString = cff2.CharStrings[(int)glyphInfo.GlyphIndex];
          data = charString.GetScaledCharStringData(cff2);
        }
        else
        {
          var charString = cff.CharStrings[(int)glyphInfo.GlyphIndex];
          data = charString.GetScaledCharStringData(cff);
        }

        // st is the pen position before this glyph's advance. For right-to-left runs the pen moves
        // left first, st is moved back by the left side bearing, and XPlacement is mirrored. For
        // example, with scale 0.01, advance 600 and LsbWidth 50 from x = 0, x becomes -6 and st
        // becomes -0.5.
        st = x;
        xp = scale * glyphInfo.XPlacement;
        if (!r2l)
        {
          x += scale * glyphInfo.GlyphAdvance;
        }
        else
        {
          x -= scale * glyphInfo.GlyphAdvance;
          st -= scale * glyphInfo.LsbWidth;
          xp = -xp;
        }

        // The baseline is at y = 0. YPlacement is negated because AppendOutline subtracts
        // font-space y, which converts y-up font units to y-down device units.
        AppendOutline(data, pb, scale, st + xp, -scale * glyphInfo.YPlacement);
        glyphInfo = glyphInfo.NextGlyph;
      }

      return pb;
    }

    /// <summary>
    /// Builds one path for a vertical CFF/CFF2 run. Each glyph's vertical origin comes from VORG if
    /// present. Otherwise it is YMax plus the vmtx origin if vmtx is present, and WinAscent if
    /// neither table is.
    /// </summary>
    private static PathBuilder BuildVerticalCffPath(GlyphRun glyphRun, FontTables tables, float scale)
    {
      int nGlyphs = glyphRun.GlyphCount;
      PathBuilder pb = new PathBuilder(nGlyphs << 1, false);

      var cff = tables.CFF;
      var cff2 = tables.CFF2;
      var vorg = tables.VORG;
      var vmtx = tables.vmtx;

      // VORG and vmtx are loaded together with a missing outline table. When the outline table is
      // already present, each is fetched only if the font advertises it.
      if (cff2 == null && tables.Font.IsCff2)
      {
        tables.LoadTables(TableTag.CFF2, TableTag.VORG, TableTag.vmtx);
        cff2 = tables.CFF2;
        vorg = tables.VORG;
        vmtx = tables.vmtx;
      }
      else if (cff == null)
      {
        tables.LoadTables(TableTag.CFF, TableTag.VORG, TableTag.vmtx);
        cff = tables.CFF;
        vorg = tables.VORG;
        vmtx = tables.vmtx;
      }
      else
      {
        if (vorg == null && tables.Font.HasVerticalOrigins)
        {
          tables.LoadTables(TableTag.VORG);
          vorg = tables.VORG;
        }
        if (vmtx == null && tables.Font.HasVerticalMetrics)
        {
          tables.LoadTables(TableTag.vmtx);
          vmtx = tables.vmtx;
        }
      }

      GlyphInfo glyphInfo = glyphRun.FirstGlyph;
      int voffset = 0;
      float x = 0;

      for (int i = 0; i < nGlyphs; i++)
      {
        if ((glyphInfo.Flags & GlyphFlags.EmulatedUpright) != 0)
          voffset = -glyphInfo.AvgWidth / 2;

        var glyphIndex = glyphInfo.GlyphIndex;
        PathSegment[] data;
        float y;
        if (cff2 != null)
        {
          var charString = cff2.CharStrings[(int)glyphIndex];
          data = charString.GetScaledCharStringData(cff2);
          y = charString.YMax;
        }
        else
        {
          var charString = cff.CharStrings[(int)glyphIndex];
          data = charString.GetScaledCharStringData(cff);
          y = charString.YMax;
        }
        // Here is a trace of the fallback order. With YMax 800, no VORG and a vmtx origin of 80, y
        // becomes 880; with neither table, y is WinAscent.
        if (vorg != null)
          y = vorg.GetVOrg(glyphIndex);
        else if (vmtx != null)
          y += vmtx.GetVOrg(glyphIndex);
        else
          y = tables.Font.WinAscent;

        // The accumulated advance goes into the y coordinate, which makes the run flow downward.
        AppendOutline(data, pb, scale,
          (glyphInfo.XPlacement + voffset) * scale,
          (glyphInfo.YPlacement + y) * scale + x);

        x += scale * glyphInfo.GlyphAdvance;
        glyphInfo = glyphInfo.NextGlyph;
      }

      return pb;
    }

    /// <summary>
    /// Builds one open horizontal segment per glyf glyph for line decorations in vertical runs.
    /// Each segment is as wide as the glyph's AvgWidth, centered on the glyph, and raised by
    /// posOffset. Glyphs without an outline get no segment but still advance.
    /// </summary>
    private static PathBuilder BuildGlyphLinePath(GlyphRun glyphRun, FontTables tables, float scale, float posOffset)
    {
      int nGlyphs = glyphRun.GlyphCount;
      PathBuilder pb = new PathBuilder(nGlyphs << 1, false);

      var glyf = tables.GlyfDraw;
      var vmtx = tables.vmtx;

      if (glyf == null)
      {
        tables.LoadTables(TableTag.GlyfDraw, TableTag.vmtx);
        glyf = tables.GlyfDraw;
        vmtx = tables.vmtx;
      }
      else if (vmtx == null && tables.Font.HasVerticalMetrics)
      {
        tables.LoadTables(TableTag.vmtx);
        vmtx = tables.vmtx;
      }

      GlyphInfo glyphInfo = glyphRun.FirstGlyph;
      int voriginY = tables.Font.WinAscent;
      float x = 0;

      for (int i = 0; i < nGlyphs; i++)
      {
        // voriginX is minus half the width, with integer division. For example, AvgWidth 1000 and
        // scale 0.01 give a line from x = -5 to x = 5.
        int voffset = glyphInfo.AvgWidth;
        int voriginX = -voffset / 2;

        var glyphIndex = (int)glyphInfo.GlyphIndex;
        GlyfTable.GlyphOutline gr = glyf.Glyphs[glyphIndex];
        if (gr != null)
        {
          if (vmtx != null)
            voriginY = vmtx.GetVOrg(glyphIndex) + gr.YMax;

          var xx = (glyphInfo.XPlacement + voriginX) * scale;
          var yy = (glyphInfo.YPlacement + voriginY) * scale + x - posOffset;

          // EndFigure(false) leaves the figure open, so the result is a polyline meant for
          // stroking rather than a filled shape.
          pb.BeginFigure(xx, yy);
          pb.AddLine(voffset * scale + xx, yy);
          pb.EndFigure(false);
        }
        x += scale * glyphInfo.GlyphAdvance;
        glyphInfo = glyphInfo.NextGlyph;
      }

      return pb;
    }

    /// <summary>
    /// This is the CFF/CFF2 counterpart of BuildGlyphLinePath and uses the same VORG/vmtx/WinAscent
    /// origin rules as BuildVerticalCffPath. Every glyph gets a segment, whether or not it has an
    /// outline.
    /// </summary>
    private static PathBuilder BuildCffLinePath(GlyphRun glyphRun, FontTables tables, float scale, float posOffset)
    {
      int nGlyphs = glyphRun.GlyphCount;
      PathBuilder pb = new PathBuilder(nGlyphs << 1, false);

      var cff = tables.CFF;
      var cff2 = tables.CFF2;
      var vorg = tables.VORG;
      var vmtx = tables.vmtx;

      if (cff2 == null && tables.Font.IsCff2)
      {
        tables.LoadTables(TableTag.CFF2, TableTag.VORG, TableTag.vmtx);
        cff2 = tables.CFF2;
        vorg = tables.VORG;
        vmtx = tables.vmtx;
      }
      else if (cff == null)
      {
        tables.LoadTables(TableTag.CFF, TableTag.VORG, TableTag.vmtx);
        cff = tables.CFF;
        vorg = tables.VORG;
        vmtx = tables.vmtx;
      }
      else
      {
        if (vorg == null && tables.Font.HasVerticalOrigins)
        {
          tables.LoadTables(TableTag.VORG);
          vorg = tables.VORG;
        }
        if (vmtx == null && tables.Font.HasVerticalMetrics)
        {
          tables.LoadTables(TableTag.vmtx);
          vmtx = tables.vmtx;
        }
      }

      GlyphInfo glyphInfo = glyphRun.FirstGlyph;
      float x = 0;

      for (int i = 0; i < nGlyphs; i++)
      {
        int voffset = glyphInfo.AvgWidth;
        int voriginX = -voffset / 2;

        var glyphIndex = glyphInfo.GlyphIndex;
        float y;
        if (cff2 != null)
        {
          var charString = cff2.CharStrings[(int)glyphIndex];
          charString.GetScaledCharStringData(cff2);
          y = charString.YMax;
        }
        else
        {
          var charString = cff.CharStrings[(int)glyphIndex];
          charString.GetScaledCharStringData(cff);
          y = charString.YMax;
        }
        if (vorg != null)
          y = vorg.GetVOrg(glyphIndex);
        else if (vmtx != null)
          y += vmtx.GetVOrg(glyphIndex);
        else
          y = tables.Font.WinAscent;

        var xx = (glyphInfo.XPlacement + voriginX) * scale;
        // Subtracting posOffset moves the line up from the glyph's vertical origin; the running
        // advance is added to y as in the other vertical builders.
        var yy = (glyphInfo.YPlacement + y) * scale + x - posOffset;

        pb.BeginFigure(xx, yy);
        pb.AddLine(voffset * scale + xx, yy);
        pb.EndFigure(false);

        x += scale * glyphInfo.GlyphAdvance;
        glyphInfo = glyphInfo.NextGlyph;
      }

      return pb;
    }

    /// <summary>
    /// Appends charstring segments to the builder, translated to (x, y) and scaled, with y negated
    /// to go from y-up font space to y-down output. Each MoveSegment starts a new figure, and every
    /// figure is closed as a filled contour. Empty data adds nothing.
    /// </summary>
    private static void AppendOutline(PathSegment[] data, PathBuilder pb, float scale, float x, float y)
    {
      for (int i = 0; i < data.Length; i++)
      {
        var p = data[i];
        if (p is CubicSegment)
        {
          // X2/Y2 is the end point for every segment type here, so it is passed last; X1/Y1 and
          // X3/Y3 are the control points.
          pb.AddCubicBezier(
            new PointF(
              x + ((CubicSegment)p).X1 * scale,
              y - ((CubicSegment)p).Y1 * scale),
            new PointF(
              x + ((CubicSegment)p).X3 * scale,
              y - ((CubicSegment)p).Y3 * scale),
            new PointF(
              x + ((CubicSegment)p).X2 * scale,
              y - ((CubicSegment)p).Y2 * scale));
        }
        else if (p is LineSegment)
        {
          pb.AddLine(x + p.X2 * scale, y - p.Y2 * scale);
        }
        else if (p is MoveSegment)
        {
          // Before a new figure starts, the previous one is closed if it has segments. If it has
          // none, as with two consecutive moves, it is discarded.
          if (pb.FigureStarted)
            if (pb.FigureHasSegments)
              pb.EndFigure(true);
            else
              pb.CancelFigure();

          pb.BeginFigure(x + p.X2 * scale, y - p.Y2 * scale);
        }
      }
      // The last figure has no following move to close it, so it is finished here using the same
      // close-or-cancel rule.
      if (pb.FigureStarted)
        if (pb.FigureHasSegments)
          pb.EndFigure(true);
        else
          pb.CancelFigure();
    }
    /// <summary>
    /// Draws a horizontal CFF/CFF2 run glyph by glyph and expands COLR color glyphs into layers.
    /// Positioning follows BuildCffPath, including the right-to-left handling. A missing COLR table
    /// triggers loading CFF, CFF2 and COLR together.
    /// </summary>
    private void DrawPaletteGlyphRun(GlyphRun glyphRun, FontTables tables, float scale, uint textColor, CpalPalette palette, Matrix3x2 transform, Pen outline)
    {
      var pb = new PathBuilder(16, false);

      var colr = tables.COLR;
      if (colr == null)
      {
        tables.LoadTables(TableTag.CFF, TableTag.CFF2, TableTag.COLR);
        colr = tables.COLR;
      }

      var layers = colr.Layers;
      var colors = palette.Colors;
      var nColors = colors.Length;

      var g = glyphRun.FirstGlyph;
      float x = 0;
      int nGlyphs = glyphRun.GlyphCount;
      bool r2l = glyphRun.RightToLeft;
      for (int i = 0; i < nGlyphs; i++)
      {
        float st, xp;
        st = x;
        xp = scale * g.XPlacement;
        if (!r2l)
        {
          x += scale * g.GlyphAdvance;
        }
        else
        {
          x -= scale * g.GlyphAdvance;
          st -= scale * g.LsbWidth;
          xp = -xp;
        }
        // This is the same origin that BuildCffPath passes to AppendOutline. All layers of a glyph
        // share it.
        var px = xp + st;
        var py = -scale * g.YPlacement;
        var layerIndex = colr.GetLayerIndex((int)g.GlyphIndex);
        if (layerIndex < 0)
        {
          DrawGlyphById(tables, g.GlyphIndex, pb, scale, px, py, textColor, transform, outline);
        }
        else
        {
          var glu = colr.BaseGlyphs[layerIndex];
          var first = glu.First;
          var limit = first + glu.Count;
          for (var k = first; k < limit; k++)
          {
            var l = layers[k];
            uint color;
            // 65535 picks the text color, and any other index outside the palette throws. Layers
            // are drawn without the outline pen.
            if (l.Color == 65535)
              color = textColor;
            else if (l.Color < nColors)
              color = colors[l.Color];
            else
              throw new Exception(string.Format(Strings.ColorGlyphV0, l.Color, nColors));

            DrawGlyphById(tables, l.Glyph, pb, scale, px, py, color, transform, null);
          }
        }
        g = g.NextGlyph;
      }
    }

    /// <summary>
    /// Draws a vertical CFF/CFF2 color run. It combines the vertical-origin rules of
    /// BuildVerticalCffPath with the COLR layer expansion used by the other color runs. The running
    /// advance is added to y.
    /// </summary>
    private void DrawVerticalColorGlyphRun(GlyphRun glyphRun, FontTables tables, float scale, uint textColor, CpalPalette palette, Matrix3x2 transform, Pen outline)
    {
      var pb = new PathBuilder(12, false);

      var cff = tables.CFF;
      var cff2 = tables.CFF2;
      var vorg = tables.VORG;
      var vmtx = tables.vmtx;
      var colr = tables.COLR;
      if (colr == null)
      {
        tables.LoadTables(TableTag.CFF, TableTag.CFF2, TableTag.VORG, TableTag.vmtx, TableTag.COLR);
        cff = tables.CFF;
        cff2 = tables.CFF2;
        vorg = tables.VORG;
        vmtx = tables.vmtx;
        colr = tables.COLR;
      }
      else
      {
        // With COLR already loaded, VORG and vmtx are fetched only when the font declares them.
        if (vorg == null && tables.Font.HasVerticalOrigins)
        {
          tables.LoadTables(TableTag.VORG);
          vorg = tables.VORG;
        }
        if (vmtx == null && tables.Font.HasVerticalMetrics)
        {
          tables.LoadTables(TableTag.vmtx);
          vmtx = tables.vmtx;
        }
      }

      var layers = colr.Layers;
      var colors = palette.Colors;
      var nColors = colors.Length;

      var g = glyphRun.FirstGlyph;
      int voffset = 0;
      float x = 0;
      int nGlyphs = glyphRun.GlyphCount;
      for (int i = 0; i < nGlyphs; i++)
      {
        if ((g.Flags & GlyphFlags.EmulatedUpright) != 0)
          voffset = -g.AvgWidth / 2;

        var glyphIndex = g.GlyphIndex;
        float y;
        if (cff2 != null)
        {
          var charString = cff2.CharStrings[(int)glyphIndex];
          charString.GetScaledCharStringData(cff2);
          y = charString.YMax;
        }
        else
        {
          var charString = cff.CharStrings[(int)glyphIndex];
          charString.GetScaledCharStringData(cff);
          y = charString.YMax;
        }
        // The same precedence applies here: the VORG origin replaces YMax, the vmtx origin adds to
        // YMax, and WinAscent is the final fallback.
        if (vorg != null)
          y = vorg.GetVOrg(glyphIndex);
        else if (vmtx != null)
          y += vmtx.GetVOrg(glyphIndex);
        else
          y = tables.Font.WinAscent;

        var xx = (g.XPlacement + voffset) * scale;
        var yy = (g.YPlacement + y) * scale + x;

        var layerIndex = colr.GetLayerIndex((int)g.GlyphIndex);
        if (layerIndex < 0)
        {
          DrawGlyphById(tables, g.GlyphIndex, pb, scale, xx, yy, textColor, transform, outline);
        }
        else
        {
          var glu = colr.BaseGlyphs[layerIndex];
          var first = glu.First;
          var limit = first + glu.Count;
          for (var k = first; k < limit; k++)
          {
            var l = layers[k];
            uint color;
            if (l.Color == 65535)
              color = textColor;
            else if (l.Color < nColors)
              color = colors[l.Color];
            else
              throw new Exception(string.Format(Strings.ColorGlyphV0, l.Color, nColors));

            DrawGlyphById(tables, l.Glyph, pb, scale, xx, yy, color, transform, null);
          }
        }
        // The advance is applied after drawing, so the first glyph sits at the run origin.
        x += scale * g.GlyphAdvance;
        g = g.NextGlyph;
      }
    }
    /// <summary>
    /// Fills one CFF or CFF2 glyph at (x, y), preferring CFF2 when that table is loaded. It loads
    /// no tables itself and reads whatever the caller has already loaded.
    /// </summary>
    private void DrawGlyphById(FontTables tables, int glyphIndex, PathBuilder pb, float scale, float x, float y, uint color, Matrix3x2 transform, Pen outline)
    {
      pb.Clear();

      var cff = tables.CFF;
      var cff2 = tables.CFF2;

      PathSegment[] data;
      if (cff2 != null)
      {
        var charString = cff2.CharStrings[glyphIndex];
        data = charString.GetScaledCharStringData(cff2);
      }
      else
      {
        var charString = cff.CharStrings[glyphIndex];
        data = charString.GetScaledCharStringData(cff);
      }

      AppendOutline(data, pb, scale, x, y);

      // Without a pen the path is filled directly. With a pen, the widened stroke is unioned with
      // the fill area and painted once as a region, as in DrawGlyphOutline.
      GraphicsPath p = pb.ToPath(FillMode.Winding, transform);
      if (outline == null)
      {
        FillPath(p, color);
        return;
      }

      Region r = new Region(p.Widen(outline), false);
      r.CombineWithPath(p, RegionCombineMode.Union, false);
      FillRegion(r, color);
    }
  }
}
