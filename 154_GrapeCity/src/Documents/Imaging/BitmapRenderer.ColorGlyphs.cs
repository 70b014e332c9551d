/*
 * Renders glyph runs as filled color glyphs or returns them as paths. It covers glyf and CFF/CFF2
 * outlines, each laid out horizontally or vertically. Horizontal layouts move an x pen left or
 * right by scaled advances; vertical layouts add each advance to a running y offset and take a
 * glyph's top from VORG, vmtx or the font's vertical advance. The color methods look each glyph up
 * in the COLR base glyph records: a miss fills the glyph once in the foreground with the optional
 * pen, a hit fills each layer in its palette color. Needed tables are loaded on demand into the
 * shared FontTables, and one PathBuilder per run is cleared and refilled for each glyph or layer
 * by DrawGlyphPath or DrawGlyphById.
 */
using System;
using System.Numerics;
using System.Linq;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Text;
using GrapeCity.Documents.OpenType;
using static GrapeCity.Documents.Imaging.Localization.Strings;
using GlyphRun = GrapeCity.Documents.Text.GlyphRun;
using GlyphInfo = GrapeCity.Documents.Text.GlyphInfo;

namespace GrapeCity.Documents.Imaging
{
  public partial class BitmapRenderer
  {

    /// <summary>
    /// Fills a horizontal run of glyf-outline glyphs, expanding COLR glyphs into colored layers,
    /// with x advancing per glyph and y set only by each glyph's placement.
    /// </summary>
    private void DrawColorGlyphRun(GlyphRun glyphRun, FontTables tables,
      float emScale, uint foreground,
      CpalPalette palette,
      Matrix3x2 containerTransfrom, Pen pen)
    {
      // One builder serves every glyph and layer of the run; DrawGlyphPath clears it before each
      // use.
      PathBuilder pb147 = new PathBuilder(16, false);
      var glyphLoader = tables.GlyfDrawData;
      var colrTable = tables.ColrData;
      // When COLR is absent, glyf drawing data is loaded with it, and both locals are re-read
      // because LoadTables fills the properties on tables.
      if (colrTable == null)
      {
        tables.LoadTables(TableTag.GlyfDraw, TableTag.COLR);
        glyphLoader = tables.GlyfDrawData;
        colrTable = tables.ColrData;
      }
      var layers = colrTable.LayerRecords;
      uint[] colors = palette.Colors;
      int numColors = colors.Length;

      var curr = glyphRun.FirstGlyph;
      float x = 0;
      int n = glyphRun.GlyphCount;
      bool rtl = glyphRun.RightToLeft;

      // Left to right, a glyph is drawn at the pen before advancing: with emScale 0.01 and advance
      // 600, the first glyph sits at x 0 and the pen moves to 6.
      for (int i = 0; i < n; i++)
      {
        float xStart = x;
        float xPlacement = emScale * curr.XPlacement;
        if (!rtl)
        {
          x += emScale * curr.GlyphAdvance;
        }
        else
        {
          // Right to left, the pen moves backward, xStart is also pulled left by emScale times
          // RunIndex, and XPlacement is mirrored.
          x -= emScale * curr.GlyphAdvance;
          xStart -= emScale * curr.RunIndex;
          xPlacement = -xPlacement;
        }
        xStart += xPlacement;

        // Negated, so a positive YPlacement moves the glyph toward smaller y.
        float yStart = -emScale * curr.YPlacement;

        // A negative index means the glyph has no COLR base record, so it is filled once in the
        // foreground and the pen applies.
        int layerIndex = colrTable.FindBaseGlyphIndex(curr.GlyphIndex);
        if (layerIndex < 0)
        {
          var b = glyphLoader.Glyphs[curr.GlyphIndex];
          DrawGlyphPath(b, pb147, emScale, xStart, yStart, foreground, containerTransfrom, pen);
        }
        else
        {
          //DrawGlyphLayered;
          var lr = colrTable.BaseGlyphRecords[layerIndex];
          int llo = lr.FirstLayerIndex;
          int ln = lr.LayerCount;
          // Layers occupy the half-open range from FirstLayerIndex over LayerCount entries;
          // FirstLayerIndex 4 with LayerCount 3 draws layers 4, 5 and 6 in that order, each
          // painted over the previous.
          for (int j = llo, le = llo + ln; j < le; j++)
          {
            var lyr = layers[j];
            int colorIndex = lyr.PaletteIndex;
            uint color;
            // A palette index of 0xFFFF in COLR means the text foreground color rather than a
            // palette entry.
            if (colorIndex == 0xffff)
            {
              color = foreground;
            }
            else if (colorIndex < numColors)
            {
              color = colors[colorIndex];
            }
            else
            {
              // An index at or past the palette size throws, so no later glyphs of the run are
              // drawn.
              throw new Exception(string.Format(ColorIndexOutOfBounds, colorIndex, numColors));
            }

            var b = glyphLoader.Glyphs[lyr.GlyphId];
            // Layers are passed a null pen, so they are plain fills with no widening.
            DrawGlyphPath(b, pb147, emScale, xStart, yStart, color, containerTransfrom, null);
          }
        }
        // The loop is bounded by GlyphCount, not by reaching a null NextGlyph.
        curr = curr.NextGlyph;
      }
    }

