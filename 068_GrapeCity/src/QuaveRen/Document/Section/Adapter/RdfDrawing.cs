/*
 * Adapts a generic drawing-canvas interface onto a DrawCanvas page. Incoming coordinates are in
 * twips; each call maps them through the current Matrix3x2 and divides by 1440 before calling the
 * page, whose methods therefore take inches. Pens and brushes are plain colour carriers that are
 * applied to the page's shared colour state just before each draw. Paths and filled ellipses or
 * polygons are rasterized into a PNG at twice 96 DPI and drawn back as images. A hyperlink set by
 * RenderAction is held and attached to the next image or string drawn, then cleared.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Numerics;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;

namespace GrapeCity.QuaveRen.Document.Section.Adapter
{
  /// <summary>
  /// Solid-colour brush; the adapter reads only its Color, so fills and text always come out in one
  /// flat colour.
  /// </summary>
  internal sealed class RdfBrush : BrushEx
  {
    public RdfBrush(Color color)
    {
      Color = color;
    }

    public Color Color { get;  private set; }

    public override object Clone()
    {
      return new RdfBrush(Color);
    }

    /// <summary>
    /// Sets both the page's foreground and background colour, because the page takes its fill
    /// colour from its own state rather than from a brush argument.
    /// </summary>
    public void Apply(DrawCanvas canvas)
    {
      canvas.ForeColor = this.Color;
      canvas.BackColor= this.Color;
    }
  }

  /// <summary>
  /// Wraps a System.Drawing image so that it can be passed back to DrawImage, which casts to this
  /// type.
  /// </summary>
  internal sealed class RdfImage : ImageEx
  {
    public RdfImage(Image image)
    {
      Image = image;
    }

    public Image Image { get; private set; }

    /// <summary>
    /// Converts pixels to twips using the image's own DPI; for example, 192 px at 96 DPI gives 192
    /// * 1440 / 96 = 2880 twips, or two inches.
    /// </summary>
    public override SizeF Size => new SizeF(
      Image.Width * 1440 / Image.HorizontalResolution,
      Image.Height * 1440 / Image.VerticalResolution);

    public override object Clone()
    {
      return new RdfImage(Image);
    }
  }

  /// <summary>
  /// Receives drawing calls in twips and forwards them to a DrawCanvas in inches, while keeping the
  /// transform, clip stack, pending hyperlink and font and image caches in its own state.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public sealed class RdfCanvasAdapter : IDrawingCanvasEx
  {
    private const int TwipsPerInch = 1440;
    private const int DefaultDpi = 96;
    /// <summary>
    /// Equals 15 twips, one pixel at 96 DPI; it is used as the rasterization pixel size and as the
    /// minimum path size.
    /// </summary>
    private const int TwipsPerDefaultPixel = TwipsPerInch / DefaultDpi;

    private readonly DrawCanvas _page;
    private readonly IDrawingFactory _drawingFactory;

    private TextRenderingHintEx _hint;
    /// <summary>
    /// Hyperlink waiting to be attached; it is consumed and reset to null by the next DrawImage or
    /// DrawString, so it applies to exactly one of those calls.
    /// </summary>
    private string _link;
    private SmoothingModeEx _mode = SmoothingModeEx.None;
    /// <summary>
    /// Holds the clip in page inches after the transform; a zero width or height means no clip has
    /// been set yet.
    /// </summary>
    private RectangleF _clipBounds = RectangleF.Empty;
    private Matrix3x2 _matrix = Matrix3x2.Identity;
    /// <summary>
    /// Saved matrix and clip pairs; every PushState must be matched by a PopState, since Pop on an
    /// empty Stack throws InvalidOperationException.
    /// </summary>
    private readonly Stack<State> _states = new Stack<State>();
    /// <summary>
    /// Cache keyed by FontInfo, so that repeated strings in the same font reuse one native Font.
    /// </summary>
    private readonly IDictionary<FontInfo, Font> _fonts = new Dictionary<FontInfo, Font>();
    private readonly IDictionary<ImageInfo, Image> _images = new Dictionary<ImageInfo, Image>();

    [EditorBrowsable(EditorBrowsableState.Never)]
    public RdfCanvasAdapter(DrawCanvas page, IDrawingFactory drawingFactory)
    {
      _page = page;
      _drawingFactory = drawingFactory;
    }

    bool IDrawingCanvasEx.PreRender(GrapeCity.QuaveRen.Extensibility.Layout.ILayoutArea layoutArea)
    {
      return true;
    }

    void IDrawingCanvasEx.PostRender(GrapeCity.QuaveRen.Extensibility.Layout.ILayoutArea layoutArea)
    {
    }

    void IDrawingCanvasEx.DrawStringWithDelayedContent(FontInfo font, BrushEx brush, RectangleF layoutRectangle, StringFormatEx format, ITextItem textBox)
    {
    }

    /// <summary>
    /// Draws the delayed text at once as an ordinary string, because delayed content is reported as
    /// unsupported.
    /// </summary>
    void IDrawingCanvasEx.DrawDelayedString(string value, FontInfo font, BrushEx brush, RectangleF layoutRectangle, StringFormatEx format, ITextItem textBox)
    {
      ((IDrawingCanvas)this).DrawString(value, font, brush, layoutRectangle, format);
    }

    /// <summary>
    /// Only remembers the action's hyperlink; the area and page number are not used, and the link
    /// is attached by the next image or string drawn.
    /// </summary>
    void IDrawingCanvasEx.RenderAction(IAction action, RectangleF area, int pageNumber)
    {
      _link = action.HyperLink;
    }

    bool IDrawingCanvasEx.IsDrawStringWithDelayedContentSupported => 
      false;

    BrushEx IDrawingCanvas.CreateSolidBrush(Color color)
    {
      return new RdfBrush(color);
    }

    BrushEx IDrawingCanvas.CreateLinearGradientBrush(PointF point1, PointF point2, Color color1, Color color2, BlendEx blend)
    {
      return new RdfBrush(Color.Empty);
    }

    BrushEx IDrawingCanvas.CreateRadialGradientBrush(PointF centerPoint, float radiusX, float radiusY, Color centerColor, Color surroundColor)
    {
      return new RdfBrush(Color.Empty);
    }

    BrushEx IDrawingCanvas.CreateHatchBrush(HatchStyleEx style, Color foreColor, Color backColor)
    {
      return new RdfBrush(Color.Empty);
    }

    PenEx IDrawingCanvas.CreatePen(Color color, float width)
    {
      return new RdfPen() { Color = color, Width = width };
    }

    PenEx IDrawingCanvas.CreatePen(Color color)
    {
      // A width of 15 twips matches one pixel at 96 DPI.
      return new RdfPen() { Color = color, Width = 15 };
    }

    /// <summary>
    /// Decodes each distinct ImageInfo only once and reuses the decoded Image on later calls; every
    /// call still returns a new RdfImage wrapper.
    /// </summary>
    ImageEx IDrawingCanvas.CreateImage(ImageInfo image)
    {
      if (!_images.TryGetValue(image, out Image img))
      {
        img = Image.FromStream(image.Stream);
        _images[image] = img;
      }
      return new RdfImage(img);
    }

    /// <summary>
    /// The cache id is ignored and caching relies on the ImageInfo key alone.
    /// </summary>
    ImageEx IDrawingCanvas.CreateImage(ImageInfo image, string cacheId)
    {
      return ((IDrawingCanvas)this).CreateImage(image);
    }

    /// <summary>
    /// Throws InvalidCastException if the image did not come from this adapter's CreateImage. The
    /// opacity argument is not used.
    /// </summary>
    void IDrawingCanvas.DrawImage(ImageEx image, float x, float y, float width, float height, float opacity)
    {
      var rdfImage = (RdfImage)image;
      var rect = new RectangleF(x, y, width, height);
      ApplyTransform(ref rect);

      // A pending link is passed to the page along with the image and then cleared, so the
      // following drawings carry no link.
      if (_link != null)
      {
        _page.DrawImage(rdfImage.Image, rect.X / TwipsPerInch, rect.Y / TwipsPerInch, rect.Width / TwipsPerInch, rect.Height / TwipsPerInch, _link);
        _link = null;
      }
      else
      {
        _page.DrawImage(rdfImage.Image, rect.X / TwipsPerInch, rect.Y / TwipsPerInch, rect.Width / TwipsPerInch, rect.Height / TwipsPerInch);
      }
    }

    /// <summary>
    /// Both endpoints are transformed one at a time, and the pen's colour and width are put on the
    /// page before the line is drawn.
    /// </summary>
    void IDrawingCanvas.DrawLine(PenEx pen, PointF from, PointF to)
    {
      ApplyTransform(ref from);
      ApplyTransform(ref to);
      ((RdfPen)pen).Apply(_page);
      _page.DrawLine(from.X / TwipsPerInch, from.Y / TwipsPerInch, to.X / TwipsPerInch, to.Y / TwipsPerInch);
    }

    /// <summary>
    /// Lays the text out into lines first, then writes every text-related page property on each
    /// call, because _page state persists from one draw to the next and would otherwise carry
    /// settings over from the previous string.
    /// </summary>
    void IDrawingCanvas.DrawString(string value, FontInfo font, BrushEx brush, RectangleF layoutRectangle, StringFormatEx format)
    {
      var sysFont = CreateFont(font);
      var sysBrush = (RdfBrush)brush;

      ApplyTransform(ref layoutRectangle);
      // Wrapping width, line spacing and character spacing are all converted to inches. Kinsoku
      // line-breaking rules are enabled only for word wrap.
      var textLayout = _page.TextLayoutService.Layout(value, sysFont, layoutRectangle.Width / TwipsPerInch,
        new TextLayoutParams()
        {
          IsRtl = format.IsRightToLeft,
          HorizontalAlignment = TextAlignFromStringAlign(format.Alignment),
          TextJustify = ConvertTextJustify(format.TextJustify),
          LineSpacing = format.LineSpacing / TwipsPerInch,
          CharacterSpacing = format.CharacterSpacing / TwipsPerInch,
          IsVertical = format.IsVertical,
          VerticalAlignment = StringAlignToVerticalTextAlign(format.LineAlignment),
          WrapMode = ConvertWrapMode(format.WrapMode),
          EnableKinsoku = format.WrapMode == GrapeCity.QuaveRen.Drawing.WrapMode.WordWrap,
          MultiLine = true
        });

      string[] str, rdfJustifyStrings;
      // When justifying, the logical lines are the text that is drawn and the laid-out lines go in
      // as the justify strings; otherwise no justify strings are passed at all.
      if (format.Alignment == StringAlignmentEx.Justify)
      {
        rdfJustifyStrings = textLayout.Strings;
        str = textLayout.LogicalStrings ?? textLayout.Strings;
      }
      else
      {
        str = textLayout.Strings;
        rdfJustifyStrings = null;
      }

      // Reassigns the font only when it differs, and the font cache keeps the same Font instance
      // for repeated FontInfo values.
      if (!_page.Font.Equals(sysFont))
      {
        _page.Font = sysFont;
      }
      _page.ForeColor = sysBrush.Color;

      // A justified string that fits on one line is drawn left-aligned unless DistributeAllLines
      // was requested, which spreads even a single line across the width.
      if (rdfJustifyStrings != null && rdfJustifyStrings.Length == 1 &&
        format.Alignment == StringAlignmentEx.Justify && format.TextJustify != GrapeCity.QuaveRen.Drawing.TextJustify.DistributeAllLines)
      {
        _page.TextAlignment = TextAlignment.Left;
      }
      else
      {
        _page.TextAlignment = ConvertAlignment(format.Alignment);
        if (format.Alignment == StringAlignmentEx.Justify)
        {
          _page.TextJustify = ConvertTextJustify(format.TextJustify);
        }
      }
      // Rotation, horizontal scaling and padding are reset, so that values left over from earlier
      // draws on the shared page do not affect this text.
      _page.TextRenderHint = TextRenderHint.None;
      _page.TextAngle = 0;
      _page.VerticalTextAlignment = ConvertLineAlignment(format.LineAlignment);
      _page.RightToLeft = format.IsRightToLeft;
      _page.WrapMode = ConvertWrapMode(format.WrapMode);
      _page.VerticalText = format.IsVertical;
      _page.CharacterSpacing = format.CharacterSpacing / TwipsPerInch;
      _page.LineSpacing = format.LineSpacing / TwipsPerInch;
      _page.ScaleX = 1;
      _page.Padding = PaddingEx.Empty;

      // As with images, a pending link is attached to this text and then cleared.
      if (_link != null)
      {
        _page.DrawTextFallback(
          str, layoutRectangle.X / TwipsPerInch, layoutRectangle.Y / TwipsPerInch, layoutRectangle.Width / TwipsPerInch, layoutRectangle.Height / TwipsPerInch, _link, rdfJustifyStrings);
        _link = null;
      }
      else
      {
        _page.DrawTextFallback(
          str, layoutRectangle.X / TwipsPerInch, layoutRectangle.Y / TwipsPerInch, layoutRectangle.Width / TwipsPerInch, layoutRectangle.Height / TwipsPerInch, rdfJustifyStrings);
      }
    }

    TextRenderingHintEx IDrawingCanvas.TextRenderingHint
    {
      get => _hint;
      set => _hint = value;
    }

    SmoothingModeEx IDrawingCanvas.SmoothingMode
    {
      get => _mode;
      set => _mode = value;
    }

    void IDrawingCanvas.DrawRectangle(PenEx pen, RectangleF rect)
    {
      ((RdfPen)pen).Apply(_page);
      rect = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
      ApplyTransform(ref rect);
      _page.DrawRect(rect.X / TwipsPerInch, rect.Y / TwipsPerInch, rect.Width / TwipsPerInch, rect.Height / TwipsPerInch);
    }

    void IDrawingCanvas.FillRectangle(BrushEx brush, RectangleF rect)
    {
      ((RdfBrush)brush).Apply(_page);
      rect = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
      ApplyTransform(ref rect);
      _page.FillRect(rect.X / TwipsPerInch, rect.Y / TwipsPerInch, rect.Width / TwipsPerInch, rect.Height / TwipsPerInch);
    }

    /// <summary>
    /// Returns the stored clip, which is in transformed page inches, not in the caller's twips.
    /// </summary>
    RectangleF IDrawingCanvas.ClipBounds => new RectangleF(_clipBounds.X, _clipBounds.Y, _clipBounds.Width, _clipBounds.Height);

    void IDrawingCanvas.IntersectClip(RectangleF rect)
    {
      // Transforms the rectangle and converts it to inches, then intersects it with the stored
      // clip, or takes it as the clip if none is set yet, before handing the combined rectangle to
      // the page.
      ApplyTransform(ref rect);
      var rectansTwips = new RectangleF(rect.X / TwipsPerInch, rect.Y / TwipsPerInch, rect.Width / TwipsPerInch, rect.Height / TwipsPerInch);
      if (_clipBounds.Width == 0 || _clipBounds.Height == 0)
        _clipBounds = rectansTwips;
      else
        _clipBounds = RectangleF.Intersect(_clipBounds, rectansTwips);
      _page.IntersectClip(_clipBounds);
    }

    void IDrawingCanvas.IntersectClip(PathEx path)
    {
      // Clips to the bounding box of the path, not to its exact outline.
      var rect = path.GetBounds();
      ApplyTransform(ref rect);
      var rectansTwips = new RectangleF(rect.X / TwipsPerInch, rect.Y / TwipsPerInch, rect.Width / TwipsPerInch, rect.Height / TwipsPerInch);
      if (_clipBounds.Width == 0 || _clipBounds.Height == 0)
        _clipBounds = rectansTwips;
      else
        _clipBounds = RectangleF.Intersect(_clipBounds, rectansTwips);
      _page.IntersectClip(_clipBounds);
    }

    /// <summary>
    /// Saves the adapter's matrix and clip together with the page's own clip, so that PopState can
    /// restore both sides in step.
    /// </summary>
    void IDrawingCanvas.PushState()
    {
      _states.Push(new State(_matrix, _clipBounds));
      _page.SaveClip();
    }

    void IDrawingCanvas.PopState()
    {
      // The page clip is restored first, and then the adapter's matrix and clip are reset from the
      // same saved level.
      _page.RestoreClip();
      var st = _states.Pop();
      _matrix = st.Matrix;
      _clipBounds = st.Clip;
    }

    void IDrawingCanvas.DrawEllipse(PenEx pen, RectangleF rect)
    {
      ((RdfPen)pen).Apply(_page);
      rect = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
      ApplyTransform(ref rect);
      _page.DrawEllipse(rect.X / TwipsPerInch, rect.Y / TwipsPerInch, rect.Width / TwipsPerInch, rect.Height / TwipsPerInch);
    }

    /// <summary>
    /// Builds an ellipse path and sends it through DrawAndFillPath, so the filled ellipse is drawn
    /// as a rasterized image.
    /// </summary>
    void IDrawingCanvas.FillEllipse(BrushEx brush, RectangleF rect)
    {
      var path = new PathEx();
      path.AddEllipse(rect.X, rect.Y, rect.Width, rect.Height);
      ((IDrawingCanvas)this).DrawAndFillPath(null, brush, path);
    }

    /// <summary>
    /// Fewer than two points draws nothing. Two points draw one line; more points draw the open
    /// polyline and then a closing segment from the last point back to the first.
    /// </summary>
    void IDrawingCanvas.DrawPolygon(PenEx pen, PointF[] point)
    {
      if (point.Length == 2)
      {
        ((IDrawingCanvas)this).DrawLine(pen, point[0], point[1]);
      }
      else if (point.Length > 2)
      {
        ((IDrawingCanvas)this).DrawLines(pen, point);
        ((IDrawingCanvas)this).DrawLine(pen, point[point.Length - 1], point[0]);
      }
    }

    /// <summary>
    /// An axis-aligned four-point polygon is filled directly as a rectangle; any other shape is
    /// rasterized through DrawAndFillPath.
    /// </summary>
    void IDrawingCanvas.FillPolygon(BrushEx brush, PointF[] polygon)
    {
      if (polygon.Length < 2)
        return;
      RectangleF rect;
      if (IsRectangle(polygon, out rect))
        ((IDrawingCanvas)this).FillRectangle(brush, rect);
      else
      {
        var path = new PathEx();
        path.AddPolygon(polygon);
        ((IDrawingCanvas)this).DrawAndFillPath(null, brush, path);
      }
    }

    void IDrawingCanvas.DrawLines(PenEx pen, PointF[] polyLine)
    {
      if (polyLine.Length < 2)
        return;
      // Copies the points because ApplyTransform overwrites the array in place, which would
      // otherwise change the caller's points.
      var points = (PointF[])polyLine.Clone();
      ApplyTransform(points);
      ((RdfPen)pen).Apply(_page);
      // Draws n points as n minus 1 separate segments, each in inches.
      for (var i = 0; i < points.Length - 1; i++)
        _page.DrawLine(points[i].X / TwipsPerInch, points[i].Y / TwipsPerInch, points[i + 1].X / TwipsPerInch, points[i + 1].Y / TwipsPerInch);
    }

    Matrix3x2 IDrawingCanvas.Transform
    {
      get => _matrix;
      set
      {
        // Setting the same matrix again keeps the clip. A new matrix clears the clip to Empty, so
        // the next IntersectClip starts afresh.
        if (_matrix == value)
          return;
        _matrix = value;
        _clipBounds = RectangleF.Empty;	// need to recalculate clip bounds
      }
    }

    /// <summary>
    /// Renders the path with a GDI+ canvas from the drawing factory into a bitmap, then draws that
    /// bitmap back through this adapter as a PNG image placed at the path bounds.
    /// </summary>
    void IDrawingCanvas.DrawAndFillPath(PenEx pen, BrushEx brush, PathEx path)
    {
      if (path.IsEmpty)
        return;
      var bounds = path.GetBounds();
      // Paths narrower or shorter than one 96-DPI pixel (15 twips) are skipped entirely, which
      // also avoids a zero-sized bitmap.
      if (bounds.Width < TwipsPerDefaultPixel || bounds.Height < TwipsPerDefaultPixel)
        return;
      var stream = new System.IO.MemoryStream();
      // Sizes the bitmap at twice 96 DPI; for example, a path 1440 twips wide gives 1440 * 2 / 15
      // = 192 pixels.
      using (var scaledBmp = new Bitmap((int)(bounds.Width * 2 / TwipsPerDefaultPixel), (int)(bounds.Height * 2 / TwipsPerDefaultPixel),
        System.Drawing.Imaging.PixelFormat.Format32bppArgb))
      {
        scaledBmp.SetResolution(DefaultDpi, DefaultDpi);
        using (var g = Graphics.FromImage(scaledBmp))
        {
          g.Clear(System.Drawing.Color.Transparent);
          // If no factory is given, or it returns no canvas, the bitmap stays fully transparent
          // but is still drawn.
          var scaledCanvas = _drawingFactory?.CreateDrawingCanvas(g, GraphicsUnit.Point);
          if (scaledCanvas != null)
          {
            // Doubles the page scale to match the doubled pixel density, and the translation moves
            // the path's top-left corner to the bitmap origin.
            g.PageScale *= 2;
            scaledCanvas.Transform = Matrix3x2.CreateTranslation(-bounds.X, -bounds.Y);
            using (var sysBrush = brush == null ? null : scaledCanvas.CreateSolidBrush(((RdfBrush)brush).Color))
            using (var sysPen = pen == null ? null : scaledCanvas.CreatePen(((RdfPen)pen).Color, ((RdfPen)pen).Width))
              scaledCanvas.DrawAndFillPath(sysPen, sysBrush, path);
            (scaledCanvas as IDisposable)?.Dispose();
          }
        }
        // The stream is rewound so that Image.FromStream in CreateImage reads it from the start.
        scaledBmp.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
        stream.Position = 0;
      }
      // The bounds are still untransformed, so DrawImage applies the current matrix to place the
      // bitmap.
      using (var img = ((IDrawingCanvas)this).CreateImage(new ImageInfo(stream, "image/png")))
      {
        ((IDrawingCanvas)this).DrawImage(img, bounds.X, bounds.Y, bounds.Width, bounds.Height);
      }
    }

    /// <summary>
    /// One PushState snapshot, holding the matrix and the clip in inches.
    /// </summary>
    private struct State
    {
      public readonly Matrix3x2 Matrix;
      public readonly RectangleF Clip;
      
      public State(Matrix3x2 matrix, RectangleF clip)
      {
        Matrix = matrix;
        Clip = clip;
      }
    }

    /// <summary>
    /// Converts a FontInfo to a native Font once and returns the cached instance afterwards.
    /// </summary>
    private System.Drawing.Font CreateFont(FontInfo fontInfo)
    {
      if (!_fonts.TryGetValue(fontInfo, out var result))
      {
        result = fontInfo.ToNative();
        _fonts[fontInfo] = result;
      }
      return result;
    }

    /// <summary>
    /// Maps horizontal alignment for the layout service and throws ArgumentException on any value
    /// outside the four handled cases.
    /// </summary>
    private static TextAlignment TextAlignFromStringAlign(StringAlignmentEx align)
    {
      switch (align)
      {
        case StringAlignmentEx.Near:
          return TextAlignment.Left;
        case StringAlignmentEx.Far:
          return TextAlignment.Right;
        case StringAlignmentEx.Center:
          return TextAlignment.Center;
        case StringAlignmentEx.Justify:
          return TextAlignment.Justify;
      }
      throw new ArgumentException("Unknown alignment:" + align.ToString());
    }

    private static VerticalTextAlignment StringAlignToVerticalTextAlign(StringLineAlignmentEx alignment)
    {
      switch (alignment)
      {
        case StringLineAlignmentEx.Far:
          return VerticalTextAlignment.Bottom;
        case StringLineAlignmentEx.Center:
          return VerticalTextAlignment.Middle;
        case StringLineAlignmentEx.Near:
          return VerticalTextAlignment.Top;
      }
      throw new ArgumentException("Unknown alignment value:" + alignment.ToString());
    }

    /// <summary>
    /// Returns true only for four points that form an axis-aligned rectangle, in either winding
    /// order. Out-parameter rect holds the top-left corner and the absolute width and height.
    /// </summary>
    private static bool IsRectangle(PointF[] polyLine, out RectangleF rect)
    {
      rect = RectangleF.Empty;
      if (polyLine == null || polyLine.Length != 4)
        return false;
      // Matches a rectangle whose first side is vertical; for example, (0,0),(0,10),(20,10),(20,0)
      // gives x 0, y 0, width 20 and height 10.
      if (polyLine[0].X == polyLine[1].X && polyLine[2].X == polyLine[3].X &&
        polyLine[0].Y == polyLine[3].Y && polyLine[1].Y == polyLine[2].Y)
      {
        rect = new RectangleF(Math.Min(polyLine[0].X, polyLine[2].X), Math.Min(polyLine[0].Y, polyLine[1].Y),
          Math.Abs(polyLine[0].X - polyLine[2].X), Math.Abs(polyLine[0].Y - polyLine[1].Y));
        return true;
      }
      // Matches a rectangle whose first side is horizontal, such as (0,0),(20,0),(20,10),(0,10).
      if (polyLine[0].X == polyLine[3].X && polyLine[1].X == polyLine[2].X &&
        polyLine[0].Y == polyLine[1].Y && polyLine[2].Y == polyLine[3].Y)
      {
        rect = new RectangleF(Math.Min(polyLine[0].X, polyLine[1].X), Math.Min(polyLine[0].Y, polyLine[2].Y),
          Math.Abs(polyLine[0].X - polyLine[1].X), Math.Abs(polyLine[0].Y - polyLine[2].Y));
        return true;
      }
      return false;
    }

    /// <summary>
    /// Each of these converters maps one enum onto the page's enum and throws NotSupportedException
    /// for any value it does not list.
    /// </summary>
    private TextJustify ConvertTextJustify(GrapeCity.QuaveRen.Drawing.TextJustify textJustify)
    {
      switch (textJustify)
      {
        case GrapeCity.QuaveRen.Drawing.TextJustify.Auto:
          return TextJustify.Auto;
        case GrapeCity.QuaveRen.Drawing.TextJustify.Distribute:
          return TextJustify.Distribute;
        case GrapeCity.QuaveRen.Drawing.TextJustify.DistributeAllLines:
          return TextJustify.DistributeAllLines;
      }
      throw new NotSupportedException();
    }

    private WrapMode ConvertWrapMode(GrapeCity.QuaveRen.Drawing.WrapMode wrapMode)
    {
      switch (wrapMode)
      {
        case GrapeCity.QuaveRen.Drawing.WrapMode.NoWrap:
          return WrapMode.NoWrap;
        case GrapeCity.QuaveRen.Drawing.WrapMode.CharWrap:
          return WrapMode.CharWrap;
        case GrapeCity.QuaveRen.Drawing.WrapMode.WordWrap:
          return WrapMode.WordWrap;
      }
      throw new NotSupportedException();
    }

    private static TextAlignment ConvertAlignment(StringAlignmentEx alignment)
    {
      switch (alignment)
      {
        case StringAlignmentEx.Near:
          return TextAlignment.Left;
        case StringAlignmentEx.Center:
          return TextAlignment.Center;
        case StringAlignmentEx.Far:
          return TextAlignment.Right;
        case StringAlignmentEx.Justify:
          return TextAlignment.Justify;
      }
      throw new NotSupportedException();
    }

    private static VerticalTextAlignment ConvertLineAlignment(StringLineAlignmentEx alignment)
    {
      switch (alignment)
      {
        case StringLineAlignmentEx.Near:
          return VerticalTextAlignment.Top;
        case StringLineAlignmentEx.Center:
          return VerticalTextAlignment.Middle;
        case StringLineAlignmentEx.Far:
          return VerticalTextAlignment.Bottom;
      }
      throw new NotSupportedException();
    }

    /// <summary>
    /// Copies the point into a one-element array because MatrixEx.TransformPoints works on arrays.
    /// </summary>
    private void ApplyTransform(ref PointF point)
    {
      var points = new PointF[1] { new PointF(point.X, point.Y) };
      MatrixEx.TransformPoints(_matrix, points);
      point = new PointF(points[0].X, points[0].Y);
    }

    /// <summary>
    /// Transforms a copy, then writes the results back into the given array.
    /// </summary>
    private void ApplyTransform(PointF[] points)
    { 
      var copy = Array.ConvertAll(points, p => new PointF(p.X, p.Y));
      MatrixEx.TransformPoints(_matrix, copy);
      for (var i = 0; i < points.Length; i++)
        points[i] = new PointF(copy[i].X, copy[i].Y);
    }

    /// <summary>
    /// Transforms all four corners and returns their axis-aligned bounding box. The far corners use
    /// width minus 1 and height minus 1, and 1 is added back to the result.
    /// </summary>
    private static void ApplyTransform(Matrix3x2 matrix, ref RectangleF rect)
    {
      // With the identity matrix, (100,200,50,30) gives corners (100,200), (149,229), (149,200)
      // and (100,229). That yields left 100, top 200 and width max(49,49) + 1 = 50, so the
      // rectangle is unchanged.
      var points = new PointF[4] {
        new PointF(rect.X, rect.Y),
        new PointF(rect.X + rect.Width - 1, rect.Y + rect.Height - 1),
        new PointF(rect.X + rect.Width - 1, rect.Y),
        new PointF(rect.X, rect.Y + rect.Height - 1)  };
      MatrixEx.TransformPoints(matrix, points);

      float left = points[0].X;
      for (var i = 1; i < 4; ++i)
        left = Math.Min(points[i].X, left);

      float top = points[0].Y;
      for (var i = 1; i < 4; ++i)
        top = Math.Min(points[i].Y, top);

      // Width and height come from the wider of the two diagonals, so a rotated rectangle still
      // gets its full extent.
      float width = Math.Max(Math.Abs(points[1].X - points[0].X), Math.Abs(points[3].X - points[2].X)) + 1;
      float height = Math.Max(Math.Abs(points[1].Y - points[0].Y), Math.Abs(points[3].Y - points[2].Y)) + 1;

      rect = new RectangleF(left, top, width, height);
    }

    /// <summary>
    /// Uses the adapter's current matrix.
    /// </summary>
    private void ApplyTransform(ref RectangleF rect)
    {
      ApplyTransform(_matrix, ref rect);
    }
  }
}
