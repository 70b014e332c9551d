/*
 * Groups rendering arguments into three holder classes. Each method of a holder forwards the same
 * stored arguments, plus one pair of bounds, to a static BitmapRenderer routine, so one job can be
 * split into bands that each cover one slice. Consecutive bands share a bound: the end of one band
 * is the start of the next. The blend mode is read from Owner each time a band method runs, not
 * when the holder is filled. Four delegate types describe the signatures of glyph drawing and
 * glyph outline callbacks.
 */
using System.Numerics;
using System.Drawing;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Text;
using GlyphRun = GrapeCity.Documents.Text.GlyphRun;
using GlyphInfo = GrapeCity.Documents.Text.GlyphInfo;

namespace GrapeCity.Documents.Imaging
{
  public partial class BitmapRenderer
  {
    private sealed partial class RectRenderState
    {
      /// <summary>
      /// Bound1 to Bound2, Bound2 to Bound3 and Bound3 to Bound4 feed the three band methods in
      /// turn, so each inner bound is shared by two bands.
      /// </summary>
      public int Bound1;
      public int Bound2;
      public int Bound3;
      public int Bound4;
      /// <summary>
      /// OffsetX and OffsetY are passed unchanged to every band, so all bands share one origin.
      /// </summary>
      public int OffsetX;
      public int OffsetY;
      public ColorSampler Context;
      public Matrix3x2 Transform5;
      public GcBitmap ColorBitmap;
      public GcBitmap AlphaBitmap;
      public GrayscaleBitmap GrayBitmap;
      public BilevelBitmap BilevelMask;
      public bool HasAlpha;
      public bool ClipEnabled;
      public Region Clip;
      public BitmapRenderer Owner;
      public bool Smooth;
      public bool Antialias;

      internal void RenderFirstBand()
      {
        BitmapRenderer.RenderRows(Bound1, Bound2, OffsetX, OffsetY, Context, Transform5, ColorBitmap, AlphaBitmap, GrayBitmap, BilevelMask, HasAlpha, ClipEnabled, Clip, Owner.blendMode, Smooth, Antialias);
      }

      internal void RenderSecondBand()
      {
        BitmapRenderer.RenderRows(Bound2, Bound3, OffsetX, OffsetY, Context, Transform5, ColorBitmap, AlphaBitmap, GrayBitmap, BilevelMask, HasAlpha, ClipEnabled, Clip, Owner.blendMode, Smooth, Antialias);
      }

      internal void RenderThirdBand()
      {
        BitmapRenderer.RenderRows(Bound3, Bound4, OffsetX, OffsetY, Context, Transform5, ColorBitmap, AlphaBitmap, GrayBitmap, BilevelMask, HasAlpha, ClipEnabled, Clip, Owner.blendMode, Smooth, Antialias);
      }
    }

    /// <summary>
    /// Holds the arguments for four polygon bands. The first band runs from StartX to Row1, the
    /// middle two from Row1 to Row2 and from Row2 to Row3, and the last from Row3 to Row0. StartX
    /// and Row0 are therefore the outer bounds of the whole range.
    /// </summary>
    private sealed class PolygonRenderStage
    {
      public int StartX;
      public int StartY;
      public int Count;
      public PointF[][] Polygons;
      public HatchPattern Paint;
      public bool HasAlpha;
      public GcBitmap ColorBitmap;
      public GcBitmap AlphaBitmap;
      public GrayscaleBitmap GrayMask;
      public BilevelBitmap BilevelMask;
      public bool Smooth;
      public bool Antialias;
      public int Threshold;
      public BitmapRenderer Owner;
      public bool Invert;
      public bool Dither;
      public int Row0;
      public int Row1;
      public int Row2;
      public int Row3;

      internal void RenderBand0()
      {
        BitmapRenderer.RenderRows(StartX, Row1, StartY, Count, Polygons, Paint, HasAlpha, ColorBitmap, AlphaBitmap, GrayMask, BilevelMask, Smooth, Antialias, Threshold, Owner.blendMode, Invert, Dither);
      }