    /// <summary>
    /// Vertical counterpart of DrawColorGlyphRun: x comes from placement plus a centering shift,
    /// and y from the glyph's top plus the running sum of scaled advances.
    /// </summary>
    private void DrawVerticalColorGlyphRun(GlyphRun glyphRun, FontTables tables,
      float emScale, uint foreground,
      CpalPalette palette,
      Matrix3x2 containerTransfrom, Pen pen)
    {
      PathBuilder pb144 = new PathBuilder(16, false);
      var glyphLoader = tables.GlyfDrawData;
      var vmtxTable = tables.VmtxData;
      var colrTable = tables.ColrData;

      // Missing COLR triggers loading glyf data and vmtx with it; otherwise vmtx alone is loaded
      // if the font has one.
      if (colrTable == null)
      {
        tables.LoadTables(TableTag.GlyfDraw, TableTag.vmtx, TableTag.COLR);
        glyphLoader = tables.GlyfDrawData;
        vmtxTable = tables.VmtxData;
        colrTable = tables.ColrData;
      }
      else if (vmtxTable == null && tables.Font.HasVmtxTable)
      {
        tables.LoadTables(TableTag.vmtx);
        vmtxTable = tables.VmtxData;
      }

      var layers = colrTable.LayerRecords;
      uint[] colors = palette.Colors;
      int numColors = colors.Length;

      var curr = glyphRun.FirstGlyph;
      int shift = 0;
      float startCoordinatesForY = 0;
      // The font's VerticalAdvance is the fallback top used when no vmtx table is available.
      int usVertAdvance = tables.Font.VerticalAdvance;
      int n = glyphRun.GlyphCount;
      for (int i = 0; i < n; i++)
      {
        if ((curr.Flags & GlyphFlags.EmulatedUpright) != 0)
        {
          // Integer division truncates: ClusterIndex 5 gives a shift of -2. The variable is
          // declared outside the loop, so the value carries over to later glyphs.
          shift = -curr.ClusterIndex / 2;
        }
        int glyphIndex = curr.GlyphIndex;

        var glyph = glyphLoader.Glyphs[glyphIndex];

        // A null glyph draws nothing, but its advance is still added below so later glyphs keep
        // their positions.
        if (glyph != null)
        {
          float x = (curr.XPlacement + shift) * emScale;
          if (vmtxTable != null)
          {
            // Top is the top side bearing plus YMax: bearing 100 and YMax 700 give 800, so y is
            // (YPlacement + 800) times emScale plus the accumulated offset.
            usVertAdvance = vmtxTable.GetTopSideBearing(glyphIndex) + glyph.YMax;
          }
          float y = (curr.YPlacement + usVertAdvance) * emScale + startCoordinatesForY;

          int layerIndex = colrTable.FindBaseGlyphIndex(glyphIndex);
          if (layerIndex < 0)
          {
            DrawGlyphPath(glyph, pb144, emScale, x, y, foreground, containerTransfrom, pen);
          }
          else
          {
            //DrawGlyphLayered;
            var lr = colrTable.BaseGlyphRecords[layerIndex];
            int llo = lr.FirstLayerIndex;
            int ln = lr.LayerCount;
            for (int j = llo, le = llo + ln; j < le; j++)
            {
              var lyr = layers[j];
              int colorIndex = lyr.PaletteIndex;
              uint color;
              if (colorIndex == 0xffff)
              {
                color = foreground;
              }
              else if (colorIndex < numColors)
              {
                color = colors[colorIndex];
              }
              else
              {
                throw new Exception(string.Format(ColorIndexOutOfBounds, colorIndex, numColors));
              }

              var b = glyphLoader.Glyphs[lyr.GlyphId];
              DrawGlyphPath(b, pb144, emScale, x, y, color, containerTransfrom, null);
            }
          }
        }
        startCoordinatesForY += emScale * curr.GlyphAdvance;
        curr = curr.NextGlyph;
      }

    }

