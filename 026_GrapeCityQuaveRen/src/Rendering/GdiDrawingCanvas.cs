/*
 * Adapts a GDI+ Graphics to IDrawingCanvas. Shapes, images, clipping, state and transform go to a
 * primitive canvas from GraphicsCanvasFactory. Text goes to a separate text canvas, chosen by
 * whether the graphics targets a printer. CreateSolidBrush wraps brushes in SolidBrushWrapper so
 * DrawString can recover the color the text canvas expects. The fill methods unwrap the brush
 * before delegating. Gradient and hatch brushes come back unwrapped, so they can fill shapes but
 * not draw text.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.ReportsCore.Tools;

namespace GrapeCity.QuaveRen.Rendering
{
  internal class GdiDrawingCanvas : IDrawingCanvas
  {
    /// <summary>
    /// Receives every non-text call, and every brush passed to it must be its own unwrapped brush.
    /// </summary>
    private readonly IDrawingCanvas _primitiveDrawingCanvas;
    /// <summary>
    /// Receives only DrawString calls, which take a color rather than a brush.
    /// </summary>
    private readonly ITextDrawingCanvas _textDrawingCanvas;

    public GdiDrawingCanvas(Graphics graphics, FontsFactory fontsFactory = null)
    {
      _primitiveDrawingCanvas = GraphicsCanvasFactory.Create(graphics);
      // A printer graphics gets GcTextDrawingCanvas and any other graphics gets
      // GdiTextDrawingCanvas; both fall back to FontsFactory.Instance when no fonts factory is
      // given.
      _textDrawingCanvas = graphics.IsPrinter()
        ? (ITextDrawingCanvas) new GcTextDrawingCanvas(graphics, fontsFactory ?? FontsFactory.Instance)
        : new GdiTextDrawingCanvas(graphics, fontsFactory ?? FontsFactory.Instance);
    }
    
    private static BrushEx Unwrap(BrushEx brush)
    {
      // A SolidBrushWrapper yields its inner primitive brush, and any other brush, including null,
      // is returned unchanged.
      return (brush as SolidBrushWrapper)?.Brush ?? brush;
    }

    public BrushEx CreateSolidBrush(Color color)
    {
      // The color is kept next to the primitive brush because DrawString later hands the text
      // canvas a color, not a brush.
      return new SolidBrushWrapper( _primitiveDrawingCanvas.CreateSolidBrush(color), color);
    }

    public BrushEx CreateLinearGradientBrush(PointF point1, PointF point2, Color color1, Color color2, BlendEx blend = null)
    {
      return _primitiveDrawingCanvas.CreateLinearGradientBrush(point1, point2, color1, color2, blend);
    }

    public BrushEx CreateRadialGradientBrush(PointF centerPoint, float radiusX, float radiusY, Color centerColor, Color surroundingColor)
    {
      return _primitiveDrawingCanvas.CreateRadialGradientBrush(centerPoint, radiusX, radiusY, centerColor, surroundingColor);
    }

    public BrushEx CreateHatchBrush(HatchStyleEx hatchStyle, Color foreColor, Color backColor)
    {
      return _primitiveDrawingCanvas.CreateHatchBrush(hatchStyle, foreColor, backColor);
    }

    public PenEx CreatePen(Color color, float width)
    {
      return _primitiveDrawingCanvas.CreatePen(color, width);
    }

    public PenEx CreatePen(Color color)
    {
      return _primitiveDrawingCanvas.CreatePen(color);
    }

    public ImageEx CreateImage(ImageInfo image)
    {
      // Only this overload runs the image through ImageConverterService; the cached overload below
      // passes the image as is.
      image = ImageConverterService.Instance.Convert(image);
      return _primitiveDrawingCanvas.CreateImage(image);
    }

    public ImageEx CreateImage(ImageInfo image, string cacheID)
    {
      return _primitiveDrawingCanvas.CreateImage(image, cacheID);
    }

    public void DrawImage(ImageEx image, float x, float y, float width, float height, float opacity = 100.0f)
    {
      _primitiveDrawingCanvas.DrawImage(image, x, y, width, height, opacity);
    }

    public void DrawLine(PenEx pen, PointF from, PointF to)
    {
      _primitiveDrawingCanvas.DrawLine(pen, from, to);
    }

    public void DrawString(string value, FontInfo font, BrushEx brush, RectangleF layoutRectangle, StringFormatEx format)
    {
      // Only brushes created by CreateSolidBrush pass this test; a gradient or hatch brush reaches
      // the exception.
      if (brush is SolidBrushWrapper solidBrushWrapper)
      {
        _textDrawingCanvas.DrawString(value, font, solidBrushWrapper.Color, layoutRectangle, format);
        return;
      }

      throw new NotSupportedException("Drawing of text with non solid brush is not supported.");
    }

    public void DrawRectangle(PenEx pen, RectangleF rect)
    {
      _primitiveDrawingCanvas.DrawRectangle(pen, rect);
    }

    public void FillRectangle(BrushEx brush, RectangleF rect)
    {
      // The inner brush is passed because the primitive canvas created it, not the wrapper.
      _primitiveDrawingCanvas.FillRectangle(Unwrap(brush), rect);
    }

    public void IntersectClip(RectangleF rect)
    {
      _primitiveDrawingCanvas.IntersectClip(rect);
    }

    public void IntersectClip(PathEx path)
    {
      _primitiveDrawingCanvas.IntersectClip(path);
    }

    /// <summary>
    /// State is pushed and popped on the primitive canvas only.
    /// </summary>
    public void PushState() { _primitiveDrawingCanvas.PushState(); }

    public void PopState() { _primitiveDrawingCanvas.PopState(); }

    public void DrawEllipse(PenEx pen, RectangleF rect)
    {
      _primitiveDrawingCanvas.DrawEllipse(pen, rect);
    }

    public void FillEllipse(BrushEx brush, RectangleF rect)
    {
      _primitiveDrawingCanvas.FillEllipse(Unwrap(brush), rect);
    }

    public void DrawPolygon(PenEx pen, PointF[] polygon) { _primitiveDrawingCanvas.DrawPolygon(pen, polygon); }

    public void FillPolygon(BrushEx brush, PointF[] polygon)
    {
      _primitiveDrawingCanvas.FillPolygon(Unwrap(brush), polygon);
    }

    public void DrawLines(PenEx pen, PointF[] polyLine) { _primitiveDrawingCanvas.DrawLines(pen, polyLine); }

    public void DrawAndFillPath(PenEx pen, BrushEx brush, PathEx path)
    {
      // The pen goes through unchanged because pens are never wrapped; only the brush needs
      // unwrapping.
      _primitiveDrawingCanvas.DrawAndFillPath(pen, Unwrap(brush), path);
    }

    public TextRenderingHintEx TextRenderingHint
    {
      get { return _primitiveDrawingCanvas.TextRenderingHint; }
      set { _primitiveDrawingCanvas.TextRenderingHint = value; }
    }

    public SmoothingModeEx SmoothingMode
    {
      get { return _primitiveDrawingCanvas.SmoothingMode; }
      set { _primitiveDrawingCanvas.SmoothingMode = value; }
    }

    public RectangleF ClipBounds => _primitiveDrawingCanvas.ClipBounds;

    public System.Numerics.Matrix3x2 Transform
    {
      get => _primitiveDrawingCanvas.Transform;
      set => _primitiveDrawingCanvas.Transform = value;
    }

    /// <summary>
    /// Only the primitive canvas is disposed, and only if it implements IDisposable.
    /// </summary>
    public void Dispose()
    {
      (_primitiveDrawingCanvas as IDisposable)?.Dispose();
    }
  }

  /// <summary>
  /// Pairs a primitive-canvas brush with the solid color it was created from, so both filling and
  /// text drawing can use the same brush object.
  /// </summary>
  internal class SolidBrushWrapper : BrushEx
  {
    public readonly BrushEx Brush;
    public readonly Color Color;

    public SolidBrushWrapper(BrushEx brush, Color color) 
    {
      Brush = brush;
      Color = color;
    }

    public override void Dispose()
    {
      // Disposing the wrapper releases the inner primitive brush.
      Brush.Dispose();
    }

    public override object Clone()
    {
      // The clone copies the inner brush and keeps the color, so the copy still works with
      // DrawString.
      return new SolidBrushWrapper((BrushEx)Brush.Clone(), Color);
    }
  }
}
