/*
 * Measures and draws a map legend: an optional caption title with a separator strip, followed by
 * rows that each pair a marker with a text label. The outer renderer builds the rows and a layout
 * object lazily from the legend settings. It splits the available area between title and content,
 * and on Render it arranges the rows and paints the shadow, backdrop, title, visible rows, an
 * overflow marker and finally the border. One StyleWrapper instance is shared by the renderer,
 * every row's items and the optional AutoFitLayout, which lowers its font size step by step until
 * the content fits. Measure and Render each run the same title/content split themselves, so
 * neither needs the other to be called first.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Text;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.Map;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.Rendering.Tools;
using ImageSource = GrapeCity.QuaveRen.Extensibility.Rendering.Components.ImageSource;
using Map = GrapeCity.QuaveRen.Rendering.Components.Map.Map;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    /// <summary>
    /// The lazily built rows, layout and padding are created once and reused by every later Measure
    /// and Render call, so changes to the legend's items or font size after first use are not
    /// picked up.
    /// </summary>
    internal sealed class MapLegendRenderer : ComponentRenderer
    {
        /// <summary>
        /// Smallest content area, width times height in the units of the bounds passed to Render,
        /// for which rows are arranged and drawn; below it the overflow marker stands in for the
        /// rows.
        /// </summary>
        private const int MinContentArea = 518400;

        private readonly IMapLegend legend;

        private readonly LegendTitle title;

        private readonly Lazy<LayoutBase> lazyLayout;

        private readonly Lazy<Padding2> lazyPadding;

        private readonly Lazy<IItemCollection<CellRow>> lazyRows;

        private readonly StyleWrapper drawingStyle;

        public MapLegendRenderer(IMapLegend legend)
        {
            if (legend == null)
            {
                throw new ArgumentNullException(nameof(legend));
            }
            this.legend = legend;
            this.title = new LegendTitle(legend);
            // Padding is derived from the legend font size in twips, taking 0.4, 0.8, 0.6 and 0.8
            // of it in the constructor's argument order; a 10pt font, which is 200 twips, gives
            // 80, 160, 120 and 160.
            this.lazyPadding = new Lazy<Padding2>(() =>
            {
                float fontSize = this.legend.Style.FontSize.ToTwips();
                return new Padding2(fontSize * 0.4f, fontSize * 0.8f, fontSize * 0.6f, fontSize * 0.8f);
            });
            // The layout reads LegendRows, so building it also forces the rows; the Lazy caches
            // one collection, and the layout holds the same instance that Render later walks.
            this.lazyLayout = new Lazy<LayoutBase>(() => this.CreateLayout(legend.LegendLayout));
            // Each legend item becomes one CellRow, in item order.
            this.lazyRows = new Lazy<IItemCollection<CellRow>>(() => (from x in this.legend.LegendItems
                                                                      select this.CreateRow(x)).ToItemCollection<CellRow>());
            // The wrapper copies the legend font size at construction; later font changes go only
            // to the wrapper.
            this.drawingStyle = new StyleWrapper(this.legend.Style);
        }

        public IItemCollection<CellRow> LegendRows => this.lazyRows.Value;

        private LegendTitle Title => this.title;

        private Padding2 Padding => this.lazyPadding.Value;

        private LayoutBase Layout => this.lazyLayout.Value;

        private StyleWrapper DrawingStyle => this.drawingStyle;

        /// <summary>
        /// Builds a two-cell row: the marker, sized from the item's Size in twips or left unsized
        /// when Size is null, and the label with wrapped text. Both cells get the shared drawing
        /// style, so auto-fit font changes reach them.
        /// </summary>
        private CellRow CreateRow(IMapLegendItem item)
        {
            return new CellRow(new PaddedLayoutItem[]
            {
                new PaddedLayoutItem(new LegendMarkerItem(item.MarkerStyle, (item.Size != null) ? new int?((int) item.Size.ToTwips()) : null, item.Style, this.DrawingStyle)
                {
                    MarkerImage = item.MarkerImage
                }),
                new PaddedLayoutItem(new LabelItem(this.WrapText(item.Label), this.DrawingStyle))
            });
        }

        private string WrapText(string text)
        {
            int textWrapThreshold = this.legend.TextWrapThreshold;
            // Text at or below the threshold, and any text when the threshold is zero or less, is
            // returned unchanged.
            if (textWrapThreshold > 0 && text.Length > textWrapThreshold)
            {
                StringBuilder stringBuilder = new StringBuilder(text.Length);
                int lineLength = 0;
                foreach (char c in text)
                {
                    // Whitespace is dropped only where it would start a line after the first,
                    // including right after an explicit newline, so wrapped lines don't begin with
                    // a space; whitespace at the very start of the text is kept.
                    if (!char.IsWhiteSpace(c) || lineLength != 0 || stringBuilder.Length <= 0)
                    {
                        stringBuilder.Append(c);
                        lineLength++;
                        // An explicit newline restarts the count without inserting an extra break.
                        if (c == '\n')
                        {
                            lineLength = 0;
                        }
                        // Breaks only after a whitespace character once the line has reached the
                        // threshold, so words longer than the threshold are never split; threshold
                        // 5 turns "ab cd efgh ij" into "ab cd ", "efgh " and "ij" on three lines,
                        // each break keeping its trailing space.
                        if (char.IsWhiteSpace(c) && lineLength >= textWrapThreshold)
                        {
                            lineLength = 0;
                            stringBuilder.AppendLine();
                        }
                    }
                }
                return stringBuilder.ToString();
            }
            return text;
        }

        /// <summary>
        /// Picks the arrangement from the legend's layout setting; any value not listed in the
        /// switch falls to RowLegendLayout.
        /// </summary>
        private LayoutBase CreateLayout(MapLegendLayout layout)
        {
            LayoutBase result;
            switch (layout)
            {
                case MapLegendLayout.Row:
                    result = new ColumnLegendLayout(this.legend, this.LegendRows);
                    break;
                case MapLegendLayout.WideTable:
                    result = new RowLegendLayout2(this.legend, this.LegendRows);
                    break;
                case MapLegendLayout.TallTable:
                    result = new ColumnLegendLayout2(this.legend, this.LegendRows);
                    break;
                case MapLegendLayout.AutoTable:
                    result = new LegendLayout2(this.legend, this.LegendRows);
                    break;
                default:
                    result = new RowLegendLayout(this.legend, this.LegendRows);
                    break;
            }
            // With AutoFitText on, the chosen layout is wrapped so that each measure or arrange
            // call first tries smaller fonts.
            if (!this.legend.AutoFitText)
            {
                return result;
            }
            return new AutoFitLayout(this.legend, result, this.DrawingStyle);
        }

        private void MeasureParts(ITextMetricsProvider tm, IDrawingCanvas canvas, SizeF constraints, out SizeF titleSize, out SizeF contentSize)
        {
            int attempt = 0;
            bool isFit;
            // At most two passes. The first lets the title use the full height; if the content
            // then does not fit, the second caps the title at 30% of the height, e.g. 900 of 3000,
            // and gives the rest to the content. The post-increment in the loop condition ends it
            // after the second pass whatever its result.
            do
            {
                titleSize = this.title.Measure(tm, new SizeF(constraints.Width, (attempt == 0) ? constraints.Height : (constraints.Height * 0.3f)));
                // Content gets what is left after the title and the legend padding.
                contentSize = this.Layout.Measure(tm, canvas, new SizeF(constraints.Width - this.Padding.Width, constraints.Height - titleSize.Height - this.Padding.Height), out isFit);
            }
            while (!isFit && attempt++ == 0);
        }

        public SizeF Measure(ITextMetricsProvider tm, IDrawingCanvas canvas, SizeF constraints)
        {
            // With no items the legend takes no space, and Render likewise draws nothing.
            if (this.LegendRows.Count == 0)
            {
                return SizeF.Empty;
            }
            SizeF titleSize;
            SizeF contentSize;
            this.MeasureParts(tm, canvas, constraints, out titleSize, out contentSize);
            // Width is the wider of the title and the padded content; height is their sum plus
            // padding; both are capped by the constraints. A 1500-wide title over 1200-wide
            // content with 240 of horizontal padding gives 1500.
            return new SizeF(Math.Min(Math.Max(titleSize.Width, contentSize.Width + this.Padding.Width), constraints.Width), Math.Min(titleSize.Height + contentSize.Height + this.Padding.Height, constraints.Height));
        }

        public void Render(IMapRenderDevice device, RectangleF bounds)
        {
            if (this.LegendRows.Count == 0)
            {
                return;
            }
            ITextMetricsProvider textMetricsProvider = device.TextMetricsProvider;
            IDrawingCanvas canvas = device.Canvas;
            RectangleF titleRect;
            SizeF titleSize;
            SizeF contentSize;
            // Measures again against the actual bounds so the title height and any auto-fit font
            // size match the space being drawn into.
            this.MeasureParts(textMetricsProvider, canvas, new SizeF(bounds.Width, bounds.Height), out titleSize, out contentSize);
            float left = bounds.X;
            float top = bounds.Y;
            float width = bounds.Width;
            float height = bounds.Height;
            // The title strip spans the full width at the top; the content area below it is inset
            // by the legend padding.
            titleRect = new RectangleF(left, top, width, titleSize.Height);
            top += titleSize.Height;
            height -= titleSize.Height;
            left += this.Padding.Left;
            top += this.Padding.Top;
            width -= this.Padding.Width;
            height -= this.Padding.Height;
            // If the padded content area is below the threshold, the rows are neither arranged nor
            // drawn, and the overflow marker is drawn instead.
            bool tooSmall = width * height < MinContentArea;
            if (!tooSmall)
            {
                bool isFit;
                // Rows are checked for IsHidden after this call, so whatever Arrange leaves there
                // decides which rows draw; the fit flag itself is not used.
                this.Layout.Arrange(textMetricsProvider, canvas, new RectangleF(left, top, width, height), out isFit);
            }
            // Drawing runs inside an interactive-area scope covering the whole legend bounds,
            // which is disposed only after the border is drawn.
            using (IInteractiveScope interactiveScope = device.TrackInteractiveArea(this.legend, ReportItemExtensions.IsActionEmpty(Map.ResolveElementAction(this.legend)), bounds))
            {
                // Paint order matters: shadow and backdrop go first, then the title and rows over
                // them, and the border last so nothing covers it.
                canvas.RenderShadow(this.DrawingStyle, bounds, this.legend.ShadowIntensity);
                canvas.RenderBackdrop(this.DrawingStyle, bounds);
                this.Title.Render(canvas, titleRect);
                bool hasHiddenRows = false;
                if (!tooSmall)
                {
                    foreach (CellRow row in this.LegendRows)
                    {
                        if (!row.IsHidden)
                        {
                            row.Render(device);
                        }
                        // Any hidden row marks the legend as overflowing, which adds the marker
                        // below.
                        hasHiddenRows |= row.IsHidden;
                    }
                }
                if (hasHiddenRows || tooSmall)
                {
                    this.DrawOverflowMarker(canvas, bounds);
                }
                canvas.RenderBorder(this.DrawingStyle, bounds);
            }
        }

        /// <summary>
        /// Draws three 45-unit squares in the legend text color, centred horizontally and centred
        /// vertically on the middle of the bottom padding.
        /// </summary>
        private void DrawOverflowMarker(IDrawingCanvas canvas, RectangleF bounds)
        {
            using (BrushEx brushEx = canvas.CreateSolidBrush(this.DrawingStyle.Color.ToColor()))
            {
                float x = bounds.X + bounds.Width / 2f;
                float y = bounds.Y + bounds.Height - this.Padding.Bottom / 2f;
                // These offsets centre the group: with a stride of 135 the squares start at
                // x-157.5, x-22.5 and x+112.5, so the last one ends at x+157.5.
                x -= 157.5f;
                y -= 22.5f;
                for (int i = 0; i < 3; i++)
                {
                    canvas.FillRectangle(brushEx, new RectangleF(x, y, 45f, 45f));
                    x += 45f * 3f;
                }
            }
        }

        /// <summary>
        /// Wraps another layout and retries it with the shared style's font size lowered one point
        /// at a time until it fits or the minimum is passed.
        /// </summary>
        private class AutoFitLayout : LayoutBase
        {
            private readonly IMapLegend legend;

            private readonly LayoutBase layout;

            private readonly StyleWrapper drawingStyle;

            /// <summary>
            /// Amount subtracted from the font size between tries.
            /// </summary>
            private static readonly Length FontSizeStep = new Length("1pt");

            public AutoFitLayout(IMapLegend legend, LayoutBase layout, StyleWrapper drawingStyle)
            {
                this.legend = legend;
                this.layout = layout;
                this.drawingStyle = drawingStyle;
            }

            public SizeF Measure(ITextMetricsProvider tm, IDrawingCanvas canvas, SizeF constraints, out bool isFit)
            {
                StyleWrapper style = this.drawingStyle;
                Length fontSize = this.legend.Style.FontSize;
                SizeF result;
                for (; ; )
                {
                    // The size is set on the shared wrapper, which the row items also hold, so the
                    // inner layout measures with it.
                    style.FontSize = fontSize;
                    result = this.layout.Measure(tm, canvas, constraints, out isFit);
                    // Decremented before the checks, so the minimum test sees the next size to
                    // try: with 10pt and an 8pt minimum, the tries are 10, 9 and 8pt.
                    fontSize -= FontSizeStep;
                    if (isFit)
                    {
                        break;
                    }
                    if (!this.legend.AutoFitText)
                    {
                        return result;
                    }
                    // Stops once the next size would fall below MinFontSize, leaving the wrapper
                    // at the last size tried and returning that unfit result.
                    if (!(fontSize >= this.legend.MinFontSize))
                    {
                        return result;
                    }
                }
                return result;
            }

            /// <summary>
            /// Repeats the same search from the legend's font size rather than reusing the outcome
            /// of Measure, so the wrapper ends at the size actually used for arranging.
            /// </summary>
            public void Arrange(ITextMetricsProvider tm, IDrawingCanvas canvas, RectangleF bounds, out bool isFit)
            {
                StyleWrapper style = this.drawingStyle;
                Length fontSize = this.legend.Style.FontSize;
                for (; ; )
                {
                    style.FontSize = fontSize;
                    this.layout.Arrange(tm, canvas, bounds, out isFit);
                    fontSize -= FontSizeStep;
                    if (isFit)
                    {
                        break;
                    }
                    if (!this.legend.AutoFitText)
                    {
                        return;
                    }
                    if (!(fontSize >= this.legend.MinFontSize))
                    {
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Presents the legend style with a font size that can be changed on its own; every other
        /// member reads through to the wrapped style.
        /// </summary>
        private class StyleWrapper : IStyleExtended, IStyle
        {
            private readonly IStyle style;

            /// <summary>
            /// Local font size, seeded from the wrapped style and changed by AutoFitLayout; this
            /// class never writes to the wrapped style.
            /// </summary>
            private Length fontSize;

            public StyleWrapper(IStyle style)
            {
                if (style == null)
                {
                    throw new ArgumentNullException(nameof(style));
                }
                this.style = style;
                this.FontSize = style.FontSize;
            }

            public Length FontSize
            {
                get
                {
                    return this.fontSize;
                }
                set
                {
                    this.fontSize = value;
                }
            }

            /// <summary>
            /// IStyleExtended members pass through when the wrapped style implements that interface
            /// and otherwise fall back to false, null, the current culture or values parsed from
            /// the plain style strings.
            /// </summary>
            public bool IsStatic
            {
                get
                {
                    IStyleExtended styleExtended = this.style as IStyleExtended;
                    if (styleExtended == null)
                    {
                        return false;
                    }
                    return styleExtended.IsStatic;
                }
            }

            StringFormatEx IStyleExtended.GetStringFormat(float boundHeight)
            {
                IStyleExtended styleExtended = this.style as IStyleExtended;
                if (styleExtended == null)
                {
                    return null;
                }
                return styleExtended.GetStringFormat(boundHeight);
            }

            public FontInfo FontInfo
            {
                get
                {
                    IStyleExtended styleExtended = this.style as IStyleExtended;
                    if (styleExtended == null)
                    {
                        // The fallback is built from the wrapper's own FontSize, so it reflects
                        // auto-fit changes; the pass-through branch returns the wrapped style's
                        // FontInfo instead.
                        return new FontInfo(this.FontFamily, this.FontSize.ToPoints(), this.FontStyle, this.FontWeight, this.TextDecoration);
                    }
                    return styleExtended.FontInfo;
                }
            }

            public BorderDrawingStyle DefaultBorderStyleValue
            {
                get
                {
                    IStyleExtended styleExtended = this.style as IStyleExtended;
                    if (styleExtended == null)
                    {
                        return StyleParsers.ParseBorderStyle(this.style.TopBorderStyle);
                    }
                    return styleExtended.DefaultBorderStyleValue;
                }
            }

            public BorderDrawingStyle? LeftBorderStyleValue
            {
                get
                {
                    IStyleExtended styleExtended = this.style as IStyleExtended;
                    if (styleExtended == null)
                    {
                        return new BorderDrawingStyle?(StyleParsers.ParseBorderStyle(this.style.LeftBorderStyle));
                    }
                    return styleExtended.LeftBorderStyleValue;
                }
            }

            public BorderDrawingStyle? TopBorderStyleValue
            {
                get
                {
                    IStyleExtended styleExtended = this.style as IStyleExtended;
                    if (styleExtended == null)
                    {
                        return new BorderDrawingStyle?(StyleParsers.ParseBorderStyle(this.style.TopBorderStyle));
                    }
                    return styleExtended.TopBorderStyleValue;
                }
            }

            public BorderDrawingStyle? RightBorderStyleValue
            {
                get
                {
                    IStyleExtended styleExtended = this.style as IStyleExtended;
                    if (styleExtended == null)
                    {
                        return new BorderDrawingStyle?(StyleParsers.ParseBorderStyle(this.style.RightBorderStyle));
                    }
                    return styleExtended.RightBorderStyleValue;
                }
            }

            public BorderDrawingStyle? BottomBorderStyleValue
            {
                get
                {
                    IStyleExtended styleExtended = this.style as IStyleExtended;
                    if (styleExtended == null)
                    {
                        return new BorderDrawingStyle?(StyleParsers.ParseBorderStyle(this.style.BottomBorderStyle));
                    }
                    return styleExtended.BottomBorderStyleValue;
                }
            }

            public bool NeedsFormatting
            {
                get
                {
                    IStyleExtended styleExtended = this.style as IStyleExtended;
                    if (styleExtended == null)
                    {
                        return false;
                    }
                    return styleExtended.NeedsFormatting;
                }
            }

            public System.Globalization.CultureInfo Culture
            {
                get
                {
                    IStyleExtended styleExtended = this.style as IStyleExtended;
                    if (styleExtended == null)
                    {
                        return System.Globalization.CultureInfo.CurrentCulture;
                    }
                    return styleExtended.Culture;
                }
            }

            /// <summary>
            /// The remaining IStyle members are direct pass-throughs to the wrapped style.
            /// </summary>
            public Length DefaultBorderWidth => this.style.DefaultBorderWidth;

            public Length LeftBorderWidth => this.style.LeftBorderWidth;

            public Length TopBorderWidth => this.style.TopBorderWidth;

            public Length RightBorderWidth => this.style.RightBorderWidth;

            public Length BottomBorderWidth => this.style.BottomBorderWidth;

            public string DefaultBorderStyle => this.style.DefaultBorderStyle;

            public string LeftBorderStyle => this.style.LeftBorderStyle;

            public string TopBorderStyle => this.style.TopBorderStyle;

            public string RightBorderStyle => this.style.RightBorderStyle;

            public string BottomBorderStyle => this.style.BottomBorderStyle;

            public string BackgroundColor => this.style.BackgroundColor;

            public string DefaultBorderColor => this.style.DefaultBorderColor;

            public string LeftBorderColor => this.style.LeftBorderColor;

            public string TopBorderColor => this.style.TopBorderColor;

            public string RightBorderColor => this.style.RightBorderColor;

            public string BottomBorderColor => this.style.BottomBorderColor;

            public object BackgroundImageValue => this.style.BackgroundImageValue;

            public ImageSource BackgroundImageSource => this.style.BackgroundImageSource;

            public string BackgroundImageMimeType => this.style.BackgroundImageMimeType;

            public string BackgroundRepeat => this.style.BackgroundRepeat;

            public System.IO.Stream BackgroundImage => this.style.BackgroundImage;

            public Length PaddingLeft => this.style.PaddingLeft;

            public Length PaddingTop => this.style.PaddingTop;

            public Length PaddingRight => this.style.PaddingRight;

            public Length PaddingBottom => this.style.PaddingBottom;

            public string WritingMode => this.style.WritingMode;

            public string FontFamily => this.style.FontFamily;

            public string FontStyle => this.style.FontStyle;

            public string TextDecoration => this.style.TextDecoration;

            public string FontWeight => this.style.FontWeight;

            public string Direction => this.style.Direction;

            public string WrapMode => this.style.WrapMode;

            public string Color => this.style.Color;

            public string TextAlign => this.style.TextAlign;

            public string TextJustify => this.style.TextJustify;

            public string VerticalAlign => this.style.VerticalAlign;

            public string Format => this.style.Format;

            public Length LineHeight => this.style.LineHeight;

            public string Language => this.style.Language;

            public string BackgroundGradientType => this.style.BackgroundGradientType;

            public string BackgroundGradientEndColor => this.style.BackgroundGradientEndColor;

            public string Calendar => this.style.Calendar;

            public string NumeralLanguage => this.style.NumeralLanguage;

            public int NumeralVariant => this.style.NumeralVariant;

            public Length LineSpacing => this.style.LineSpacing;

            public Length CharacterSpacing => this.style.CharacterSpacing;

            public Length ShadowOffset => this.style.ShadowOffset;

            public bool ShrinkToFit => this.style.ShrinkToFit;

            public int MinCondenseRate => this.style.MinCondenseRate;

            public float Angle => this.style.Angle;

            public int HeadingLevel => this.style.HeadingLevel;

            public int MaxLevel => this.style.MaxLevel;

            public string LeadingChar => this.style.LeadingChar;

            public string LabelExpression => this.style.LabelExpression;

            public bool DisplayPageNumber => this.style.DisplayPageNumber;

            public Length TextIndent => this.style.TextIndent;
        }

        /// <summary>
        /// Lays out and draws the legend caption with its backdrop and an optional separator strip
        /// under it; with no caption it measures as empty and draws nothing.
        /// </summary>
        private sealed class LegendTitle
        {
            private readonly IMapLegend legend;

            private const int ThinSeparatorWidth = 15;

            private const int ThickSeparatorWidth = 30;

            private readonly Lazy<Padding2> lazyPadding;

            public LegendTitle(IMapLegend legend)
            {
                this.legend = legend;
                // Title padding comes from the title font size in twips, as a quarter of it and
                // the full size; a 10pt title gives 50 and 200.
                this.lazyPadding = new Lazy<Padding2>(() =>
                {
                    float fontSize = this.legend.TitleStyle.FontSize.ToTwips();
                    return new Padding2(fontSize / 4f, fontSize);
                });
            }

            private bool IsEmpty => string.IsNullOrEmpty(this.legend.Caption);

            private Padding2 Padding => this.lazyPadding.Value;

            /// <summary>
            /// Height of the separator strip: 15 for the single-width kinds, 30 for thick, 45 for
            /// double, and 0 for any other value.
            /// </summary>
            private float SeparatorHeight
            {
                get
                {
                    switch (this.legend.TitleSeparator)
                    {
                        case MapLegendTitleSeparator.Line:
                        case MapLegendTitleSeparator.DashLine:
                        case MapLegendTitleSeparator.DotLine:
                        case MapLegendTitleSeparator.GradientLine:
                            return 15f;
                        case MapLegendTitleSeparator.ThickLine:
                        case MapLegendTitleSeparator.ThickGradientLine:
                            return 30f;
                        case MapLegendTitleSeparator.DoubleLine:
                            return 45f;
                    }
                    return 0f;
                }
            }

            public SizeF Measure(ITextMetricsProvider tm, SizeF constraints)
            {
                if (this.IsEmpty)
                {
                    return SizeF.Empty;
                }
                // Caption text is measured inside the padded area; the result adds back the
                // padding and the separator height, then is capped by the constraints.
                SizeF available = new SizeF(constraints.Width - this.Padding.Width, constraints.Height - this.Padding.Height);
                SizeF textSize = StyleMeasureExtensions.MeasureString(this.legend.TitleStyle, tm, this.legend.Caption, available.Width, available.Height);
                return new SizeF(Math.Min(textSize.Width + this.Padding.Width, constraints.Width), Math.Min(textSize.Height + this.Padding.Height + this.SeparatorHeight, constraints.Height));
            }

            public void Render(IDrawingCanvas canvas, RectangleF bounds)
            {
                if (this.IsEmpty)
                {
                    return;
                }
                canvas.RenderBackdrop(this.legend.TitleStyle, bounds);
                // The caption fills the padded area above the separator; the separator strip takes
                // the bottom SeparatorHeight of the bounds.
                this.DrawCaption(canvas, new RectangleF(bounds.X + this.Padding.Left, bounds.Y + this.Padding.Top, bounds.Width - this.Padding.Width, bounds.Height - this.Padding.Height - this.SeparatorHeight));
                this.DrawSeparator(canvas, new RectangleF(bounds.X, bounds.Y + bounds.Height - this.SeparatorHeight, bounds.Width, this.SeparatorHeight));
            }

            private void DrawCaption(IDrawingCanvas canvas, RectangleF rect)
            {
                using (BrushEx brushEx = canvas.CreateSolidBrush(this.legend.TitleStyle.Color.ToColor()))
                {
                    // The caption is centred vertically; horizontal alignment and wrapping come
                    // from the title style.
                    StringFormatEx format = new StringFormatEx
                    {
                        Alignment = LegendTitle.GetAlignment(this.legend.TitleStyle.TextAlign),
                        LineAlignment = StringLineAlignmentEx.Center,
                        WrapMode = Converters.WrapModeFromString(this.legend.TitleStyle.WrapMode)
                    };
                    FontInfo fontInfo = StyleMeasureExtensions.CreateFontInfo(this.legend.TitleStyle);
                    canvas.DrawString(this.legend.Caption, fontInfo, brushEx, rect, format);
                }
            }

            private static StringAlignmentEx GetAlignment(string textAlignment)
            {
                // Matching ignores case; null, empty and any other value give centre alignment.
                string alignment = (textAlignment ?? "").ToLowerInvariant();
                if (alignment == "left")
                {
                    return StringAlignmentEx.Near;
                }
                if (alignment == "right")
                {
                    return StringAlignmentEx.Far;
                }
                return StringAlignmentEx.Center;
            }

            private void DrawSeparator(IDrawingCanvas canvas, RectangleF rect)
            {
                float left = rect.X;
                float right = rect.X + rect.Width;
                float top = rect.Y;
                Color color = this.legend.TitleSeparatorColor.ToColor();
                // Solid, dashed and dotted lines use the strip height as pen width and are drawn
                // along the strip's top edge.
                float lineWidth = this.SeparatorHeight;
                switch (this.legend.TitleSeparator)
                {
                    case MapLegendTitleSeparator.Line:
                    case MapLegendTitleSeparator.ThickLine:
                    case MapLegendTitleSeparator.DashLine:
                    case MapLegendTitleSeparator.DotLine:
                        {
                            using (PenEx penEx = canvas.CreatePen(color, lineWidth))
                            {
                                if (this.legend.TitleSeparator == MapLegendTitleSeparator.DashLine)
                                {
                                    penEx.DashStyle = PenStyleEx.Dash;
                                }
                                if (this.legend.TitleSeparator == MapLegendTitleSeparator.DotLine)
                                {
                                    penEx.DashStyle = PenStyleEx.Dot;
                                }
                                canvas.DrawLine(penEx, new PointF(left, top), new PointF(right, top));
                            }
                            break;
                        }
                    case MapLegendTitleSeparator.DoubleLine:
                        // Two 15-wide lines, one 15 above and one 15 below the strip's top edge.
                        using (PenEx penEx2 = canvas.CreatePen(color, 15f))
                        {
                            canvas.DrawLine(penEx2, new PointF(left, top - 15f), new PointF(right, top - 15f));
                            canvas.DrawLine(penEx2, new PointF(left, top + 15f), new PointF(right, top + 15f));
                        }
                        break;
                    case MapLegendTitleSeparator.GradientLine:
                    case MapLegendTitleSeparator.ThickGradientLine:
                        {
                            Color backColor = this.legend.TitleStyle.BackgroundColor.ToColor();
                            // The gradient runs left to right, and the blend puts the title
                            // background color at both ends and the full separator color at the
                            // middle.
                            using (BrushEx brushEx = canvas.CreateLinearGradientBrush(new PointF(left, top), new PointF(right, top), backColor, color, new BlendEx
                            {
                                Factors = new float[]
                                {
                                    0f,
                                    1f,
                                    0f
                                },
                                Positions = new float[]
                                {
                                    0f,
                                    0.5f,
                                    1f
                                }
                            }))
                            {
                                // Fills a band of the strip height downward from the strip's top
                                // edge.
                                canvas.FillRectangle(brushEx, new RectangleF(left, top, right - left, lineWidth));
                            }
                            break;
                        }
                }
            }
        }
    }
}
