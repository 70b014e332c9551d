/*
 * Supplies a drawing factory whose canvas draws and measures text through the RText layout engine
 * and sends every other drawing call to a GDI+ canvas built by GraphicsCanvasFactory. Canvas
 * coordinates are in twips and are divided by 1440 into the inches that RText works in, while font
 * metrics come back in twips. StringFormatEx settings are converted twice: into RText properties
 * by CreateRText, and into a GDI+ StringFormat on a GraphicsCache by ConvertStringFormatEx. The
 * metrics provider measures on a private 1x1 bitmap and locks its Graphics for each measurement.
 * Both the canvas and the provider keep a cache of native fonts that they dispose along with
 * themselves.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Linq;
using System.Runtime.InteropServices;
using GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Text;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Core;
using GrapeCity.QuaveRen.ReportsCore.Tools;

namespace GrapeCity.QuaveRen
{
    /// <summary>
    /// Initialize drawing compatibility for WPF designer element.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class RTextDrawingFactory : IDrawingFactory
    {
        /// <summary>
        /// Gets the singleton instance of the <see cref="RTextDrawingFactory" />
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static readonly IDrawingFactory Instance = new RTextDrawingFactory();

        /// <summary>
        /// Unit factors: coordinates and spacings arrive in twips, RText takes inches, and font
        /// metrics are returned in twips computed from point sizes.
        /// </summary>
        const int TwipsPerPoint = 20;
        const int TwipsPerInch = 1440;

        /// <summary>
        /// The private constructor leaves Instance as the only way to get this factory.
        /// </summary>
        private RTextDrawingFactory() { }

        /// <summary>
        /// Creates a <see cref="ITextMetricsProvider"/>
        /// </summary>
        /// <returns><see cref="ITextMetricsProvider"/></returns>
        public ITextMetricsProvider CreateMetricsProvider()
        {
            // Each call returns a new provider that owns its own bitmap, Graphics and font cache,
            // so the caller must dispose it.
            return new RTextMetricsProvider();
        }

        /// <summary>
        /// Creates a drawing canvas based on the <see cref="Graphics"/> and <see cref="GraphicsUnit" />.
        /// </summary>
        public IDrawingCanvas CreateDrawingCanvas(Graphics g, GraphicsUnit? graphicsUnit = null)
        {
            // The Graphics stays owned by the caller; the canvas changes its page unit, scale and
            // transform during DrawString and puts them back afterwards.
            return new RTextDrawingCanvas(g, graphicsUnit);
        }

        /// <summary>
        /// Fills the GDI+ StringFormat that RText renders or measures with; the enum casts map by
        /// underlying numeric value.
        /// </summary>
        private static void ConvertStringFormatEx(StringFormatEx source, StringFormat destination)
        {
            // StringAlignment has no Justify member, so Justify is sent to GDI+ as Near, while
            // CreateRText still gives RText the real Justify alignment.
            destination.Alignment = (StringAlignment)(source.Alignment == StringAlignmentEx.Justify
                ? StringAlignmentEx.Near
                : source.Alignment);
            destination.FormatFlags = GetNativeFlags(source);
            destination.LineAlignment = (StringAlignment)source.LineAlignment;
            destination.Trimming = (StringTrimming)source.Trimming;
        }

        /// <summary>
        /// Builds an RText whose tab positions, line spacing and character spacing are converted
        /// from twips to inches; for example, a tab stop at 2880 twips becomes 2 inches.
        /// </summary>
        private static RText CreateRText(string text, Font font, Color textColor, StringFormatEx stringFormat)
        {
            var rtext = new RText(
                text: text, font: font, textColor: textColor,
                tabStops: (stringFormat.TabStops ?? Enumerable.Empty<Extensibility.Rendering.Components.TabStop>())
                    .Select(x => new RText.TabStop((float)(x.Position / TwipsPerInch), (RText.TabType)(byte)x.Type, x.LeadingChar)))
            {
                RightToLeft = stringFormat.IsRightToLeft,
                Alignment = TextAlignFromStringAlign(stringFormat.Alignment),
                TextJustify = ConvertTextJustify(stringFormat.TextJustify),
                LineSpacing = stringFormat.LineSpacing / TwipsPerInch,
                CharacterSpacing = stringFormat.CharacterSpacing / TwipsPerInch,
                VerticalText = stringFormat.IsVertical,
                VertAlignment = StringAlignToVerticalTextAlign(stringFormat.LineAlignment),
                WrapMode = ConvertWrapMode(stringFormat.WrapMode)
            };
            // Line-breaking rules (Kinsoku) are turned on only for word wrap; char wrap and no
            // wrap keep them off.
            rtext.Kinsoku = rtext.WrapMode == Document.Section.WrapMode.WordWrap;
            return rtext;
        }

        /// <summary>
        /// Maps Near, Far, Center and Justify to Left, Right, Center and Justify; any other value
        /// throws ArgumentException, which stops the draw or measurement.
        /// </summary>
        private static Document.Section.TextAlignment TextAlignFromStringAlign(StringAlignmentEx align)
        {
            switch (align)
            {
                case StringAlignmentEx.Near:
                    return Document.Section.TextAlignment.Left;
                case StringAlignmentEx.Far:
                    return Document.Section.TextAlignment.Right;
                case StringAlignmentEx.Center:
                    return Document.Section.TextAlignment.Center;
                case StringAlignmentEx.Justify:
                    return Document.Section.TextAlignment.Justify;
                default:
                    throw new ArgumentException("Unknown alignment:" + align.ToString());
            }
        }

        /// <summary>
        /// Line alignment follows the vertical axis: Near is Top, Center is Middle and Far is
        /// Bottom; unknown values throw.
        /// </summary>
        private static Document.Section.VerticalTextAlignment StringAlignToVerticalTextAlign(StringLineAlignmentEx alignment)
        {
            switch (alignment)
            {
                case StringLineAlignmentEx.Far:
                    return Document.Section.VerticalTextAlignment.Bottom;
                case StringLineAlignmentEx.Center:
                    return Document.Section.VerticalTextAlignment.Middle;
                case StringLineAlignmentEx.Near:
                    return Document.Section.VerticalTextAlignment.Top;
                default:
                    throw new ArgumentException("Unknown alignment value:" + alignment.ToString());
            }
        }

        /// <summary>
        /// Only Auto, Distribute and DistributeAllLines are mapped; any other value throws
        /// NotSupportedException.
        /// </summary>
        private static Document.Section.TextJustify ConvertTextJustify(TextJustify textJustify)
        {
            switch (textJustify)
            {
                case TextJustify.Auto:
                    return Document.Section.TextJustify.Auto;
                case TextJustify.Distribute:
                    return Document.Section.TextJustify.Distribute;
                case TextJustify.DistributeAllLines:
                    return Document.Section.TextJustify.DistributeAllLines;
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Only NoWrap, CharWrap and WordWrap are mapped; any other value throws
        /// NotSupportedException.
        /// </summary>
        private static Document.Section.WrapMode ConvertWrapMode(WrapMode wrapMode)
        {
            switch (wrapMode)
            {
                case WrapMode.NoWrap:
                    return Document.Section.WrapMode.NoWrap;
                case WrapMode.CharWrap:
                    return Document.Section.WrapMode.CharWrap;
                case WrapMode.WordWrap:
                    return Document.Section.WrapMode.WordWrap;
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Builds the GDI+ flag set from the extended format: each boolean option adds its matching
        /// flag, and NoWrap mode adds NoWrap. Char wrap and word wrap add nothing, so GDI+ wraps at
        /// words in both.
        /// </summary>
        private static StringFormatFlags GetNativeFlags(StringFormatEx formatEx)
        {
            StringFormatFlags flags = 0;

            // we always need FitBlackBox
            flags |= StringFormatFlags.FitBlackBox;

            if (formatEx.IsVertical)
                flags |= StringFormatFlags.DirectionVertical;

            if (formatEx.IsRightToLeft)
                flags |= StringFormatFlags.DirectionRightToLeft;

            if (formatEx.LineLimit)
                flags |= StringFormatFlags.LineLimit;

            if (formatEx.NoClip)
                flags |= StringFormatFlags.NoClip;

            if (formatEx.WrapMode == WrapMode.NoWrap)
                flags |= StringFormatFlags.NoWrap;

            if (formatEx.MeasureTrailingSpaces)
                flags |= StringFormatFlags.MeasureTrailingSpaces;

            return flags;
        }

        /// <summary>
        /// Canvas that renders strings with RText on the wrapped Graphics and sends all other calls
        /// to an inner GDI+ canvas, unwrapping its own brush type on the way.
        /// </summary>
        class RTextDrawingCanvas : IDrawingCanvas
        {
            /// <summary>
            /// Created lazily on the first DrawString, so a canvas that never draws text never
            /// allocates a font cache.
            /// </summary>
            private FontFactory _fonts;
            private readonly Graphics _graphics;
            /// <summary>
            /// Inner canvas that performs all non-text drawing, brush and pen creation, clipping
            /// and state handling.
            /// </summary>
            private readonly IDrawingCanvas _canvas;

            /// <summary>
            /// Pairs the inner canvas's brush with its color, because RText needs a plain Color for
            /// text while the fill methods need the real brush.
            /// </summary>
            sealed class GraphicsBrush : BrushEx
            {
                public BrushEx Brush
                {
                    get;
                    private set;
                }

                public Color Color
                {
                    get;
                    private set;
                }

                public GraphicsBrush(BrushEx brush, Color color)
                {
                    Brush = brush;
                    Color = color;
                }

                public override object Clone()
                {
                    // Clones the inner brush when there is one and keeps the same color.
                    return new GraphicsBrush(Brush == null ? null : Brush.Clone() as BrushEx, Color);
                }

                public override void Dispose()
                {
                    // Disposing twice is harmless: the inner brush is released once and then set
                    // to null.
                    if (Brush == null)
                        return;

                    Brush.Dispose();
                    Brush = null;
                }
            }

            public RTextDrawingCanvas(Graphics graphics, GraphicsUnit? graphicsUnit)
            {
                _graphics = graphics;
                // The inner canvas is given the same Graphics and unit, so text drawn here and
                // shapes drawn through it land on the same surface.
                _canvas = GraphicsCanvasFactory.Create(graphics, graphicsUnit, ImageConverterService.Instance,
                    FontsFactory.Instance);
            }

            public void Dispose()
            {
                // Releases the cached fonts and the inner canvas when it is disposable; the
                // Graphics is not disposed here because the caller supplied it.
                _fonts?.Dispose();
                (_canvas as IDisposable)?.Dispose();
            }

            /// <summary>
            /// Text is drawn directly on the Graphics rather than through the inner canvas, with
            /// bounds given in twips.
            /// </summary>
            public void DrawString(string text, FontInfo font, BrushEx brush, RectangleF bounds, StringFormatEx format)
            {
                if (_fonts == null)
                {
                    _fonts = new FontFactory();
                }

                if (format == null)
                {
                    // A null format falls back to the generic typographic format.
                    format = StringFormatEx.GetGenericTypographic;
                }

                // The page unit, scale and transform are saved here and restored after rendering,
                // so the caller sees the Graphics unchanged.
                var originalGraphicsUnit = _graphics.PageUnit;
                var originalGraphicsPageScale = _graphics.PageScale;
                var originalGraphicsTransform = _graphics.Transform;
                float dpiScaleX = 1f;
                float dpiScaleY = 1f;
                // TwipsPerInch divided by the twips-per-unit value from GetTwipsInUnit; if that
                // call yields 20, the result is 72, the number of page units per inch.
                float twipsInUnit = TwipsPerInch / _graphics.GetTwipsInUnit();

                // RText renders in pixel space at scale 1, so the page unit is switched before
                // rendering.
                _graphics.PageUnit = GraphicsUnit.Pixel;
                _graphics.PageScale = 1f;

                // When the original space was not plain pixels, only the translation part of the
                // transform (elements 4 and 5) is rescaled so offsets keep their position in
                // pixels. For example, at 96 dpi, page scale 1 and 72 units per inch the factor is
                // 96 / 72, about 1.33.
                if (originalGraphicsUnit != GraphicsUnit.Pixel || originalGraphicsPageScale != 1f)
                {
                    dpiScaleX = _graphics.DpiX * originalGraphicsPageScale / twipsInUnit;
                    dpiScaleY = _graphics.DpiY * originalGraphicsPageScale / twipsInUnit;

                    _graphics.Transform = new System.Drawing.Drawing2D.Matrix(originalGraphicsTransform.Elements[0], originalGraphicsTransform.Elements[1], originalGraphicsTransform.Elements[2], originalGraphicsTransform.Elements[3], originalGraphicsTransform.Elements[4] * dpiScaleX, originalGraphicsTransform.Elements[5] * dpiScaleY);
                }
                // Only brushes from CreateSolidBrush carry a color; gradient, hatch or foreign
                // brushes give transparent text.
                var clr = (brush as GraphicsBrush)?.Color ?? Color.Transparent;
                var r = CreateRText(text, _fonts.GetFont(font), clr, format);
                using (var gc = new GraphicsCache(_graphics))
                {
                    // The GraphicsCache's StringFormat is filled before Render so the GDI+ calls
                    // inside RText use the same flags and trimming.
                    ConvertStringFormatEx(format, gc.StringFormat);

                    // Bounds go from twips to inches; a rectangle 1440 twips wide becomes 1 inch
                    // wide.
                    r.Render(gc, new RectangleF(
                        bounds.X / TwipsPerInch,
                        bounds.Y / TwipsPerInch,
                        bounds.Width / TwipsPerInch,
                        bounds.Height / TwipsPerInch));
                }

                _graphics.PageUnit = originalGraphicsUnit;
                _graphics.PageScale = originalGraphicsPageScale;
                _graphics.Transform = originalGraphicsTransform;
            }

            public BrushEx CreateSolidBrush(Color color)
            {
                // Wraps the inner solid brush so DrawString can later read the color from it.
                return new GraphicsBrush(_canvas.CreateSolidBrush(color), color);
            }

            public void FillRectangle(BrushEx brush, RectangleF rect)
            {
                // Fills draw with the inner brush of a wrapped GraphicsBrush; any other brush is
                // passed through as it is.
                _canvas.FillRectangle((brush as GraphicsBrush)?.Brush ?? brush, rect);
            }

            public void FillEllipse(BrushEx brush, RectangleF rect)
            {
                _canvas.FillEllipse((brush as GraphicsBrush)?.Brush ?? brush, rect);
            }

            public void FillPolygon(BrushEx brush, PointF[] polygon)
            {
                _canvas.FillPolygon((brush as GraphicsBrush)?.Brush ?? brush, polygon);
            }

            /// <summary>
            /// Gradient and hatch brushes are returned unwrapped, so DrawString draws transparent
            /// text when it is given one of them.
            /// </summary>
            public BrushEx CreateLinearGradientBrush(PointF point1, PointF point2, Color color1, Color color2, BlendEx blend = null)
            {
                return _canvas.CreateLinearGradientBrush(point1, point2, color1, color2, blend);
            }

            public BrushEx CreateRadialGradientBrush(PointF centerPoint, float radiusX, float radiusY, Color centerColor, Color surroundingColor)
            {
                return _canvas.CreateRadialGradientBrush(centerPoint, radiusX, radiusY, centerColor, surroundingColor);
            }

            public BrushEx CreateHatchBrush(HatchStyleEx hatchStyle, Color foreColor, Color backColor)
            {
                return _canvas.CreateHatchBrush(hatchStyle, foreColor, backColor);
            }

            /// <summary>
            /// Pens, images, lines, outlines, clipping and the state stack forward to the inner
            /// canvas unchanged.
            /// </summary>
            public PenEx CreatePen(Color color, float width)
            {
                return _canvas.CreatePen(color, width);
            }

            public PenEx CreatePen(Color color)
            {
                return _canvas.CreatePen(color);
            }

            public ImageEx CreateImage(GrapeCity.QuaveRen.Extensibility.Rendering.ImageInfo image)
            {
                return _canvas.CreateImage(image);
            }

            public ImageEx CreateImage(GrapeCity.QuaveRen.Extensibility.Rendering.ImageInfo image, String cacheID)
            {
                return _canvas.CreateImage(image, cacheID);
            }

            public void DrawImage(ImageEx image, float x, float y, float width, float height, float opacity = 100F)
            {
                _canvas.DrawImage(image, x, y, width, height, opacity);
            }

            public void DrawLine(PenEx pen, PointF from, PointF to)
            {
                _canvas.DrawLine(pen, from, to);
            }

            public void DrawRectangle(PenEx pen, RectangleF rect)
            {
                _canvas.DrawRectangle(pen, rect);
            }

            public void IntersectClip(RectangleF rect)
            {
                _canvas.IntersectClip(rect);
            }

            public void IntersectClip(PathEx path)
            {
                _canvas.IntersectClip(path);
            }

            /// <summary>
            /// PushState and PopState act on the inner canvas; DrawString saves and restores the
            /// Graphics state on its own.
            /// </summary>
            public void PushState()
            {
                _canvas.PushState();
            }

            public void PopState()
            {
                _canvas.PopState();
            }

            public void DrawEllipse(PenEx pen, RectangleF rect)
            {
                _canvas.DrawEllipse(pen, rect);
            }

            public void DrawPolygon(PenEx pen, PointF[] polygon)
            {
                _canvas.DrawPolygon(pen, polygon);
            }

            public void DrawLines(PenEx pen, PointF[] polyLine)
            {
                _canvas.DrawLines(pen, polyLine);
            }

            public void DrawAndFillPath(PenEx pen, BrushEx brush, PathEx path)
            {
                // Only the brush is unwrapped; the pen and path are forwarded as given.
                _canvas.DrawAndFillPath(pen, (brush as GraphicsBrush)?.Brush ?? brush, path);
            }

            /// <summary>
            /// Clip bounds, rendering hints and smoothing mode are read from and written to the
            /// inner canvas.
            /// </summary>
            public RectangleF ClipBounds => _canvas.ClipBounds;

            public TextRenderingHintEx TextRenderingHint
            {
                get { return _canvas.TextRenderingHint; }
                set { _canvas.TextRenderingHint = value; }
            }

            public SmoothingModeEx SmoothingMode
            {
                get { return _canvas.SmoothingMode; }
                set { _canvas.SmoothingMode = value; }
            }

            /// <summary>
            /// DrawString reads the Graphics transform directly rather than this property.
            /// </summary>
            public System.Numerics.Matrix3x2 Transform
            {
                get { return _canvas.Transform; }
                set { _canvas.Transform = value; }
            }
        }

        /// <summary>
        /// Measures text with the same RText layout that DrawString renders with, using a private
        /// 1x1 bitmap as the measuring surface.
        /// </summary>
        class RTextMetricsProvider : ITextMetricsProvider
        {
            private readonly FontFactory _fonts;
            private readonly Bitmap _bitmap;
            private readonly Graphics _graphics;

            public RTextMetricsProvider()
            {
                _fonts = new FontFactory();
                // A 1x1 bitmap is enough because only layout is computed on this Graphics; nothing
                // is drawn onto it.
                _bitmap = new Bitmap(1, 1);
                _graphics = Graphics.FromImage(_bitmap);
            }

            public void Dispose()
            {
                // Fonts and Graphics are released before the bitmap that backs the Graphics.
                _fonts.Dispose();
                _graphics.Dispose();
                _bitmap.Dispose();
            }

            /// <summary>
            /// Maps a requested family to a GDI+ family name, or returns null when it cannot be
            /// resolved.
            /// </summary>
            public string GetFontFamily(string fontFamily)
            {
                // The generic names monospace, sans-serif and serif, in any case, map to the GDI+
                // generic families.
                if ("monospace".Equals(fontFamily, StringComparison.InvariantCultureIgnoreCase))
                    return FontFamily.GenericMonospace.Name;
                if ("sans-serif".Equals(fontFamily, StringComparison.InvariantCultureIgnoreCase))
                    return FontFamily.GenericSansSerif.Name;
                if ("serif".Equals(fontFamily, StringComparison.InvariantCultureIgnoreCase))
                    return FontFamily.GenericSerif.Name;

                try
                {
                    // Creates a bold italic font at size 10 to see which family GDI+ actually
                    // resolves, then reads that family's name in US English (LCID 1033).
                    using (var font = new Font(fontFamily, 10, FontStyle.Italic | FontStyle.Bold))
                    {
                        var family = font.FontFamily.GetName(1033);
                        // A name equal to the request is accepted, and so is any other name except
                        // the fallback family; getting the fallback for a different request means
                        // the font is missing, so null is returned.
                        if (family == fontFamily ||
                            family != "Microsoft Sans Serif") // Font.FontFamily falls back to Microsoft Sans Serif when specified font missing.
                            return family;
                    }
                }
                catch
                {
                    // Any failure to create the font returns null rather than throwing.
                    return null;
                }

                return null;
            }

            public FontMetrics GetFontMetrics(FontInfo fontInfo)
            {
                var font = _fonts.GetFont(fontInfo);
                // Both values are in twips: line spacing is rounded up and the baseline offset is
                // rounded.
                return new FontMetrics(GetFontLineSpacing(font), GetFontBaseline(font));
            }

            public TextMetrics MeasureString(FontInfo font, string text, StringFormatEx stringFormat,
                float boundWidth = float.MaxValue, float boundHeight = float.MaxValue)
            {
                // A null format becomes the generic typographic format with trailing spaces
                // measured.
                if (stringFormat == null)
                {
                    stringFormat = StringFormatEx.GetGenericTypographic;
                    stringFormat.MeasureTrailingSpaces = true;
                }

                // Negative bounds are clamped to 0, and MeasureStringImpl then treats a width of 0
                // as unbounded.
                if (boundWidth < 0)
                    boundWidth = 0;

                if (boundHeight < 0)
                    boundHeight = 0;

                var linesFilled = 0;
                var charsFitted = 0;

                var mappedFont = _fonts.GetFont(font);
                try
                {
                    string[] lines = null;

                    // some interesting things going on here, first measure the text
                    // breaking on words, that is the closest we can get to what GDI+ does,
                    // then apply character breaking and MeasureString again

                    var useCharWrap = stringFormat.WrapMode == WrapMode.CharWrap;

                    // GDI provider Typographic.StringFormat uses wordwrap and set Trimming to StringTrimmingNone which
                    // doesnt reset linefilled to 0 when linewrapping doesnt fit all in the box
                    // in WPF its a different environment and plain word wrap works as it should
                    // there are two ways to fix it for GDI provider:
                    // 1) set Trimming to StringTrimming.EllipsisCharacter, which affects TrimString function but let LineFilled react accordingly (when wordwrap=false);
                    // 2) use character wrap for measurement and then apply it to wordwrap (when wordwrap=false).
                    if (stringFormat.ShrinkToFit && stringFormat.WrapMode == WrapMode.NoWrap)
                        stringFormat.Trimming = StringTrimmingEx.Character;

                    // In char wrap the text is first split into lines that each fit the box, and
                    // the joined lines are then measured again. Vertical text runs along the
                    // height, so the box height becomes the line length to check, while the copied
                    // format is made horizontal for the per-line probes.
                    if (useCharWrap)
                    {
                        var formatCopy = stringFormat.Clone();
                        formatCopy.IsVertical = false;
                        var valueToCheck = stringFormat.IsVertical ? boundHeight : boundWidth;
                        Func<string, SizeF, int> getCharsFittedForStandardWrap =
                            (s, size) =>
                                MeasureStringImpl(mappedFont, s, formatCopy, size.Width, size.Height)
                                    .CharsFitted;
                        // The probe box is one line high: the font line spacing plus one point (20
                        // twips), so each probe reports how many characters fit on a single line.
                        lines = ApplyCharWrap(text, getCharsFittedForStandardWrap, valueToCheck,
                            GetFontLineSpacing(mappedFont) + TwipsPerPoint);
                    }

                    // The char-wrapped lines are joined with CRLF, so the measured counts refer to
                    // the joined string rather than to the original text.
                    var measure = MeasureStringImpl(mappedFont, useCharWrap ? string.Join("\r\n", lines) : text, stringFormat, boundWidth, boundHeight);

                    linesFilled = measure.LinesFilled;
                    charsFitted = measure.CharsFitted;
                    var size = new SizeF(measure.Width, measure.Height);
                    // Maps the count back to the original text: each of the first linesFilled
                    // lines is found in what remains of the text, and the line plus any whitespace
                    // after it is counted. For example, "abc def" wrapped as "abc" and "def" with
                    // one line filled gives lineEnd 3 plus 1 trimmed space, so 4 characters.
                    if (useCharWrap)
                    {
                        charsFitted = 0;
                        var linesProcessed = 0;
                        var lineText = text;
                        foreach (var str in lines)
                        {
                            if (linesProcessed >= linesFilled)
                                break;
                            linesProcessed++;
                            // Empty wrapped lines still use up one of the filled lines but add no
                            // characters.
                            if (string.IsNullOrEmpty(str))
                                continue;
                            var lineStr = str;
                            var lineStart = lineText.IndexOf(lineStr, StringComparison.Ordinal);
                            if (lineStart < 0)
                            {
                                // lines in frame report and item measure report may be out of sync sometimes,
                                // e.g. when (for some reason) lines contain leading whitespace or more of the leading whitespaces than found in lineText
                                lineStr = lineStr.TrimStart();
                                lineStart = lineText.IndexOf(lineStr, StringComparison.Ordinal);
                                // A line that still cannot be found after trimming adds no
                                // characters and the loop moves on.
                                if (lineStart < 0)
                                    continue;
                            }

                            var lineEnd = lineStart + lineStr.Length;
                            // The search continues in the remaining text, so a repeated substring
                            // is matched at its next place and not at an earlier one.
                            lineText = lineText.Substring(lineEnd);
                            var originalLength = lineText.Length;
                            lineText = lineText.TrimStart();
                            var trimmedCount = originalLength - lineText.Length;
                            charsFitted += lineEnd + trimmedCount;
                        }
                    }

                    // The returned bounds are the measured size and not the requested box.
                    boundWidth = size.Width;
                    boundHeight = size.Height + 1; // round up to avoid div and padding issues;
                }
                catch (ExternalException ex)
                {
                    // GDI+ failures surface as ExternalException and are rethrown as
                    // InvalidOperationException with the same message.
                    throw new InvalidOperationException(ex.Message, ex);
                }

                var textLength = string.IsNullOrEmpty(text) ? 0 : text.Length;
                // With no wrap and no shrink-to-fit, a result of several lines means explicit line
                // breaks, so the whole text counts as visible; otherwise the count is capped at
                // the text length.
                var visibleCharactersCount = linesFilled > 1 && stringFormat.WrapMode == WrapMode.NoWrap && (!stringFormat.ShrinkToFit)
                    ? textLength
                    : Math.Min(textLength, charsFitted);

                // Trailing spaces, tabs and line breaks do not need to fit for the text to count
                // as complete.
                var isComplete = visibleCharactersCount >= text.TrimEnd(' ', '\t', '\n', '\r').Length;

                return new TextMetrics(boundWidth, boundHeight, linesFilled, visibleCharactersCount, isComplete);
            }

            /// <summary>
            /// Lays out the text with RText at the given width and returns the size in twips, the
            /// lines filled and the characters that fit within the height.
            /// </summary>
            private TextMetrics MeasureStringImpl(Font font, string text, StringFormatEx stringFormat,
                float boundWidth = float.MaxValue, float boundHeight = float.MaxValue)
            {
                // The shared Graphics is locked for the whole layout, so concurrent measurements
                // on one provider run one at a time.
                lock (_graphics)
                {
                    using (var gc = new GraphicsCache(_graphics))
                    {
                        RTextDrawingFactory.ConvertStringFormatEx(stringFormat, gc.StringFormat);

                        var rt = CreateRText(text, font, Color.Black, stringFormat);
                        // A width of 0 means unbounded; otherwise twips become inches, for example
                        // 2880 twips gives 2 inches.
                        float maxWidth = boundWidth == 0 ? float.MaxValue : boundWidth / TwipsPerInch;
                        rt.FormatText(gc, maxWidth);

                        IList<string> lines = rt.GetLines();
                        // No lines from the layout give an all-zero result.
                        if (lines == null || lines.Count == 0)
                            return new TextMetrics(0, 0, 0, 0);

                        int lineFilled = lines.Count;
                        var validLines = lines;
                        // When the last line is blank, trailing blank or whitespace-only lines are
                        // dropped into validLines, so they do not count as content when the fit is
                        // checked.
                        if (string.IsNullOrEmpty(lines[lines.Count - 1]) || lines[lines.Count - 1] != null &&
                            string.IsNullOrEmpty(lines[lines.Count - 1].Trim()))
                        {
                            validLines = new List<string>(lines.Count);
                            for (int idx = lines.Count - 1; idx >= 0; idx--)
                            {
                                if (validLines.Count == 0 && (string.IsNullOrEmpty(lines[idx]) ||
                                    string.IsNullOrEmpty(lines[idx].Trim())))
                                    continue;

                                validLines.Insert(0, lines[idx]);
                            }

                            // Text made only of blank lines with no height limit reports zero size
                            // but every line and character as filled.
                            if (boundHeight <= 0 && validLines.Count == 0)
                                return new TextMetrics(0, 0, lineFilled, text.Length);
                        }

                        float resultWidth = rt.m_outputSize.Width * TwipsPerInch;
                        float resultHeight = rt.m_outputSize.Height * TwipsPerInch;

                        // A single content line, or text whose whole height fits the bound, is
                        // returned as measured, with all characters fitted.
                        if (validLines.Count == 1 || boundHeight > 0 && resultHeight <= boundHeight)
                        {
                            // Under LineLimit, a single line taller than the bound is not shown at
                            // all, so everything is reported as zero.
                            if (stringFormat.LineLimit && boundHeight > 0 && resultHeight > boundHeight)
                                return new TextMetrics(0, 0, 0, 0);

                            return new TextMetrics(resultWidth, resultHeight, lineFilled, text.Length);
                        }

                        // Otherwise the text is rebuilt line by line and laid out again after each
                        // addition to find where the height bound is crossed.
                        lineFilled = 0;
                        resultWidth = resultHeight = 0;
                        var currText = string.Empty;
                        var textLength = 0;
                        for (int idx = 0; idx < lines.Count; idx++)
                        {
                            var newLine = lines[idx] ?? string.Empty;
                            currText += (idx == 0 ? string.Empty : "\n") + newLine;
                            rt.Text = currText;
                            rt.FormatText(gc, maxWidth);

                            var lineWidth = rt.m_outputSize.Width * TwipsPerInch;
                            var lineHeight = rt.m_outputSize.Height * TwipsPerInch;

                            // LineLimit stops before a line that would overflow, while without it
                            // the overflowing line is counted, as partly visible, and the loop
                            // stops after it.
                            if (stringFormat.LineLimit && boundHeight > 0 && lineHeight > boundHeight)
                                break;

                            resultWidth = lineWidth;
                            resultHeight = lineHeight;
                            lineFilled++;

                            textLength += newLine.Length;
                            // The CR and LF after a line in the source are added to the count; for
                            // "ab\r\ncd" the first line brings the count to 2 and then to 4.
                            if (text.Length > textLength && text[textLength] == '\r')
                                textLength++;
                            if (text.Length > textLength && text[textLength] == '\n')
                                textLength++;
                            if (boundHeight > 0 && resultHeight > boundHeight)
                                break;
                        }

                        // With no height bound and every content line processed, all lines and all
                        // characters count as filled.
                        if (lineFilled >= validLines.Count && boundHeight <= 0)
                        {
                            lineFilled = lines.Count;
                            textLength = text.Length;
                        }

                        // Extends the count one character at a time while the layout still fits in
                        // lineFilled lines, so characters that wrap onto the counted lines but
                        // fall between the laid-out line strings are included.
                        while (textLength < text.Length)
                        {
                            rt.Text = text.Substring(0, textLength + 1);
                            rt.FormatText(gc, maxWidth);
                            if (rt.GetLines().Length > lineFilled)
                                break;
                            textLength++;
                        }

                        return new TextMetrics(resultWidth, resultHeight, lineFilled, textLength);
                    }
                }
            }

            /// <summary>
            /// Converts the family's design-unit line spacing to twips and rounds up; for example,
            /// line spacing 2355 and em height 2048 at 10 points gives 2355 * 10 * 20 / 2048 =
            /// 229.98, so 230.
            /// </summary>
            private static int GetFontLineSpacing(Font font)
            {
                return (int)Math.Ceiling(font.FontFamily.GetLineSpacing(font.Style) * font.SizeInPoints * TwipsPerPoint /
                                         font.FontFamily.GetEmHeight(font.Style));

                // Note that we don't use Font.Height property because it is rounded to integral pixels (ceiled to ints);
                // GDI+ (TextRenderer or Graphics.MeasureString) uses actual exact values with normal rounding and gets
                // different results than font.Height. And we need to be 99% compatible with GDI+.
            }

            private static int GetFontBaseline(Font font)
            {
                // The cell ascent is scaled by the Regular-style em height; for example, ascent
                // 1854 and em 2048 at 10 points gives 10 * 1854 / 2048 * 20 = 181.05, so 181
                // twips.
                var family = font.FontFamily;
                var cellAscent = family.GetCellAscent(font.Style);
                return (int)Math.Round(font.SizeInPoints * cellAscent / family.GetEmHeight(FontStyle.Regular) *
                                       TwipsPerPoint);
            }

            /// <summary>
            /// Splits text into lines that each fit boxWidth, asking charCounter how many
            /// characters of the remaining text fit on one line of height fontSize.
            /// </summary>
            private static string[] ApplyCharWrap(string text, Func<string, SizeF, int> charCounter, float boxWidth,
                float fontSize)
            {
                // Null or empty text returns a single element holding that same value.
                if (string.IsNullOrEmpty(text))
                {
                    return new[] { text };
                }

                var charCounterSize = new SizeF(boxWidth, fontSize);
                // An empty char array trims whitespace; trailing CR and LF are then removed so no
                // empty last line is produced.
                var processingString = text.TrimEnd(new char[0]).TrimEnd('\r', '\n');
                if (string.IsNullOrEmpty(processingString))
                {
                    return new[] {string.Empty};
                }

                var results = new List<string>();
                // Each LF-separated segment is wrapped on its own, and a CR left at the end of a
                // segment stays with that segment.
                var breakedStrings = processingString.Split(new[] {'\n'}, StringSplitOptions.None);
                for (var i = 0; i < breakedStrings.Length; i++)
                {
                    var breakedString = breakedStrings[i];

                    //avoiding adding last empty string of array in list
                    if (i == breakedStrings.Length - 1 && string.IsNullOrEmpty(breakedString))
                        break;

                    //means we are dealing with either empty or \r string only
                    if (string.IsNullOrWhiteSpace(breakedString) || breakedString == "\r")
                    {
                        results.Add(string.Empty);
                        continue;
                    }

                    // Each pass cuts off the prefix that fits and continues with the rest; for
                    // "abcdef" with 4 fitting, "abcd" is added, then "ef" fits whole and is added
                    // after the loop.
                    while (!string.IsNullOrEmpty(breakedString))
                    {
                        var bound = charCounter(breakedString, charCounterSize);
                        // Stops when everything fits or nothing fits; the second case also
                        // prevents an endless loop when even one character is too wide.
                        if (bound >= breakedString.Length || bound <= 0)
                        {
                            break;
                        }

                        results.Add(breakedString.Substring(0, bound).TrimEnd(new char[0]).TrimEnd('\r', '\n'));
                        // Only trailing whitespace is trimmed from the remainder; leading
                        // whitespace stays at the start of the next line.
                        breakedString = breakedString.Substring(bound, breakedString.Length - bound)
                            .TrimEnd(new char[0]);
                    }

                    if (!string.IsNullOrEmpty(breakedString))
                    {
                        results.Add(breakedString);
                    }
                }

                return results.ToArray();
            }
        }

        /// <summary>
        /// Caches one native Font for each FontInfo, disposing them all when the factory is
        /// disposed.
        /// </summary>
        private class FontFactory : IDisposable
        {
            private readonly ConcurrentDictionary<FontInfo, Font> _cache =
                new ConcurrentDictionary<FontInfo, Font>();

            /// <summary>
            /// This function gets font object using cache mechanism.
            /// </summary>
            public Font GetFont(FontInfo fontInfo)
            {
                // A disposed factory throws instead of creating fonts that would never be
                // released.
                if (_disposed)
                    throw new InvalidOperationException("The object is disposed.");

                // GetOrAdd builds the native font from the descriptor only when the key is not yet
                // cached.
                return _cache.GetOrAdd(fontInfo, descriptor => descriptor.ToNative());
            }

            public void Dispose()
            {
                // The flag is set before the cache is emptied, so GetFont calls made during
                // disposal throw.
                _disposed = true;

                // The keys are copied first, and each entry is removed before its font is
                // disposed, so every cached font is disposed at most once.
                foreach (var fontInfo in _cache.Keys.ToArray())
                {
                    Font value;
                    if (_cache.TryRemove(fontInfo, out value))
                        value?.Dispose();
                }
            }

            ~FontFactory()
            {
                if (_disposed)
                    Dispose();
            }

            /// <summary>
            /// Set by Dispose and checked by GetFont and the finalizer.
            /// </summary>
            private bool _disposed;
        }
    }
}