    /// <summary>
    /// Fills one glyf outline placed at (x, y) in the given color, either as a plain path or, with
    /// a pen, as the outline grown by that pen's stroke.
    /// </summary>
    private void DrawGlyphPath(GlyphLoader.GlyphBase glyph, PathBuilder pathBuilder,
      float emScale, float x, float y, uint foreground,
      Matrix3x2 containerTransfrom, Pen blurPen)
    {
      // A null glyph returns before touching the builder or drawing.
      if (glyph == null)
      {
        return;
      }
      // The builder is shared by the caller's whole run, so stale figures from the previous glyph
      // must be dropped first.
      pathBuilder.Clear();
      AddGlyphOutline(glyph, pathBuilder, emScale, x, y);

      // The container transform is applied here, so all coordinates built above stay in run-local
      // space.
      GraphicsPath gp = pathBuilder.ToPath(FillMode.Winding, containerTransfrom);

      if (blurPen == null)
      {
        FillPath(gp, foreground);
      }
      else
      {
        // The widened outline is united with the original fill so the region covers both the glyph
        // body and the band the pen's stroke adds around it.
        Region region = new Region(gp.Widen(blurPen), false);
        region.CombineWithPath(gp, RegionCombineMode.Union, false);
        FillRegion(region, foreground);
      }
    }

    /// <summary>
    /// Builds outlines for a whole horizontal CFF or CFF2 run into a single builder and returns it
    /// without drawing; capacity starts at twice the glyph count, e.g. 20 for 10 glyphs.
    /// </summary>
    static PathBuilder BuildCffPath(GlyphRun glyphRun, FontTables tables,
      float emScale)
    {
      int glyphCount = glyphRun.GlyphCount;
      PathBuilder pathBuilder = new PathBuilder(glyphCount << 1, false);

      CffTable cff = tables.CffData;
      var cff2Table = tables.Cff2Data;
      // CFF2 is loaded when the font has it; otherwise the CFF table is loaded if not yet present.
      if (cff2Table == null && tables.Font.HasCff2Table)
      {
        tables.LoadTables(TableTag.CFF2);
        cff2Table = tables.Cff2Data;
      }
      else if (cff == null)
      {
        tables.LoadTables(TableTag.CFF);
        cff = tables.CffData;
      }

      var gr = glyphRun.FirstGlyph;
      float x = 0;

      bool rtl = glyphRun.RightToLeft;
      for (int i = 0; i < glyphCount; i++)
      {
        FloatPair[] iopenTypeGlyphs;
        // A loaded CFF2 table takes precedence; the CFF table is used only when CFF2 is null.
        if (cff2Table != null)
        {
          CffFont.CharString2 charStr = cff2Table.CharStrings2[gr.GlyphIndex];
          iopenTypeGlyphs = charStr.GetCommands(cff2Table);
        }
        else
        {
          CffTable.CharString charStr = cff.CharStrings[gr.GlyphIndex];
          iopenTypeGlyphs = charStr.GetCommands(cff);
        }

        float xStart = x;
        float xPlacement = emScale * gr.XPlacement;
        if (!rtl)
        {
          x += emScale * gr.GlyphAdvance;
        }
        else
        {
          x -= emScale * gr.GlyphAdvance;
          xStart -= emScale * gr.RunIndex;
          xPlacement = -xPlacement;
        }
        xStart += xPlacement;

        // Each glyph's commands get their own x and y origin, and AppendGlyphCommands closes their
        // figures before the next glyph.
        AppendGlyphCommands(iopenTypeGlyphs, pathBuilder,
          emScale, xStart, -emScale * gr.YPlacement);

        gr = gr.NextGlyph;
      }
      return pathBuilder;
    }

