/*
 * Supplies a drawing factory that draws shapes and images through an inner GDI+ canvas but lays
 * out, draws and measures text with RText, working in twips (1/1440 inch). DrawingCanvas forwards
 * almost every call to the canvas built by GraphicsCanvasFactory. It handles DrawString itself and
 * wraps solid brushes so their colour can reach RText. TextMetricsProvider measures with RText on
 * a private 1×1 bitmap Graphics and returns sizes in twips. Both classes turn FontInfo into native
 * fonts through a per-instance FontRepository cache. Shared static helpers translate
 * StringFormatEx into a GDI+ StringFormat and into RText settings.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Linq;
using System.Runtime.InteropServices;
using GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Text;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.ReportsCore.Tools;
using GrapeCity.QuaveRen.Rendering;
using TextAlignment = GrapeCity.QuaveRen.Document.Section.TextAlignment;
using VerticalTextAlignment = GrapeCity.QuaveRen.Document.Section.VerticalTextAlignment;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using WrapModeEx = GrapeCity.QuaveRen.Drawing.WrapMode;
using TextJustify = GrapeCity.QuaveRen.Drawing.TextJustify;
using IDrawingFactory = GrapeCity.QuaveRen.Drawing.IDrawingFactory;
using QuaveRen.Net.Drawing;
using System.Numerics;
using GrapeCity.QuaveRen.Extensibility.Rendering;

namespace GrapeCity.QuaveRen
{
    /// <summary>
    /// Stateless singleton factory; each Create call returns a new object that the caller owns and
    /// must dispose.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class RTextDrawingFactory : IDrawingFactory
    {
        /// <summary>
        /// One point is 20 twips, so a 10 pt size is 200 twips.
        /// </summary>
        const int TwipsPerPoint = 20;
        /// <summary>
        /// Twips-to-inches divisor; RText positions and sizes are in inches, so twip values are
        /// divided by this before use.
        /// </summary>
        const int TwipsPerInch = 1440;

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static readonly IDrawingFactory Instance = new RTextDrawingFactory();

        private RTextDrawingFactory()
        {
        }

        /// <summary>
        /// Each provider owns its own font cache, bitmap and Graphics, released by its Dispose.
        /// </summary>
        public ITextMetricsProvider CreateMetricsProvider()
        {
            return new TextMetricsProvider();
        }

        public IDrawingCanvas CreateDrawingCanvas(Graphics g, GraphicsUnit? graphicsUnit = null)
        {
            return new DrawingCanvas(g, graphicsUnit);
        }

        /// <summary>
        /// Canvas that forwards to an inner GDI+ canvas over the same Graphics, except for text
        /// drawing and solid-brush creation.
        /// </summary>
        private class DrawingCanvas : IDrawingCanvas
        {
            /// <summary>
            /// Created on the first DrawString call and null until then, which is why Dispose uses
            /// a null-conditional call.
            /// </summary>
            private FontRepository _fonts;
            private readonly Graphics _graphics;
            private readonly IDrawingCanvas _canvas;

            public DrawingCanvas(Graphics graphics,
                GraphicsUnit? graphicsUnit)
            {
                _graphics = graphics;
                // The inner canvas handles every non-text drawing call; DrawString works on
                // _graphics directly.
                _canvas = GraphicsCanvasFactory.Create(graphics
                    , graphicsUnit
                    , ImageConverterService.Instance
                    , GlobalFonts.Fonts);
            }

            public void Dispose()
            {
                _fonts?.Dispose();
                (_canvas as IDisposable)?.Dispose();
            }

            /// <summary>
            /// Draws text with RText into bounds given in twips. It temporarily switches the
            /// Graphics to pixel units at scale 1 and rescales the transform's translation to
            /// match. It renders, then restores the page unit, scale and transform in the same
            /// order it saved them.
            /// </summary>
            public void DrawString(string text, FontInfo font, BrushEx brush, RectangleF bounds, StringFormatEx format)
            {
                _fonts ??= new FontRepository();
                // A null format falls back to the generic typographic format.
                format ??= StringFormatEx.GetGenericTypographic;
                var originalGraphicsUnit = _graphics.PageUnit;
                var originalPageScale = _graphics.PageScale;
                var originalTransform = _graphics.Transform;
                var multiplierX = 1f;
                var multiplierY = 1f;
                // Computed as 1440 divided by GetTwipsInUnit for the current page unit; it is the
                // divisor in the multipliers below. For example, a result of 72 with DpiX 96 and
                // page scale 1 gives multiplierX = 96 / 72 ≈ 1.333.
                var newFactor = (float)TwipsPerInch / _graphics.GetTwipsInUnit();

                _graphics.PageUnit = GraphicsUnit.Pixel;
                _graphics.PageScale = 1;

                // Pixel units at scale 1 need no change. Otherwise only the offset elements (4 and
                // 5) are multiplied, so a translation expressed in the old units lands at the same
                // spot in pixels, while the rotation and scale elements are kept.
                if (originalGraphicsUnit != GraphicsUnit.Pixel || originalPageScale != 1)
                {
                    multiplierX = _graphics.DpiX * originalPageScale / newFactor;
                    multiplierY = _graphics.DpiY * originalPageScale / newFactor;
                    _graphics.Transform = new Matrix(originalTransform.Elements[0], originalTransform.Elements[1],
                        originalTransform.Elements[2], originalTransform.Elements[3],
                        originalTransform.Elements[4] * multiplierX, originalTransform.Elements[5] * multiplierY);
                }


                // RText needs a plain Color. Only wrapped solid brushes carry one; gradient, hatch
                // or other brushes give Transparent.
                var textColor = (brush as ThirdPartySolidBrush)?.Color ?? Color.Transparent;
                // The same FontInfo resolves to the same cached Font for this canvas's lifetime.
                var rText = CreateRText(text, _fonts.GetFont(font), textColor, format);

                using (var gc = new GraphicsCache(_graphics))
                {
                    // The GraphicsCache's StringFormat is filled from the format before rendering,
                    // so RText sees the caller's alignment, flags and trimming.
                    ConvertStringFormatEx(format, gc.StringFormat);

                    // Bounds arrive in twips and are divided by 1440 because RText renders in
                    // inches; a 2880-twip wide box becomes 2 inches.
                    rText.Render(gc, new RectangleF(bounds.X / TwipsPerInch, bounds.Y / TwipsPerInch,
                        bounds.Width / TwipsPerInch, bounds.Height / TwipsPerInch));
                }

                // Restores the state changed above so later drawing on the shared Graphics uses
                // the caller's units and transform.
                _graphics.PageUnit = originalGraphicsUnit;
                _graphics.PageScale = originalPageScale;
                _graphics.Transform = originalTransform;
            }

            public BrushEx CreateSolidBrush(Color color)
            {
                // Wraps the inner canvas's brush together with its colour so that DrawString can
                // read the colour back.
                return new ThirdPartySolidBrush(_canvas.CreateSolidBrush(color), color);
            }

            public void FillRectangle(BrushEx brush, RectangleF rect)
            {
                // Unwraps a ThirdPartySolidBrush because the inner canvas only knows its own brush
                // types; any other brush is passed through unchanged.
                _canvas.FillRectangle((brush as ThirdPartySolidBrush)?.Brush ?? brush, rect);
            }

            public void FillEllipse(BrushEx brush, RectangleF rect)
            {
                _canvas.FillEllipse((brush as ThirdPartySolidBrush)?.Brush ?? brush, rect);
            }

            public void FillPolygon(BrushEx brush, PointF[] polygon)
            {
                _canvas.FillPolygon((brush as ThirdPartySolidBrush)?.Brush ?? brush, polygon);
            }

            public BrushEx CreateLinearGradientBrush(PointF point1, PointF point2, Color color1, Color color2, BlendEx blend = null)
            {
                return _canvas.CreateLinearGradientBrush(point1, point2, color1, color2, blend);
            }

            public BrushEx CreateRadialGradientBrush(PointF centerPoint, float radiusX, float radiusY, Color centerColor, Color surroundingColor)
            {
                return _canvas.CreateRadialGradientBrush(centerPoint, radiusX, radiusY, centerColor, surroundingColor);
            }

            public BrushEx CreateLinearGradientBrush(PointF point1, PointF point2, Color color1, Color color2, IEnumerable<GradientStopColor> stops)
            {
                return _canvas.CreateLinearGradientBrush(point1, point2, color1, color2, stops);
            }

            public BrushEx CreateRadialGradientBrush(PointF centerPoint, PointF focusPoint, PointF centerRadius, Color centerColor, Color surroundingColor, IEnumerable<GradientStopColor> stops, RectangleF? brushBounds, Matrix3x2? brushTransform)
            {
                return _canvas.CreateRadialGradientBrush(centerPoint, focusPoint, centerRadius, centerColor, surroundingColor, stops, brushBounds, brushTransform);
            }

            public BrushEx CreateHatchBrush(HatchStyleEx hatchStyle, Color foreColor, Color backColor)
            {
                return _canvas.CreateHatchBrush(hatchStyle, foreColor, backColor);
            }

            public PenEx CreatePen(Color color, float width)
            {
                return _canvas.CreatePen(color, width);
            }

            public PenEx CreatePen(Color color)
            {
                return _canvas.CreatePen(color);
            }

            public ImageEx CreateImage(ImageInfo image)
            {
                return _canvas.CreateImage(image);
            }

            public ImageEx CreateImage(ImageInfo image, string cacheID)
            {
                return _canvas.CreateImage(image, cacheID);
            }

            public void DrawImage(ImageEx image, float x, float y, float width, float height, float opacity = 100)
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

            /// <summary>
            /// Unwraps only the brush; pens are never wrapped by this canvas.
            /// </summary>
            public void DrawAndFillPath(PenEx pen, BrushEx brush, PathEx path)
            {
                _canvas.DrawAndFillPath(pen, (brush as ThirdPartySolidBrush)?.Brush ?? brush, path);
            }

            public TextRenderingHintEx TextRenderingHint
            {
                set
                {
                    _canvas.TextRenderingHint = value;
                }
                get => _canvas.TextRenderingHint;
            }

            public SmoothingModeEx SmoothingMode
            {
                set
                {
                    _canvas.SmoothingMode = value;
                }
                get => _canvas.SmoothingMode;
            }

            public Matrix3x2 Transform
            {
                set
                {
                    _canvas.Transform = value;
                }
                get => _canvas.Transform;
            }

            /// <summary>
            /// Pairs an inner-canvas brush with the Color it was made from. Fill calls unwrap it;
            /// DrawString reads its Color.
            /// </summary>
            internal sealed class ThirdPartySolidBrush : BrushEx
            {
                public ThirdPartySolidBrush(BrushEx brush, Color color)
                {
                    Brush = brush;
                    Color = color;
                }

                /// <summary>
                /// The copy keeps the same Color and clones the inner brush when one is still
                /// present.
                /// </summary>
                public override object Clone()
                {
                    return new ThirdPartySolidBrush(Brush?.Clone() as BrushEx, Color);
                }

                /// <summary>
                /// Disposing twice is harmless because Brush is set to null after the first call.
                /// After that, unwrapping callers fall back to passing the wrapper itself.
                /// </summary>
                public override void Dispose()
                {
                    if (Brush == null)
                        return;
                    Brush.Dispose();
                    Brush = null;
                }

                public BrushEx Brush { get; private set; }
                public Color Color { get; private set; }
            }
        }


        /// <summary>
        /// Measures text in twips by formatting it with RText against a 1×1 bitmap Graphics, which
        /// serves only as a measuring surface. Measurement on that Graphics runs under a lock.
        /// </summary>
        private sealed class TextMetricsProvider : ITextMetricsProvider
        {
            private readonly FontRepository _fonts;
            private readonly Bitmap _bitmap;
            private readonly Graphics _graphics;

            public TextMetricsProvider()
            {
                _fonts = new FontRepository();
                _bitmap = new Bitmap(1, 1);
                _graphics = Graphics.FromImage(_bitmap);
            }

            public void Dispose()
            {
                _fonts?.Dispose();
                _graphics.Dispose();
                _bitmap.Dispose();
            }

            /// <summary>
            /// Maps the CSS generic names monospace, sans-serif and serif (any case) to GDI+
            /// generic families. For any other name it returns the resolved family's name with
            /// language id 1033 (en-US), or null when the font cannot be created.
            /// </summary>
            public string GetFontFamily(string fontFamily)
            {
                if ("monospace".Equals(fontFamily, StringComparison.InvariantCultureIgnoreCase))
                    return FontFamily.GenericMonospace.Name;
                if ("sans-serif".Equals(fontFamily, StringComparison.InvariantCultureIgnoreCase))
                    return FontFamily.GenericSansSerif.Name;
                if ("serif".Equals(fontFamily, StringComparison.InvariantCultureIgnoreCase))
                    return FontFamily.GenericSerif.Name;

                try
                {
                    using (var font = new Font(fontFamily, 10, FontStyle.Bold | FontStyle.Italic))
                    {
                        var name = font.FontFamily.GetName(1033);
                        // When an unknown family is requested and the resolved name is Microsoft
                        // Sans Serif, null is returned so a substituted font is not reported as a
                        // match. A request for that exact name still returns it.
                        if (name != fontFamily && name == "Microsoft Sans Serif")
                            return null;
                        return name;
                    }
                }
                catch
                {
                    return null;
                }
            }

            public PathEx DrawStringAsPath(FontInfo fontInfo, string text, StringFormatEx format, float dpi)
            {
                throw new NotSupportedException();
            }

            /// <summary>
            /// Line spacing and baseline are both returned in twips.
            /// </summary>
            public FontMetrics GetFontMetrics(FontInfo fontInfo)
            {
                var font = _fonts.GetFont(fontInfo);
                return new FontMetrics(GetFontLineSpacing(font), GetFontBaseline(font));
            }

            /// <summary>
            /// Clamps negative bounds to 0, measures a clone of the format, and for character wrap
            /// pre-splits the text and recounts fitted characters. It returns the measured width,
            /// height + 1, line count, fitted characters and whether all non-trailing-whitespace
            /// text fitted.
            /// </summary>
            public TextMetrics MeasureString(FontInfo font, string text, StringFormatEx stringFormat,
                float boundWidth = float.MaxValue, float boundHeight = float.MaxValue)
            {
                if (stringFormat == null)
                {
                    stringFormat = StringFormatEx.GetGenericTypographic;
                    stringFormat.MeasureTrailingSpaces = true;
                }

                // A zero bound means "unbounded": MeasureStringImpl turns a zero width into
                // float.MaxValue and treats a height of 0 or less as no height limit.
                if (boundWidth < 0)
                    boundWidth = 0;
                if (boundHeight < 0)
                    boundHeight = 0;
                
                var charsFitted = 0;
                var linesFilled = 0;

                var mappedFont = _fonts.GetFont(font);
                try
                {
                    var measuredString = (string[]) null;

                    var isCharWrap = stringFormat.WrapMode == WrapModeEx.CharWrap;

                    // Adjustments are made on a copy so the caller's StringFormatEx is not changed
                    // by the trimming and vertical changes below.
                    var formatEx = stringFormat.Clone();

                    // With shrink-to-fit and no wrapping, trimming by character lets the fitted
                    // count stop inside a word.
                    if (stringFormat.ShrinkToFit && stringFormat.WrapMode == WrapModeEx.None)
                        formatEx.Trimming = StringTrimmingEx.Character;

                    // Character wrap is done by splitting here rather than inside RText. Each line
                    // is cut greedily at the characters that fit in one line box. In vertical text
                    // the box height serves as the line length, and the copy is set horizontal for
                    // these trial measurements.
                    if (isCharWrap)
                    {
                        formatEx.IsVertical = false;
                        var customWrapBoxWidth = stringFormat.IsVertical ? boundHeight : boundWidth;
                        measuredString = ApplyCharWrap(text, (s, size) => MeasureStringImpl(mappedFont, s, formatEx, size.Width, size.Height).CharsFitted,
                            customWrapBoxWidth, GetFontLineSpacing(mappedFont) + TwipsPerPoint);
                    }

                    // For character wrap, the pre-split lines are joined with CRLF so RText
                    // measures exactly those breaks.
                    var measured = MeasureStringImpl(mappedFont, isCharWrap ? string.Join("\r\n", measuredString) : text, formatEx,
                        boundWidth, boundHeight);
                    linesFilled = measured.LinesFilled;
                    charsFitted = measured.CharsFitted;
                    var measuredSize = new SizeF(measured.Width, measured.Height);
                    

                    //The measured string could be broken in middle to fit into bounding rectangle, so calculate the count of
                    //actual chars fitted by matching with string in each line.
                    if (isCharWrap)
                    {
                        // The joined text no longer matches the original character for character,
                        // so fitted characters are recounted. Each visible line is located in the
                        // not-yet-consumed original text. Example: "abc def" split into
                        // ["abc","def"] with 1 line filled gives a match at 0, skip 3, then the
                        // leading space is trimmed and counted, so charsFitted = 4.
                        charsFitted = 0;
                        var lineNum = 0;
                        var textMatch = text;
                        foreach (var each in measuredString)
                        {
                            if (lineNum >= linesFilled)
                                break;
                            ++lineNum;
                            
                            if (string.IsNullOrEmpty(each)) 
                                continue;

                            string toMatch = each;
                            var matchIndex = textMatch.IndexOf(toMatch, StringComparison.Ordinal);
                            // If a piece is not found verbatim, it is retried without leading
                            // whitespace. A piece still not found is skipped and adds nothing to
                            // the count.
                            if (matchIndex < 0)
                            {
                                toMatch = toMatch.TrimStart(Array.Empty<char>());
                                matchIndex = textMatch.IndexOf(toMatch, StringComparison.Ordinal);
                                if (matchIndex < 0)
                                    continue;
                            }

                            var newSkip = matchIndex + toMatch.Length;
                            textMatch = textMatch.Substring(newSkip);
                            var oldLength = textMatch.Length;

                            //trimStart is also used in the char wrap by entireLine mechanism.
                            textMatch = textMatch.TrimStart(Array.Empty<char>());
                            charsFitted += newSkip + (oldLength - textMatch.Length);
                        }
                    }

                    // The reported size is what was measured; one twip is added to the height.
                    boundWidth = measuredSize.Width;
                    boundHeight = measuredSize.Height + 1;

                }
                catch (ExternalException ex)
                {
                    throw new InvalidOperationException(ex.Message, ex);
                }

                var textLength = string.IsNullOrEmpty(text) ? 0 : text.Length;
               
                // If the measured string has just one line or the string wraps on word boundaries or the string is trimmed and the
                // far edge of the layout rectangle, we can only include the number of characters visible from the beginning.
                // From MSDN- MeasureString:
                // "If the trailing space is at the far edge of the layout rectangle or if the string has just one line, then only
                // the number of characters visible from the beginning of the string are included."
                var charactersFitted = (linesFilled > 1 && stringFormat.WrapMode == WrapModeEx.None && !stringFormat.ShrinkToFit)
                    ? textLength
                    : Math.Min(textLength, charsFitted);

                // If the whole text has been be fitted, then it is 1 no matter wrap on what mode.
                var hasFitAll = charactersFitted >= (text ?? string.Empty).TrimEnd(' ', '\t', '\n', '\r').Length;

                return new TextMetrics(boundWidth, boundHeight, linesFilled, charactersFitted, hasFitAll);
            }

            /// <summary>
            /// Formats text once with RText in inches and converts the results to twips. If more
            /// than one visible line does not fit the height, it re-formats growing prefixes of the
            /// wrapped lines to find how many fit. The IsFitAll flag it returns is always false;
            /// MeasureString computes the real one.
            /// </summary>
            private TextMetrics MeasureStringImpl(Font font, string text, StringFormatEx stringFormat,
                float boundWidth = float.MaxValue, float boundHeight = float.MaxValue)
            {
                // All measuring shares one Graphics, so calls are serialised on it.
                lock (_graphics)
                {
                    using (var gc = new GraphicsCache(_graphics))
                    {
                        ConvertStringFormatEx(stringFormat, gc.StringFormat);
                        var rText = CreateRText(text, font, Color.Black, stringFormat);

                        // Width 0 means no wrap limit; otherwise twips become inches, so 2880
                        // twips gives a 2-inch wrap box.
                        var wrapBoxWidth = boundWidth == 0 ? float.MaxValue : boundWidth / (float)TwipsPerInch;
                        rText.FormatText(gc, wrapBoxWidth);

                        var lines = rText.GetLines();
                        // No lines produced (for example, empty text) yields an all-zero result.
                        if (lines == null || lines.Count == 0)
                            return new TextMetrics(0, 0, 0, 0, false);

                        var totalLines = lines.Count;

                        //what count of lines are we interested in measuring?
                        //RText sometimes returns trailing empty lines. We should skip all such lines
                        IList<string> textInspect = lines;

                        // RText can return trailing blank or whitespace-only lines. These are left
                        // out of textInspect so they do not count as visible lines, while
                        // totalLines still counts them.
                        if (string.IsNullOrEmpty(lines[lines.Count - 1]) ||
                            lines[lines.Count - 1] != null && string.IsNullOrEmpty(lines[lines.Count - 1].Trim()))
                        {
                            textInspect = new List<string>(lines.Count);
                            // Walks backwards and drops blank lines only until the first non-blank
                            // one. Blank lines between text lines are kept.
                            for (var i = lines.Count - 1; i >= 0; i--)
                            {
                                if (textInspect.Count == 0 && (string.IsNullOrEmpty(lines[i]) ||
                                    string.IsNullOrEmpty(lines[i].Trim())))
                                {
                                    continue;
                                }

                                textInspect.Insert(0, lines[i]);
                            }

                            // All lines blank with no height limit: zero size, but every line and
                            // character is counted as fitted.
                            if (boundHeight <= 0 && textInspect.Count == 0)
                                return new TextMetrics(0, 0, totalLines, text.Length, false);
                        }

                        //the output size is in inches; we want to return size in Twips
                        var formatWidth = rText.m_outputSize.Width * TwipsPerInch;
                        var formatHeight = rText.m_outputSize.Height * TwipsPerInch;
                        // One visible line, or the whole formatted block fits the height limit,
                        // reports the full size, all lines and all characters.
                        if (textInspect.Count == 1 || (boundHeight > 0 && formatHeight <= boundHeight))
                        {
                            // Reached only with one visible line taller than the limit. Under
                            // LineLimit a partly visible line counts as nothing fitting.
                            if (stringFormat.LineLimit && boundHeight > 0 && formatHeight > boundHeight)
                                return new TextMetrics(0, 0, 0, 0, false);

                            return new TextMetrics(formatWidth, formatHeight, totalLines, text.Length, false);
                        }

                        // now only interested in number lines which can fix in bounding rectangle
                        var lineCount = 0;
                        // Recomputes size and counts from scratch, adding one wrapped line per
                        // pass.
                        formatWidth = formatHeight = 0;
                        var trailWs = string.Empty;
                        var charCount = 0;
                        for (var i = 0; i < lines.Count; i++)
                        {
                            var oldString = lines[i] ?? string.Empty;
                            // Builds the prefix of the first i+1 lines joined by "\n" and
                            // re-formats it to get that prefix's height.
                            trailWs = trailWs + (i == 0 ? string.Empty : "\n") + oldString;
                            rText.Text = trailWs;
                            rText.FormatText(gc, wrapBoxWidth);

                            var newWidth = rText.m_outputSize.Width * TwipsPerInch;
                            var newHeight = rText.m_outputSize.Height * TwipsPerInch;

                            // With LineLimit, the line that would overflow is not counted. Without
                            // it, the overflowing line is counted and the loop stops just below.
                            if (stringFormat.LineLimit && boundHeight > 0 && newHeight > boundHeight)
                                break;

                            formatWidth = newWidth;
                            formatHeight = newHeight;
                            lineCount++;

                            // Advances through the original text by the line's length and then
                            // past one following CR and one LF. For "ab\r\ncd" after line "ab",
                            // charCount goes 2 → 3 → 4.
                            charCount += oldString.Length;
                            if (text.Length > charCount && text[charCount] == '\r')
                                charCount++;
                            if (text.Length > charCount && text[charCount] == '\n')
                                charCount++;

                            if (!(boundHeight <= 0) && !(formatHeight <= boundHeight))
                                break;
                        }

                        // if number of lines which can fit in bounding rectangle is equal to total lines, there is
                        // no restriction on box height so we can return total number of lines and text length
                        if (lineCount >= textInspect.Count && boundHeight <= 0)
                        {
                            lineCount = totalLines;
                            charCount = text.Length;
                        }

                        return new TextMetrics(formatWidth, formatHeight, lineCount, charCount, false);
                    }
                }
            }

            /// <summary>
            /// Converts the family's line spacing from design units to twips, rounding up. Example:
            /// line spacing 2355, em height 2048, 10 pt gives 2355 × 10 × 20 / 2048 ≈ 229.98, which
            /// becomes 230.
            /// </summary>
            private static int GetFontLineSpacing(Font font)
            {
                return (int)Math.Ceiling(font.FontFamily.GetLineSpacing(font.Style) * font.SizeInPoints * TwipsPerPoint /
                                         font.FontFamily.GetEmHeight(font.Style));
            }

            /// <summary>
            /// Ascent in design units scaled to twips and rounded. Example: ascent 1854, em 2048,
            /// 10 pt gives 10 × 1854 / 2048 × 20 ≈ 181.05, which becomes 181. The em height is
            /// taken from the Regular style whatever the font's style.
            /// </summary>
            private static int GetFontBaseline(Font font)
            {
                var fontFamily = font.FontFamily;
                var ascent = fontFamily.GetCellAscent(font.Style);
                var emHeight = fontFamily.GetEmHeight(FontStyle.Regular);
                return (int) Math.Round(font.SizeInPoints * ascent / emHeight * TwipsPerPoint);
            }

            /// <summary>
            /// Splits text on '\n' and then cuts each line greedily. charCounter reports how many
            /// characters of the rest fit in a box of boxWidth × fontSize, where fontSize carries a
            /// line height in twips. Pieces lose trailing whitespace. Blank or "\r"-only lines
            /// become empty entries.
            /// </summary>
            private static string[] ApplyCharWrap(string text, Func<string, SizeF, int> charCounter,
                float boxWidth, float fontSize)
            {
                // Null or empty text is returned as a one-element array holding the text
                // unchanged.
                if (string.IsNullOrEmpty(text))
                    return new[] {text};

                var measuredSize = new SizeF(boxWidth, fontSize);
                // Trailing whitespace and line breaks are removed first, so no empty final line is
                // produced from a trailing newline.
                var trimmedText = text.TrimEnd().TrimEnd('\r', '\n');
                if (string.IsNullOrEmpty(trimmedText))
                    return new[] {string.Empty};

                var result = new List<string>();
                var lines = trimmedText.Split(new[] {'\n'});
                for (int i = 0; i < lines.Length; i++)
                {
                    string currentString = lines[i];
                    if (i == lines.Length - 1 && string.IsNullOrEmpty(currentString))
                        break;

                    if (string.IsNullOrWhiteSpace(currentString) || currentString == "\r")
                    {
                        result.Add(string.Empty);
                        continue;
                    }

                    //break the string into pieces.
                    while (!string.IsNullOrEmpty(currentString))
                    {
                        // find how many of the string we can fit in the remaining space

                        var fittingChars = charCounter(currentString, measuredSize);

                        // Stops when nothing fits (0) or everything fits. Every other pass removes
                        // at least one character, so the loop always ends. Example: "abcdef" with
                        // 4 fitting gives piece "abcd" and rest "ef".
                        if (fittingChars < currentString.Length && fittingChars > 0)
                        {
                            result.Add(currentString.Substring(0, fittingChars).TrimEnd().TrimEnd('\r', '\n'));
                            currentString = currentString.Substring(fittingChars, currentString.Length - fittingChars)
                                .TrimEnd();
                        }
                        else
                            break;
                    }

                    // Whatever remains, whether it fitted whole or could not be split, becomes the
                    // last piece for this line.
                    if (!string.IsNullOrEmpty(currentString))
                        result.Add(currentString);
                }

                return result.ToArray();
            }
        }

        /// <summary>
        /// Per-owner cache of native fonts keyed by FontInfo. Each Font is created by ToNative on
        /// first request and disposed with the repository.
        /// </summary>
        private sealed class FontRepository : IDisposable
        {
            private readonly ConcurrentDictionary<FontInfo, Font> _cache = new ConcurrentDictionary<FontInfo, Font>();
            private bool _disposed;

            public Font GetFont(FontInfo fontInfo)
            {
                // Once disposed, lookups throw rather than hand out fonts that are being disposed.
                if (_disposed)
                    throw new InvalidOperationException("The object is disposed.");

                return _cache.GetOrAdd(fontInfo,
                    descriptor => descriptor.ToNative());
            }

            public void Dispose()
            {
                // Set before the fonts are removed, so GetFont calls made during disposal fail
                // instead of adding new fonts.
                _disposed = true;

                foreach (var fontInfo in _cache.Keys.ToArray())
                {
                    // TryRemove ensures each cached font is taken out and disposed by one caller
                    // only.
                    if (_cache.TryRemove(fontInfo, out var font))
                        font?.Dispose();
                }
            }

            ~FontRepository()
            {
                if (_disposed)
                    Dispose();
            }
        }

        /// <summary>
        /// GDI+ has no justify value, so Justify becomes Near. Other alignments are cast by numeric
        /// value, which relies on the two enums sharing values.
        /// </summary>
        private static void ConvertStringFormatEx(StringFormatEx source, StringFormat destination)
        {
            destination.Alignment = source.Alignment == StringAlignmentEx.Justify
                ? StringAlignment.Near
                : (StringAlignment) source.Alignment;

            destination.FormatFlags = GetNativeFlags(source);
            destination.LineAlignment = (StringAlignment) source.LineAlignment;
            destination.Trimming = source.Trimming;
        }

        /// <summary>
        /// Builds an RText in inches. Tab stop positions, line spacing and character spacing are
        /// divided by 1440. Justify alignment is sent as Near, so TextAlignFromStringAlign never
        /// receives Justify from here.
        /// </summary>
        private static RText CreateRText(string text, System.Drawing.Font font, Color textColor, StringFormatEx stringFormat)
        {
            var align = stringFormat.Alignment;

            if (align == StringAlignmentEx.Justify)
                align = StringAlignmentEx.Near;

            var rText = new RText(text, font, textColor,
                (stringFormat.TabStops?? Enumerable.Empty<TabStop>()).Select(x => new RText.TabStop((float)(x.Position / TwipsPerInch), (RText.TabType)(byte)x.Type, x.LeadingChar)))
            {
                RightToLeft = stringFormat.IsRightToLeft,
                Alignment = TextAlignFromStringAlign(align),
                TextJustify = ConvertTextJustify(stringFormat.TextJustify),
                LineSpacing = stringFormat.LineSpacing / 1440f,
                CharacterSpacing = stringFormat.CharacterSpacing / 1440f,
                VerticalText = stringFormat.IsVertical,
                VertAlignment = StringAlignToVerticalTextAlign(stringFormat.LineAlignment),
                WrapMode = ConvertWrapMode(stringFormat.WrapMode),
            };
            // Kinsoku line breaking is enabled only for word wrap.
            rText.Kinsoku = rText.WrapMode == Document.Section.WrapMode.WordWrap;
            return rText;
        }

        /// <summary>
        /// Unlisted values throw ArgumentException naming the value.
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
                default:
                    throw new ArgumentException("Unknown alignment:" + align.ToString());
            }
        }

        /// <summary>
        /// Near, Center and Far map to Top, Middle and Bottom; any other value throws.
        /// </summary>
        private static VerticalTextAlignment StringAlignToVerticalTextAlign(StringLineAlignmentEx alignment)
        {
            switch (alignment)
            {
                case StringLineAlignmentEx.Near:
                    return VerticalTextAlignment.Top;
                case StringLineAlignmentEx.Center:
                    return VerticalTextAlignment.Middle;
                case StringLineAlignmentEx.Far:
                    return VerticalTextAlignment.Bottom;
                default:
                    throw new ArgumentException("Unknown alignment value:" + alignment.ToString());
            }
        }

        /// <summary>
        /// Only None, Character and Ideograph are mapped; any other value throws
        /// NotSupportedException.
        /// </summary>
        private static Document.Section.TextJustify ConvertTextJustify(TextJustify textJustify)
        {
            switch (textJustify)
            {
                case TextJustify.None:
                    return Document.Section.TextJustify.Auto;
                case TextJustify.Character:
                    return Document.Section.TextJustify.Distribute;
                case TextJustify.Ideograph:
                    return Document.Section.TextJustify.DistributeAllLines;
            }
            throw new NotSupportedException();
        }

        /// <summary>
        /// None, EntireWord and CharWrap map to NoWrap, WordWrap and CharWrap; any other value
        /// throws NotSupportedException.
        /// </summary>
        private static Document.Section.WrapMode ConvertWrapMode(WrapModeEx wrapMode)
        {
            switch (wrapMode)
            {
                case WrapModeEx.None:
                    return Document.Section.WrapMode.NoWrap;
                case WrapModeEx.EntireWord:
                    return Document.Section.WrapMode.WordWrap;
                case WrapModeEx.CharWrap:
                    return Document.Section.WrapMode.CharWrap;
            }
            throw new NotSupportedException();
        }

        /// <summary>
        /// FitBlackBox is always set, and each enabled option adds its GDI+ flag. Example: a
        /// vertical, non-wrapping format gives FitBlackBox | DirectionVertical | NoWrap.
        /// </summary>
        private static StringFormatFlags GetNativeFlags(StringFormatEx formatEx)
        {
            var nativeFlags = StringFormatFlags.FitBlackBox;

            if (formatEx.IsVertical)
            {
                nativeFlags |= StringFormatFlags.DirectionVertical;
            }
            if (formatEx.IsRightToLeft)
            {
                nativeFlags |= StringFormatFlags.DirectionRightToLeft;
            }
            if (formatEx.LineLimit)
            {
                nativeFlags |= StringFormatFlags.LineLimit;
            }
            if (formatEx.NoClip)
            {
                nativeFlags |= StringFormatFlags.NoClip;
            }
            if (formatEx.WrapMode == WrapModeEx.None)
            {
                nativeFlags |= StringFormatFlags.NoWrap;
            }
            if (formatEx.MeasureTrailingSpaces)
            {
                nativeFlags |= StringFormatFlags.MeasureTrailingSpaces;
            }

            return nativeFlags;
        }
    }
}
