using System;
using System.Drawing;
using System.Numerics;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering;

namespace GrapeCity.QuaveRen.Rendering.Export
{
  /// <summary>
  /// A canvas that draws through another one (the export canvases of PDF and SVG build on it): every
  /// call goes to <see cref="Canvas"/>, colours through <see cref="TranslateColor"/> and text through
  /// <see cref="PrepareText"/>. Written from its subclasses.
  /// </summary>
  public abstract class DrawingCanvasBase : IDrawingCanvas, IDisposable
  {
    protected DrawingCanvasBase(IDrawingCanvas canvas)
    {
      Canvas = canvas ?? throw new ArgumentNullException(nameof(canvas));
    }

    protected IDrawingCanvas Canvas { get; }

    protected virtual Color TranslateColor(Color color) => color;

    protected virtual string PrepareText(string text) => text;

    public virtual BrushEx CreateSolidBrush(Color color) => Canvas.CreateSolidBrush(TranslateColor(color));

    public virtual BrushEx CreateLinearGradientBrush(PointF point1, PointF point2, Color color1, Color color2, BlendEx blend = null)
      => Canvas.CreateLinearGradientBrush(point1, point2, TranslateColor(color1), TranslateColor(color2), blend);

    public virtual BrushEx CreateRadialGradientBrush(PointF centerPoint, float radiusX, float radiusY, Color centerColor, Color surroundingColor)
      => Canvas.CreateRadialGradientBrush(centerPoint, radiusX, radiusY, TranslateColor(centerColor), TranslateColor(surroundingColor));

    public virtual BrushEx CreateHatchBrush(HatchStyleEx hatchStyle, Color foreColor, Color backColor)
      => Canvas.CreateHatchBrush(hatchStyle, TranslateColor(foreColor), TranslateColor(backColor));

    public virtual PenEx CreatePen(Color color, float width) => Canvas.CreatePen(TranslateColor(color), width);

    public virtual PenEx CreatePen(Color color) => Canvas.CreatePen(TranslateColor(color));

    public virtual ImageEx CreateImage(ImageInfo image) => Canvas.CreateImage(image);

    public virtual ImageEx CreateImage(ImageInfo image, string cacheID) => Canvas.CreateImage(image, cacheID);

    public virtual void DrawImage(ImageEx image, float x, float y, float width, float height, float opacity = 100f) => Canvas.DrawImage(image, x, y, width, height, opacity);

    public virtual void DrawLine(PenEx pen, PointF from, PointF to) => Canvas.DrawLine(pen, from, to);

    public virtual void DrawString(string value, FontInfo font, BrushEx brush, RectangleF layoutRectangle, StringFormatEx format)
      => Canvas.DrawString(PrepareText(value), font, brush, layoutRectangle, format);

    public TextRenderingHintEx TextRenderingHint
    {
      get => Canvas.TextRenderingHint;
      set => Canvas.TextRenderingHint = value;
    }

    public SmoothingModeEx SmoothingMode
    {
      get => Canvas.SmoothingMode;
      set => Canvas.SmoothingMode = value;
    }

    public virtual void DrawRectangle(PenEx pen, RectangleF rect) => Canvas.DrawRectangle(pen, rect);

    public virtual void FillRectangle(BrushEx brush, RectangleF rect) => Canvas.FillRectangle(brush, rect);

    public RectangleF ClipBounds => Canvas.ClipBounds;

    public void IntersectClip(RectangleF rect) => Canvas.IntersectClip(rect);

    public void IntersectClip(PathEx path) => Canvas.IntersectClip(path);

    public void PushState() => Canvas.PushState();

    public void PopState() => Canvas.PopState();

    public virtual void DrawEllipse(PenEx pen, RectangleF rect) => Canvas.DrawEllipse(pen, rect);

    public virtual void FillEllipse(BrushEx brush, RectangleF rect) => Canvas.FillEllipse(brush, rect);

    public virtual void DrawPolygon(PenEx pen, PointF[] polygon) => Canvas.DrawPolygon(pen, polygon);

    public virtual void FillPolygon(BrushEx brush, PointF[] polygon) => Canvas.FillPolygon(brush, polygon);

    public virtual void DrawLines(PenEx pen, PointF[] polyLine) => Canvas.DrawLines(pen, polyLine);

    public Matrix3x2 Transform
    {
      get => Canvas.Transform;
      set => Canvas.Transform = value;
    }

    public virtual void DrawAndFillPath(PenEx pen, BrushEx brush, PathEx path) => Canvas.DrawAndFillPath(pen, brush, path);

    /// <summary>
    /// Called once by <see cref="Dispose"/>; disposes the inner canvas.
    /// </summary>
    protected virtual void OnDispose()
    {
      (Canvas as IDisposable)?.Dispose();
    }

    public void Dispose()
    {
      OnDispose();
    }
  }

  /// <summary>
  /// A canvas that draws text whose content is known only after all pages are laid out (page
  /// numbers) in a later pass. Written from its implementer (the PDF canvas).
  /// </summary>
  public interface IDelayedContentRenderer
  {
    bool IsDelayedContentSupported { get; }

    void AddDelayedContent(DelayedTextInfo delayedTextInfo);

    void RenderDelayedContent(DelayedTextInfo delayedTextInfo);
  }

  /// <summary>
  /// A text drawn later: its value, font, brush, box, format and the text item it belongs to.
  /// </summary>
  public sealed class DelayedTextInfo
  {
    public DelayedTextInfo(string text, FontInfo font, BrushEx brush, RectangleF layoutRectangle, StringFormatEx format, Extensibility.Rendering.Components.ITextItem textBox)
    {
      Text = text;
      Font = font;
      Brush = brush;
      LayoutRectangle = layoutRectangle;
      Format = format;
      TextBox = textBox;
    }

    public string Text { get; }
    public FontInfo Font { get; }
    public BrushEx Brush { get; }
    public RectangleF LayoutRectangle { get; }
    public StringFormatEx Format { get; }
    public Extensibility.Rendering.Components.ITextItem TextBox { get; }
  }
}