    /// <summary>
    /// Vertical counterpart of BuildCffPath, appending every glyph's outline at an origin taken
    /// from its top and the accumulated advances.
    /// </summary>
    static PathBuilder BuildVerticalCffPath(GlyphRun glyphRun, FontTables tables,
  float emScale)
    {
      int glyphCount = glyphRun.GlyphCount;
      PathBuilder pathBuilder = new PathBuilder(glyphCount << 1, false);
      CffTable cff = tables.CffData;
      var cff2Table = tables.Cff2Data;

      var vorgTable = tables.VorgData;
      var vmtxTable = tables.VmtxData;

      // Outline tables load with VORG and vmtx; if the outline table is already present, VORG and
      // vmtx are each loaded only when the font has them.
      if (cff2Table == null && tables.Font.HasCff2Table)
      {
        tables.LoadTables(TableTag.CFF2, TableTag.VORG, TableTag.vmtx);
        cff2Table = tables.Cff2Data;
        vorgTable = tables.VorgData;
        vmtxTable = tables.VmtxData;
      }
      else if (cff == null)
      {
        tables.LoadTables(TableTag.CFF, TableTag.VORG, TableTag.vmtx);
        cff = tables.CffData;
        vorgTable = tables.VorgData;
        vmtxTable = tables.VmtxData;
      }
      else
      {
        if (vorgTable == null && tables.Font.HasVorgTable)
        {
          tables.LoadTables(TableTag.VORG);
          vorgTable = tables.VorgData;
        }
        if (vmtxTable == null && tables.Font.HasVmtxTable)
        {
          tables.LoadTables(TableTag.vmtx);
          vmtxTable = tables.VmtxData;
        }
      }

      var gr = glyphRun.FirstGlyph;
      int shift = 0;
      float startCoordinatesForY = 0;
      for (int i = 0; i < glyphCount; i++)
      {
        if ((gr.Flags & GlyphFlags.EmulatedUpright) != 0)
        {
          shift = -gr.ClusterIndex / 2;
        }
        ushort glyphIndex = gr.GlyphIndex;
        float y;
        FloatPair[] iopenTypeGlyphs;
        // The starting top is the charstring's Top for CFF2 or YMax for CFF.
        if (cff2Table != null)
        {
          CffFont.CharString2 charStr = cff2Table.CharStrings2[glyphIndex];
          iopenTypeGlyphs = charStr.GetCommands(cff2Table);
          y = charStr.Top;
        }
        else
        {
          CffTable.CharString charStr = cff.CharStrings[glyphIndex];
          iopenTypeGlyphs = charStr.GetCommands(cff);
          y = charStr.YMax;
        }
        // VORG's origin replaces the top outright; without it, vmtx adds the top side bearing,
        // e.g. YMax 720 plus bearing 80 gives 800; with neither, the font's VerticalAdvance is
        // used.
        if (vorgTable != null)
        {
          y = vorgTable.GetOriginY(glyphIndex);
        }
        else if (vmtxTable != null)
        {
          y += vmtxTable.GetTopSideBearing(glyphIndex);
        }
        else
        {
          y = tables.Font.VerticalAdvance;
        }

        // y is not negated here because AppendGlyphCommands subtracts outline y from this origin:
        // with emScale 0.02 and origin 800, the origin is 16 and an outline point at y 700 lands
        // at 16 - 14 = 2.
        AppendGlyphCommands(iopenTypeGlyphs, pathBuilder,
          emScale, (gr.XPlacement + shift) * emScale, (gr.YPlacement + y) * emScale + startCoordinatesForY);

        startCoordinatesForY += emScale * gr.GlyphAdvance;
        gr = gr.NextGlyph;
      }
      return pathBuilder;
    }

