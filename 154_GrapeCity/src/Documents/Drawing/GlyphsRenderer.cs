/*
 * Turns runs of glyph indices from three font kinds (Font, CffTable, Type1Font) into IPath
 * outlines and fills them on a GcGraphics, either horizontally or in a vertical column. The
 * DrawGlyphs and DrawVertGlyphs entry points save the graphics transform, then either fill one
 * path built for the whole run with CreateGlyphsPath or CreateVertGlyphsPath, or, when the
 * graphics has a glyph path cache, fill each glyph's cached path under its own translation. Every
 * entry point restores the saved transform at the end. The BuildGlyphsPath and BuildVertGlyphsPath
 * methods place glyphs by summing advances. Quadratic glyf outlines, hinted or not, are walked by
 * the AddAD helpers, and cubic CFF and Type1 commands are replayed by AddCFFGlyphToPath. The only
 * shared state is the static kmp scale.
 */
using System;
using System.Runtime.InteropServices;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.OpenType;
using SD = System.Drawing;
using GrapeCity.Documents.Text;
using System.Numerics;
using System.Linq;
using System.ComponentModel;
using GC = GrapeCity.Documents.Drawing.GcGraphics;
using DP = GrapeCity.Documents.Drawing;
using TT = GrapeCity.Documents.Text;
using Q = GrapeCity.Documents.OpenType;
using DS = System.Drawing;