      internal void RenderBand1()
      {
        BitmapRenderer.RenderRows(Row1, Row2, StartY, Count, Polygons, Paint, HasAlpha, ColorBitmap, AlphaBitmap, GrayMask, BilevelMask, Smooth, Antialias, Threshold, Owner.blendMode, Invert, Dither);
      }

      internal void RenderBand2()
      {
        BitmapRenderer.RenderRows(Row2, Row3, StartY, Count, Polygons, Paint, HasAlpha, ColorBitmap, AlphaBitmap, GrayMask, BilevelMask, Smooth, Antialias, Threshold, Owner.blendMode, Invert, Dither);
      }

      internal void RenderBand3()
      {
        BitmapRenderer.RenderRows(Row3, Row0, StartY, Count, Polygons, Paint, HasAlpha, ColorBitmap, AlphaBitmap, GrayMask, BilevelMask, Smooth, Antialias, Threshold, Owner.blendMode, Invert, Dither);
      }
    }

    /// <summary>
    /// Uses the same four-band split as PolygonRenderStage but calls RenderPixels. OriginX opens
    /// the first band and Row0 closes the last, and Clip and Invert reach every band unchanged.
    /// </summary>
    private sealed class HatchWorker
    {
      public int OriginX;
      public int OriginY;
      public int Count;
      public HatchPattern Paint;
      public GcBitmap ColorBitmap;
      public GcBitmap AlphaBitmap;
      public GrayscaleBitmap GrayMask;
      public BilevelBitmap BilevelMask;
      public bool HasAlpha;
      public bool Smooth;
      public Region Clip;
      public BitmapRenderer Owner;
      public bool Antialias;
      public bool Invert;
      public int Row0;
      public int Row1;
      public int Row2;
      public int Row3;

      internal void RenderBand0()
      {
        BitmapRenderer.RenderPixels(OriginX, Row1, OriginY, Count, Paint, ColorBitmap, AlphaBitmap, GrayMask, BilevelMask, HasAlpha, Smooth, Clip, Owner.blendMode, Antialias, Invert);
      }

      internal void RenderBand1()
      {
        BitmapRenderer.RenderPixels(Row1, Row2, OriginY, Count, Paint, ColorBitmap, AlphaBitmap, GrayMask, BilevelMask, HasAlpha, Smooth, Clip, Owner.blendMode, Antialias, Invert);
      }

      internal void RenderBand2()
      {
        BitmapRenderer.RenderPixels(Row2, Row3, OriginY, Count, Paint, ColorBitmap, AlphaBitmap, GrayMask, BilevelMask, HasAlpha, Smooth, Clip, Owner.blendMode, Antialias, Invert);
      }

      internal void RenderBand3()
      {
        BitmapRenderer.RenderPixels(Row3, Row0, OriginY, Count, Paint, ColorBitmap, AlphaBitmap, GrayMask, BilevelMask, HasAlpha, Smooth, Clip, Owner.blendMode, Antialias, Invert);
      }
    }

    /// <summary>
    /// GlyphBitmapDrawer and GlyphRenderCallback take the same arguments, except that the callback
    /// also receives the FontTables in use.
    /// </summary>
    private delegate void GlyphBitmapDrawer(GlyphEntry[] glyphs, GlyphRun glyphRun, uint bkColor, float dpiX, float dpiY, float origin);

    private delegate void GlyphRenderCallback(GlyphEntry[] glyphs, GlyphRun glyphRun, FontTables fontTables, uint bkColor, float dpiX, float dpiY, float origin);

    /// <summary>
    /// GlyphPathBuilder and GlyphOutlineFactory have identical signatures. Both return a
    /// PathBuilder built from a glyph run, a hinting interpreter, font tables, both resolutions, an
    /// origin and one glyph index.
    /// </summary>
    private delegate PathBuilder GlyphPathBuilder(GlyphRun glyphRun, HintingInterpreter interpreter, FontTables fontTables, float dpiX, float dpiY, float origin, int glyphIndex);

    private delegate PathBuilder GlyphOutlineFactory(GlyphRun glyphRun, HintingInterpreter interpreter, FontTables fontTables, float dpiX, float dpiY, float origin, int glyphIndex);
  }
}