    /// <summary>
    /// Builds one horizontal segment per non-null glyf glyph instead of its outline, returning open
    /// figures for the caller to stroke or fill.
    /// </summary>
    private static PathBuilder BuildGlyphLinePath(GlyphRun glyphRun, FontTables tables,
      float emScale, float hScaledPointSize)
    {
      int glyphCount = glyphRun.GlyphCount;
      PathBuilder pathBuilder = new PathBuilder(glyphCount << 1, false);
      var glyphLoader = tables.GlyfDrawData;
      var vmtxTable = tables.VmtxData;

      if (glyphLoader == null)
      {
        tables.LoadTables(TableTag.GlyfDraw, TableTag.vmtx);
        glyphLoader = tables.GlyfDrawData;
        vmtxTable = tables.VmtxData;
      }
      else if (vmtxTable == null && tables.Font.HasVmtxTable)
      {
        tables.LoadTables(TableTag.vmtx);
        vmtxTable = tables.VmtxData;

      }

      var gr = glyphRun.FirstGlyph;
      int usVertAdvance = tables.Font.VerticalAdvance;
      float startCoordinatesForY = 0;
      for (int i = 0; i < glyphCount; i++)
      {
        // The segment is ClusterIndex units long and centered on the placement: ClusterIndex 1000
        // at emScale 0.01 runs from x -5 to 5 when XPlacement is 0.
        int shift = gr.ClusterIndex;
        int shiftFromCenter = -shift / 2;
        int glyphIndex = gr.GlyphIndex;
        var glyph = glyphLoader.Glyphs[glyphIndex];
        if (glyph != null)
        {
          if (vmtxTable != null)
          {
            usVertAdvance = vmtxTable.GetTopSideBearing(glyphIndex) + glyph.YMax;
          }

          float x = (gr.XPlacement + shiftFromCenter) * emScale;
          // The line is raised by hScaledPointSize above the glyph's origin.
          float y = (gr.YPlacement + usVertAdvance) * emScale + startCoordinatesForY - hScaledPointSize;

          //line parameters
          pathBuilder.BeginFigure(x, y);
          float shft = shift * emScale;
          float xData = shft + x;
          pathBuilder.AddLine(xData, y);

          // Left open so it stays a line segment rather than a closed shape.
          pathBuilder.EndFigure(false);
        }
        // Advances accumulate for null glyphs too, keeping later segments aligned.
        startCoordinatesForY += emScale * gr.GlyphAdvance;
        gr = gr.NextGlyph;
      }
      return pathBuilder;
    }

    /// <summary>
    /// CFF or CFF2 counterpart of BuildGlyphLinePath: one centered horizontal segment per glyph, at
    /// a y derived as in BuildVerticalCffPath.
    /// </summary>
    private static PathBuilder BuildVerticalCffLinePath(GlyphRun glyphRun, FontTables tables,
     float emScale, float hScaledPointSize)
    {
      int glyphCount = glyphRun.GlyphCount;
      PathBuilder pathBuilder = new PathBuilder(glyphCount << 1, false);
      CffTable cff = tables.CffData;
      var cff2Table = tables.Cff2Data;

      var vorgTable = tables.VorgData;
      var vmtxTable = tables.VmtxData;

      // Table loading follows the same order as BuildVerticalCffPath.
      if (cff2Table == null && tables.Font.HasCff2Table)
      {
        tables.LoadTables(TableTag.CFF2, TableTag.VORG, TableTag.vmtx);
        cff2Table = tables.Cff2Data;
        vorgTable = tables.VorgData;
        vmtxTable = tables.VmtxData;
      }
      else if (cff == null)
      {
        tables.LoadTables(TableTag.CFF, TableTag.VORG, TableTag.vmtx);
        cff = tables.CffData;
        vorgTable = tables.VorgData;
        vmtxTable = tables.VmtxData;
      }
      else
      {
        if (vorgTable == null && tables.Font.HasVorgTable)
        {
          tables.LoadTables(TableTag.VORG);
          vorgTable = tables.VorgData;
        }
        if (vmtxTable == null && tables.Font.HasVmtxTable)
        {
          tables.LoadTables(TableTag.vmtx);
          vmtxTable = tables.VmtxData;
        }
      }

      var gr = glyphRun.FirstGlyph;
      float startCoordinatesForY = 0;
      for (int i = 0; i < glyphCount; i++)
      {
        int shift = gr.ClusterIndex;
        int shiftFromCenter = -shift / 2;
        ushort glyphIndex = gr.GlyphIndex;
        float y;
        if (cff2Table != null)
        {
          CffFont.CharString2 charStr = cff2Table.CharStrings2[glyphIndex];
          charStr.GetCommands(cff2Table);

          y = charStr.Top;
        }
        else
        {
          CffTable.CharString charStr = cff.CharStrings[glyphIndex];
          charStr.GetCommands(cff);

          y = charStr.YMax;
        }
        // The same precedence applies: VORG origin, else top plus vmtx side bearing, else the
        // font's VerticalAdvance.
        if (vorgTable != null)
        {
          y = vorgTable.GetOriginY(glyphIndex);
        }
        else if (vmtxTable != null)
        {
          y += vmtxTable.GetTopSideBearing(glyphIndex);
        }
        else
        {
          y = tables.Font.VerticalAdvance;
        }
        float x = (gr.XPlacement + shiftFromCenter) * emScale;
        // The line sits hScaledPointSize above the glyph's scaled origin.
        y = (gr.YPlacement + y) * emScale + startCoordinatesForY - hScaledPointSize;
        // Every glyph gets a segment here; there is no null check as in the glyf version.
        pathBuilder.BeginFigure(x, y);

        float shft = shift * emScale;
        float xData = shft + x;
        pathBuilder.AddLine(xData, y);

        pathBuilder.EndFigure(false);

        startCoordinatesForY += emScale * gr.GlyphAdvance;
        gr = gr.NextGlyph;
      }
      return pathBuilder;
    }

