/*
 * Declares the drawing contract a renderer uses to paint report content. IGraphicsRenderer.Render
 * receives an IGraphicsRenderContext, which supplies the IDrawingCanvas to draw on, the
 * ITargetDevice, and RenderReportItem for nested items or layout areas. The canvas is both a
 * factory and a sink: its Create methods build the BrushEx, PenEx, FontEx, ImageEx, IPathEx and
 * StringFormatEx objects that its Draw and Fill methods then take, and it holds clip, transform,
 * smoothing and text-hint state between calls. The enums give pen, line-cap, text layout and
 * image-map options explicit numeric values.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Drawing {
    /// <summary>
    /// Drawing surface handed to renderers; apart from RenderAction, every drawing call takes only
    /// objects built by this interface's own Create methods or plain geometry values.
    /// </summary>
    public interface IDrawingCanvas {
        /// <summary>
        /// Exposed as a delegate rather than a method, so a caller can pass it wherever an Action
        /// taking an ILayoutArea is expected.
        /// </summary>
        System.Action<GrapeCity.QuaveRen.Extensibility.Layout.ILayoutArea> RenderCallback { get; }
        GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.BrushEx CreateSolidBrush(GrapeCity.QuaveRen.Extensibility.Drawing.ColorEx color);
        /// <summary>
        /// The three linear gradient overloads share the two end points and two colors; the later
        /// ones add either a BlendEx or a ColorBlendEx.
        /// </summary>
        GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.BrushEx CreateLinearGradientBrush(GrapeCity.QuaveRen.Extensibility.Drawing.PointFEx point1, GrapeCity.QuaveRen.Extensibility.Drawing.PointFEx point2, GrapeCity.QuaveRen.Extensibility.Drawing.ColorEx color1, GrapeCity.QuaveRen.Extensibility.Drawing.ColorEx color2);
        GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.BrushEx CreateLinearGradientBrush(GrapeCity.QuaveRen.Extensibility.Drawing.PointFEx point1, GrapeCity.QuaveRen.Extensibility.Drawing.PointFEx point2, GrapeCity.QuaveRen.Extensibility.Drawing.ColorEx color1, GrapeCity.QuaveRen.Extensibility.Drawing.ColorEx color2, GrapeCity.QuaveRen.Extensibility.Drawing.BlendEx blend);
        GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.BrushEx CreateLinearGradientBrush(GrapeCity.QuaveRen.Extensibility.Drawing.PointFEx point1, GrapeCity.QuaveRen.Extensibility.Drawing.PointFEx point2, GrapeCity.QuaveRen.Extensibility.Drawing.ColorEx color1, GrapeCity.QuaveRen.Extensibility.Drawing.ColorEx color2, GrapeCity.QuaveRen.Extensibility.Drawing.ColorBlendEx colorBlend);
        /// <summary>
        /// The surround colors come as an array, and the overload below adds a BlendEx.
        /// </summary>
        GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.BrushEx CreatePathGradientBrush(GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.IPathEx path, GrapeCity.QuaveRen.Extensibility.Drawing.PointFEx centerPoint, GrapeCity.QuaveRen.Extensibility.Drawing.ColorEx centerColor, GrapeCity.QuaveRen.Extensibility.Drawing.ColorEx[] surroundColors);
        GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.BrushEx CreatePathGradientBrush(GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.IPathEx path, GrapeCity.QuaveRen.Extensibility.Drawing.PointFEx centerPoint, GrapeCity.QuaveRen.Extensibility.Drawing.ColorEx centerColor, GrapeCity.QuaveRen.Extensibility.Drawing.ColorEx[] surroundColors, GrapeCity.QuaveRen.Extensibility.Drawing.BlendEx blend);
        /// <summary>
        /// Passing false to Obsolete makes callers get a compiler warning, not an error, and
        /// EditorBrowsable Never hides the member from code completion. The Stream overload below
        /// is the replacement the message names.
        /// </summary>
        [System.Obsolete("Recommend using CreateTextureBrush(Stream bitmap) instead.", false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.BrushEx CreateTextureBrush(System.Drawing.Image bitmap);
        GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.BrushEx CreateTextureBrush(System.IO.Stream bitmap);
        /// <summary>
        /// Pens can be built from a color or from a brush, each with or without an explicit width.
        /// </summary>
        GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.PenEx CreatePen(GrapeCity.QuaveRen.Extensibility.Drawing.ColorEx color, float width);
        GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.PenEx CreatePen(GrapeCity.QuaveRen.Extensibility.Drawing.ColorEx color);
        GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.PenEx CreatePen(GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.BrushEx brush, float width);
        GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.PenEx CreatePen(GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.BrushEx brush);
        GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.FontEx CreateFont(string familyName, float emSize);
        /// <summary>
        /// Builds a font from an IFontInfo descriptor instead of a family name and size.
        /// </summary>
        GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.FontEx CreateFont(GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.IFontInfo fontInfo);
        [System.Obsolete("Recommend using CreateImage(Stream image) instead.", false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.ImageEx CreateImage(System.Drawing.Image image);
        GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.ImageEx CreateImage(System.IO.Stream image);
        /// <summary>
        /// Same attribute pair as the other obsolete members, in the other order; attribute order
        /// has no effect.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [System.Obsolete("Recommend using CreateImage(Stream image, string cacheID) instead.", false)]
        GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.ImageEx CreateImage(System.Drawing.Image image, string cacheId);
        /// <summary>
        /// Besides the image stream, takes a cache identifier string.
        /// </summary>
        GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.ImageEx CreateImage(System.IO.Stream image, string cacheID);
        /// <summary>
        /// IPathEx extends IDisposable, so a path returned here can be wrapped in a using block.
        /// </summary>
        GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.IPathEx CreatePath();
        /// <summary>
        /// Takes a System.Drawing.StringFormat and returns the StringFormatEx that the DrawString
        /// overloads accept.
        /// </summary>
        GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.StringFormatEx CreateStringFormat(System.Drawing.StringFormat format);
        /// <summary>
        /// Three placements: scaled into a width and height, a source rectangle in a given
        /// GraphicsUnitEx, or at a point alone.
        /// </summary>
        void DrawImage(GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.ImageEx image, float x, float y, float width, float height);
        void DrawImage(GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.ImageEx image, float x, float y, GrapeCity.QuaveRen.Extensibility.Drawing.RectangleFEx srcRectangle, GrapeCity.QuaveRen.Extensibility.Drawing.GraphicsUnitEx srcUnit);
        void DrawImage(GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.ImageEx image, float x, float y);
        void DrawLine(GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.PenEx pen, GrapeCity.QuaveRen.Extensibility.Drawing.PointFEx from, GrapeCity.QuaveRen.Extensibility.Drawing.PointFEx to);
        /// <summary>
        /// Text can be anchored at a point or laid out in a rectangle; only the three-argument
        /// point overload takes no StringFormatEx.
        /// </summary>
        void DrawString(string value, GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.FontEx font, GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.BrushEx brush, GrapeCity.QuaveRen.Extensibility.Drawing.PointFEx point, GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.StringFormatEx format);
        void DrawString(string value, GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.FontEx font, GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.BrushEx brush, GrapeCity.QuaveRen.Extensibility.Drawing.RectangleFEx layoutRectange, GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.StringFormatEx format);
        void DrawString(string s, GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.FontEx font, GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.BrushEx brush, GrapeCity.QuaveRen.Extensibility.Drawing.PointFEx point);
        /// <summary>
        /// Takes an ITextBox instead of a string value, and IsDrawStringWithDelayedContentSupported
        /// on the next line lets a caller test support before calling.
        /// </summary>
        void DrawStringWithDelayedContent(GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.FontEx font, GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.BrushEx brush, GrapeCity.QuaveRen.Extensibility.Drawing.RectangleFEx layoutRectange, GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.StringFormatEx format, GrapeCity.QuaveRen.Extensibility.Rendering.Components.ITextBox textBox);
        bool IsDrawStringWithDelayedContentSupported { get; }
        /// <summary>
        /// These two settable properties are state on the canvas that persists across later draw
        /// calls rather than being passed to each one.
        /// </summary>
        GrapeCity.QuaveRen.Extensibility.Drawing.TextRenderingHintEx TextRenderingHint { get; set; }
        GrapeCity.QuaveRen.Extensibility.Drawing.SmoothingModeEx SmoothingMode { get; set; }
        void FillRectangle(GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.BrushEx brush, float x, float y, float width, float height);
        void FillRectangle(GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.BrushEx brush, GrapeCity.QuaveRen.Extensibility.Drawing.RectangleFEx rect);
        /// <summary>
        /// Read together with HasInfiniteClip, since a clip with no limit is reported separately
        /// from these bounds.
        /// </summary>
        GrapeCity.QuaveRen.Extensibility.Drawing.RectangleFEx ClipBounds { get; }
        /// <summary>
        /// Clipping can be narrowed by a rectangle or by an IPathEx.
        /// </summary>
        void IntersectClip(GrapeCity.QuaveRen.Extensibility.Drawing.RectangleFEx rect);
        void IntersectClip(GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.IPathEx path);
        /// <summary>
        /// Shifts coordinates by an offset, while the Transform property further down reads or
        /// replaces the whole MatrixEx.
        /// </summary>
        void TranslateTransform(float dx, float dy);
        bool HasInfiniteClip { get; }
        /// <summary>
        /// Declared as a pair with no arguments or return values, so any saved state lives inside
        /// the canvas rather than in a token the caller holds.
        /// </summary>
        void PushState();
        void PopState();
        /// <summary>
        /// Ellipses take integer or float coordinates, either as four numbers or as a RectangleEx
        /// or RectangleFEx.
        /// </summary>
        void DrawEllipse(GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.PenEx pen, int x, int y, int width, int height);
        void DrawEllipse(GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.PenEx pen, GrapeCity.QuaveRen.Extensibility.Drawing.RectangleEx rect);
        void DrawEllipse(GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.PenEx pen, float x, float y, float width, float height);
        void DrawEllipse(GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.PenEx pen, GrapeCity.QuaveRen.Extensibility.Drawing.RectangleFEx rect);
        void FillEllipse(GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.BrushEx brush, int x, int y, int width, int height);
        void FillEllipse(GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.BrushEx brush, GrapeCity.QuaveRen.Extensibility.Drawing.RectangleEx rect);
        void FillEllipse(GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.BrushEx brush, float x, float y, float width, float height);
        void FillEllipse(GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.BrushEx brush, GrapeCity.QuaveRen.Extensibility.Drawing.RectangleFEx rect);
        /// <summary>
        /// Polygons and polylines take their vertices as PointFEx arrays.
        /// </summary>
        void DrawPolygon(GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.PenEx pen, GrapeCity.QuaveRen.Extensibility.Drawing.PointFEx[] point);
        void FillPolygon(GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.BrushEx brush, GrapeCity.QuaveRen.Extensibility.Drawing.PointFEx[] polygon);
        void DrawLines(GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.PenEx pen, GrapeCity.QuaveRen.Extensibility.Drawing.PointFEx[] polyLine);
        GrapeCity.QuaveRen.Extensibility.Drawing.MatrixEx Transform { get; set; }
        /// <summary>
        /// Outlines and fills a single path in one call with both a pen and a brush.
        /// </summary>
        void DrawAndFillPath(GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.PenEx pen, GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.BrushEx brush, GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.IPathEx path);
        /// <summary>
        /// Obsolete with no message, so callers get a bare compiler warning.
        /// </summary>
        [System.Obsolete]
        void RenderAction(GrapeCity.QuaveRen.Extensibility.Rendering.Components.IReportItem reportItem, GrapeCity.QuaveRen.Extensibility.Layout.ILayoutArea area);
        /// <summary>
        /// Unlike the other members, takes a System.Drawing.RectangleF and a page number together
        /// with the IAction.
        /// </summary>
        void RenderAction(GrapeCity.QuaveRen.Extensibility.Rendering.Components.IAction action, System.Drawing.RectangleF area, int pageNumber);
        /// <summary>
        /// Takes a plain color rather than a brush; the font comes from the glyph run itself.
        /// </summary>
        void DrawGlyphRun(GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.IGlyphRun glyphRun, GrapeCity.QuaveRen.Extensibility.Drawing.ColorEx color, GrapeCity.QuaveRen.Extensibility.Drawing.PointFEx point);
    }
    
    /// <summary>
    /// Font descriptor that is disposable and can produce a System.Drawing.Font on demand.
    /// </summary>
    public interface IFontInfo : System.IDisposable {
        string Name { get; }
        string Family { get; }
        float Size { get; }
        GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.FontWeight Weight { get; }
        GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.FontStyle Style { get; }
        GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.FontDecoration Decoration { get; }
        System.Drawing.Font Map();
        /// <summary>
        /// Takes the same System.Drawing.Font type that Map returns, so a caller can hand back the
        /// object it got.
        /// </summary>
        void Unmap(System.Drawing.Font font);
    }
    
    /// <summary>
    /// Carries glyph indices, characters and advance widths as three separate arrays together with
    /// the FontEx to draw them with.
    /// </summary>
    public interface IGlyphRun {
        short[] GlyphIndicies { get; }
        char[] Characters { get; }
        float[] AdvanceWidths { get; }
        GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.FontEx Font { get; }
    }
    
    /// <summary>
    /// Handed to IGraphicsRenderer.Render; RenderReportItem accepts either a report item or a
    /// layout area, mirroring the two Render overloads.
    /// </summary>
    public interface IGraphicsRenderContext {
        GrapeCity.QuaveRen.Extensibility.Layout.ITargetDevice TargetDevice { get; }
        GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.IDrawingCanvas Canvas { get; }
        void RenderReportItem(GrapeCity.QuaveRen.Extensibility.Rendering.Components.IReportItem item);
        void RenderReportItem(GrapeCity.QuaveRen.Extensibility.Layout.ILayoutArea area);
    }
    
    /// <summary>
    /// Implementations draw either a report item or a layout area through the context's canvas.
    /// </summary>
    public interface IGraphicsRenderer {
        void Render(GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.IGraphicsRenderContext context, GrapeCity.QuaveRen.Extensibility.Rendering.Components.IReportItem reportItem);
        void Render(GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.IGraphicsRenderContext context, GrapeCity.QuaveRen.Extensibility.Layout.ILayoutArea area);
    }
    
    /// <summary>
    /// Path builder that also exposes its System.Drawing GraphicsPath through the Path property.
    /// </summary>
    public interface IPathEx : System.IDisposable {
        void AddCurve(GrapeCity.QuaveRen.Extensibility.Drawing.PointFEx[] pointData, float tension);
        void AddEllipse(float x, float y, float width, float height);
        void AddPath(GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.IPathEx graphicsPath);
        void AddArc(float x, float y, float width, float height, float startAngle, float sweepAngle);
        void AddLine(GrapeCity.QuaveRen.Extensibility.Drawing.PointFEx point1, GrapeCity.QuaveRen.Extensibility.Drawing.PointFEx point2);
        void AddLines(GrapeCity.QuaveRen.Extensibility.Drawing.PointFEx[] linePoints);
        /// <summary>
        /// Acts on every figure added so far, not only the current one.
        /// </summary>
        void CloseAllFigures();
        void AddLineTo(GrapeCity.QuaveRen.Extensibility.Drawing.PointFEx point);
        GrapeCity.QuaveRen.Extensibility.Drawing.RectangleFEx GetBounds();
        bool IsVisible(GrapeCity.QuaveRen.Extensibility.Drawing.PointFEx point);
        /// <summary>
        /// Returns a new IPathEx, which is itself disposable apart from the original.
        /// </summary>
        GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.IPathEx Clone();
        System.Drawing.Drawing2D.GraphicsPath Path { get; }
    }
    
    /// <summary>
    /// AnchorMask is 240, which covers bits 4 to 7: for example 18 AND 240 gives 16, nonzero, while
    /// 2 AND 240 gives 0, so the anchor values 16 to 20 fall under the mask and Flat to Triangle do
    /// not. Custom, 255, sets all eight low bits.
    /// </summary>
    public enum LineCap {
        Flat = 0,
        Square = 1,
        Round = 2,
        Triangle = 3,
        NoAnchor = 16,
        SquareAnchor = 17,
        RoundAnchor = 18,
        DiamondAnchor = 19,
        ArrowAnchor = 20,
        AnchorMask = 240,
        Custom = 255,
    }
    
    /// <summary>
    /// Every member has an explicit value, so the numbers stay the same if the members are
    /// reordered.
    /// </summary>
    public enum PenAlignment {
        Center = 0,
        Inset = 1,
        Outset = 2,
        Left = 3,
        Right = 4,
    }
    
    /// <summary>
    /// Values run 0 to 5 in declared order, ending in Custom.
    /// </summary>
    public enum PenStyleEx {
        Solid = 0,
        Dash = 1,
        Dot = 2,
        DashDot = 3,
        DashDotDot = 4,
        Custom = 5,
    }
    
    /// <summary>
    /// Three justification choices, with Auto as the zero default.
    /// </summary>
    public enum TextJustify {
        Auto = 0,
        Distribute = 1,
        DistributeAllLines = 2,
    }
    
    /// <summary>
    /// NoWrap is 0, so a default-initialized field of this type means no wrapping.
    /// </summary>
    public enum WrapMode {
        NoWrap = 0,
        WordWrap = 1,
        CharWrap = 2,
    }
}
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Interactivity {
    
    /// <summary>
    /// Describes one image-map region by an identifier, a shape and a flat array of float
    /// coordinates.
    /// </summary>
    public interface IImageMapArea {
        float[] Coordinates { get; }
        string Id { get; }
        /// <summary>
        /// The property name is lowercase, unlike the other members; callers must use shape exactly
        /// as written.
        /// </summary>
        GrapeCity.QuaveRen.Extensibility.Rendering.Interactivity.ImageMapShape shape { get; }
    }
    
    /// <summary>
    /// Shapes an IImageMapArea can report, numbered from Circle as 0.
    /// </summary>
    public enum ImageMapShape {
        Circle = 0,
        Polygon = 1,
        Rectangle = 2,
    }
}
