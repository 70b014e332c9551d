/*
 * Holds the state and nested helpers that the drawing code works with. These are a bitmap cache
 * that lives for one block operation, clip regions that push and pop Direct2D layers, a path that
 * buffers segments until each figure ends, and the layout of a native glyph-run record passed by
 * address to DrawGlyphRun. A path's Direct2D geometry is usable for drawing or clipping only once
 * the path is closed. Each clip Apply pushes one layer and each Remove pops the top one, so clips
 * must be removed in the reverse order they were applied.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Devices;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Imaging.Windows.Localization;
using PointF = System.Drawing.PointF;
using RectangleF = System.Drawing.RectangleF;
using D2 = GrapeCity.Documents.DX.Direct2D;

namespace GrapeCity.Documents.Imaging.Windows
{
  /// <summary>
  /// The <see cref="GrapeCity.Documents.Drawing.GcGraphics"/> object representing a Graphics
  /// that draws on a Direct2D render target.
  /// </summary>
  public partial class GallaNixGraphics : GcGraphics
  {
    /// <summary>
    /// Smallest capacity given to the shared glyph buffers when they are first created; a first run
    /// with more glyphs than this gets buffers sized to its glyph count instead.
    /// </summary>
    private const int InitialGlyphBufferSize = 120;

    private protected FontCache _fontCache;
    private protected IGlyphPathCache _glyphPathCache;

    private protected DX.Direct2D.Factory1 _factory;

    private protected D2.SolidColorBrush m_Brush;
    private protected D2.RenderTarget m_RenderTarget;

    /// <summary>
    /// True selects nearest-neighbor bitmap sampling and false selects linear; DrawImage and the
    /// interpolation mode accessors read and write it.
    /// </summary>
    private bool FNearest;
    /// <summary>
    /// Remembers whether the constructor called BeginDraw, so Dispose knows whether to call
    /// EndDraw.
    /// </summary>
    private bool _beginDraw;

    /// <summary>
    /// Glyph index, advance and placement buffers shared by all text and glyph drawing on this
    /// instance. They are created lazily and grown on demand. Placements hold two floats per glyph,
    /// x then y, so that buffer is twice as long as the other two.
    /// </summary>
    private UshortMemBlock t_Indexes;
    private FloatMemBlock t_Advances;
    private FloatMemBlock t_Placements;

    /// <summary>
    /// Non-null only between InternalBeginBlockOperation and InternalEndBlockOperation. While it is
    /// set, DrawImage reuses one bitmap per image instead of creating and disposing a bitmap on
    /// every call.
    /// </summary>
    private GallaNixGraphics.BitmapCache _bmpCache;

    /// <summary>
    /// Formats for WIC sources: BGRA with alpha ignored for opaque 32bppBGR input, and BGRA with
    /// premultiplied alpha for 32bppPBGRA input.
    /// </summary>
    internal static readonly DX.Direct2D.PixelFormat OpaquePixelFormat = new DX.Direct2D.PixelFormat(DX.DXGI.Format.B8G8R8A8_UNorm, DX.Direct2D.AlphaMode.Ignore);
    internal static readonly DX.Direct2D.PixelFormat PremultipliedPixelFormat = new DX.Direct2D.PixelFormat(DX.DXGI.Format.B8G8R8A8_UNorm, DX.Direct2D.AlphaMode.Premultiplied);

    /// <summary>
    /// Maps source images to Direct2D bitmaps created on the owner's render target, keyed by the
    /// image object. The cache owns every bitmap it stores, and disposing the cache releases them
    /// all and empties it.
    /// </summary>
    private class BitmapCache : Dictionary<object, D2.Bitmap>, IDisposable
    {
      public readonly GallaNixGraphics owner;

      public BitmapCache(GallaNixGraphics owner)
      {
        this.owner = owner;
      }

      /// <summary>
      /// The finalizer passes false, which releases nothing, so cached bitmaps are freed only
      /// through an explicit Dispose.
      /// </summary>
      ~BitmapCache()
      {
        Dispose(false);
      }

      protected virtual void Dispose(bool disposing)
      {
        if (disposing)
        {
          foreach (var bitmap in Values)
          {
            if (bitmap != null)
              bitmap.Dispose();
          }
          Clear();
        }
      }

      /// <summary>
      /// A WIC bitmap in one of the two 32-bit BGR formats is wrapped directly, using the matching
      /// alpha mode and the bitmap's own DPI. Any other WIC pixel format throws. Images that are
      /// not WIC bitmaps go through Direct2DConverter.
      /// </summary>
      public static D2.Bitmap CreateBitmap(IImage image, D2.RenderTarget renderTarget)
      {
        var wicBitmap = image as GcWicBitmap;
        if (wicBitmap != null)
        {
          D2.BitmapProperties props;
          if (wicBitmap.PixelFormat == WicPixelFormat.Format32bppPBGRA)
            props = new D2.BitmapProperties(GallaNixGraphics.PremultipliedPixelFormat, wicBitmap.DpiX, wicBitmap.DpiY);
          else if (wicBitmap.PixelFormat == WicPixelFormat.Format32bppBGR)
            props = new D2.BitmapProperties(GallaNixGraphics.OpaquePixelFormat, wicBitmap.DpiX, wicBitmap.DpiY);
          else
            throw new Exception(Strings.WrongExportPixelFormat);
          return renderTarget.CreateBitmapFromWicBitmap((DX.WIC.BitmapSource)wicBitmap.NativeBitmap, props);
        }
        return Direct2DConverter.CreateBitmapFromImage(image, renderTarget);
      }

      public void Dispose()
      {
        Dispose(true);
        GC.SuppressFinalize(this);
      }

      /// <summary>
      /// The bitmap is created on the first request for an image; later requests with an equal key
      /// return the same instance, which stays owned by the cache.
      /// </summary>
      public D2.Bitmap GetOrCreateBitmap(IImage image)
      {
        D2.Bitmap bitmap;
        if (!TryGetValue(image, out bitmap))
        {
          bitmap = CreateBitmap(image, owner.RenderTarget);
          Add(image, bitmap);
        }
        return bitmap;
      }
    }

    /// <summary>
    /// A region is applied by pushing a layer on the graphics' render target and removed by popping
    /// it. Removals therefore mirror applications in reverse order, and Dispose here holds nothing
    /// to release.
    /// </summary>
    private protected abstract class ClipRegionBase : IClipRegion, IDisposable
    {
      public abstract void ApplyClip(GallaNixGraphics graph);
      public abstract void RemoveClip(GallaNixGraphics graph);

      public void Dispose()
      {
        Dispose(true);
        GC.SuppressFinalize(this);
      }

      ~ClipRegionBase()
      {
        Dispose(false);
      }

      protected virtual void Dispose(bool disposing)
      {
      }
    }

    private protected class RectangleClipRegion : ClipRegionBase
    {
      readonly DX.RectF _bounds;
      readonly float _smooth;

      public RectangleClipRegion(RectangleF? bounds, float smooth)
      {
        // A null rectangle means no limit, so the layer uses the infinite rectangle.
        _bounds = bounds.HasValue ? new DX.RectF(bounds.Value) : DX.RectF.Infinite;
        _smooth = smooth;
      }

      public override void ApplyClip(GallaNixGraphics graph)
      {
        // The smooth value becomes the layer opacity; InternalCreateClipRegion passes 1, which
        // leaves clipped content fully opaque.
        var layerParameters1 = new DX.Direct2D.LayerParameters
        {
          ContentBounds = _bounds,
          Opacity = _smooth
        };
        graph.m_RenderTarget.PushLayer(ref layerParameters1, null);
      }

      public override void RemoveClip(GallaNixGraphics graph)
      {
        graph.m_RenderTarget.PopLayer();
      }
    }

    private protected class PathClipRegion : ClipRegionBase
    {
      private IPath _clipPath;

      public PathClipRegion(IPath path)
      {
        // The path is closed here so its geometry is final before it serves as a layer mask; any
        // further segment call on that path throws.
        path.Close();
        _clipPath = path;
      }

      protected override void Dispose(bool disposing)
      {
        _clipPath = null;
      }

      public override void ApplyClip(GallaNixGraphics graph)
      {
        // The cast holds only for paths made by InternalCreatePath. The content bounds are the
        // geometry's own bounds, per-primitive antialiasing smooths the mask edge, and opacity 1
        // leaves the content unfaded.
        var geo = ((GeometryPath)_clipPath).Geometry;
        var layerParameters1 = new DX.Direct2D.LayerParameters();
        layerParameters1.SetGeometricMask(geo);
        layerParameters1.ContentBounds = geo.GetBounds();
        layerParameters1.Opacity = 1;
        layerParameters1.MaskAntialiasMode = D2.AntialiasMode.PerPrimitive;
        layerParameters1.MaskTransform = DX.Matrix3x2.Identity;
        graph.m_RenderTarget.PushLayer(ref layerParameters1, null);
      }

      public override void RemoveClip(GallaNixGraphics graph)
      {
        graph.m_RenderTarget.PopLayer();
      }
    }

    /// <summary>
    /// Recorded segment kinds, replayed in order into the sink by EndFigure.
    /// </summary>
    private class LineSegmentData : bc
    {
      public PointF Point { get; set; }
    }

    private class BezierSegmentData : bc
    {
      public PointF Point1 { get; set; }
      public PointF Point2 { get; set; }
      public PointF Point3 { get; set; }
    }

    private class QuadraticSegmentData : bc
    {
      public PointF Point1 { get; set; }
      public PointF Point2 { get; set; }
    }

    private class ArcSegmentData : bc
    {
      public ArcSegment Arc { get; set; }
    }

    /// <summary>
    /// Buffers the segments of the current figure and writes them to the Direct2D sink only in
    /// EndFigure, so a cancelled or empty figure leaves no trace in the geometry. Once Close runs
    /// the sink is gone, and every editing method throws.
    /// </summary>
    private class GeometryPath : IPath, IDisposable
    {
      private D2.PathGeometry _geometry;
      private D2.IGeometrySink _sink;
      private readonly List<bc> _segments;
      private PointF _startPoint;
      private bool _figureStarted;
      /// <summary>
      /// Becomes true once any figure with segments has been committed to the sink; until then,
      /// both GetBounds overloads return an empty rectangle.
      /// </summary>
      private bool _hasFigures;

      public GeometryPath(D2.PathGeometry geometry)
      {
        _geometry = geometry;
        // The sink is opened at construction; IsClosed reports whether it has since been closed.
        _sink = geometry.Open();
        _segments = new List<bc>();
      }

      public void Dispose()
      {
        if (_sink != null)
        {
          ((IDisposable)_sink).Dispose();
          _sink = null;
        }
        if (_geometry != null)
        {
          _geometry.Dispose();
          _geometry = null;
        }
      }

      public D2.PathGeometry Geometry => _geometry;

      public D2.IGeometrySink Sink => _sink;

      public bool IsClosed => _sink == null;

      public bool FigureStarted => _figureStarted;

      public bool FigureHasSegments => _segments.Count > 0;

      public void Close()
      {
        // Clearing _sink before closing makes Close idempotent: a second call sees null and does
        // nothing.
        var sink = _sink;
        if (sink != null)
        {
          _sink = null;
          sink.Close();
          ((IDisposable)sink).Dispose();
        }
      }

      public RectangleF GetBounds()
      {
        // Measuring bounds closes the path, so no more segments can be added afterwards. With no
        // committed figure the result is RectangleF.Empty and the geometry is not queried.
        if (_hasFigures)
        {
          Close();
          return _geometry.GetBounds().ToRectangleF();
        }
        return RectangleF.Empty;
      }

      public RectangleF GetBounds(Matrix3x2 transform)
      {
        if (_hasFigures)
        {
          Close();
          // The six affine elements are copied into the Direct2D matrix position by position.
          var m = new DX.Matrix3x2(transform.M11, transform.M12, transform.M21, transform.M22, transform.M31, transform.M32);
          return _geometry.GetBounds(m).ToRectangleF();
        }
        return RectangleF.Empty;
      }

      public void SetFillMode(FillMode fillMode)
      {
        var sink = _sink;
        if (sink == null)
          throw new Exception(Strings.NotSupportedOnClosedPath);
        // The fill mode is cast by numeric value to the Direct2D enum, and it applies to the whole
        // geometry.
        sink.SetFillMode((D2.FillMode)fillMode);
      }

      public void BeginFigure(PointF point)
      {
        if (_sink == null)
          throw new Exception(Strings.NotSupportedOnClosedPath);
        // Only one figure may be open at a time: starting another before EndFigure or CancelFigure
        // throws. The start point is held until EndFigure writes it.
        if (_figureStarted)
          throw new Exception(Strings.FigureAlreadyStarted);
        _startPoint = point;
        _figureStarted = true;
      }

      /// <summary>
      /// Writes a filled BeginFigure at the saved start point, replays the buffered segments, ends
      /// the figure and clears the buffer. Example: BeginFigure(0,0), AddLine(10,0),
      /// AddLine(10,10), EndFigure(Closed) writes one triangle. With no buffered segments nothing
      /// is written, but the started flag is still reset.
      /// </summary>
      public void EndFigure(FigureEnd figureEnd)
      {
        var sink = _sink;
        if (sink == null)
          throw new Exception(Strings.NotSupportedOnClosedPath);
        int count = _segments.Count;
        if (count > 0)
        {
          sink.BeginFigure(new DX.Point2F(_startPoint), D2.FigureBegin.Filled);
          for (int i = 0; i < count; i++)
          {
            switch (_segments[i])
            {
              case LineSegmentData line:
                sink.AddLine(new DX.Point2F(line.Point));
                break;
              case BezierSegmentData bezier:
                sink.AddBezier(new D2.BezierSegment
                {
                  Point1 = new DX.Point2F(bezier.Point1),
                  Point2 = new DX.Point2F(bezier.Point2),
                  Point3 = new DX.Point2F(bezier.Point3)
                });
                break;
              case QuadraticSegmentData quadratic:
                sink.AddQuadraticBezier(new D2.QuadraticBezierSegment
                {
                  Point1 = new DX.Point2F(quadratic.Point1),
                  Point2 = new DX.Point2F(quadratic.Point2)
                });
                break;
              case ArcSegmentData arc:
                sink.AddArc(new D2.ArcSegment
                {
                  ArcSize = (D2.ArcSize)arc.Arc.ArcSize,
                  Point = (DX.Point2F)arc.Arc.Point,
                  RotationAngle = arc.Arc.RotationAngle,
                  Size = (DX.Size2F)arc.Arc.Size,
                  SweepDirection = (D2.SweepDirection)arc.Arc.SweepDirection
                });
                break;
            }
          }
          // FigureEnd is cast by value to the Direct2D enum.
          sink.EndFigure((D2.FigureEnd)figureEnd);
          _hasFigures = true;
          _segments.Clear();
        }
        _figureStarted = false;
      }

      /// <summary>
      /// Drops the buffered segments without touching the sink, so nothing of this figure reaches
      /// the geometry.
      /// </summary>
      public void CancelFigure()
      {
        if (_sink == null)
          throw new Exception(Strings.NotSupportedOnClosedPath);
        _segments.Clear();
        _figureStarted = false;
      }

      public void AddArc(ArcSegment arc)
      {
        if (_sink == null)
          throw new Exception(Strings.NotSupportedOnClosedPath);
        _segments.Add(new ArcSegmentData { Arc = arc });
      }

      public void AddLine(PointF point)
      {
        if (_sink == null)
          throw new Exception(Strings.NotSupportedOnClosedPath);
        _segments.Add(new LineSegmentData { Point = point });
      }

      public void AddBezier(PointF point1, PointF point2, PointF point3)
      {
        if (_sink == null)
          throw new Exception(Strings.NotSupportedOnClosedPath);
        _segments.Add(new BezierSegmentData { Point1 = point1, Point2 = point2, Point3 = point3 });
      }

      public void AddQuadraticBezier(PointF point1, PointF point2)
      {
        if (_sink == null)
          throw new Exception(Strings.NotSupportedOnClosedPath);
        _segments.Add(new QuadraticSegmentData { Point1 = point1, Point2 = point2 });
      }
    }

    /// <summary>
    /// Field order and types follow the native glyph-run record whose address is passed to
    /// DrawGlyphRun, so the struct's sequential layout must not change.
    /// </summary>
    private struct GlyphRunNative
    {
      public IntPtr FontFaceHandle;
      public float FontSize;
      public int GlyphCount;
      public IntPtr GlyphIndices;
      public IntPtr GlyphAdvances;
      public IntPtr GlyphOffsets;
      public DX.Bool IsSideways;
      public int BidiLevel;
    }
  }
}