    /// <summary>
    /// Converts a charstring command list into figures: FloatRect is a cubic with controls (Width,
    /// Height) and (X, Y) ending at (First, Second), Extent is a line to (First, Second), Offset2
    /// is a move; other types are skipped.
    /// </summary>
    private static void AppendGlyphCommands(FloatPair[] iopenTypeGlyphs, PathBuilder pathBuilder,
      float emScale, float scaledPlusXPlacement, float scaledMinusYPlacement)
    {
      for (int i = 0; i < iopenTypeGlyphs.Length; i++)
      {
        FloatPair openTypeGlyph = iopenTypeGlyphs[i];

        // Each point maps to x times emScale plus the x origin and the y origin minus y times
        // emScale, flipping y: point (100, 200) at emScale 0.01 with origin (5, 10) becomes (6,
        // 8).
        if (openTypeGlyph is FloatRect cubic)
        {
          pathBuilder.AddCubicBezier(new System.Drawing.PointF(cubic.Width * emScale + scaledPlusXPlacement, scaledMinusYPlacement - cubic.Height * emScale),
            new System.Drawing.PointF(cubic.X * emScale + scaledPlusXPlacement, scaledMinusYPlacement - cubic.Y * emScale),
            new System.Drawing.PointF(cubic.First * emScale + scaledPlusXPlacement, scaledMinusYPlacement - cubic.Second * emScale));
          continue;
        }

        if (openTypeGlyph is Extent line)
        {
          pathBuilder.AddLine(line.First * emScale + scaledPlusXPlacement, scaledMinusYPlacement - line.Second * emScale);
          continue;
        }

        // A move closes the current figure if it has segments or cancels it if it has none, so a
        // lone move point never leaves an empty figure.
        if (openTypeGlyph is Offset2)
        {
          if (pathBuilder.FigureStarted)
          {
            if (pathBuilder.FigureHasSegments)
            {
              pathBuilder.EndFigure(true);
            }
            else
            {
              pathBuilder.CancelFigure();
            }
          }
          pathBuilder.BeginFigure(openTypeGlyph.First * emScale + scaledPlusXPlacement, scaledMinusYPlacement - openTypeGlyph.Second * emScale);

          continue;
        }
      }
      // The last figure gets the same close-or-cancel treatment, so the builder has no open figure
      // on return.
      if (pathBuilder.FigureStarted)
      {
        if (pathBuilder.FigureHasSegments)
        {
          pathBuilder.EndFigure(true);
        }
        else
        {
          pathBuilder.CancelFigure();
        }
      }
    }