namespace GrapeCity.Documents.Drawing
{
  /// <summary>
  /// For drawing glyphs in GcGraphics
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  internal static class GlyphsRenderer
  {
    /// <summary>
    /// Multiplier applied to every outline scale factor below; at 1.0 it leaves the per-font
    /// scales, such as 1 / UnitsPerEm, unchanged.
    /// </summary>
    private static float kmp = 1.0f;

    // paths building
    //----------------
    private static void AddADGlyphToPath(GlyphLoader.GlyphBase g, IPath path, float fs, float dx, float dy)
    {
      // Converts a quadratic glyf outline into closed figures. Each point is scaled by fs and
      // shifted by (dx, dy), and y is negated, so the font's y-up coordinates come out y-down in
      // the path. EnsureLoaded is called before Contours and OnCurveBits are read.
      g.EnsureLoaded();
      GlyphLoader.ContourRange[] l_contourBoundaries = g.Contours;
      uint[] l_flags = g.OnCurveBits;
      // Each contour covers point indices startPoint..endPoint inclusive and becomes one closed
      // figure.
      for (int i = 0; i < l_contourBoundaries.Length; i++)
      {
        var cb = l_contourBoundaries[i];
        int i0 = cb.startPoint;
        int i2 = cb.endPoint;

        float xx, yy;

        // Chooses the figure's start. If the first point is on-curve, start there and skip it in
        // the loop. Otherwise, if the last point is on-curve, start there and drop it from the
        // loop's end. Otherwise both are control points, and the start is their midpoint, the
        // on-curve point they imply.
        if (CoreUtilities.GetBit(l_flags, i0))
        {
          // contour starts from a point on curve
          xx = dx + g.GetX(i0) * fs;
          yy = dy - g.GetY(i0) * fs;
          ++i0;
        }
        else if (CoreUtilities.GetBit(l_flags, i2))
        {
          // contour starts from a control point
          xx = dx + g.GetX(i2) * fs;
          yy = dy - g.GetY(i2) * fs;
          --i2;
        }
        else
        {
          // contour starts from the middle of curve
          xx = dx + (g.GetX(i0) + g.GetX(i2)) * fs / 2f;
          yy = dy - (g.GetY(i0) + g.GetY(i2)) * fs / 2f;
        }

        path.BeginFigure(new SD.PointF(xx, yy));

        float x3, y3;
        // Example with flags on, off, off, on for points 0..3: start at p0 and loop from 1. p1 is
        // followed by control p2, so the curve ends at the midpoint of p1 and p2. p2 is followed
        // by on-curve p3, so the curve ends at p3, and ++k skips 3. The figure is then closed.
        for (int k = i0; k <= i2; ++k)
        {
          // point coordinates                
          float x2 = dx + g.GetX(k) * fs;
          float y2 = dy - g.GetY(k) * fs;

          if (CoreUtilities.GetBit(l_flags, k))
          {
            // on-curve
            path.AddLine(new SD.PointF(x2, y2));
          }
          else
          {
            // control point
            if (k < i2)
            {
              // The neighbour decides where the curve ends. An on-curve neighbour is the end
              // itself and is consumed by ++k. A control neighbour means the end is the implied
              // midpoint between the two controls.
              x3 = dx + g.GetX(k + 1) * fs;
              y3 = dy - g.GetY(k + 1) * fs;
              if (CoreUtilities.GetBit(l_flags, k + 1))
              {
                path.AddQuadraticBezier(new SD.PointF(x2, y2), new SD.PointF(x3, y3));
                ++k;
              }
              else
              {
                path.AddQuadraticBezier(new SD.PointF(x2, y2), new SD.PointF((x2 + x3) / 2f, (y2 + y3) / 2f));
              }
            }
            else
            {
              // A control point at the end of the range curves back to the figure's start, which
              // closes the wrap-around of the contour.
              path.AddQuadraticBezier(new SD.PointF(x2, y2), new SD.PointF(xx, yy));
            }
          }
        }
        path.EndFigure(FigureEnd.Closed);
      }
    }
    /// <summary>
    /// Replays cubic outline commands, choosing each command by the runtime type of its FloatPair.
    /// Offset2 starts a figure, Extent adds a line and FloatRect adds a cubic Bezier. Every point
    /// maps to (First * xScale + x, Second * yScale + y), and other subtypes are ignored.
    /// </summary>
    private static void AddCFFGlyphToPath(FloatPair[] points, IPath path, float xScale, float yScale, float x, float y)
    {
      for (int i = 0; i < points.Length; i++)
      {
        var p = points[i];
        switch (p)
        {
          case FloatRect c:
            // The three Bezier points come from Width/Height, then X/Y, then First/Second of the
            // FloatRect, each with the same scale and offset.
            path.AddBezier(new SD.PointF(c.Width * xScale + x, c.Height * yScale + y),
              new SD.PointF(c.X * xScale + x, c.Y * yScale + y),
              new SD.PointF(c.First * xScale + x, c.Second * yScale + y));
            break;
          case Extent _:
            path.AddLine(new SD.PointF(p.First * xScale + x, p.Second * yScale + y));
            break;
          case Offset2 _:
            // A new start closes the open figure if it has segments and cancels it if it holds
            // only a start point, so bare moves leave no empty figures.
            if (path.FigureStarted)
            {
              if (path.FigureHasSegments)
                path.EndFigure(FigureEnd.Closed);
              else
                path.CancelFigure();
            }
            path.BeginFigure(new SD.PointF(p.First * xScale + x, p.Second * yScale + y));
            break;
        }
      }
      // The last figure has no Offset2 after it, so it is finished here by the same rule.
      if (path.FigureStarted)
      {
        if (path.FigureHasSegments)
          path.EndFigure(FigureEnd.Closed);
        else
          path.CancelFigure();
      }
    }
    /// <summary>
    /// Lays glyphs along x with hinted outlines, starting at 0 and adding each advance after its
    /// glyph. A glyph whose contours are null draws nothing but still moves the pen.
    /// </summary>
    private static void AddGlyphToPathWithHinting(HintingInterpreter hinter, IPath path, FontTables tables, ushort[] glyphs, float[] glyphAdvances, int length)
    {
      float dx = 0f;

      for (int i = 0; i < length; i++)
      {
        // GetGlyphContours is given the interpreter, and AddADGlyphToPathWithHinting then reads
        // points and flags from that same interpreter, so the two calls stay paired for each
        // glyph.
        var contours = GC.GetGlyphContours(tables, glyphs[i], hinter);
        if (contours != null)
          AddADGlyphToPathWithHinting(hinter, path, contours, dx, 0f);
        dx += glyphAdvances[i];
      }
    }
    /// <summary>
    /// Vertical counterpart: glyph i is placed at (-glyphVx[i], dy + glyphVy[i]), and dy grows by
    /// each advance, so glyphs stack toward increasing path y.
    /// </summary>
    private static void AddVertGlyphToPathWithHinting(HintingInterpreter hinter, IPath path, FontTables tables, ushort[] glyphs, float[] glyphAdvances, float[] glyphVx, float[] glyphVy, int length)
    {
      float dy = 0f;

      for (int i = 0; i < length; i++)
      {
        var contours = GC.GetGlyphContours(tables, glyphs[i], hinter);
        if (contours != null)
          AddADGlyphToPathWithHinting(hinter, path, contours, -glyphVx[i], dy + glyphVy[i]);
        dy += glyphAdvances[i];
      }
    }
    /// <summary>
    /// Same contour walk as AddADGlyphToPath, but points come from the interpreter's
    /// Zone1OriginalPoints and the on-curve test uses TouchFlags bits. The 0.01 factor is the
    /// reciprocal of the size 100 that the build methods pass to Acquire and Initialize.
    /// </summary>
    private static void AddADGlyphToPathWithHinting(HintingInterpreter hinter, IPath path, GlyphLoader.ContourRange[] contours, float dx, float dy)
    {
      uint[] flags = hinter.TouchFlags;
      SD.PointF[] points = hinter.Zone1OriginalPoints;
      for (int i = 0; i < contours.Length; i++)
      {
        var cb = contours[i];
        int i0 = cb.startPoint;
        int i2 = cb.endPoint;

        float xx, yy;

        // Start-point choice is identical to the unhinted walk: first point, last point, or the
        // midpoint of the two.
        if (CoreUtilities.GetBit(flags, i0))
        {
          // contour starts from a point on curve
          var p0 = points[i0];
          xx = dx + p0.X * 0.01f;
          yy = dy - p0.Y * 0.01f;
          ++i0;
        }
        else if (CoreUtilities.GetBit(flags, i2))
        {
          // contour starts from a control point
          var p0 = points[i2];
          xx = dx + p0.X * 0.01f;
          yy = dy - p0.Y * 0.01f;
          --i2;
        }
        else
        {
          // contour starts from the middle of curve
          var p0 = points[i0];
          var p2 = points[i2];
          xx = dx + (p0.X + p2.X) * 0.01f * 0.5f;
          yy = dy - (p0.Y + p2.Y) * 0.01f * 0.5f;
        }

        path.BeginFigure(new SD.PointF(xx, yy));

        float x3, y3;
        for (int k = i0; k <= i2; ++k)
        {
          // point coordinates                
          var p1 = points[k];
          float x2 = dx + p1.X * 0.01f;
          float y2 = dy - p1.Y * 0.01f;

          if (CoreUtilities.GetBit(flags, k))
          {
            // on-curve
            path.AddLine(new SD.PointF(x2, y2));
          }
          else
          {
            // control point
            if (k < i2)
            {
              var p2 = points[k + 1];
              x3 = dx + p2.X * 0.01f;
              y3 = dy - p2.Y * 0.01f;
              if (CoreUtilities.GetBit(flags, k + 1))
              {
                path.AddQuadraticBezier(new SD.PointF(x2, y2), new SD.PointF(x3, y3));
                ++k;
              }
              else
              {
                path.AddQuadraticBezier(new SD.PointF(x2, y2), new SD.PointF((x2 + x3) / 2f, (y2 + y3) / 2f));
              }
            }
            else
            {
              // A trailing control point curves back to the figure's start.
              path.AddQuadraticBezier(new SD.PointF(x2, y2), new SD.PointF(xx, yy));
            }
          }
        }
        path.EndFigure(FigureEnd.Closed);
      }
    }


    // entry points
    //------------
    public static void DrawGlyphs(GC g, Text.Font font, ushort[] glyphs, float[] glyphAdvances, string[] glyphUtf16, int length, SD.Color color, Matrix3x2 matrix)
    {
      // flip y/down
      var save = g.GetTransformInternal();
      // iMat starts as a y flip (M22 = -1). Multiplied as iMat then matrix, it reverses the y
      // negation done by the path builders, and its M31/M32 carry per-glyph offsets in run space
      // before matrix applies.
      var iMat = Matrix3x2.Identity;
      iMat.M22 = -1;
      // With no cache, the whole run becomes one temporary path that is disposed after filling.
      // Otherwise each glyph's path is taken from the cache, which keeps one dictionary per font
      // object.
      var cache = g.GetGlyphPathCache();
      if (cache == null)
      {
        // draw with path
        using (var path = g.CreateGlyphsPath(font, glyphs, glyphAdvances, length))
        {
          g.SetTransformInternal(Matrix3x2.Multiply(iMat, matrix));
          g.FillPath(path, color);
        }
      }
      else
      {
        // draw with cached paths
        GC.SanitizeGlyphs(font, glyphs, length);
        // The cache builds each glyph alone with a zero advance, so its path sits at the origin
        // and placement comes only from the transform. Example with advances 0.5 and 0.6: three
        // glyphs are filled at M31 = 0, 0.5 and 1.1.
        for (int i = 0; i < length; i++)
        {
          g.SetTransformInternal(Matrix3x2.Multiply(iMat, matrix));
          var path = cache.GetGlyphPath(g, font, glyphs[i]);
          g.FillPath(path, color);
          iMat.M31 += glyphAdvances[i];
        }
      }
      // Both branches overwrite the transform, so the saved one is put back here.
      g.SetTransformInternal(save);
    }
    /// <summary>
    /// Same flow as the Font overload; cache entries are keyed by this CffTable object.
    /// </summary>
    public static void DrawGlyphs(GC g, Text.CffTable font, ushort[] glyphs, float[] glyphAdvances, string[] glyphUtf16, int length, SD.Color color, Matrix3x2 matrix)
    {
      // flip y/down
      var save = g.GetTransformInternal();
      var iMat = Matrix3x2.Identity;
      iMat.M22 = -1;
      var cache = g.GetGlyphPathCache();
      if (cache == null)
      {
        // draw with paths
        using (var path = g.CreateGlyphsPath(font, glyphs, glyphAdvances, length))
        {
          g.SetTransformInternal(Matrix3x2.Multiply(iMat, matrix));
          g.FillPath(path, color);
        }
      }
      else
      {
        // draw with cached paths
        GC.SanitizeGlyphs(font, glyphs, length);
        for (int i = 0; i < length; i++)
        {
          g.SetTransformInternal(Matrix3x2.Multiply(iMat, matrix));
          var path = cache.GetGlyphPath(g, font, glyphs[i]);
          g.FillPath(path, color);
          iMat.M31 += glyphAdvances[i];
        }
      }
      g.SetTransformInternal(save);
    }
    /// <summary>
    /// Same flow as the Font overload; cache entries are keyed by this Type1Font object.
    /// </summary>
    public static void DrawGlyphs(GC g, Text.Type1Font font, ushort[] glyphs, float[] glyphAdvances, string[] glyphUtf16, int length, SD.Color color, Matrix3x2 matrix)
    {
      // flip y/down
      var save = g.GetTransformInternal();
      var iMat = Matrix3x2.Identity;
      iMat.M22 = -1;
      var cache = g.GetGlyphPathCache();
      if (cache == null)
      {
        // draw with paths
        using (var path = g.CreateGlyphsPath(font, glyphs, glyphAdvances, length))
        {
          g.SetTransformInternal(Matrix3x2.Multiply(iMat, matrix));
          g.FillPath(path, color);
        }
      }
      else
      {
        // draw with cached paths
        GC.SanitizeGlyphs(font, glyphs, length);
        for (int i = 0; i < length; i++)
        {
          g.SetTransformInternal(Matrix3x2.Multiply(iMat, matrix));
          var path = cache.GetGlyphPath(g, font, glyphs[i]);
          g.FillPath(path, color);
          iMat.M31 += glyphAdvances[i];
        }
      }
      g.SetTransformInternal(save);
    }

    public static void DrawVertGlyphs(GC g, Text.Font font, ushort[] glyphs, float[] glyphAdvances, float[] glyphVx, float[] glyphVy, string[] glyphUtf16, int length, SD.Color color, Matrix3x2 matrix)
    {
      // flip y/down
      var save = g.GetTransformInternal();
      var iMat = Matrix3x2.Identity;
      iMat.M22 = -1;
      var cache = g.GetGlyphPathCache();
      if (cache == null)
      {
        // draw with paths
        using (var path = g.CreateVertGlyphsPath(font, glyphs, glyphAdvances, glyphVx, glyphVy, length))
        {
          g.SetTransformInternal(Matrix3x2.Multiply(iMat, matrix));
          g.FillPath(path, color);
        }
      }
      else
      {
        // draw with cached paths
        GC.SanitizeGlyphs(font, glyphs, length);
        float dy = 0f;
        for (int i = 0; i < length; i++)
        {
          // M31 and M32 are assigned, not accumulated, for each glyph. Signs are the reverse of
          // BuildVertGlyphsPath because there the offset is added before the flip. A built point
          // (x, y + D + vy) maps to (x - vx, -y - D - vy), where D is the sum of earlier advances.
          // Here the origin path maps to (x - vx, -y + dy - vy) with dy = -D, which is the same
          // place.
          iMat.M31 = -glyphVx[i];
          iMat.M32 = dy - glyphVy[i];
          g.SetTransformInternal(Matrix3x2.Multiply(iMat, matrix));
          var path = cache.GetGlyphPath(g, font, glyphs[i]);
          g.FillPath(path, color);
          dy -= glyphAdvances[i];
        }
      }
      g.SetTransformInternal(save);
    }
    /// <summary>
    /// Same per-glyph placement as the Font overload of DrawVertGlyphs.
    /// </summary>
    public static void DrawVertGlyphs(GC g, Text.CffTable font, ushort[] glyphs, float[] glyphAdvances, float[] glyphVx, float[] glyphVy, string[] glyphUtf16, int length, SD.Color color, Matrix3x2 matrix)
    {
      // flip y/down
      var save = g.GetTransformInternal();
      var iMat = Matrix3x2.Identity;
      iMat.M22 = -1;
      var cache = g.GetGlyphPathCache();
      if (cache == null)
      {
        // draw with paths
        using (var path = g.CreateVertGlyphsPath(font, glyphs, glyphAdvances, glyphVx, glyphVy, length))
        {
          g.SetTransformInternal(Matrix3x2.Multiply(iMat, matrix));
          g.FillPath(path, color);
        }
      }
      else
      {
        // draw with cached paths
        GC.SanitizeGlyphs(font, glyphs, length);
        float dy = 0f;
        for (int i = 0; i < length; i++)
        {
          iMat.M31 = -glyphVx[i];
          iMat.M32 = dy - glyphVy[i];
          g.SetTransformInternal(Matrix3x2.Multiply(iMat, matrix));
          var path = cache.GetGlyphPath(g, font, glyphs[i]);
          g.FillPath(path, color);
          dy -= glyphAdvances[i];
        }
      }
      g.SetTransformInternal(save);
    }
    /// <summary>
    /// Same per-glyph placement as the Font overload of DrawVertGlyphs.
    /// </summary>
    public static void DrawVertGlyphs(GC g, Text.Type1Font font, ushort[] glyphs, float[] glyphAdvances, float[] glyphVx, float[] glyphVy, string[] glyphUtf16, int length, SD.Color color, Matrix3x2 matrix)
    {
      // flip y/down
      var save = g.GetTransformInternal();
      var iMat = Matrix3x2.Identity;
      iMat.M22 = -1;
      var cache = g.GetGlyphPathCache();
      if (cache == null)
      {
        // draw with paths
        using (var path = g.CreateVertGlyphsPath(font, glyphs, glyphAdvances, glyphVx, glyphVy, length))
        {
          g.SetTransformInternal(Matrix3x2.Multiply(iMat, matrix));
          g.FillPath(path, color);
        }
      }
      else
      {
        // draw with cached paths
        GC.SanitizeGlyphs(font, glyphs, length);
        float dy = 0f;
        for (int i = 0; i < length; i++)
        {
          iMat.M31 = -glyphVx[i];
          iMat.M32 = dy - glyphVy[i];
          g.SetTransformInternal(Matrix3x2.Multiply(iMat, matrix));
          var path = cache.GetGlyphPath(g, font, glyphs[i]);
          g.FillPath(path, color);
          dy -= glyphAdvances[i];
        }
      }
      g.SetTransformInternal(save);
    }

    // paths buid methods
    //-------------------
    //
    public static void BuildGlyphsPath(IPath path, Text.Font font, ushort[] glyphs, float[] glyphAdvances, int length)
    {
      // Every build method sets the winding fill mode before adding any figure.
      path.SetFillMode(FillMode.Winding);
      // Non-PostScript fonts use quadratic glyf outlines, hinted when an interpreter is usable and
      // unhinted otherwise. PostScript fonts use CFF2 or CFF charstrings.
      if (font.PostScript == false)
      {
        bool noScalerDrawing = false;
        if (font.EnableHinting)
        {
          // we may draw with hinting
          var tables = font.CreateFontTables();
          // An interpreter for this font at size 100 is requested first, and a new one is built
          // when none is returned. A throw from Initialize invalidates that instance. A throw from
          // the constructor leaves hinter null, so hinting is skipped.
          var hinter = HintingInterpreter.Acquire(font, 100);
          if (hinter == null)
          {
            try
            {
              hinter = new HintingInterpreter(tables);
              hinter.Initialize(100); // size
            }
            catch (Exception)
            {
              if (hinter != null)
                hinter.Invalidate();
            }
          }

          if (hinter != null)
          {
            try
            {
              // An invalidated interpreter is not used, and noScalerDrawing stays false, so the
              // unhinted walk below runs.
              if (!hinter.IsInvalidated)
              {
                GC.EnsureFontTables(tables);
                AddGlyphToPathWithHinting(hinter, path, tables, glyphs, glyphAdvances, length);
                noScalerDrawing = true;
              }
            }
            finally
            {
              // The interpreter is handed to CacheInstance in every case, including when it is
              // invalidated or when drawing threw.
              hinter.CacheInstance(font);
            }
          }
        }

        // old method
        if (!noScalerDrawing)
        {
          var peTableDraw = font.CreateFontTables(TT.TableTag.GlyfDraw).GlyfDrawData;
          // fs maps font units to em: with UnitsPerEm 2048, fs = 1/2048, and a coordinate of 1024
          // becomes 0.5.
          float fs = kmp / font.UnitsPerEm;

          float dx = 0f;
          for (int i = 0; i < length; ++i)
          {
            // A null glyph entry draws nothing, but its advance is still added.
            var g = peTableDraw.Glyphs[glyphs[i]];
            if (g != null)
              AddADGlyphToPath(g, path, fs, dx, 0);
            dx += glyphAdvances[i];
          }
        }
      }
      else
      {
        // post script
        // draw type 1 char strings converted to CFF format
        var tables = font.CreateFontTables(TT.TableTag.CFF, TT.TableTag.CFF2);
        var cff = tables.CffData;
        var cff2 = tables.Cff2Data;
        float fs = kmp / font.UnitsPerEm;

        float dx = 0f;
        for (int i = 0; i < length; ++i)
        {
          FloatPair[] path2;
          // CFF2 charstrings are used when that table is present, otherwise CFF. The y scale is
          // -fs, so outlines come out y-negated like the glyf walk.
          if (cff2 != null)
          {
            var g = cff2.CharStrings2[glyphs[i]];
            path2 = g.GetCommands(cff2);
          }
          else
          {
            var g = cff.CharStrings[glyphs[i]];
            path2 = g.b(cff);
          }
          AddCFFGlyphToPath(path2, path, fs, -fs, dx, 0);
          dx += glyphAdvances[i];
        }
      }
      path.Close();
    }
    public static void BuildGlyphsPath(IPath path, Text.CffTable font, ushort[] glyphs, float[] glyphAdvances, int length)
    {
      path.SetFillMode(FillMode.Winding);

      // Scales come from the table's CharSpaceToEmX/Y as given; no extra y negation is added here.
      float xscale = kmp * font.CharSpaceToEmX;
      float yscale = kmp * font.CharSpaceToEmY;

      float dx = 0f;
      for (int i = 0; i < length; ++i)
      {
        var g = font.CharStrings[glyphs[i]];
        var points = g.b(font);
        AddCFFGlyphToPath(points, path, xscale, yscale, dx, 0);
        dx += glyphAdvances[i];
      }
      path.Close();
    }
    public static void BuildGlyphsPath(IPath path, Text.Type1Font font, ushort[] glyphs, float[] glyphAdvances, int length)
    {
      path.SetFillMode(FillMode.Winding);
      var xscale = kmp * font.s;
      var yscale = kmp * font.t;

      float dx = 0f;
      for (int i = 0; i < length; ++i)
      {
        // Each entry's Segments is already in the command form that AddCFFGlyphToPath replays.
        var g = font.n[glyphs[i]];
        AddCFFGlyphToPath(g.Segments, path, xscale, yscale, dx, 0);
        dx += glyphAdvances[i];
      }
      path.Close();
    }

    //
    public static void BuildVertGlyphsPath(IPath path, Text.Font font, ushort[] glyphs, float[] glyphAdvances, float[] glyphVx, float[] glyphVy, int length)
    {
      // Same hinting choice and fallback as BuildGlyphsPath, but glyphs are stacked along y.
      path.SetFillMode(FillMode.Winding);
      if (font.PostScript == false)
      {
        bool noScalerDrawing = false;
        if (font.EnableHinting)
        {
          // we may draw with hinting
          var tables = font.CreateFontTables();
          var hinter = HintingInterpreter.Acquire(font, 100);
          if (hinter == null)
          {
            try
            {
              hinter = new HintingInterpreter(tables);
              hinter.Initialize(100); // size
            }
            catch (Exception)
            {
              if (hinter != null)
                hinter.Invalidate();
            }
          }

          if (hinter != null)
          {
            try
            {
              if (!hinter.IsInvalidated)
              {
                GC.EnsureFontTables(tables);
                AddVertGlyphToPathWithHinting(hinter, path, tables, glyphs, glyphAdvances, glyphVx, glyphVy, length);
                noScalerDrawing = true;
              }
            }
            finally
            {
              hinter.CacheInstance(font);
            }
          }
        }

        // old method
        if (!noScalerDrawing)
        {
          var tables = font.CreateFontTables(GrapeCity.Documents.Text.TableTag.GlyfDraw, GrapeCity.Documents.Text.TableTag.hmtx, GrapeCity.Documents.Text.TableTag.vmtx);
          var peTableDraw = tables.GlyfDrawData;
          var peTableHmtx = tables.HmtxData;
          var peTableVmtx = tables.VmtxData;
          float fs = kmp / font.UnitsPerEm;

          float dy = 0;
          for (int i = 0; i < length; ++i)
          {
            // Glyph i is offset to (-glyphVx[i], dy + glyphVy[i]), and dy grows by its advance,
            // matching the hinted vertical walk.
            int gi = glyphs[i];
            var contours = peTableDraw.Glyphs[gi];
            if (contours != null)
              AddADGlyphToPath(contours, path, fs, -glyphVx[i], dy + glyphVy[i]);
            dy += glyphAdvances[i];
          }
        }
      }
      else
      {
        // PostScript
        var tables = font.CreateFontTables(GrapeCity.Documents.Text.TableTag.CFF, GrapeCity.Documents.Text.TableTag.CFF2, GrapeCity.Documents.Text.TableTag.hmtx, GrapeCity.Documents.Text.TableTag.VORG, GrapeCity.Documents.Text.TableTag.vmtx);
        var cff = tables.CffData;
        var cff2 = tables.Cff2Data;
        var peTableHmtx = tables.HmtxData;
        var peTableVORG = tables.VorgData;
        var peTableVmtx = tables.VmtxData;
        float fs = kmp / font.UnitsPerEm;

        // yoffset sums advances down the column. xoffset is only reassigned when hmtx is present,
        // so it stays 0 without that table.
        var yoffset = 0f;
        var xoffset = 0f;
        for (int i = 0; i < length; ++i)
        {
          int gi = glyphs[i];
          FloatPair[] path2;
          float yOrigin;

          if (cff2 != null)
          {
            var cffg = cff2.CharStrings2[gi];
            path2 = cffg.GetCommands(cff2);
            yOrigin = cffg.Top;
          }
          else
          {
            var cffg = cff.CharStrings[gi];
            path2 = cffg.b(cff);
            yOrigin = cffg.YMax;
          }
          if (peTableHmtx != null)
          {
            // Half the horizontal advance in em units; subtracting it below centres the glyph's
            // advance box on glyphVx[i]. Example: advance 1000 with UnitsPerEm 1000 gives 0.5.
            xoffset = fs * peTableHmtx.GetAdvanceWidth(gi) * 0.5f;
          }
          // The y origin is taken from VORG when present. Otherwise it is the charstring's top
          // value plus the vmtx top side bearing, or, with neither table, the font's typo
          // ascender. It is in font units and is scaled by fs below.
          if (peTableVORG != null)
          {
            yOrigin = peTableVORG.GetOriginY(gi);
          }
          else if (peTableVmtx != null)
          {
            yOrigin += peTableVmtx.GetTopSideBearing(gi);
          }
          else
          {
            yOrigin = font.TypoAscenderValue;
          }

          // Unlike the glyf branch, glyphVx[i] enters with a positive sign and glyphVy[i] is
          // subtracted here, while the y scale is -fs.
          AddCFFGlyphToPath(path2, path, fs, -fs, glyphVx[i] - xoffset, yOrigin * fs + yoffset - glyphVy[i]);
          yoffset += glyphAdvances[i];
        }
      }
      path.Close();
    }
    public static void BuildVertGlyphsPath(IPath path, Text.CffTable font, ushort[] glyphs, float[] glyphAdvances, float[] glyphVx, float[] glyphVy, int length)
    {
      path.SetFillMode(FillMode.Winding);

      float xscale = kmp * font.CharSpaceToEmX;
      float yscale = kmp * font.CharSpaceToEmY;

      float dy = 0f;
      for (int i = 0; i < length; ++i)
      {
        var g = font.CharStrings[glyphs[i]];
        var points = g.b(font);

        // Same placement as the glyf vertical walk: (-glyphVx[i], dy + glyphVy[i]), with dy
        // summing the advances.
        AddCFFGlyphToPath(points, path, xscale, yscale, -glyphVx[i], dy + glyphVy[i]);
        dy += glyphAdvances[i];
      }
      path.Close();
    }
    public static void BuildVertGlyphsPath(IPath path, Text.Type1Font font, ushort[] glyphs, float[] glyphAdvances, float[] glyphVx, float[] glyphVy, int length)
    {
      path.SetFillMode(FillMode.Winding);

      var xscale = kmp * font.s;
      var yscale = kmp * font.t;

      float dy = 0;
      for (int i = 0; i < length; ++i)
      {
        var g = font.n[glyphs[i]];
        // Same vertical placement as the CffTable overload, using the Segments of each entry of n.
        AddCFFGlyphToPath(g.Segments, path, xscale, yscale, -glyphVx[i], dy + glyphVy[i]);
        dy += glyphAdvances[i];
      }
      path.Close();
    }
  }
}
