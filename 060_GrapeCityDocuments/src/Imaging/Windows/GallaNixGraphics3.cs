/*
 * Implements the GcGraphics drawing primitives on a Direct2D render target. Shapes and paths
 * become Direct2D geometry. Strokes and fills use either the one reusable solid brush, recolored
 * per call, or a temporary brush built from the source brush and disposed after use. Images become
 * Direct2D bitmaps, taken from the block-operation cache when one exists. Text is drawn line by
 * line: a first pass over each line's glyph runs merges strikethrough and underline spans, and a
 * second pass draws the glyphs and then those lines, setting and restoring the render target
 * transform for each run.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Numerics;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Devices;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Imaging.Windows.Localization;
using GrapeCity.Documents.Text;
using Color = System.Drawing.Color;
using PointF = System.Drawing.PointF;
using RectangleF = System.Drawing.RectangleF;
using DW = GrapeCity.Documents.DX.DirectWrite;
using D2 = GrapeCity.Documents.DX.Direct2D;

namespace GrapeCity.Documents.Imaging.Windows
{
  /// <summary>
  /// The <see cref="GrapeCity.Documents.Drawing.GcGraphics"/> object representing a Graphics
  /// that draws on a Direct2D render target.
  /// </summary>
  /// <include file='doc/GallaNixGraphics.xml' path='docs/members[@name="GallaNixGraphics"]/GallaNixGraphics/*'/>
  public partial class GallaNixGraphics : GcGraphics
  {
    /// <summary>
    /// Gets the Direct2D factory associated with this Graphics object.
    /// </summary>
    public DX.Direct2D.Factory1 Factory
    {
      get { return _factory; }
    }

    /// <summary>
    /// Gets the resolution of this Graphics object measured in dots per inch.
    /// If there is no resolution set, this method returns null.
    /// </summary>
    public override float? SurfaceResolution => null;

    /// <summary>
    /// Gets the feature set supported by this Graphics object.
    /// </summary>
    /// <include file='doc/GallaNixGraphics.xml' path='docs/members[@name="GallaNixGraphics"]/Features/*'/>
    public override GcGraphicsFeatures Features
    {
      get
      {
        // Only transparency layers are advertised as a supported feature.
        return GcGraphicsFeatures.SupportsTransparencyLayers;
      }
    }

    /// <summary>
    /// Gets the Direct2D render target associated with this Graphics object.
    /// </summary>
    /// <include file='doc/GallaNixGraphics.xml' path='docs/members[@name="GallaNixGraphics"]/RenderTarget/*'/>
    public DX.Direct2D.RenderTarget RenderTarget
    {
      get { return this.m_RenderTarget; }
    }

    /// <summary>
    /// Gets or sets the interpolation mode to be used when drawing images.
    /// If this property is set to true, the interpolation mode 
    /// InterpolationMode.NearestNeighbor is used when drawing images.
    /// If this property is set to false, InterpolationMode.Linear is used.
    /// </summary>
    /// <include file='doc/GallaNixGraphics.xml' path='docs/members[@name="GallaNixGraphics"]/NearestNeighborMode/*'/>
    public bool NearestNeighborMode
    {
      get { return FNearest; }
      set { FNearest = value; }
    }

    /// <summary>
    /// Gets or sets the vertical and horizontal resolution, in dots per inch,
    /// of the display device associated with the Graphics object. 
    /// This property always returns 96; setting it to any other value throws an exception.
    /// </summary>
    public override float Resolution
    {
      get
      {
        return 96F;
      }
      set
      {
        // Setting 96 again is accepted silently; any other value throws.
        if (value != 96F)
          throw new Exception(string.Format(Strings.ResolutionIsFixedTo96Dpi, "GallaNixGraphics"));
      }
    }


    /// <summary>
    /// Gets or sets the drawing transformation.
    /// </summary>
    public override Matrix3x2 Transform
    {
      get
      {
        // The render target's transform is copied element by element into a System.Numerics
        // matrix, and the setter copies the other way.
        var mat = m_RenderTarget.GetTransform();
        return new Matrix3x2(mat.M11, mat.M12, mat.M21, mat.M22, mat.M31, mat.M32);
      }
      set
      {
        OpenType.PixelOps.fm(value);
        m_RenderTarget.SetTransform(new DX.Matrix3x2(value.M11, value.M12, value.M21, value.M22, value.M31, value.M32));
      }
    }

    /// <summary>
    /// Returns a value indicating whether the specified interpolation mode is supported.
    /// </summary>
    /// <param name="interpolationMode">
    /// The interpolation mode to be checked.
    /// </param>
    /// <returns>
    /// A value indicating whether the specified interpolation mode is supported.
    /// </returns>
    public override bool IsInterpolationModeSupported(InterpolationMode interpolationMode)
    {
      // Only the two modes that map to Direct2D bitmap interpolation are reported as supported.
      // SetInterpolationMode stores every other mode as linear.
      return interpolationMode == InterpolationMode.NearestNeighbor
        || interpolationMode == InterpolationMode.Linear;
    }

    /// <summary>
    /// Sets the interpolation mode to be used when drawing images.
    /// </summary>
    /// <include file='doc/GallaNixGraphics.xml' path='docs/members[@name="GallaNixGraphics"]/SetInterpolationMode/*'/>
    protected override void SetInterpolationMode(InterpolationMode value)
    {
      FNearest = value == InterpolationMode.NearestNeighbor;
    }

    /// <summary>
    /// Gets the interpolation mode to be used when drawing images.
    /// If <see cref="NearestNeighborMode"/> is true, this method returns 
    /// InterpolationMode.NearestNeighbor, otherwise it returns InterpolationMode.Linear.
    /// </summary>
    /// <include file='doc/GallaNixGraphics.xml' path='docs/members[@name="GallaNixGraphics"]/GetInterpolationMode/*'/>
    protected override InterpolationMode GetInterpolationMode()
    {
      return FNearest ? InterpolationMode.NearestNeighbor : InterpolationMode.Linear;
    }

    /// <summary>
    /// Gets any glyph path cache associated with this graphics.
    /// </summary>
    /// <include file='doc/GallaNixGraphics.xml' path='docs/members[@name="GetGlyphPathCache"]/GetGlyphPathCache/*'/>
    internal protected override IGlyphPathCache GetGlyphPathCache()
    {
      return _glyphPathCache;
    }

    /// <summary>
    /// Called before a draw operation.
    /// </summary>
    protected virtual void BeforeDrawAction()
    {
    }

    /// <summary>
    /// Called after a draw operation.
    /// </summary>
    protected virtual void AfterDrawAction()
    {
    }

    /// <summary>
    /// Called to create a Direct2D hatch brush.
    /// </summary>
    /// <param name="hb">
    /// The HatchBrush for which the Direct2D hatch brush is to be created.
    /// </param>
    /// <returns>
    /// A D2BitmapBrush for the hatch brush.
    /// </returns>
    private protected virtual DX.Direct2D.BitmapBrush CreateHatchBrush(HatchBrush hb)
    {
      // Hatch brushes are always built at the fixed resolution of 96 for both axes.
      return Direct2DConverter.CreateHatchBrush(hb, m_RenderTarget, Resolution, Resolution);
    }

    /// <summary>
    /// Core implementation for CreateClipRegion. See its remarks for more details on this method.
    /// </summary>
    protected override IClipRegion InternalCreateClipRegion(RectangleF bounds)
    {
      // Opacity 1 keeps the clipped content fully visible.
      return new RectangleClipRegion(bounds, 1);
    }

    /// <summary>
    /// Core implementation for CreateClipRegion. See its remarks for more details on this method.
    /// </summary>
    protected override IClipRegion InternalCreateClipRegion(IPath graphicsPath)
    {
      // Creating the region closes graphicsPath, so that path can no longer be edited.
      return new PathClipRegion(graphicsPath);
    }

    /// <summary>
    /// Core implementation for CreatePath. See its remarks for more details on this method.
    /// </summary>
    /// <returns>A new IPath object.</returns>
    protected override IPath InternalCreatePath()
    {
      // Each path gets its own geometry from the shared factory and keeps its sink open until it
      // is closed.
      return new GeometryPath(D2.PathGeometry.Create(_factory));
    }

    /// <summary>
    /// Core implementation of DrawTextLayout, called from <see cref="GcGraphics.DrawTextLayout"/>
    /// after processing.
    /// </summary>
    protected override void InternalDrawTextLayout(TextLayout layout, PointF location)
    {
      if (layout == null)
        throw new ArgumentNullException(nameof(layout));

      var rt = m_RenderTarget;
      if (rt == null)
        throw new Exception(Strings.RenderTargetRequired);

      // When Truncate returns false, the method returns without drawing anything.
      if (!layout.Truncate(TrimmingGranularity.None))
        return;

      // Adjust the location field for layout.
      float offX = location.X;
      // Example: a layout at 72 DPI gives scale 96/72 ≈ 1.333, so content at x=36 with
      // location.X=10 maps to 36×1.333+10 = 58.
      float offY = location.Y;

      float scale = 96F / layout.Resolution;
      // The scaled content rectangle, offset by location; DrawTextLine uses it as the bounds of
      // gradient fills, so a gradient spans the whole text block.
      var clipr = new DX.RectF(
        layout.ContentX * scale + offX,
        layout.ContentY * scale + offY,
        layout.ContentWidth * scale,
        layout.ContentHeight * scale);

      // If the layout has any backgrounds, draw them first.
      foreach (var line in layout.Lines)
      {
        // Lines without glyph runs are skipped in both passes. All backgrounds are drawn before
        // any glyphs, so a later line's background never covers an earlier line's text.
        if (line.GlyphRuns != null)
          InternalDrawTextLineBackground(layout, scale, line, offX, offY);
      }

      // Draw all other elements.
      var strikeRunManager = new List<DecorationRun>();
      var underlineRunManager = new List<DecorationRun>();

      foreach (var line in layout.Lines)
      {
        if (line.GlyphRuns != null)
          DrawTextLine(_factory, rt, layout, scale, line, offX, offY, clipr, strikeRunManager, underlineRunManager);
      }
    }

    /// <summary>
    /// Core implementation of DrawTextLayout used when text is drawn as paths.
    /// </summary>
    protected override void InternalDrawTextLayoutAsPath(TextLayout layout, PointF location)
    {
      if (!layout.Truncate(TrimmingGranularity.None))
        return;

      var offX = location.X;
      var offY = location.Y;

      // Resolution is fixed at 96, so this gives the same factor as 96 / layout.Resolution in
      // InternalDrawTextLayout.
      float scale = Resolution / layout.Resolution;
      var clipr = new RectangleF(
        layout.ContentX * scale + offX,
        layout.ContentY * scale + offY,
        layout.ContentWidth * scale,
        layout.ContentHeight * scale);

      // If the layout has any backgrounds, draw them first.
      foreach (var line in layout.Lines)
      {
        if (line.GlyphRuns != null)
          InternalDrawTextLineBackground(layout, scale, line, offX, offY);
      }

      // Draw all other elements.
      var strikeRunManager = new List<DecorationRun>();
      var underlineRunManager = new List<DecorationRun>();

      var rt = m_RenderTarget;
      var am = rt.GetAntialiasMode();
      // Text drawn as paths is geometry, so it follows the shape antialias mode rather than the
      // text one. When shapes are aliased but text antialiasing is on, per-primitive antialiasing
      // is switched on for the duration. The finally block restores the previous mode even if
      // drawing throws.
      if (am == DX.Direct2D.AntialiasMode.Aliased && rt.GetTextAntialiasMode() != DX.Direct2D.TextAntialiasMode.Aliased)
      {
        rt.SetAntialiasMode(DX.Direct2D.AntialiasMode.PerPrimitive);

        try
        {
          foreach (var line in layout.Lines)
          {
            if (line.GlyphRuns != null)
              InternalDrawTextLineAsPath(layout, scale, line, offX, offY, clipr, strikeRunManager, underlineRunManager);
          }
        }
        finally
        {
          rt.SetAntialiasMode(am);
        }
      }
      else
      {
        foreach (var line in layout.Lines)
        {
          if (line.GlyphRuns != null)
            InternalDrawTextLineAsPath(layout, scale, line, offX, offY, clipr, strikeRunManager, underlineRunManager);
        }
      }
    }

    /// <summary>
    /// Core implementation of DrawLine, called from DrawLine(Point, Point, bool). 
    /// See the remarks for DrawLine for more details.
    /// </summary>
    protected override void InternalDrawLine(PointF p1, PointF p2, Pen pen)
    {
      // The shared solid brush carries no color between calls, so every pen-based method sets it
      // first.
      this.m_Brush.SetColor(new DX.ColorF(pen.Color));

      // The stroke style is built from the pen for this one call and disposed when the using block
      // ends.
      using (var sty = Direct2DConverter.CreateStrokeStyle(pen, _factory))
      {
        BeforeDrawAction();
        m_RenderTarget.DrawLine(
          new DX.Point2F(p1.X, p1.Y), new DX.Point2F(p2.X, p2.Y),
          m_Brush, pen.Width, sty);
        AfterDrawAction();
      }
    }

    /// <summary>
    /// Core implementation of DrawLines, called from DrawLines(Pen, Point[], bool). 
    /// See the remarks for DrawLines for more details.
    /// </summary>
    protected override void InternalDrawLines(PointF[] points, Pen pen)
    {
      this.m_Brush.SetColor(new DX.ColorF(pen.Color));

      // The points form one open, hollow figure; the fill mode has no effect on stroking.
      using (var geo = MakeGeo(points, FillMode.Alternate, false, false))
      {
        using (var sty = Direct2DConverter.CreateStrokeStyle(pen, _factory))
        {
          BeforeDrawAction();
          this.m_RenderTarget.DrawGeometry(geo, m_Brush, pen.Width, sty);
          AfterDrawAction();
        }
      }
    }

    /// <summary>
    /// Core implementation of DrawPolygon, called from DrawPolygons(Pen, Point[], bool). 
    /// See the remarks for DrawPolygon for more details.
    /// </summary>
    protected override void InternalDrawPolygon(PointF[] points, Pen pen)
    {
      this.m_Brush.SetColor(new DX.ColorF(pen.Color));

      // Same as DrawLines, except that the figure is closed, so the last point is joined back to
      // the first.
      using (var geo = MakeGeo(points, FillMode.Alternate, true, false))
      {
        using (var sty = Direct2DConverter.CreateStrokeStyle(pen, _factory))
        {
          BeforeDrawAction();
          this.m_RenderTarget.DrawGeometry(geo, m_Brush, pen.Width, sty);
          AfterDrawAction();
        }
      }
    }

    /// <summary>
    /// Core implementation of FillPolygon, called from FillPolygon(Brush, Point[], FillMode, bool). 
    /// See the remarks for FillPolygon for more details.
    /// </summary>
    protected override void InternalFillPolygon(PointF[] points, Brush brush, FillMode fillMode, RectangleF? brushBounds, Matrix3x2? brushTransform)
    {
      // A trick to try to get the fastest possible version of each method.
      var sb = brush as SolidBrush;
      // A solid brush goes to the color overload, which recolors m_Brush instead of creating and
      // disposing a brush.
      if (sb != null)
      {
        InternalFillPolygon(points, sb.Color, fillMode);
        return;
      }

      using (var geo = MakeGeo(points, fillMode, true, true))
      {
        // Brush bounds are the explicit bounds if given. Hatch brushes get an empty rectangle,
        // because GetBrush ignores bounds for them. Any other brush gets the polygon's geometry
        // bounds, so a gradient spans exactly the filled shape.
        var bounds = brushBounds.HasValue ? new DX.RectF(brushBounds.Value) :
          brush is HatchBrush ? DX.RectF.Empty : geo.GetBounds();
        // The temporary brush is created for this fill and disposed right after it.
        using (var b = GetBrush(brush, bounds, brushTransform))
        {
          BeforeDrawAction();
          m_RenderTarget.FillGeometry(geo, b);
          AfterDrawAction();
        }
      }
    }

    /// <summary>
    /// Core implementation of FillPolygon, called from FillPolygon(Color, Point[], FillMode, bool). 
    /// See the remarks for FillPolygon for more details.
    /// </summary>
    protected override void InternalFillPolygon(PointF[] points, Color color, FillMode fillMode)
    {
      this.m_Brush.SetColor(new DX.ColorF(color));

      // The figure is closed and filled, using the caller's fill mode.
      using (var geo = MakeGeo(points, fillMode, true, true))
      {
        BeforeDrawAction();
        m_RenderTarget.FillGeometry(geo, this.m_Brush);
        AfterDrawAction();
      }
    }

    /// <summary>
    /// Core implementation of DrawRectangle, called from DrawRectangle(Pen, RectangleF, bool). 
    /// See the remarks for DrawRectangle for more details.
    /// </summary>
    protected override void InternalDrawRectangle(RectangleF bounds, Pen pen)
    {
      this.m_Brush.SetColor(new DX.ColorF(pen.Color));

      using (var sty = Direct2DConverter.CreateStrokeStyle(pen, _factory))
      {
        BeforeDrawAction();
        this.m_RenderTarget.DrawRectangle(new DX.RectF(bounds),
          this.m_Brush, pen.Width, sty);
        AfterDrawAction();
      }
    }

    /// <summary>
    /// Core implementation of FillRectangle, called from FillRectangle(Brush, RectangleF, bool). 
    /// See the remarks for FillRectangle for more details.
    /// </summary>
    protected override void InternalFillRectangle(RectangleF bounds,
      Brush brush, RectangleF? brushBounds, Matrix3x2? brushTransform)
    {
      // A trick to try to get the fastest possible version of each method.
      var sb = brush as SolidBrush;
      if (sb != null)
      {
        InternalFillRectangle(bounds, sb.Color);
        return;
      }

      // Without explicit brush bounds, the brush spans the filled rectangle itself.
      DX.RectF r = new DX.RectF(bounds);
      DX.RectF b = brushBounds.HasValue ? new DX.RectF(brushBounds.Value) : r;
      using (var br = GetBrush(brush, b, brushTransform))
      {
        BeforeDrawAction();
        this.m_RenderTarget.FillRectangle(r, br);
        AfterDrawAction();
      }
    }

    /// <summary>
    /// Core implementation of FillRectangle, called from FillRectangle(Color color, RectangleF bounds, bool). 
    /// See the remarks for FillRectangle for more details.
    /// </summary>
    protected override void InternalFillRectangle(RectangleF bounds, Color color)
    {
      this.m_Brush.SetColor(new DX.ColorF(color));
      BeforeDrawAction();
      this.m_RenderTarget.FillRectangle(new DX.RectF(bounds), this.m_Brush);
      AfterDrawAction();
    }

    /// <summary>
    /// Core implementation of DrawEllipse, called from DrawEllipse(Pen, RectangleF, bool). 
    /// See the remarks for DrawEllipse for more details.
    /// </summary>
    protected override void InternalDrawEllipse(RectangleF bounds, Pen pen)
    {
      this.m_Brush.SetColor(new DX.ColorF(pen.Color));

      using (var sty = Direct2DConverter.CreateStrokeStyle(pen, _factory))
      {
        // The ellipse is centered in bounds, with radii equal to half its size. Example: bounds
        // (10,20,40,30) give center (30,35), rx 20 and ry 15.
        float rx = bounds.Width / 2;
        float ry = bounds.Height / 2;
        var e = new D2.Ellipse(
          new DX.Point2F(bounds.X + rx, bounds.Y + ry), rx, ry);
        BeforeDrawAction();
        this.m_RenderTarget.DrawEllipse(e,
          this.m_Brush, pen.Width, sty);
        AfterDrawAction();
      }
    }

    /// <summary>
    /// Core implementation of FillEllipse, called from FillEllipse(Brush, RectangleF, bool). 
    /// See the remarks for FillEllipse for more details.
    /// </summary>
    protected override void InternalFillEllipse(RectangleF bounds,
      Brush brush, RectangleF? brushBounds, Matrix3x2? brushTransform)
    {
      // A trick to try to get the fastest possible version of each method.
      var sb = brush as SolidBrush;
      if (sb != null)
      {
        InternalFillEllipse(bounds, sb.Color);
        return;
      }

      DX.RectF r = new DX.RectF(bounds);
      // r.Center gives the same center that the color overload computes as X plus half the width
      // and Y plus half the height.
      var e = new D2.Ellipse(r.Center, r.Width / 2, r.Height / 2);
      DX.RectF b = brushBounds.HasValue ? new DX.RectF(brushBounds.Value) : r;
      using (var br = GetBrush(brush, b, brushTransform))
      {
        BeforeDrawAction();
        this.m_RenderTarget.FillEllipse(e, br);
        AfterDrawAction();
      }
    }

    /// <summary>
    /// Core implementation of FillEllipse, called from FillEllipse(Color color, RectangleF bounds, bool). 
    /// See the remarks for FillEllipse for more details.
    /// </summary>
    protected override void InternalFillEllipse(RectangleF bounds, Color color)
    {
      this.m_Brush.SetColor(new DX.ColorF(color));
      float rx = bounds.Width / 2;
      float ry = bounds.Height / 2;
      var ei = new D2.Ellipse(
        new DX.Point2F(bounds.X + rx, bounds.Y + ry), rx, ry);
      BeforeDrawAction();
      this.m_RenderTarget.FillEllipse(ei, this.m_Brush);
      AfterDrawAction();
    }

    /// <summary>
    /// Core implementation of DrawRoundRect, called from DrawRoundRect(Pen, RectangleF, float, float, pool). 
    /// See the remarks for DrawRoundRect for more details.
    /// </summary>
    protected override void InternalDrawRoundRect(RectangleF bounds, float radiusX, float radiusY, Pen pen)
    {
      this.m_Brush.SetColor(new DX.ColorF(pen.Color));

      using (var sty = Direct2DConverter.CreateStrokeStyle(pen, _factory))
      {
        var ri = new D2.RoundedRectangle(
          new DX.RectF(bounds.X, bounds.Y, bounds.Width, bounds.Height),
          radiusX, radiusY);
        BeforeDrawAction();
        this.m_RenderTarget.DrawRoundedRectangle(ri,
          this.m_Brush, pen.Width, sty);
        AfterDrawAction();
      }
    }

    /// <summary>
    /// Core implementation of FillRoundRect, called from FillRoundRect(Brush, RectangleF, float, float, bool). 
    /// See the remarks for FillRoundRect for more details.
    /// </summary>
    protected override void InternalFillRoundRect(RectangleF bounds,
      float radiusX, float radiusY, Brush brush, RectangleF? brushBounds, Matrix3x2? brushTransform)
    {
      // A trick to try to get the fastest possible version of each method.
      var sb = brush as SolidBrush;
      if (sb != null)
      {
        InternalFillRoundRect(bounds, radiusX, radiusY, sb.Color);
        return;
      }

      var r = new DX.RectF(bounds);
      var ri = new D2.RoundedRectangle(r, radiusX, radiusY);
      // As with rectangles, the brush defaults to spanning the rounded rectangle's outer bounds.
      DX.RectF b = brushBounds.HasValue ? new DX.RectF(brushBounds.Value) : r;
      using (var br = GetBrush(brush, b, brushTransform))
      {
        BeforeDrawAction();
        this.m_RenderTarget.FillRoundedRectangle(ri, br);
        AfterDrawAction();
      }
    }

    /// <summary>
    /// Core implementation of FillRoundRect, called from FillRoundRect(Color color, RectangleF bounds, float, float, bool). 
    /// See the remarks for FillRoundRect for more details.
    /// </summary>
    protected override void InternalFillRoundRect(RectangleF bounds, float radiusX, float radiusY,
      Color color)
    {
      this.m_Brush.SetColor(new DX.ColorF(color));
      var ri = new D2.RoundedRectangle(
        new DX.RectF(bounds.X, bounds.Y, bounds.Width, bounds.Height),
        radiusX, radiusY);
      BeforeDrawAction();
      this.m_RenderTarget.FillRoundedRectangle(ri, this.m_Brush);
      AfterDrawAction();
    }

    /// <summary>
    /// Core implementation of DrawPath, called from DrawPath(Pen, IPath). 
    /// See the remarks for DrawPath for more details.
    /// </summary>
    protected override void InternalDrawPath(IPath path, Pen pen)
    {
      // Stroking closes the path first, so its geometry is final; the path cannot be edited
      // afterwards.
      path.Close();

      this.m_Brush.SetColor(new DX.ColorF(pen.Color));

      using (var sty = Direct2DConverter.CreateStrokeStyle(pen, _factory))
      {
        BeforeDrawAction();
        this.m_RenderTarget.DrawGeometry(((GeometryPath)path).Geometry, this.m_Brush, pen.Width, sty);
        AfterDrawAction();
      }
    }

    /// <summary>
    /// Core implementation of FillPath, called from FillPath(Brush, IPath). 
    /// See the remarks for FillPath for more details.
    /// </summary>
    protected override void InternalFillPath(IPath path,
      Brush brush, RectangleF? brushBounds, Matrix3x2? brushTransform)
    {
      // A trick to try to get the fastest possible version of each method.
      var sb = brush as SolidBrush;
      if (sb != null)
      {
        InternalFillPath(path, sb.Color);
        return;
      }

      // The path is closed only after the solid-brush check, because the color overload closes the
      // path itself.
      path.Close();

      var geo = ((GeometryPath)path).Geometry;
      // Same bounds rule as FillPolygon: explicit bounds, an empty rectangle for hatch brushes,
      // otherwise the path geometry's bounds.
      var bounds = brushBounds.HasValue ? new DX.RectF(brushBounds.Value) :
        brush is HatchBrush ? DX.RectF.Empty : geo.GetBounds();
      using (var br = GetBrush(brush, bounds, brushTransform))
      {
        BeforeDrawAction();
        m_RenderTarget.FillGeometry(geo, br);
        AfterDrawAction();
      }
    }

    /// <summary>
    /// Core implementation of FillPath, called from FillPath(Color, IPath). 
    /// See the remarks for FillPath for more details.
    /// </summary>
    protected override void InternalFillPath(IPath path, Color color)
    {
      path.Close();
      this.m_Brush.SetColor(new DX.ColorF(color));

      BeforeDrawAction();
      this.m_RenderTarget.FillGeometry(((GeometryPath)path).Geometry, this.m_Brush);
      AfterDrawAction();
    }

    /// <summary>
    /// Core implementation of SetClip, called from SetClip(RectangleF, CombineMode). 
    /// See the remarks for SetClip for more details.
    /// </summary>
    /// <param name="clipRegion">The
    /// <see cref="IClipRegion">IClipRegion</see> object
    /// representing the region to be used to clip drawing operations on the
    /// Graphics object.
    /// </param>
    protected override void InternalSetClip(IClipRegion clipRegion)
    {
      ((ClipRegionBase)clipRegion).ApplyClip(this);
    }

    /// <summary>
    /// Core implementation of RestoreClip. See its remarks for more details.
    /// </summary>
    /// <param name="clipRegion">An <see cref="IClipRegion">IClipRegion</see> object
    /// created by a call to the SetClip method.</param>
    protected override void InternalRemoveClip(IClipRegion clipRegion)
    {
      ((ClipRegionBase)clipRegion).RemoveClip(this);
    }

    /// <summary>
    /// Core implementation of DrawImage, called from DrawImage(IImageSource, RectangleF, float). 
    /// See the remarks for DrawImage for more details.
    /// </summary>
    protected override void InternalDrawImage(RectangleF dstRect, IImage image, float opacity)
    {
      // During a block operation, bitmaps come from the cache and stay owned by it. Otherwise a
      // bitmap is created for this call and disposed right after it is drawn.
      DX.Direct2D.Bitmap b;
      if (_bmpCache != null)
        b = _bmpCache.GetOrCreateBitmap(image);
      else
        b = BitmapCache.CreateBitmap(image, m_RenderTarget);
      if (b != null)
      {
        // The sampling mode controls how the bitmap is scaled to fill dstRect.
        var interpolationMode = FNearest
          ? DX.Direct2D.BitmapInterpolationMode.NearestNeighbor
          : DX.Direct2D.BitmapInterpolationMode.Linear;

        BeforeDrawAction();
        m_RenderTarget.DrawBitmap(b, new DX.RectF(dstRect), opacity, interpolationMode);
        AfterDrawAction();

        // Need to dispose this if it is not cached
        if (_bmpCache == null)
          b.Dispose();
      }
    }

    /// <summary>
    /// Called from BeginBlockOperation. See the remarks for SetClip for more details.
    /// </summary>
    protected override void InternalBeginBlockOperation()
    {
      // Starts a bitmap cache for the block. InternalEndBlockOperation disposes it, so the two
      // calls are made in pairs.
      _bmpCache = new BitmapCache(this);
    }

    /// <summary>
    /// Called from EndBlockOperation. See the remarks for SetClip for more details.
    /// </summary>
    protected override void InternalEndBlockOperation()
    {
      // Disposing releases every bitmap created during the block. Clearing the field returns
      // DrawImage to creating one bitmap per call.
      _bmpCache.Dispose();
      _bmpCache = null;
    }

    /// <summary>
    /// Draws one text line's glyph runs in two passes. The first pass merges strikethrough and
    /// underline spans of adjacent runs into DecorationRun entries. The second pass draws glyphs, then lines,
    /// looking up each run's merged span by index.
    /// </summary>
    private unsafe void DrawTextLine(DX.Direct2D.Factory1 factory, DX.Direct2D.RenderTarget rt,
      TextLayout layout, float scale, TextLine line, float offX, float offY,
      DX.RectF clipr, List<DecorationRun> strikeList, List<DecorationRun> underlineList)
    {
      // Local copies of the shared glyph buffers. When they are created here, both the locals and
      // the fields are set, so later runs and later calls reuse them.
      var fcache = _fontCache;
      var pinnedIndices = t_Indexes;
      var pinnedAdvances = t_Advances;
      var pinnedPlacements = t_Placements;

      // The caller's transform: each run transform is multiplied onto it, and it is restored after
      // each run.
      var oldTransform = rt.GetTransform();

      // The color last set on m_Brush in this call, used to skip redundant SetColor calls. It
      // starts at 0, the same value that zero-alpha colors are turned into below.
      uint targetColor = 0;

      // Strikethrough and underline of adjacent runs are combined
      DecorationRun sr = null;
      DecorationRun lr = null;

      strikeList.Clear();
      underlineList.Clear();

      // The line section and baseline offset of the previous decorated run; a change in either one
      // starts a new decoration span.
      LineSection lastSection = null;
      float lastltOffset = 0;
      GlyphRun[] lts = line.GlyphRuns;

      // In horizontal flow, decorations are horizontal lines measured from the baseline; the else
      // branch handles vertical flows.
      if (layout.FlowDirection == FlowDirection.HorizontalTopToBottom)
      {
        for (int i = 0; i < lts.Length; i++)
        {
          var lt = lts[i];
          // Runs of zero or negative length are skipped in both passes, so they neither break nor
          // extend a span.
          if (lt.Length <= 0)
            continue;

          var format = lt.Format;
          if (format.UnderlineOrDoubleUnderline || format.Strikethrough)
          {
            var font = format.Font;
            // Factor that converts the font's design-unit metrics to device units for this run.
            var size = lt.FontUnitsToSize * scale;
            // End trimming applies only to left-to-right runs that have glyphs. The span then
            // starts at the first glyph's x placement, and its end is pulled in by the last
            // glyph's advance minus its RunIndex.
            var trimEnds = !lt.RightToLeft && lt.GlyphCount != 0;

            // A run without strikethrough ends the current strike span, so the next struck run
            // starts a new one.
            if (!format.Strikethrough)
            {
              sr = null;
            }
            else if (sr == null || lt.LineSection != lastSection ||
                     Math.Abs(lt.BaselineOffset - lastltOffset) >= 0.5F)    // Case: change LineSection or BaselineOffset
            {
              // A new span starts when none is open, or when the line section changes, or when the
              // baseline moves by 0.5 or more. Example: baselines 0 and 0.3 join into one span,
              // while 0 and 0.6 split.
              sr = new DecorationRun
              {
                startIndex = i,
                endIndex = i,
                position = font.StrikethroughPosition * size,
                thickness = font.StrikethroughThickness * size,
                length = lt.Length
              };
              if (trimEnds)
              {
                sr.startOffset = lt.FirstGlyph.XPlacement * size;
                sr.endOffset = (lt.LastGlyph.GlyphAdvance - lt.LastGlyph.RunIndex) * size;
              }

              strikeList.Add(sr);
            }
            else                // Case: continue last LineSection
            {
              // Joining averages position and thickness, weighted by run length. Example: a span
              // of length 30 at position 4, joined by a run of length 10 at position 8, gives
              // (4×30+8×10)/40 = 5 and a length of 40.
              var origWidth = sr.length;
              var appendWidth = lt.Length;
              var norm = 1F / (origWidth + appendWidth);
              sr.position = (sr.position * origWidth +
                      font.StrikethroughPosition * size * appendWidth) * norm;
              sr.thickness = (sr.thickness * origWidth +
                      font.StrikethroughThickness * size * appendWidth) * norm;
              sr.length = origWidth + appendWidth;
              // The end offset comes from the newest run only, or 0 when it is not trimmed; the
              // start offset stays as set by the span's first run.
              sr.endOffset = trimEnds ? (lt.LastGlyph.GlyphAdvance - lt.LastGlyph.RunIndex) * size : 0;
              sr.endIndex = i;
            }

            // Underline spans follow the same start, join and trim rules as strike spans, but use
            // the font's underline metrics.
            if (!format.UnderlineOrDoubleUnderline)
            {
              lr = null;
            }
            else if (lr == null || lt.LineSection != lastSection ||
                     Math.Abs(lt.BaselineOffset - lastltOffset) >= 0.5F)    // Case: change LineSection or BaselineOffset
            {
              lr = new DecorationRun
              {
                startIndex = i,
                endIndex = i,
                position = font.UnderlinePosition * size,
                thickness = font.UnderlineThickness * size,
                length = lt.Length
              };
              if (trimEnds)
              {
                lr.startOffset = lt.FirstGlyph.XPlacement * size;
                lr.endOffset = (lt.LastGlyph.GlyphAdvance - lt.LastGlyph.RunIndex) * size;
              }

              underlineList.Add(lr);
            }
            else                // Case: continue last LineSection
            {
              var origWidth = lr.length;
              var appendWidth = lt.Length;
              var norm = 1F / (origWidth + appendWidth);
              lr.position = (lr.position * origWidth +
                      font.UnderlinePosition * size * appendWidth) * norm;
              lr.thickness = (lr.thickness * origWidth +
                      font.UnderlineThickness * size * appendWidth) * norm;
              lr.length = origWidth + appendWidth;
              lr.endOffset = trimEnds ? (lt.LastGlyph.GlyphAdvance - lt.LastGlyph.RunIndex) * size : 0;
              lr.endIndex = i;
            }

            // Baseline and section are recorded only for decorated runs, so an undecorated run in
            // between is what breaks a span, via the else branch.
            lastltOffset = lt.BaselineOffset;
            lastSection = lt.LineSection;
          }
          else
          {
            // An undecorated run ends both spans.
            sr = null; lr = null;
          }
        }

        // Second pass: sr and lr walk their lists in order. Each entry covers runs startIndex
        // through endIndex, and the while loops below advance to the entry that contains the
        // current run.
        int srcSrPos = 0, srcUrPos = 0;
        sr = (strikeList.Count > 0) ? strikeList[0] : null;
        lr = (underlineList.Count > 0) ? underlineList[0] : null;

        for (var i = 0; i < lts.Length; ++i)
        {
          var lt = lts[i];
          if (lt.Length <= 0)
            continue;

          var format = lt.Format;
          var brush = format.FillBrush;
          var pen = format.StrokePen;
          var inlineObject = lt.InlineObject;

          D2.Brush fillBrush = null;
          uint withFill = 0, withStroke = 0;

          // Hollow text, inline objects and tabs get no fill brush and no solid fill color.
          if (!format.Hollow && inlineObject == null && !lt.IsTab)
          {
            switch (brush)
            {
              case SolidBrush sb:
                // A solid fill whose alpha byte is zero is treated as no fill at all.
                withFill = (uint)sb.Color.ToArgb();
                if ((withFill & 0xff000000) == 0) withFill = 0;
                break;
              case LinearGradientBrush lgb:
                // Gradient brushes are sized to the layout content rectangle, so a gradient runs
                // across the whole text block rather than restarting in each run.
                fillBrush = Direct2DConverter.CreateLinearGradientBrush(lgb, clipr, rt);
                break;
              case RadialGradientBrush rgb:
                if (rgb.IsCircular)
                  fillBrush = Direct2DConverter.CreateRadialGradientBrushWithStops(rgb, clipr, rt);
                else
                  fillBrush = Direct2DConverter.CreateRadialGradientBrush(rgb, clipr, rt);
                break;
              case HatchBrush hb:
                fillBrush = CreateHatchBrush(hb);
                break;
              case ImageBrush ib:
                fillBrush = Direct2DConverter.CreateBitmapBrush(ib, rt);
                break;
            }
          }

          // A pen whose color has zero alpha draws no outline.
          if (pen != null)
          {
            withStroke = (uint)pen.Color.ToArgb();
            if ((withStroke & 0xff000000) == 0) withStroke = 0;
          }

          var withFont = (uint)format.ForeColor.ToArgb();
          if ((withFont & 0xff000000) == 0) withFont = 0;

          // Without a visible outline, solid text that has no visible fore color, fill color or
          // fill brush is skipped entirely, decorations included. Hollow text is outlined in its
          // fore color, using the pen's width if there is a pen and otherwise a width from
          // OpenType.PixelOps.fd. It is skipped only when the fore color is invisible.
          if (withStroke == 0)
          {
            if (!format.Hollow)
            {
              if (withFont == 0 && withFill == 0 && fillBrush == null)
                continue;
            }
            else
            {
              if (withFont == 0)
                continue;
              pen = new Pen(format.ForeColor, pen != null ? pen.Width : OpenType.PixelOps.fd(format, layout));
              withStroke = withFont;
            }
          }

          // The run origin: x comes from the run offset, y from the line position plus the run's
          // baseline offset, both scaled and then shifted by location.
          var textX = lt.Offset * scale + offX;
          var textY = (line.Position + lt.BaselineOffset) * scale + offY;
          var sliceW = lt.Length * scale;
          // The design-unit-to-device factor applied to the glyph advances and placements below.
          var sliceH = lt.FontUnitsToSize * scale;
          var font = format.Font;
          var r2l = lt.RightToLeft;
          // Italic is synthesized by a skew only when it is requested and the font is not italic
          // or oblique. Bold is synthesized by widening the outline only when there is no outline
          // stroke, the font is not bold, and its weight class is below 600.
          var italic = format.FontItalic && !font.IsItalicOrOblique;
          var bold = withStroke == 0 && format.FontBold && !font.FontBold && font.WeightClass < 600;

          // Inline objects and tabs have no glyphs to draw; only their decorations may be drawn
          // further down.
          if (inlineObject == null && !lt.IsTab)
          {
            var nglyphs = lt.GlyphCount;
            // On first use, the buffers get room for at least InitialGlyphBufferSize glyphs; after
            // that they are grown to nglyphs when needed. Placements need two slots per glyph.
            if (null == pinnedIndices)
            {
              int capacity = Math.Max(nglyphs, InitialGlyphBufferSize);
              t_Indexes = pinnedIndices = new UshortMemBlock(capacity);
              t_Advances = pinnedAdvances = new FloatMemBlock(capacity);
              t_Placements = pinnedPlacements = new FloatMemBlock(capacity * 2);
            }
            else
            {
              pinnedIndices.EnsureHasLength(nglyphs);
              pinnedAdvances.EnsureHasLength(nglyphs);
              pinnedPlacements.EnsureHasLength(nglyphs * 2);
            }

            // Glyph k's x and y placements go to slots 2k and 2k+1; glyph 3, for example, uses
            // slots 6 and 7. Glyphs are read by following NextGlyph from FirstGlyph.
            var g = lt.FirstGlyph;
            for (int k = 0; k < nglyphs; k++)
            {
              pinnedIndices[k] = g.GlyphIndex;
              pinnedAdvances[k] = sliceH * g.GlyphAdvance;
              pinnedPlacements[k << 1] = sliceH * g.XPlacement;
              pinnedPlacements[(k << 1) + 1] = sliceH * g.YPlacement;
              g = g.NextGlyph;
            }

            // The em size in device units: the format size times the layout factor and scale, also
            // times layout.Resolution/72 when the size is not already in graphic units. Example:
            // size 12, factor 1, scale 1 and resolution 96 give 16.
            var emSize = format.FontSize * layout.FontScaleFactor * scale;
            if (!format.FontSizeInGraphicUnits)
              emSize *= layout.Resolution / 72F;

            // The translation places the run origin. Width scaling and then the italic skew are
            // multiplied in front of it, so they act in the run's own space. The result is
            // composed onto the caller's transform.
            var runTransform = DX.Matrix3x2.Translation(textX, textY);
            if (format.HasCharWidthScaling)
            {
              var widthScale = DX.Matrix3x2.Scale(format.CharWidthFactor, 1F);
              runTransform = DX.Matrix3x2.Multiply(ref widthScale, ref runTransform);
            }
            if (italic)
            {
              var skew = DX.Matrix3x2.Skew(font.ItalicAngle * 0.017453292F, 0F);
              runTransform = DX.Matrix3x2.Multiply(ref skew, ref runTransform);
            }
            var transform = DX.Matrix3x2.Multiply(ref runTransform, ref oldTransform);
            rt.SetTransform(transform);

            if (!format.Hollow && (withFont != 0 || withFill != 0 || fillBrush != null))
            {
              if (fillBrush != null)
              {
                // The brush gets the inverse of the space the glyphs are drawn in, which cancels
                // that transform for the fill. Hatch brushes invert the full transform, caller's
                // part included; other brushes invert only the run transform. If the inverse comes
                // out as NaN, the brush transform is left unchanged.
                var brushSpace = brush is HatchBrush ? transform : runTransform;
                var m3 = DX.Matrix3x2.Invert(ref brushSpace);
                if (!float.IsNaN(m3.M11))
                {
                  fillBrush.SetTransform(m3);
                }
              }
              else
              {
                // A solid fill color takes priority over the fore color, and m_Brush is recolored
                // only when the color differs from the last one set.
                uint fillColor = withFill != 0 ? withFill : withFont; // Prioritize withFill
                if (targetColor != fillColor)
                {
                  m_Brush.SetColor(new DX.ColorF(fillColor));
                  targetColor = fillColor;
                }
              }

              if (!bold)
              {
                // The native record lives on the stack and points into the shared buffers. All
                // glyph positions come from those buffers, so the run is drawn at origin zero
                // under the run transform.
                var gri = new GlyphRunNative
                {
                  GlyphCount = nglyphs,
                  GlyphIndices = pinnedIndices.Ptr,
                  GlyphAdvances = pinnedAdvances.Ptr,
                  GlyphOffsets = pinnedPlacements.Ptr,
                  FontFaceHandle = fcache.GetFontFace(font).NativePointer,
                  FontSize = emSize,
                  IsSideways = DX.Bool.False,
                  BidiLevel = lt.BidiLevel
                };

                BeforeDrawAction();
                rt.DrawGlyphRun(DX.Point2F.Empty, new IntPtr(&gri), fillBrush ?? m_Brush, DW.MeasuringMode.Natural);
                AfterDrawAction();
              }
              else
              {
                // Synthetic bold: the glyph outline is widened by a stroke 2% of emSize wide, that
                // widened shape is unioned with the original, and the union is filled. Example: at
                // emSize 16 the widening stroke is 0.32 wide. All three geometries are disposed
                // after the fill.
                var face = fcache.GetFontFace(font);
                var geo = factory.CreatePathGeometry();
                using (var gs = geo.Open())
                {
                  face.GetGlyphRunOutline(emSize,
                    pinnedIndices.Ptr,
                    pinnedAdvances.Ptr,
                    pinnedPlacements.Ptr,
                    nglyphs,
                    false,
                    r2l,
                    gs);
                  gs.Close();
                }
                var gWiden = factory.CreatePathGeometry();
                using (var gs = gWiden.Open())
                {
                  geo.Widen(emSize * 0.02F, gs);
                  gs.Close();
                }
                var gCombined = factory.CreatePathGeometry();
                using (var gs = gCombined.Open())
                {
                  gWiden.Combine(geo, DX.Direct2D.CombineMode.Union, gs);
                  gs.Close();
                }
                BeforeDrawAction();
                rt.FillGeometry(gCombined, fillBrush ?? m_Brush);
                AfterDrawAction();
                gCombined.Dispose();
                gWiden.Dispose();
                geo.Dispose();
              }
            }

            // The outline is stroked from the glyph run geometry with the pen; hollow text arrives
            // here with the pen built from its fore color.
            if (withStroke != 0)
            {
              if (targetColor != withStroke)
              {
                m_Brush.SetColor(new DX.ColorF(withStroke));
                targetColor = withStroke;
              }

              var face = fcache.GetFontFace(font);
              var geo = factory.CreatePathGeometry();
              using (var gs = geo.Open())
              {
                face.GetGlyphRunOutline(emSize, pinnedIndices.Ptr, pinnedAdvances.Ptr, pinnedPlacements.Ptr,
                  nglyphs, false, r2l, gs);
                gs.Close();
              }
              using (var sty = Direct2DConverter.CreateStrokeStyle(pen, factory))
              {
                BeforeDrawAction();
                rt.DrawGeometry(geo, m_Brush, pen.Width, sty);
                AfterDrawAction();
              }
              geo.Dispose();
            }
            // The caller's transform is restored before the decorations, which are drawn in that
            // space.
            rt.SetTransform(oldTransform);
          }

          // The temporary fill brush is disposed after each run, including runs where it was never
          // drawn with.
          fillBrush?.Dispose();

          // Decorations are drawn only when the fore color is visible, and always in that color.
          if (withFont != 0)
          {
            // For right-to-left runs, textX moves left by the run width, so the decoration lines
            // span textX to textX + sliceW.
            if (r2l)
              textX -= sliceW;

            if (format.Strikethrough)
            {
              if (targetColor != withFont)
              {
                m_Brush.SetColor(new DX.ColorF(withFont));
                targetColor = withFont;
              }

              // advance the index
              while (sr.endIndex < i)
                sr = strikeList[++srcSrPos];

              // The line's y is the baseline minus the span position. Only the span's first run is
              // trimmed by startOffset and only its last run by endOffset; runs in the middle draw
              // at full width. Example: for a span over runs 2 to 4, run 2 starts at textX +
              // startOffset and run 4 ends at its right edge minus endOffset.
              float ly = textY - sr.position;
              float fx = textX;
              if (sr.startIndex == i) fx += sr.startOffset;
              float fy = textX + sliceW;
              if (sr.endIndex == i) fy -= sr.endOffset;

              BeforeDrawAction();
              rt.DrawLine(
                new DX.Point2F(fx, ly), new DX.Point2F(fy, ly),
                m_Brush, sr.thickness, null);
              AfterDrawAction();
            }

            if (format.UnderlineOrDoubleUnderline)
            {
              if (targetColor != withFont)
              {
                m_Brush.SetColor(new DX.ColorF(withFont));
                targetColor = withFont;
              }
              // advance the index
              while (lr.endIndex < i)
                lr = underlineList[++srcUrPos];

              float ly = textY - lr.position;
              float fx = textX;
              if (lr.startIndex == i) fx += lr.startOffset;
              float fy = textX + sliceW;
              if (lr.endIndex == i) fy -= lr.endOffset;
              float thickness = lr.thickness;

              if (!format.DoubleUnderline)
              {
                BeforeDrawAction();
                rt.DrawLine(
                  new DX.Point2F(fx, ly), new DX.Point2F(fy, ly),
                  m_Brush, thickness, null);
                AfterDrawAction();
              }
              else
              {
                thickness *= 0.5F;
                var y1 = ly - thickness * 1.5F;
                var y2 = ly + thickness * 1.5F;

                BeforeDrawAction();
                rt.DrawLine(
                  new DX.Point2F(fx, y1), new DX.Point2F(fy, y1),
                  m_Brush, thickness, null);
                rt.DrawLine(
                  new DX.Point2F(fx, y2), new DX.Point2F(fy, y2),
                  m_Brush, thickness, null);
                AfterDrawAction();
              }
            }
          }
        }
      }
      else
      {
        // Vertical text
        var ccw = layout.RotateSidewaysCounterclockwise;
        // Vertical flow. lastCluster breaks spans around runs drawn as clusters, and
        // lastImplicitUpright breaks underline spans when the kind of underline placement changes.
        bool lastCluster = false;
        bool lastImplicitUpright = false;

        for (int i = 0; i < lts.Length; i++)
        {
          var lt = lts[i];
          if (lt.Length <= 0)
            continue;

          var format = lt.Format;
          // A cluster run gets its own decoration bars, one per glyph, so it never joins a span
          // with its neighbors.
          var textRunAsCluster = format.TextRunAsCluster && lt.EmulatedUpright;
          if (format.UnderlineOrDoubleUnderline || format.Strikethrough)
          {
            var font = format.Font;
            var size = lt.FontUnitsToSize * scale;

            if (!format.Strikethrough)
            {
              sr = null;
            }
            else
            {
              float offset;
              // Strike offset: sideways runs use the font's strike position, negated when rotating
              // counterclockwise; cluster runs use it as is; upright vertical runs use the run's
              // vertical baseline offset. Vertical spans have no start or end trimming.
              if (!lt.Vertical)
              {
                offset = font.StrikethroughPosition * size;
                if (ccw)
                  offset = -offset;
              }
              else if (textRunAsCluster)
              {
                offset = font.StrikethroughPosition * size;
              }
              else
              {
                offset = lt.VerticalBaselineOffset * scale;
              }

              var thickness = font.StrikethroughThickness * size;

              if (sr == null || lt.LineSection != lastSection ||
                  Math.Abs(lt.BaselineOffset - lastltOffset) >= 0.5F || textRunAsCluster || lastCluster)
              {
                sr = new DecorationRun { startIndex = i, endIndex = i, position = offset, thickness = thickness, length = lt.Length };
                strikeList.Add(sr);
              }
              else                // Case: continue last LineSection
              {
                var origWidth = sr.length;
                var appendWidth = lt.Length;
                var norm = 1F / (origWidth + appendWidth);
                sr.position = (sr.position * origWidth + offset * appendWidth) * norm;
                sr.thickness = (sr.thickness * origWidth + thickness * appendWidth) * norm;
                sr.length = origWidth + appendWidth;
                sr.endIndex = i;
              }
            }

            if (!format.UnderlineOrDoubleUnderline)
            {
              lr = null;
            }
            else
            {
              float offset;
              var isImplicitVertUpright = false;
              if (!lt.Vertical)
              {
                offset = font.UnderlinePosition * size;
                if (ccw)
                  offset = -offset;
              }
              else if (textRunAsCluster)
              {
                offset = font.UnderlinePosition * size;
              }
              else
              {
                // Upright underline offset: half of UnitsPerEm times size, raised to at least the
                // first glyph's x placement plus half its ClusterIndex when that glyph is emulated
                // upright. The offset is negated for counterclockwise rotation and then shifted by
                // the vertical baseline offset.
                var g = lt.FirstGlyph;
                offset = font.UnitsPerEm * size * 0.5F;
                if (g.EmulatedUpright)
                {
                  offset = Math.Max(offset, (g.XPlacement + g.ClusterIndex / 2) * size);
                }
                if (ccw)
                  offset = -offset;
                offset += lt.VerticalBaselineOffset * scale;
                // This marks the placement kind, so a span never mixes this placement with one
                // taken from font metrics.
                isImplicitVertUpright = true;
              }
              var thickness = font.UnderlineThickness * size;

              if (lr == null || lt.LineSection != lastSection ||
                  Math.Abs(lt.BaselineOffset - lastltOffset) >= 0.5F ||
                  lastImplicitUpright != isImplicitVertUpright || textRunAsCluster || lastCluster)
              {
                lr = new DecorationRun { startIndex = i, endIndex = i, position = offset, thickness = thickness, length = lt.Length };
                underlineList.Add(lr);
                lastImplicitUpright = isImplicitVertUpright;
              }
              else                // Case: continue last LineSection
              {
                var origWidth = lr.length;
                var appendWidth = lt.Length;
                var norm = 1F / (origWidth + appendWidth);
                lr.position = (lr.position * origWidth + offset * appendWidth) * norm;
                lr.thickness = (lr.thickness * origWidth + thickness * appendWidth) * norm;
                lr.length = origWidth + appendWidth;
                lr.endIndex = i;
              }
            }

            lastltOffset = lt.BaselineOffset;
            lastSection = lt.LineSection;
          }
          else
          {
            sr = null; lr = null;
          }
          // lastCluster is updated for every run of positive length, whether or not it is
          // decorated.
          lastCluster = textRunAsCluster;
        }

        // The second pass walks the span lists the same way as in horizontal flow.
        int srcSrPos = 0, srcUrPos = 0;
        sr = (strikeList.Count > 0) ? strikeList[0] : null;
        lr = (underlineList.Count > 0) ? underlineList[0] : null;

        for (var i = 0; i < lts.Length; ++i)
        {
          var lt = lts[i];
          if (lt.Length <= 0)
            continue;

          var format = lt.Format;
          var brush = format.FillBrush;
          var pen = format.StrokePen;
          var inlineObject = lt.InlineObject;

          D2.Brush fillBrush = null;
          uint withFill = 0, withStroke = 0;

          if (!format.Hollow && inlineObject == null && !lt.IsTab)
          {
            switch (brush)
            {
              case SolidBrush sb:
                withFill = (uint)sb.Color.ToArgb();
                if ((withFill & 0xff000000) == 0) withFill = 0;
                break;
              case LinearGradientBrush lgb:
                fillBrush = Direct2DConverter.CreateLinearGradientBrush(lgb, clipr, rt);
                break;
              case RadialGradientBrush rgb:
                if (rgb.IsCircular)
                  fillBrush = Direct2DConverter.CreateRadialGradientBrushWithStops(rgb, clipr, rt);
                else
                  fillBrush = Direct2DConverter.CreateRadialGradientBrush(rgb, clipr, rt);
                break;
              case HatchBrush hb:
                fillBrush = CreateHatchBrush(hb);
                break;
              case ImageBrush ib:
                fillBrush = Direct2DConverter.CreateBitmapBrush(ib, rt);
                break;
            }
          }

          if (pen != null)
          {
            withStroke = (uint)pen.Color.ToArgb();
            if ((withStroke & 0xff000000) == 0) withStroke = 0;
          }

          var withFont = (uint)format.ForeColor.ToArgb();
          if ((withFont & 0xff000000) == 0) withFont = 0;

          if (withStroke == 0)
          {
            if (!format.Hollow)
            {
              if (withFont == 0 && withFill == 0 && fillBrush == null)
                continue;
            }
            else
            {
              if (withFont == 0)
                continue;
              pen = new Pen(format.ForeColor, pen != null ? pen.Width : OpenType.PixelOps.fd(format, layout));
              withStroke = withFont;
            }
          }

          var sliceH = lt.FontUnitsToSize * scale;
          var sliceW = lt.Length * scale;
          var font = format.Font;
          // In vertical flow, the line position runs along x and the run offset runs along y.
          var x = (line.Position + lt.BaselineOffset) * scale + offX;
          var y = lt.Offset * scale + offY;
          var vertical = lt.Vertical;
          var italic = format.FontItalic && !font.IsItalicOrOblique;
          var bold = withStroke == 0 && format.FontBold && !font.FontBold && font.WeightClass < 600;
          var r2l = lt.RightToLeft;

          if (inlineObject == null && !lt.IsTab)
          {
            var nglyphs = lt.GlyphCount;
            if (null == pinnedIndices)
            {
              int capacity = Math.Max(nglyphs, InitialGlyphBufferSize);
              t_Indexes = pinnedIndices = new UshortMemBlock(capacity);
              t_Advances = pinnedAdvances = new FloatMemBlock(capacity);
              t_Placements = pinnedPlacements = new FloatMemBlock(capacity * 2);
            }
            else
            {
              pinnedIndices.EnsureHasLength(nglyphs);
              pinnedAdvances.EnsureHasLength(nglyphs);
              pinnedPlacements.EnsureHasLength(nglyphs * 2);
            }

            var g = lt.FirstGlyph;
            // Sideways runs store placements as x then y; upright runs swap them to y then x.
            if (!vertical)
            {
              for (int k = 0; k < nglyphs; k++)
              {
                pinnedIndices[k] = g.GlyphIndex;
                pinnedAdvances[k] = sliceH * g.GlyphAdvance;
                pinnedPlacements[k << 1] = sliceH * g.XPlacement;
                pinnedPlacements[(k << 1) + 1] = sliceH * g.YPlacement;
                g = g.NextGlyph;
              }
            }
            else
            {
              for (int k = 0; k < nglyphs; k++)
              {
                pinnedIndices[k] = g.GlyphIndex;
                pinnedAdvances[k] = sliceH * g.GlyphAdvance;
                pinnedPlacements[k << 1] = sliceH * g.YPlacement;
                pinnedPlacements[(k << 1) + 1] = sliceH * g.XPlacement;
                g = g.NextGlyph;
              }
            }

            var emSize = format.FontSize * layout.FontScaleFactor * scale;
            if (!format.FontSizeInGraphicUnits)
              emSize *= layout.Resolution / 72F;

            DX.Matrix3x2 runTransform;
            if (!vertical)
            {
              // Sideways runs rotate 90 degrees, or −90 degrees when counterclockwise, about the
              // run origin; width scaling and the skew are applied before the rotation.
              runTransform = DX.Matrix3x2.Translation(x, y);
              var rotation = DX.Matrix3x2.Rotation(ccw ? -90F : 90F);
              runTransform = DX.Matrix3x2.Multiply(ref rotation, ref runTransform);
              if (format.HasCharWidthScaling)
              {
                var widthScale = DX.Matrix3x2.Scale(format.CharWidthFactor, 1F);
                runTransform = DX.Matrix3x2.Multiply(ref widthScale, ref runTransform);
              }
              if (italic)
              {
                var skew = DX.Matrix3x2.Skew(font.ItalicAngle * 0.017453292F, 0F);
                runTransform = DX.Matrix3x2.Multiply(ref skew, ref runTransform);
              }
              // When exactly one of right-to-left and counterclockwise holds, y moves back by the
              // run width, so the later decorations span y to y + sliceW.
              if (r2l ^ ccw)
                y -= sliceW;
            }
            else
            {
              // Upright runs are translated by the vertical baseline offset and rotated 90
              // degrees. Emulated upright runs scale along y instead of x, and the italic skew
              // pivots at the baseline.
              var baseline = lt.VerticalBaselineOffset * scale;
              runTransform = DX.Matrix3x2.Translation(x + baseline, y);
              var rotation = DX.Matrix3x2.Rotation(90F);
              runTransform = DX.Matrix3x2.Multiply(ref rotation, ref runTransform);
              if (format.HasCharWidthScaling)
              {
                var widthScale = lt.EmulatedUpright
                  ? DX.Matrix3x2.Scale(1F, format.CharWidthFactor)
                  : DX.Matrix3x2.Scale(format.CharWidthFactor, 1F);
                runTransform = DX.Matrix3x2.Multiply(ref widthScale, ref runTransform);
              }
              if (italic)
              {
                var skew = DX.Matrix3x2.Skew(font.ItalicAngle * 0.017453292F, 0F, new DX.Point2F(0F, baseline));
                runTransform = DX.Matrix3x2.Multiply(ref skew, ref runTransform);
              }
            }
            var transform = DX.Matrix3x2.Multiply(ref runTransform, ref oldTransform);
            rt.SetTransform(transform);

            // In vertical flow, glyphs are filled as outline geometry rather than through
            // DrawGlyphRun. The geometry is kept in geo so the stroke below can reuse it.
            D2.PathGeometry geo = null;
            if (!format.Hollow && (withFont != 0 || withFill != 0 || fillBrush != null))
            {
              if (fillBrush != null)
              {
                var brushSpace = brush is HatchBrush ? transform : runTransform;
                var m3 = DX.Matrix3x2.Invert(ref brushSpace);
                if (!float.IsNaN(m3.M11))
                {
                  fillBrush.SetTransform(m3);
                }
              }
              else
              {
                uint fillColor = withFill != 0 ? withFill : withFont; // Prioritize withFill
                if (targetColor != fillColor)
                {
                  m_Brush.SetColor(new DX.ColorF(fillColor));
                  targetColor = fillColor;
                }
              }

              var face = fcache.GetFontFace(font);
              geo = factory.CreatePathGeometry();
              using (var gs = geo.Open())
              {
                // The sideways flag passed is the run's vertical flag, and right-to-left ordering
                // is passed only for non-vertical runs.
                face.GetGlyphRunOutline(emSize, pinnedIndices.Ptr, pinnedAdvances.Ptr, pinnedPlacements.Ptr,
                  nglyphs, vertical, r2l && !vertical, gs);
                gs.Close();
              }

              if (!bold)
              {
                BeforeDrawAction();
                rt.FillGeometry(geo, fillBrush ?? m_Brush);
                AfterDrawAction();
              }
              else
              {
                var gWiden = factory.CreatePathGeometry();
                using (var gs = gWiden.Open())
                {
                  geo.Widen(emSize * 0.02F, gs);
                  gs.Close();
                }
                var gCombined = factory.CreatePathGeometry();
                using (var gs = gCombined.Open())
                {
                  gWiden.Combine(geo, DX.Direct2D.CombineMode.Union, gs);
                  gs.Close();
                }
                BeforeDrawAction();
                rt.FillGeometry(gCombined, fillBrush ?? m_Brush);
                AfterDrawAction();
                gCombined.Dispose();
                gWiden.Dispose();
              }
            }

            if (withStroke != 0)
            {
              if (targetColor != withStroke)
              {
                m_Brush.SetColor(new DX.ColorF(withStroke));
                targetColor = withStroke;
              }
              // The outline is built here only when no fill was drawn, because otherwise geo
              // already holds it.
              if (geo == null)
              {
                var face = fcache.GetFontFace(font);
                geo = factory.CreatePathGeometry();
                using (var gs = geo.Open())
                {
                  face.GetGlyphRunOutline(emSize, pinnedIndices.Ptr, pinnedAdvances.Ptr, pinnedPlacements.Ptr,
                    nglyphs, vertical, r2l && !vertical, gs);
                  gs.Close();
                }
              }
              using (var sty = Direct2DConverter.CreateStrokeStyle(pen, factory))
              {
                BeforeDrawAction();
                rt.DrawGeometry(geo, m_Brush, pen.Width, sty);
                AfterDrawAction();
              }
            }

            geo?.Dispose();
            rt.SetTransform(oldTransform);
          }
          else if (!vertical && (r2l ^ ccw))
          {
            // Inline objects and tabs in sideways runs still shift y, so their decorations line up
            // the same way as for glyph runs.
            y -= sliceW;
          }

          fillBrush?.Dispose();

          if (withFont != 0)
          {
            if (format.Strikethrough)
            {
              if (targetColor != withFont)
              {
                m_Brush.SetColor(new DX.ColorF(withFont));
                targetColor = withFont;
              }

              // advance the index
              while (sr.endIndex < i)
                sr = strikeList[++srcSrPos];

              // A cluster run gets one bar per glyph, built in the run's local space. PostScript
              // fonts use the CFF helper and other fonts the TrueType helper. The caller's
              // transform is restored after drawing.
              if (format.TextRunAsCluster && lt.EmulatedUpright)
              {
                var sv = lt.VerticalBaselineOffset * scale;
                var m = DX.Matrix3x2.Translation(x + sv, y);
                if (format.HasCharWidthScaling)
                {
                  var m2 = DX.Matrix3x2.Scale(format.CharWidthFactor, 1F);
                  m = DX.Matrix3x2.Multiply(ref m2, ref m);
                }
                rt.SetTransform(DX.Matrix3x2.Multiply(ref m, ref oldTransform));

                var geo = factory.CreatePathGeometry();
                if (font.PostScript)
                  VerticalToVerticalUprightPostscript(geo, lt, font, sliceH, sr.position);
                else
                  VerticalToVerticalUprightTrueType(geo, lt, font, sliceH, sr.position);

                BeforeDrawAction();
                rt.DrawGeometry(geo, m_Brush, sr.thickness, null);
                AfterDrawAction();

                geo.Dispose();
                rt.SetTransform(oldTransform);
              }
              else
              {
                // Other runs get a single vertical line at x plus the span position, running the
                // full length of the run.
                float v = sr.position + x;
                BeforeDrawAction();
                rt.DrawLine(
                  new DX.Point2F(v, y), new DX.Point2F(v, y + sliceW),
                  m_Brush, sr.thickness, null);
                AfterDrawAction();
              }
            }

            if (format.UnderlineOrDoubleUnderline)
            {
              if (targetColor != withFont)
              {
                m_Brush.SetColor(new DX.ColorF(withFont));
                targetColor = withFont;
              }
              // advance the index
              while (lr.endIndex < i)
                lr = underlineList[++srcUrPos];

              var thickness = lr.thickness;

              if (format.TextRunAsCluster && lt.EmulatedUpright)
              {
                var sv = lt.VerticalBaselineOffset * scale;
                var m = DX.Matrix3x2.Translation(x + sv, y);
                if (format.HasCharWidthScaling)
                {
                  var m2 = DX.Matrix3x2.Scale(format.CharWidthFactor, 1F);
                  m = DX.Matrix3x2.Multiply(ref m2, ref m);
                }
                rt.SetTransform(DX.Matrix3x2.Multiply(ref m, ref oldTransform));

                if (!format.DoubleUnderline)
                {
                  var geo = factory.CreatePathGeometry();
                  if (font.PostScript)
                    VerticalToVerticalUprightPostscript(geo, lt, font, sliceH, lr.position);
                  else
                    VerticalToVerticalUprightTrueType(geo, lt, font, sliceH, lr.position);

                  BeforeDrawAction();
                  rt.DrawGeometry(geo, m_Brush, thickness, null);
                  AfterDrawAction();
                  geo.Dispose();
                }
                else
                {
                  // Cluster double underline: two sets of per-glyph bars, each half as thick,
                  // placed 3 half-thicknesses apart, centered where the single set would be.
                  thickness *= .5F;

                  var offsetOneBar = lr.position - thickness * 1.5F;

                  var geo = factory.CreatePathGeometry();
                  if (font.PostScript)
                    VerticalToVerticalUprightPostscript(geo, lt, font, sliceH, offsetOneBar);
                  else
                    VerticalToVerticalUprightTrueType(geo, lt, font, sliceH, offsetOneBar);

                  BeforeDrawAction();
                  rt.DrawGeometry(geo, m_Brush, thickness, null);
                  AfterDrawAction();
                  geo.Dispose();

                  var offsetAnotherBar = offsetOneBar + thickness * 3;

                  geo = factory.CreatePathGeometry();
                  if (font.PostScript)
                    VerticalToVerticalUprightPostscript(geo, lt, font, sliceH, offsetAnotherBar);
                  else
                    VerticalToVerticalUprightTrueType(geo, lt, font, sliceH, offsetAnotherBar);

                  BeforeDrawAction();
                  rt.DrawGeometry(geo, m_Brush, thickness, null);
                  AfterDrawAction();
                  geo.Dispose();
                }
                rt.SetTransform(oldTransform);
              }
              else
              {
                var v = lr.position + x;
                if (!format.DoubleUnderline)
                {
                  BeforeDrawAction();
                  rt.DrawLine(
                    new DX.Point2F(v, y), new DX.Point2F(v, y + sliceW),
                    m_Brush, thickness, null);
                  AfterDrawAction();
                }
                else
                {
                  // Same double-line layout as in horizontal flow, but offset along x.
                  thickness *= .5F;
                  var v1 = v - thickness * 1.5F;
                  var v2 = v + thickness * 1.5F;

                  BeforeDrawAction();
                  rt.DrawLine(
                    new DX.Point2F(v1, y), new DX.Point2F(v1, y + sliceW),
                    m_Brush, thickness, null);
                  rt.DrawLine(
                    new DX.Point2F(v2, y), new DX.Point2F(v2, y + sliceW),
                    m_Brush, thickness, null);
                  AfterDrawAction();
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Builds one open, one-segment figure per glyph that has outline data. Each is a bar as wide
    /// as the glyph's ClusterIndex and centered on it, at the glyph's top (vmtx top side bearing
    /// plus outline YMax, or else the font's vertical advance), plus the advance so far, minus
    /// offset. Glyphs without outline data add no bar but still add their advance. Here emSize is
    /// the caller's sliceH, a design-unit-to-device factor.
    /// </summary>
    void VerticalToVerticalUprightTrueType(DX.Direct2D.PathGeometry path, GlyphRun glyphRun, Font font,
                                                   float emSize, float offset)
    {
      var sink = path.Open();
      var glyphCount = glyphRun.GlyphCount;
      var tables = font.CreateFontTables(new TableTag[] { TableTag.GlyfDraw, TableTag.vmtx });
      var glyphTable = tables.GlyfDrawData;
      var verticalMetrics = tables.VmtxData;
      var glyph = glyphRun.FirstGlyph;
      // Starting origin; it is used for every glyph when the font has no vmtx table.
      int originY = font.VerticalAdvance;
      float advance = 0F;
      for (int k = 0; k < glyphCount; k++)
      {
        int glyphWidth = glyph.ClusterIndex;
        // Integer division: an odd width of 5 gives left = −2, so the bar spans −2 to 3 in design
        // units before scaling.
        int left = -glyphWidth / 2;
        int glyphIndex = glyph.GlyphIndex;
        var glyphData = glyphTable.Glyphs[glyphIndex];
        if (glyphData != null)
        {
          if (verticalMetrics != null)
            originY = verticalMetrics.GetTopSideBearing(glyphIndex) + glyphData.YMax;
          float lineX = (glyph.XPlacement + left) * emSize;
          // Example: XPlacement 0, width 10, YPlacement 0, originY 880, emSize 0.01, advance 5 and
          // offset 1 give a bar from (−0.05, 12.8) to (0.05, 12.8).
          float lineY = (glyph.YPlacement + originY) * emSize + advance - offset;
          sink.BeginFigure(new DX.Point2F(lineX, lineY), DX.Direct2D.FigureBegin.Filled);
          sink.AddLine(new DX.Point2F(glyphWidth * emSize + lineX, lineY));
          sink.EndFigure(DX.Direct2D.FigureEnd.Open);
        }
        advance += emSize * glyph.GlyphAdvance;
        glyph = glyph.NextGlyph;
      }
      // The sink is closed before it is disposed, so the geometry is final before DrawGeometry
      // uses it.
      sink.Close();
      sink.Dispose();
    }

    /// <summary>
    /// The CFF counterpart of VerticalToVerticalUprightTrueType: one horizontal bar per glyph,
    /// spanning the glyph's width and centered on it, at the glyph's vertical origin (from VORG,
    /// else the outline top plus the vmtx top side bearing, else the font's vertical advance),
    /// moved down by the accumulated advance and up by offset.
    /// </summary>
    void VerticalToVerticalUprightPostscript(DX.Direct2D.PathGeometry path, GlyphRun glyphRun, Font font,
                                                   float emSize, float offset)
    {
      var sink = path.Open();
      var glyphCount = glyphRun.GlyphCount;
      // CFF2 fonts load CFF2 charstrings and other fonts load CFF ones; VORG and vmtx are
      // requested in both cases, and either may be absent.
      var tables = font.HasCff2Table
        ? font.CreateFontTables(new TableTag[] { TableTag.CFF2, TableTag.VORG, TableTag.vmtx })
        : font.CreateFontTables(new TableTag[] { TableTag.CFF, TableTag.VORG, TableTag.vmtx });
      var cff = tables.CffData;
      var cff2 = tables.Cff2Data;
      var verticalOrigins = tables.VorgData;
      var verticalMetrics = tables.VmtxData;
      var glyph = glyphRun.FirstGlyph;
      float advance = 0F;
      for (int k = 0; k < glyphCount; k++)
      {
        int glyphWidth = glyph.ClusterIndex;
        int left = -glyphWidth / 2;
        ushort glyphIndex = glyph.GlyphIndex;
        float originY;
        // GetCommands is called on the charstring before its Top or YMax is read.
        if (verticalOrigins != null)
          originY = verticalOrigins.GetOriginY(glyphIndex);
        else if (verticalMetrics != null)
        {
          if (cff2 != null)
          {
            var charString = cff2.CharStrings2[glyphIndex];
            charString.GetCommands(cff2);
            originY = charString.Top;
          }
          else
          {
            var charString = cff.CharStrings[glyphIndex];
            charString.GetCommands(cff);
            originY = charString.YMax;
          }
          originY += verticalMetrics.GetTopSideBearing(glyphIndex);
        }
        else
          originY = font.VerticalAdvance;
        // Unlike the TrueType variant, every glyph gets a bar here.
        float lineX = (glyph.XPlacement + left) * emSize;
        float lineY = (glyph.YPlacement + originY) * emSize + advance - offset;
        sink.BeginFigure(new DX.Point2F(lineX, lineY), DX.Direct2D.FigureBegin.Filled);
        sink.AddLine(new DX.Point2F(glyphWidth * emSize + lineX, lineY));
        sink.EndFigure(DX.Direct2D.FigureEnd.Open);
        advance += emSize * glyph.GlyphAdvance;
        glyph = glyph.NextGlyph;
      }
      sink.Close();
      sink.Dispose();
    }

    /// <summary>
    /// Builds a single-figure geometry: the first point starts the figure and each following point
    /// adds a line. points must hold at least one element; a single point gives a figure with no
    /// segments. close joins the last point back to the first, filled marks the figure as fillable,
    /// and the caller disposes the result.
    /// </summary>
    private DX.Direct2D.PathGeometry MakeGeo(PointF[] points, FillMode fillMode, bool close, bool filled)
    {
      var geo = _factory.CreatePathGeometry();
      using (var gs = geo.Open())
      {
        // Any fill mode other than Alternate maps to Winding.
        gs.SetFillMode(fillMode == FillMode.Alternate
          ? DX.Direct2D.FillMode.Alternate
          : DX.Direct2D.FillMode.Winding);

        var p = points[0];
        gs.BeginFigure(
          new DX.Point2F(p.X, p.Y),
          filled ? DX.Direct2D.FigureBegin.Filled : DX.Direct2D.FigureBegin.Hollow);
        for (var i = 1; i < points.Length; i++)
        {
          p = points[i];
          gs.AddLine(new DX.Point2F(p.X, p.Y));
        }

        gs.EndFigure(close ? DX.Direct2D.FigureEnd.Closed : DX.Direct2D.FigureEnd.Open);
        gs.Close();
      }
      return geo;
    }

    /// <summary>
    /// Creates a new Direct2D brush for a non-solid source brush, which the caller disposes.
    /// Gradients are built over brushBounds and take the user transform as given. Hatch brushes
    /// ignore both bounds and user transform. Image brushes combine a translation to the bounds
    /// origin with the user transform. A solid brush reaches the default case and throws, so
    /// callers send solid brushes to the color overloads first.
    /// </summary>
    private DX.Direct2D.Brush GetBrush(Brush brush, DX.RectF brushBounds, Matrix3x2? brushTransform)
    {
      DX.Direct2D.Brush rt;
      var t = Matrix3x2.Identity;
      bool useTransform = false;

      switch (brush)
      {
        case LinearGradientBrush lgb:
          if (brushTransform.HasValue)
          {
            t = brushTransform.Value;
            OpenType.PixelOps.fm(t);
            useTransform = true;
          }
          rt = Direct2DConverter.CreateLinearGradientBrush(lgb, brushBounds, m_RenderTarget);
          break;
        case RadialGradientBrush rgb:
          if (brushTransform.HasValue)
          {
            t = brushTransform.Value;
            OpenType.PixelOps.fm(t);
            useTransform = true;
          }

          if (rgb.IsCircular)
          {
            rt = Direct2DConverter.CreateRadialGradientBrushWithStops(rgb, brushBounds, m_RenderTarget);
          }
          else
          {
            rt = Direct2DConverter.CreateRadialGradientBrush(rgb, brushBounds, m_RenderTarget);
          }
          break;
        case HatchBrush hb:
          rt = CreateHatchBrush(hb);
          // Setting the inverse of the current render target transform cancels it for the hatch,
          // so the pattern stays fixed in device space whatever the scale or rotation. If the
          // inverse comes out as NaN, the brush keeps its default transform.
          var mt = m_RenderTarget.GetTransform();
          var mi = DX.Matrix3x2.Invert(ref mt);
          if (!float.IsNaN(mi.M11))
          {
            rt.SetTransform(mi);
          }
          break;
        case ImageBrush ib:
          // An image brush is translated to the bounds origin only when both edges pass the PixelOps.fn
          // check. The user transform is applied before that translation (m * t).
          if (!OpenType.PixelOps.fn(brushBounds.Left) && !OpenType.PixelOps.fn(brushBounds.Top))
          {
            t = Matrix3x2.CreateTranslation(brushBounds.Left, brushBounds.Top);
            useTransform = true;
          }
          if (brushTransform.HasValue)
          {
            // With row vectors, m * t applies m first and then t. Example: a user scale of 2 with
            // bounds at (10,20) maps brush point p to 2p + (10,20).
            Matrix3x2 m = brushTransform.Value;
            OpenType.PixelOps.fm(m);
            if (useTransform)
              t = m * t;
            else
            {
              t = m;
              useTransform = true;
            }
          }
          rt = Direct2DConverter.CreateBitmapBrush(ib, m_RenderTarget);
          break;
        default:
          throw new Exception(string.Format(Strings.UnrecognizedBrush, brush));
      }

      if (useTransform)
      {
        rt.SetTransform(new DX.Matrix3x2(t.M11, t.M12, t.M21, t.M22, t.M31, t.M32));
      }
      return rt;
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public override unsafe void DrawGlyphs(Font font, ushort[] glyphs, float[] glyphAdvances, string[] glyphUtf16, int length, Color color, Matrix3x2 matrix)
    {
      // Falls back to the base implementation when text is drawn as paths or when the cache has no
      // font face for the font. Otherwise all glyphs are drawn in one DrawGlyphRun call.
      if (DrawTextAsPath)
      {
        base.DrawGlyphs(font, glyphs, glyphAdvances, glyphUtf16, length, color, matrix);
        return;
      }

      var rt = m_RenderTarget;
      if (rt == null)
      {
        throw new Exception(Strings.RenderTargetRequired);
      }

      var fonti = _fontCache.GetFontFace(font);
      if (fonti == null)
      {
        base.DrawGlyphs(font, glyphs, glyphAdvances, glyphUtf16, length, color, matrix);
        return;
      }

      SanitizeGlyphs(font, glyphs, length);

      var indices = t_Indexes;
      var advances = t_Advances;
      var offsets = t_Placements;
      
      // The same lazy creation and growth of the shared buffers as in DrawTextLine.
      if (null == indices)
      {
        int capacity = Math.Max(length, InitialGlyphBufferSize);
        t_Indexes = indices = new UshortMemBlock(capacity);
        t_Advances = advances = new FloatMemBlock(capacity);
        t_Placements = offsets = new FloatMemBlock(capacity * 2);
      }
      else
      {
        indices.EnsureHasLength(length);
        advances.EnsureHasLength(length);
        offsets.EnsureHasLength(length * 2);
      }

      // Advances are copied as given and offsets are zeroed. The run uses font size 1, so the
      // advances and the matrix carry all the sizing.
      for (int k = 0; k < length; k++)
      {
        indices[k] = glyphs[k];
        advances[k] = glyphAdvances[k];
        offsets[k << 1] = 0.0F;
        offsets[(k << 1) + 1] = 0.0F;
      }

      var oldTransform = rt.GetTransform();
      // M21 and M22 change sign, which reverses the direction of the second axis: an identity
      // input becomes (1,0,0,−1,0,0). The result replaces the render target's transform rather
      // than being composed with it, and the old transform is restored afterwards.
      var sx = matrix.M11; var sy = matrix.M12; var ry = -matrix.M21; var rx = -matrix.M22;
      var ox = matrix.M31;
      var oy = matrix.M32;
      var t = new DX.Matrix3x2(sx, sy, ry, rx, ox, oy);

      rt.SetTransform(t);
      {
        var gri = new GlyphRunNative
        {
          GlyphCount = length,
          GlyphIndices = t_Indexes.Ptr,
          GlyphAdvances = t_Advances.Ptr,
          GlyphOffsets = t_Placements.Ptr,
          FontFaceHandle = fonti.NativePointer,
          FontSize = 1.0F,
          IsSideways = DX.Bool.False,
          BidiLevel = 0
        };

        uint c = (uint)color.ToArgb();
        // m_Brush is recolored for this run on every call.
        m_Brush.SetColor(new DX.ColorF(c));
        BeforeDrawAction();
        rt.DrawGlyphRun(DX.Point2F.Empty, new IntPtr(&gri), m_Brush, DW.MeasuringMode.Natural);
        AfterDrawAction();
      }

      rt.SetTransform(oldTransform);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public override unsafe void DrawVertGlyphs(Font font, ushort[] glyphs, float[] glyphAdvances, float[] glyphVx, float[]
      glyphVy, string[] glyphUtf16, int length, Color color, Matrix3x2 matrix)
    {
      if (DrawTextAsPath)
      {
        base.DrawVertGlyphs(font, glyphs, glyphAdvances, glyphVx, glyphVy, glyphUtf16, length, color, matrix);
        return;
      }

      var rt = m_RenderTarget;
      if (rt == null)
      {
        throw new Exception(Strings.RenderTargetRequired);
      }

      var fonti = _fontCache.GetFontFace(font);
      if (fonti == null)
      {
        base.DrawVertGlyphs(font, glyphs, glyphAdvances, glyphVx, glyphVy, glyphUtf16, length, color, matrix);
        return;
      }

      SanitizeGlyphs(font, glyphs, length);

      var indices = t_Indexes;
      var advances = t_Advances;
      var offsets = t_Placements;
      
      if (null == indices)
      {
        int capacity = Math.Max(length, InitialGlyphBufferSize);
        t_Indexes = indices = new UshortMemBlock(capacity);
        t_Advances = advances = new FloatMemBlock(capacity);
        t_Placements = offsets = new FloatMemBlock(capacity * 2);
      }
      else
      {
        indices.EnsureHasLength(length);
        advances.EnsureHasLength(length);
        offsets.EnsureHasLength(length * 2);
      }

      for (int k = 0; k < length; k++)
      {
        indices[k] = glyphs[k];
        advances[k] = glyphAdvances[k];
        offsets[k << 1] = 0.0F;
        offsets[(k << 1) + 1] = 0.0F;
      }

      var oldTransform = rt.GetTransform();
      var sx = matrix.M11; var sy = matrix.M12; var ry = -matrix.M21; var rx = -matrix.M22;
      var ox = matrix.M31;
      var oy = matrix.M32;
      var t = new DX.Matrix3x2(sx, sy, ry, rx, ox, oy);
      // Vertical glyphs are rotated 90 degrees in front of the adjusted matrix and marked sideways
      // in the native record.
      var rotation = DX.Matrix3x2.Rotation(90F);
      rt.SetTransform(DX.Matrix3x2.Multiply(ref rotation, ref t));
      {
        var gri = new GlyphRunNative
        {
          GlyphCount = length,
          GlyphIndices = t_Indexes.Ptr,
          GlyphAdvances = t_Advances.Ptr,
          GlyphOffsets = t_Placements.Ptr,
          FontFaceHandle = fonti.NativePointer,
          FontSize = 1.0F,
          IsSideways = DX.Bool.True,
          BidiLevel = 0
        };

        uint c = (uint)color.ToArgb();
        m_Brush.SetColor(new DX.ColorF(c));
        BeforeDrawAction();
        rt.DrawGlyphRun(DX.Point2F.Empty, new IntPtr(&gri), m_Brush, DW.MeasuringMode.Natural);
        AfterDrawAction();
      }

      rt.SetTransform(oldTransform);
    }
  }
}