    /// <summary>
    /// CFF counterpart of DrawColorGlyphRun with the same horizontal layout and COLR layering,
    /// drawing outlines through DrawGlyphById.
    /// </summary>
    private void DrawColorGlyphRunCff(GlyphRun glyphRun, FontTables tables, float emScale, uint foreground,
      CpalPalette colorScheme,
      Matrix3x2 containerTransfrom, Pen containerPen)
    {
      int glyphCount = glyphRun.GlyphCount;
      //okay as is, clear per path
      PathBuilder pathBuilder = new PathBuilder(16, false);

      var colrTable = tables.ColrData;

      // CFF, CFF2 and COLR are loaded together when COLR is missing.
      if (colrTable == null)
      {
        tables.LoadTables(TableTag.CFF, TableTag.CFF2, TableTag.COLR);
        colrTable = tables.ColrData;
      }

      var layers = colrTable.LayerRecords;
      uint[] colors = colorScheme.Colors;
      int numColors = colors.Length;

      var gr = glyphRun.FirstGlyph;
      float x = 0;

      bool rtl = glyphRun.RightToLeft;
      for (int i = 0; i < glyphCount; i++)
      {
        float xStart = x;
        float xPlacement = emScale * gr.XPlacement;
        if (!rtl)
        {
          x += emScale * gr.GlyphAdvance;
        }
        else
        {
          x -= emScale * gr.GlyphAdvance;
          xStart -= emScale * gr.RunIndex;
          xPlacement = -xPlacement;
        }
        xStart += xPlacement;

        float yStart = -emScale * gr.YPlacement;

        int layerIndex = colrTable.FindBaseGlyphIndex(gr.GlyphIndex);
        if (layerIndex < 0)
        {
          // The glyph is advanced before continue, because that skips the advance at the bottom of
          // the loop.
          DrawGlyphById(tables, gr.GlyphIndex,
            pathBuilder, emScale, xStart, yStart, foreground, containerTransfrom,
            containerPen);
          gr = gr.NextGlyph;
          continue;
        }

        //DrawGlyphLayered;
        var lr = colrTable.BaseGlyphRecords[layerIndex];
        int llo = lr.FirstLayerIndex;
        int ln = lr.LayerCount;
        for (int j = llo, le = llo + ln; j < le; j++)
        {
          var lyr = layers[j];
          int colorIndex = lyr.PaletteIndex;
          uint color;
          if (colorIndex == 0xffff)
          {
            color = foreground;
          }
          else if (colorIndex < numColors)
          {
            color = colors[colorIndex];
          }
          else
          {
            // An out-of-range palette index throws here, stopping the rest of the run.
            throw new Exception(string.Format(ColorIndexOutOfBounds, colorIndex, numColors));
          }

          // Layer glyph ids are filled with their palette color and no pen.
          DrawGlyphById(tables, lyr.GlyphId,
          pathBuilder, emScale, xStart, yStart, color, containerTransfrom, null);
        }
        gr = gr.NextGlyph;
      }
    }

