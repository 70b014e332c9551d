/*
 * Lays out and draws a map legend: a framed box with an optional caption strip on top and a grid
 * of marker-and-label rows below it. Rows, padding and the row arrangement are built lazily from
 * the legend model on first use. Measure and Render both run the same fit, which first gives the
 * caption all the height it asks for and, if the rows then do not fit, caps the caption at 30% of
 * the height. Render then arranges the rows inside the padded content area, draws the rows not
 * flagged hidden, and marks overflow with three dots at the bottom. One font-size-overriding style
 * wrapper is handed to every row and to the optional auto-fit layout, which changes its font size
 * in 1pt steps.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Text;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.Rendering.Tools;
using ImageSource = GrapeCity.QuaveRen.Extensibility.Rendering.Components.ImageSource;

namespace GrapeCity.QuaveRen.Rendering.Components.Map.Rendering
{
    #region MapLegendRenderer

    /// <summary>
    /// Renders one legend item of a map; the same instance answers Measure and Render, and each of
    /// them recomputes the title and content fit from its own size.
    /// </summary>
    internal sealed class MapLegendRenderer : IMapItemRenderer
    {
        public MapLegendRenderer(IMapLegend legend)
        {
            if (legend == null)
            {
                throw new ArgumentNullException(nameof(legend));
            }

            _legend = legend;
            _titleRenderer = new TitleRenderer(legend);
            // Content padding scales with the legend font in twips, e.g. a 12pt font (240 twips)
            // gives sides of 96, 192, 144 and 192 twips.
            _contentPadding = new Lazy<MapPadding>(() =>
            {
                float fontSize = _legend.Style.FontSize.ToTwips();
                return new MapPadding(fontSize * 0.4f, fontSize * 0.8f, fontSize * 0.6f, fontSize * 0.8f);
            });
            // CreateLayout reads LegendRows, so the first use of Layout also builds the rows.
            _legendLayout = new Lazy<IMapLegendLayout>(() => CreateLayout(legend.LegendLayout));
            _legendItems = new Lazy<IItemCollection<MapLegendRow>>(
                () => _legend.LegendItems.Select(x => CreateLegendRow(x)).ToItemCollection());
            // This single wrapper is passed to every row and to AutoFitLayout, so a font size set
            // on it is visible to anything holding this instance.
            _legendStyle = new LegendStyle(_legend.Style);
        }

        #region Public API

        /// <summary>
        /// Built on first access from the legend items, one row per item and in the same order.
        /// </summary>
        public IItemCollection<MapLegendRow> LegendRows { get { return _legendItems.Value; } }

        /// <summary>
        /// Returns zero size when there are no rows, so the caption alone never produces a legend.
        /// Otherwise the width is the wider of the title and the padded content and the height is
        /// title plus padded content, each clamped to the constraints.
        /// </summary>
        public SizeF Measure(ITextMetricsProvider tm, IDrawingCanvas canvas, SizeF constraints)
        {
            if (LegendRows.Count == 0)
            {
                return SizeF.Empty;
            }

            SizeF titleSize;
            SizeF contentSize;
            TryToFitTitle(tm, canvas, constraints, out titleSize, out contentSize);

            return new SizeF(
                Math.Min(Math.Max(titleSize.Width, contentSize.Width + ContentPadding.Width), constraints.Width),
                Math.Min(titleSize.Height + contentSize.Height + ContentPadding.Height, constraints.Height));
        }

        /// <summary>
        /// Draws nothing when there are no rows. The bounds are normally the size returned by
        /// Measure, but the fit is recomputed from these bounds, so a different rectangle gives a
        /// different split between title and content.
        /// </summary>
        public void Render(IMapRenderDevice device, RectangleF bounds)
        {
            if (LegendRows.Count == 0)
            {
                return;
            }

            ITextMetricsProvider tm = device.TextMetricsProvider;
            IDrawingCanvas canvas = device.Canvas;
            float x = bounds.X;
            float y = bounds.Y;
            float width = bounds.Width;
            float height = bounds.Height;

            SizeF titleSize;
            SizeF contentSize;
            TryToFitTitle(tm, canvas, new SizeF(width, height), out titleSize, out contentSize);

            // The title strip spans the full width, and the content area below it is then shrunk
            // by the padding on every side.
            var titleBounds = new RectangleF(x, y, width, titleSize.Height);
            y += titleSize.Height;
            height -= titleSize.Height;

            x += ContentPadding.Left;
            y += ContentPadding.Top;
            width -= ContentPadding.Width;
            height -= ContentPadding.Height;

            // MinLayoutArea is a quarter of a square inch (1440 twips per inch); e.g. a 700 by 700
            // twip content area (490000) is too small, so no rows are arranged or drawn and only
            // the ellipsis appears.
            bool isTooSmall = width * height < MinLayoutArea;
            if (!isTooSmall)
            {
                bool isFit;
                Layout.Arrange(tm, canvas, new RectangleF(x, y, width, height), out isFit);
            }

            // Everything drawn inside this block belongs to the legend's interactive area, which
            // covers the whole bounds, caption included.
            using (device.TrackInteractiveArea(_legend, Map.ResolveElementAction(_legend).IsActionEmpty(), bounds))
            {
                // Paint order matters: shadow and backdrop first so the title and rows sit on
                // them, and the border last so nothing covers it.
                canvas.RenderShadow(Style, bounds, _legend.ShadowIntensity);
                canvas.RenderBackdrop(Style, bounds);
                Title.Render(canvas, titleBounds);

                bool hasHiddenRows = false;
                if (!isTooSmall)
                {
                    // Hidden rows are skipped, and a single hidden row is enough to make the
                    // ellipsis appear.
                    foreach (MapLegendRow row in LegendRows)
                    {
                        if (!row.IsHidden)
                        {
                            row.Render(device);
                        }
                        hasHiddenRows |= row.IsHidden;
                    }
                }

                if (hasHiddenRows || isTooSmall)
                {
                    DrawTrailingEllipsis(canvas, bounds);
                }

                canvas.RenderBorder(Style, bounds);
            }
        }

        #endregion

        #region Private data and functions

        private readonly IMapLegend _legend;
        private readonly TitleRenderer _titleRenderer;
        private readonly Lazy<IMapLegendLayout> _legendLayout;
        private readonly Lazy<MapPadding> _contentPadding;
        private readonly Lazy<IItemCollection<MapLegendRow>> _legendItems;
        private readonly LegendStyle _legendStyle;

        private TitleRenderer Title { get { return _titleRenderer; } }

        private MapPadding ContentPadding { get { return _contentPadding.Value; } }

        private IMapLegendLayout Layout { get { return _legendLayout.Value; } }

        private LegendStyle Style { get { return _legendStyle; } }

        /// <summary>
        /// The marker size is left null when the item has no size, otherwise it is the size in
        /// twips truncated to an integer; each row holds a marker cell followed by a label cell.
        /// </summary>
        private MapLegendRow CreateLegendRow(IMapLegendItem item)
        {
            var markerSize = item.Size == null ? (int?)null : (int)item.Size.ToTwips();
            var style = Style;

            return new MapLegendRow(
                new MapLegendCell(new MapLegendMarker(item.MarkerStyle, markerSize, item.Style, style)
                {
                    MarkerImage = item.MarkerImage
                }),
                new MapLegendCell(new MapLegendText(WrapTextByThreshold(item.Label), style))
            );
        }

        /// <summary>
        /// Returns the text unchanged when the threshold is zero or less or the text is no longer
        /// than it. Otherwise whitespace at the start of a line and runs of whitespace are dropped,
        /// and a line break is added after the first whitespace reached once the line holds at
        /// least threshold characters. Words are never split. E.g. threshold 5 and "aaa bbb ccc":
        /// the space after "bbb" is the 8th character, so the result is "aaa bbb " plus a new line
        /// plus "ccc".
        /// </summary>
        private string WrapTextByThreshold(string text)
        {
            var threshold = _legend.TextWrapThreshold;
            if (threshold > 0 && text.Length > threshold)
            {
                var wrapped = new StringBuilder(text.Length);
                int dist = 0;
                foreach (char ch in text)
                {
                    // The dist check comes first, so the last character of the builder is only
                    // read when it holds at least one character on the current line.
                    if (char.IsWhiteSpace(ch) && (dist == 0 || char.IsWhiteSpace(wrapped[wrapped.Length - 1])))
                    {
                        continue;
                    }
                    wrapped.Append(ch);
                    ++dist;

                    // An explicit line feed in the label restarts the count, so already short
                    // lines are not broken again.
                    if (ch == '\n')
                    {
                        dist = 0;
                    }

                    // The whitespace that ends the line stays before the inserted break, and dist
                    // is reset so the next leading whitespace is dropped.
                    if (char.IsWhiteSpace(ch) && dist >= threshold)
                    {
                        dist = 0;
                        wrapped.AppendLine();
                    }
                }

                return wrapped.ToString();
            }

            return text;
        }

        /// <summary>
        /// Any layout value not listed here falls back to the column layout.
        /// </summary>
        private IMapLegendLayout CreateLayout(MapLegendLayout layout)
        {
            IMapLegendLayout result;
            switch (layout)
            {
                case MapLegendLayout.Row:
                    result = new GrapeCity.QuaveRen.Rendering.Components.Map.Legend.RowLayout(_legend, LegendRows);
                    break;
                case MapLegendLayout.WideTable:
                    result = new GrapeCity.QuaveRen.Rendering.Components.Map.Legend.WideTableLayout(_legend, LegendRows);
                    break;
                case MapLegendLayout.TallTable:
                    result = new GrapeCity.QuaveRen.Rendering.Components.Map.Legend.TallTableLayout(_legend, LegendRows);
                    break;
                case MapLegendLayout.AutoTable:
                    result = new GrapeCity.QuaveRen.Rendering.Components.Map.Legend.AutoTableLayout(_legend, LegendRows);
                    break;
                default:
                    result = new GrapeCity.QuaveRen.Rendering.Components.Map.Legend.ColumnLayout(_legend, LegendRows);
                    break;
            }

            // The auto-fit wrapper goes around whichever layout was chosen and retries it at
            // smaller font sizes.
            if (_legend.AutoFitText)
            {
                result = new AutoFitLayout(_legend, result, Style);
            }
            return result;
        }

        /// <summary>
        /// Runs at most two passes. The do-while test compares the counter before incrementing, so
        /// it is true only after the first pass. The first pass lets the title take the full
        /// height. If the content then does not fit, the second pass caps the title at 30% of the
        /// height, e.g. 600 of 2000 twips, and its sizes are returned whether or not they fit.
        /// </summary>
        private void TryToFitTitle(
                ITextMetricsProvider tm,
                IDrawingCanvas canvas,
                SizeF constraints,
                out SizeF titleSize,
                out SizeF contentSize)
        {
            bool isContentFit;
            int abortCounter = 0;
            do 
            {
                titleSize = _titleRenderer.Measure(tm, new SizeF(constraints.Width, 
                    abortCounter == 0 ? constraints.Height : constraints.Height * 0.3f));
                // Content gets the width and the height left after the padding and the measured
                // title.
                contentSize = Layout.Measure(tm, canvas, 
                    new SizeF(
                        constraints.Width - ContentPadding.Width,
                        constraints.Height - titleSize.Height - ContentPadding.Height),
                    out isContentFit );
                if (isContentFit)
                {
                    break;
                }
            } while (abortCounter++ == 0);
        }

        /// <summary>
        /// Draws three 45-twip squares, 135 twips apart, in the legend text colour. The middle
        /// square is centred horizontally in the bounds, and the row is centred vertically on the
        /// midline of the bottom padding band. E.g. with the centre at 1000, the squares start at
        /// 842.5, 977.5 and 1112.5.
        /// </summary>
        private void DrawTrailingEllipsis(IDrawingCanvas canvas, RectangleF bounds)
        {
            using (BrushEx brush = canvas.CreateSolidBrush(Style.Color.ToColor()))
            {
                const float dotSize = 45f;
                const float dotStep = dotSize * 3;
                float x = bounds.X + bounds.Width / 2;
                float y = bounds.Y + bounds.Height - ContentPadding.Bottom / 2;
                x -= dotStep + dotSize / 2;
                y -= dotSize / 2;
                for (int i = 0; i < 3; i++)
                {
                    canvas.FillRectangle(brush, new RectangleF(x, y, dotSize, dotSize));
                    x += dotStep;
                }
            }
        }

        #endregion

        #region Private classes

        /// <summary>
        /// Measures and draws the legend caption with its own style, padding and a separator strip
        /// along its bottom edge; an empty caption takes no space and draws nothing.
        /// </summary>
        private sealed class TitleRenderer
        {
            public TitleRenderer(IMapLegend legend)
            {
                _legend = legend;
                // Padding is derived from the title font size in twips, e.g. a 10pt title (200
                // twips) gives 50 and 200.
                _padding = new Lazy<MapPadding>(() =>
                {
                    float fontSize = _legend.TitleStyle.FontSize.ToTwips();
                    return new MapPadding(fontSize / 4, fontSize);
                });
            }

            /// <summary>
            /// The caption is measured in the area left after padding. The separator thickness is
            /// then added to the height, and both dimensions are clamped to the constraints.
            /// </summary>
            public SizeF Measure(
                ITextMetricsProvider tm,
                SizeF constraints
                )
            {
                if (IsEmpty)
                {
                    return SizeF.Empty;
                }

                float cw = constraints.Width - Padding.Width;
                float ch = constraints.Height - Padding.Height;
                SizeF contentSize = _legend.TitleStyle.MeasureString(tm, _legend.Caption, cw, ch);

                return new SizeF(
                    Math.Min(contentSize.Width + Padding.Width, constraints.Width),
                    Math.Min(contentSize.Height + Padding.Height + SeparatorWidth, constraints.Height));
            }

            /// <summary>
            /// Backdrop covers the whole title bounds. The text goes into the padded area above the
            /// separator, and the separator fills a strip of SeparatorWidth at the bottom of the
            /// bounds.
            /// </summary>
            public void Render(
                IDrawingCanvas canvas,
                RectangleF bounds
                )
            {
                if (IsEmpty)
                {
                    return;
                }

                canvas.RenderBackdrop(_legend.TitleStyle, bounds);
                DrawTitle(canvas, new RectangleF(
                    bounds.X + Padding.Left,
                    bounds.Y + Padding.Top,
                    bounds.Width - Padding.Width,
                    bounds.Height - Padding.Height - SeparatorWidth));
                DrawSeparator(canvas, new RectangleF(
                    bounds.X,
                    bounds.Y + bounds.Height - SeparatorWidth,
                    bounds.Width,
                    SeparatorWidth));
            }

            private void DrawTitle(IDrawingCanvas canvas, RectangleF rect)
            {
                using (BrushEx brush = canvas.CreateSolidBrush(_legend.TitleStyle.Color.ToColor()))
                {
                    // The text is always centred vertically, and horizontal alignment and wrapping
                    // come from the title style strings.
                    var format = new StringFormatEx
                    {
                        Alignment = HorizontalAlignment(_legend.TitleStyle.TextAlign),
                        LineAlignment = StringLineAlignmentEx.Center,
                        WrapMode = Converters.WrapModeFromString(_legend.TitleStyle.WrapMode)
                    };
                    var font = _legend.TitleStyle.CreateFontInfo();
                    canvas.DrawString(_legend.Caption, font, brush, rect, format);
                }
            }

            /// <summary>
            /// Draws the separator style set on the legend; any style not matched below draws
            /// nothing, which matches SeparatorWidth returning zero for it.
            /// </summary>
            private void DrawSeparator(IDrawingCanvas canvas, RectangleF rect)
            {
                float left = rect.X;
                float right = rect.X + rect.Width;
                float y = rect.Y;
                var color = _legend.TitleSeparatorColor.ToColor();
                float width = SeparatorWidth;
                switch (_legend.TitleSeparator)
                {
                    case MapLegendTitleSeparator.Line:
                    case MapLegendTitleSeparator.ThickLine:
                    case MapLegendTitleSeparator.DashLine:
                    case MapLegendTitleSeparator.DotLine:
                        using (PenEx pen = canvas.CreatePen(color, width))
                        {
                            if (_legend.TitleSeparator == MapLegendTitleSeparator.DashLine)
                            {
                                pen.DashStyle = PenStyleEx.Dash;
                            }
                            if (_legend.TitleSeparator == MapLegendTitleSeparator.DotLine)
                            {
                                pen.DashStyle = PenStyleEx.Dot;
                            }
                            // The pen line is centred on the top edge of the separator strip.
                            canvas.DrawLine(pen, new PointF(left, y), new PointF(right, y));
                        }
                        break;
                    case MapLegendTitleSeparator.DoubleLine:
                        // The double line is two 15-twip lines centred 15 twips above and below y,
                        // which is why SeparatorWidth reserves three thin widths for it.
                        using (PenEx pen = canvas.CreatePen(color, ThinLine))
                        {
                            canvas.DrawLine(pen, new PointF(left, y - ThinLine), new PointF(right, y - ThinLine));
                            canvas.DrawLine(pen, new PointF(left, y + ThinLine), new PointF(right, y + ThinLine));
                        }
                        break;
                    case MapLegendTitleSeparator.GradientLine:
                    case MapLegendTitleSeparator.ThickGradientLine:
                        // The gradient runs from the title background colour at both ends to the
                        // separator colour at the centre, as the blend factors 0, 1 and 0 at
                        // positions 0, 0.5 and 1 set.
                        Color startColor = _legend.TitleStyle.BackgroundColor.ToColor();
                        Color endColor = color;
                        using (var brush = canvas.CreateLinearGradientBrush(
                            new PointF(left, y), 
                            new PointF(right, y), 
                            startColor, 
                            endColor, 
                            new BlendEx
                            {
                                Factors = new []{0.0f, 1.0f, 0.0f},
                                Positions = new []{0.0f, 0.5f, 1.0f}
                            }))
                        {
                            canvas.FillRectangle(brush, new RectangleF(left, y, right - left, width));
                        }
                        break;
                }
            }

            /// <summary>
            /// Matching ignores case; null, "center" and any unknown value give centred text.
            /// </summary>
            private static StringAlignmentEx HorizontalAlignment(string textAlignment)
            {
                switch ((textAlignment ?? string.Empty).ToLowerInvariant())
                {
                    case "left":
                        return StringAlignmentEx.Near;
                    case "right":
                        return StringAlignmentEx.Far;
                    default:
                        return StringAlignmentEx.Center;
                }
            }

            private bool IsEmpty { get { return string.IsNullOrEmpty(_legend.Caption); } }

            private MapPadding Padding { get { return _padding.Value; } }

            /// <summary>
            /// Thickness in twips reserved below the caption for each separator style, and zero for
            /// any other style.
            /// </summary>
            private float SeparatorWidth 
            { 
                get
                {
                    switch (_legend.TitleSeparator)
                    {
                        case MapLegendTitleSeparator.Line:
                        case MapLegendTitleSeparator.DashLine:
                        case MapLegendTitleSeparator.DotLine:
                        case MapLegendTitleSeparator.GradientLine:
                            return ThinLine;
                        case MapLegendTitleSeparator.ThickLine:
                        case MapLegendTitleSeparator.ThickGradientLine:
                            return ThickLine;
                        case MapLegendTitleSeparator.DoubleLine:
                            return ThinLine * 3;
                        default:
                            return 0f;
                    }
                }
            }

            /// <summary>
            /// 15 twips is 0.75pt and 30 twips is 1.5pt.
            /// </summary>
            private const int ThinLine = 15;
            private const int ThickLine = 30;

            private readonly IMapLegend _legend;
            private readonly Lazy<MapPadding> _padding;
        }

        /// <summary>
        /// 1440 twips make one inch, so this is a quarter of a square inch, 518400 square twips.
        /// </summary>
        private const int MinLayoutArea = 1440 * 1440 / 4;

        /// <summary>
        /// Wraps another layout and shrinks the shared style's font size in 1pt steps until the
        /// wrapped layout reports a fit or the next size would fall below the legend's minimum font
        /// size.
        /// </summary>
        private sealed class AutoFitLayout : IMapLegendLayout
        {
            private static readonly Length Step = new Length("1pt");

            private readonly IMapLegend _legend;
            private readonly IMapLegendLayout _layout;
            private readonly LegendStyle _drawingStyle;

            public AutoFitLayout(
                    IMapLegend legend,
                    IMapLegendLayout layout, 
                    LegendStyle drawingStyle)
            {
                _legend = legend;
                _layout = layout;
                _drawingStyle = drawingStyle;
            }

            /// <summary>
            /// Each call first resets the font to the legend's own size, so repeated calls start
            /// the same search. E.g. from 10pt with a minimum of 8pt it tries 10, 9 and 8 and
            /// stops. The style keeps the last size tried, and the result and isFit belong to that
            /// size.
            /// </summary>
            public SizeF Measure(
                    ITextMetricsProvider tm,
                    IDrawingCanvas canvas,
                    SizeF constraints,
                    out bool isFit )
            {
                var style = _drawingStyle;
                var fontSize = style.FontSize = _legend.Style.FontSize;
                SizeF result;
                do
                {
                    style.FontSize = fontSize;
                    result = _layout.Measure(tm, canvas, constraints, out isFit);
                    fontSize -= Step;
                } while (!isFit && _legend.AutoFitText && fontSize >= _legend.MinFontSize);
                
                return result;
            }

            /// <summary>
            /// Runs the same search as Measure on its own, starting again from the legend's font
            /// size, so Arrange does not depend on an earlier Measure.
            /// </summary>
            public void Arrange(
                    ITextMetricsProvider tm,
                    IDrawingCanvas canvas, 
                    RectangleF bounds, 
                    out bool isFit )
            {
                var style = _drawingStyle;
                var fontSize = style.FontSize = _legend.Style.FontSize;
                do
                {
                    style.FontSize = fontSize;
                    _layout.Arrange(tm, canvas, bounds, out isFit);
                    fontSize -= Step;
                } while (!isFit && _legend.AutoFitText && fontSize >= _legend.MinFontSize);
            }
        }

        // simple wrapper around native style object to override font size
        private sealed class LegendStyle : IStyleExtended
        {
            /// <summary>
            /// Every IStyle member forwards to this object; only FontSize is held locally.
            /// </summary>
            private readonly IStyle _style;

            public LegendStyle(IStyle style)
            {
                if (style == null)
                {
                    throw new ArgumentNullException(nameof(style));
                }

                _style = style;
                // Starts equal to the wrapped font size; AutoFitLayout then overwrites it while
                // searching.
                FontSize = style.FontSize;
            }


            #region IStyleExtended

            public Length FontSize { get; set; }

            /// <summary>
            /// The IStyleExtended members use the wrapped style when it implements that interface,
            /// and fixed fallbacks otherwise: false here and for NeedsFormatting, null for the
            /// string format, the current culture for Culture.
            /// </summary>
            public bool IsStatic { get { var style = _style as IStyleExtended; return style != null && style.IsStatic; } }

            StringFormatEx IStyleExtended.GetStringFormat(float boundHeight)
            {
                var style = _style as IStyleExtended;
                if (style == null)
                {
                    return null;
                }
                return style.GetStringFormat(boundHeight);
            }

            /// <summary>
            /// Only the fallback path builds font info from the local FontSize; when the wrapped
            /// style is extended, its own font info is returned.
            /// </summary>
            public FontInfo FontInfo
            {
                get
                {
                    var style = _style as IStyleExtended;
                    if (style != null)
                    {
                        return style.FontInfo;
                    }
                    return new FontInfo(FontFamily, (float)FontSize.ToPoints(), FontStyle, FontWeight, TextDecoration);
                }
            }

            /// <summary>
            /// Without an extended wrapped style, border styles are parsed from the strings, and
            /// the default border style is taken from the top border.
            /// </summary>
            public BorderDrawingStyle DefaultBorderStyleValue { get { var style = _style as IStyleExtended; return style == null ? ParseUtils.ParseBorderStyle(_style.TopBorderStyle) : style.DefaultBorderStyleValue; } }
            public BorderDrawingStyle? LeftBorderStyleValue { get { var style = _style as IStyleExtended; return style == null ? ParseUtils.ParseBorderStyle(_style.LeftBorderStyle) : (BorderDrawingStyle?)style.LeftBorderStyleValue; } }
            public BorderDrawingStyle? TopBorderStyleValue { get { var style = _style as IStyleExtended; return style == null ? ParseUtils.ParseBorderStyle(_style.TopBorderStyle) : style.TopBorderStyleValue; } }
            public BorderDrawingStyle? RightBorderStyleValue { get { var style = _style as IStyleExtended; return style == null ? ParseUtils.ParseBorderStyle(_style.RightBorderStyle) : (BorderDrawingStyle?)style.RightBorderStyleValue; } }
            public BorderDrawingStyle? BottomBorderStyleValue { get { var style = _style as IStyleExtended; return style == null ? ParseUtils.ParseBorderStyle(_style.BottomBorderStyle) : (BorderDrawingStyle?)style.BottomBorderStyleValue; } }
          
            public bool NeedsFormatting { get { var style = _style as IStyleExtended; return style != null && style.NeedsFormatting; } }

            public System.Globalization.CultureInfo Culture { get { var style = _style as IStyleExtended; return style == null ? System.Globalization.CultureInfo.CurrentCulture : style.Culture; } }

            #endregion

            #region IStyle API

            public Length DefaultBorderWidth { get { return _style.DefaultBorderWidth; } }
            public Length LeftBorderWidth { get { return _style.LeftBorderWidth; } }
            public Length TopBorderWidth { get { return _style.TopBorderWidth; } }
            public Length RightBorderWidth { get { return _style.RightBorderWidth; } }
            public Length BottomBorderWidth { get { return _style.BottomBorderWidth; } }
            public string DefaultBorderStyle { get { return _style.DefaultBorderStyle; } }
            public string LeftBorderStyle { get { return _style.LeftBorderStyle; } }
            public string TopBorderStyle { get { return _style.TopBorderStyle; } }
            public string RightBorderStyle { get { return _style.RightBorderStyle; } }
            public string BottomBorderStyle { get { return _style.BottomBorderStyle; } }
            public string BackgroundColor { get { return _style.BackgroundColor; } }
            public string DefaultBorderColor { get { return _style.DefaultBorderColor; } }
            public string LeftBorderColor { get { return _style.LeftBorderColor; } }
            public string TopBorderColor { get { return _style.TopBorderColor; } }
            public string RightBorderColor { get { return _style.RightBorderColor; } }
            public string BottomBorderColor { get { return _style.BottomBorderColor; } }
            public object BackgroundImageValue { get { return _style.BackgroundImageValue; } }
            public ImageSource BackgroundImageSource { get { return _style.BackgroundImageSource; } }
            public string BackgroundImageMimeType { get { return _style.BackgroundImageMimeType; } }
            public string BackgroundRepeat { get { return _style.BackgroundRepeat; } }
            public System.IO.Stream BackgroundImage { get { return _style.BackgroundImage; } }
            public Length PaddingLeft { get { return _style.PaddingLeft; } }
            public Length PaddingTop { get { return _style.PaddingTop; } }
            public Length PaddingRight { get { return _style.PaddingRight; } }
            public Length PaddingBottom { get { return _style.PaddingBottom; } }
            public string WritingMode { get { return _style.WritingMode; } }
            /// <summary>
            /// Always reports "None" whatever the wrapped style holds.
            /// </summary>
            public string UprightInVerticalText { get { return "None"; } }
            public string FontFamily { get { return _style.FontFamily; } }
            public string FontStyle { get { return _style.FontStyle; } }
            public string TextDecoration { get { return _style.TextDecoration; } }
            public string FontWeight { get { return _style.FontWeight; } }
            public string Direction { get { return _style.Direction; } }
            public string WrapMode { get { return _style.WrapMode; } }
            public string Color { get { return _style.Color; } }
            public string TextAlign { get { return _style.TextAlign; } }
            public string TextJustify { get { return _style.TextJustify; } }
            public string VerticalAlign { get { return _style.VerticalAlign; } }
            public string Format { get { return _style.Format; } }
            public Length LineHeight { get { return _style.LineHeight; } }
            public string Language { get { return _style.Language; } }
            public string BackgroundGradientType { get { return _style.BackgroundGradientType; } }
            public string BackgroundGradientEndColor { get { return _style.BackgroundGradientEndColor; } }
            public string Calendar { get { return _style.Calendar; } }
            public string NumeralLanguage { get { return _style.NumeralLanguage; } }
            public int NumeralVariant { get { return _style.NumeralVariant; } }
            public Length LineSpacing { get { return _style.LineSpacing; } }
            public Length CharacterSpacing { get { return _style.CharacterSpacing; } }
            public Length ShadowOffset { get { return _style.ShadowOffset; } }
            public bool ShrinkToFit { get { return _style.ShrinkToFit; } }
            public int MinCondenseRate { get { return _style.MinCondenseRate; } }
            public float Angle { get { return _style.Angle; } }
            public int HeadingLevel { get { return _style.HeadingLevel; } }
            public int MaxLevel { get { return _style.MaxLevel; } }
            public string LeadingChar { get { return _style.LeadingChar; } }
            public string LabelExpression { get { return _style.LabelExpression; } }
            public bool DisplayPageNumber { get { return _style.DisplayPageNumber; } }
            public Length TextIndent { get { return _style.TextIndent; } }

            #endregion
        }

        #endregion
    }

    #endregion
}