    /// <summary>
    /// Vertical CFF color rendering: each glyph's origin is derived as in BuildVerticalCffPath,
    /// then the glyph is drawn plainly or layered as in DrawColorGlyphRunCff.
    /// </summary>
    private void DrawVerticalColorGlyphRunCff(GlyphRun glyphRun, FontTables tables, float emScale, uint foreground,
      CpalPalette palette, Matrix3x2 containerTransfrom, Pen blurPen)
    {
      int glyphCount = glyphRun.GlyphCount;
      PathBuilder pathBuilder = new PathBuilder(12, false);
      var cff = tables.CffData;
      var cff2Table = tables.Cff2Data;
      var vorgTable = tables.VorgData;
      var vmtxTable = tables.VmtxData;
      var colrTable = tables.ColrData;

      // When COLR is missing, all five tables are loaded at once; otherwise only VORG and vmtx are
      // added if the font has them.
      if (colrTable == null)
      {
        tables.LoadTables(TableTag.CFF, TableTag.CFF2, TableTag.VORG,
          TableTag.vmtx, TableTag.COLR);
        cff = tables.CffData;
        cff2Table = tables.Cff2Data;
        vorgTable = tables.VorgData;
        vmtxTable = tables.VmtxData;
        colrTable = tables.ColrData;
      }
      else
      {
        if (vorgTable == null && tables.Font.HasVorgTable)
        {
          tables.LoadTables(TableTag.VORG);
          vorgTable = tables.VorgData;
        }
        if (vmtxTable == null && tables.Font.HasVmtxTable)
        {
          tables.LoadTables(TableTag.vmtx);
          vmtxTable = tables.VmtxData;
        }
      }

      var layers = colrTable.LayerRecords;
      uint[] colors = palette.Colors;
      int numColors = colors.Length;

      var gr = glyphRun.FirstGlyph;
      int shift = 0;
      float startCoordinatesForY = 0;
      for (int i = 0; i < glyphCount; i++)
      {
        if ((gr.Flags & GlyphFlags.EmulatedUpright) != 0)
        {
          // As in the other vertical paths, the shift persists for later glyphs once set.
          shift = -gr.ClusterIndex / 2;
        }
        ushort glyphIndex = gr.GlyphIndex;
        float y0;
        if (cff2Table != null)
        {
          CffFont.CharString2 charStr = cff2Table.CharStrings2[glyphIndex];
          charStr.GetCommands(cff2Table);

          y0 = charStr.Top;
        }
        else
        {
          CffTable.CharString charStr = cff.CharStrings[glyphIndex];
          charStr.GetCommands(cff);
          y0 = charStr.YMax;
        }
        // The top comes from VORG, else the charstring top plus vmtx side bearing, else the font's
        // VerticalAdvance.
        if (vorgTable != null)
        {
          y0 = vorgTable.GetOriginY(glyphIndex);
        }
        else if (vmtxTable != null)
        {
          y0 += vmtxTable.GetTopSideBearing(glyphIndex);
        }
        else
        {
          y0 = tables.Font.VerticalAdvance;
        }
        float x = (gr.XPlacement + shift) * emScale;
        // The running advance sum places each glyph below the previous one.
        float y = (gr.YPlacement + y0) * emScale + startCoordinatesForY;

        //DrawOutline
        int layerIndex = colrTable.FindBaseGlyphIndex(glyphIndex);
        if (layerIndex < 0)
        {
          DrawGlyphById(tables, glyphIndex, pathBuilder, emScale,
            x, y, foreground, containerTransfrom,
            blurPen);
        }
        else
        {
          //DrawGlyphLayered;
          var lr = colrTable.BaseGlyphRecords[layerIndex];
          int llo = lr.FirstLayerIndex;
          int ln = lr.LayerCount;
          for (int j = llo, le = llo + ln; j < le; j++)
          {
            var lyr = layers[j];
            int colorIndex = lyr.PaletteIndex;
            uint color;
            if (colorIndex == 0xffff)
            {
              color = foreground;
            }
            else if (colorIndex < numColors)
            {
              color = colors[colorIndex];
            }
            else
            {
              throw new Exception(string.Format(ColorIndexOutOfBounds, colorIndex, numColors));
            }

            DrawGlyphById(tables, lyr.GlyphId, pathBuilder, emScale,
              x, y, color, containerTransfrom, null);
          }
        }
        startCoordinatesForY += emScale * gr.GlyphAdvance;
        gr = gr.NextGlyph;
      }
    }

    /// <summary>
    /// Fills one CFF or CFF2 glyph by id at (x, y), using CFF2 when loaded; with a pen, the widened
    /// outline is united with the fill as in DrawGlyphPath.
    /// </summary>
    private void DrawGlyphById(FontTables tables, int glyphIndex,
      PathBuilder pathBuilder, float emScale, float x, float y, uint foreground,
      Matrix3x2 containerTransfrom, Pen blurPen)
    {
      // The builder is shared across the caller's run, so it is emptied before this glyph's
      // commands are appended.
      pathBuilder.Clear();
      FloatPair[] iopenTypeGlyphs;
      var cff2Table = tables.Cff2Data;
      if (cff2Table != null)
      {
        CffFont.CharString2 charStr = cff2Table.CharStrings2[glyphIndex];
        iopenTypeGlyphs = charStr.GetCommands(cff2Table);
      }
      else
      {
        CffTable.CharString charStr = tables.CffData.CharStrings[glyphIndex];
        iopenTypeGlyphs = charStr.GetCommands(tables.CffData);
      }

      AppendGlyphCommands(iopenTypeGlyphs, pathBuilder,
        emScale, x, y);

      // Conversion applies the container transform, so the commands above stay in run-local
      // coordinates.
      GraphicsPath gp = pathBuilder.ToPath(FillMode.Winding, containerTransfrom);

      if (blurPen == null)
      {
        FillPath(gp, foreground);
      }
      else
      {
        // The pen's widened outline plus the original fill forms the filled region.
        Region region = new Region(gp.Widen(blurPen), false);
        region.CombineWithPath(gp, RegionCombineMode.Union, false);
        FillRegion(region, foreground);
      }
    }
  }
}
