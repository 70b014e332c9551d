/*
 * Lays out a formatted number on one line: prefix tokens start at the left, suffix tokens are
 * pinned to the right edge, and copies of a fill character fill the gap between them.
 * TryGetAccountingFormat decides whether a format string qualifies and returns the sub-formatter
 * to use. BuildLayout needs Format, Options and ContextBounds to be set beforehand. It formats
 * NumericValue into symbolInfo, lets MeasureSections size the two FormatSection helpers and set
 * IsOverflow, and lets ArrangeSections put them into one container. When the tokens don't fit, the
 * result is null, not a clipped layout.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;

namespace GrapeCity.Documents.Excel.ViewModel
{
    internal class AccountingFormatter
    {
        /// <summary>
        /// Result of formatting NumericValue in BuildLayout; when it is null, MeasureSections
        /// reports an overflow.
        /// </summary>
        private FormatSymbolInfo symbolInfo;
        /// <summary>
        /// Container built by ArrangeSections, or null after an overflow; BuildLayout returns it.
        /// </summary>
        private DrawingElement layout;
        /// <summary>
        /// Holds PrefixTokens plus the fill run, and is drawn at x = 0.
        /// </summary>
        private readonly FormatSection leftSection;
        /// <summary>
        /// Holds SuffixTokens only. Its Text is never set, so it gets no fill characters, and it is
        /// shifted to the right edge.
        /// </summary>
        private readonly FormatSection rightSection;

        public TypeCode ValueTypeCode { get; set; }
        public double NumericValue { get; set; }
        public string TextValue { get; set; }
        public DoubleRect OuterBounds { get; set; }
        public DoubleRect ContextBounds { get; set; }
        public VerticalAlignment VerticalAnchor { get; set; }
        public HorizontalAlignment HorizontalAnchor { get; set; }
        public Color2 FontColor { get; set; }
        public double Padding { get; set; }
        public FontStyleKey CellBorder { get; set; }
        public INumberFormatter Format { get; set; }
        public CellSizeMeasurer Options { get; set; }

        /// <summary>
        /// Returns true only when all of these hold: format is non-empty, isn't "General" in any
        /// letter case, contains the fill marker, and yields a sub-formatter of one of the three
        /// kinds BuildLayout handles. Only then is formatter overwritten; otherwise it keeps its
        /// incoming value.
        /// </summary>
        public static bool TryGetAccountingFormat(string format, double value, Workbook workbook, ref INumberFormatter formatter)
        {
            if (string.IsNullOrEmpty(format))
            {
                return false;
            }
            if (string.Equals(format, GeneralFormat, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            if (format.IndexOf(AsteriskFill, StringComparison.Ordinal) < 0)
            {
                return false;
            }
            // The kind check below looks at the sub-formatter chosen for this value, not at the
            // format string itself.
            INumberFormatter subFormatter = workbook.FindNamedItem(format).GetSectionInfo().GetSubFormatter(value);
            CellFormatKind kind = subFormatter.Kind;
            if (kind == CellFormatKind.TextLayout || kind == CellFormatKind.DateTimeLayout || kind == CellFormatKind.GeneralLayout)
            {
                formatter = subFormatter;
                return true;
            }
            return false;
        }

        public AccountingFormatter()
        {
            this.leftSection = new FormatSection(this);
            this.rightSection = new FormatSection(this);
        }

        public bool IsOverflow { get; private set; }

        /// <summary>
        /// Formats NumericValue with the call that matches Format.Kind, then measures and arranges
        /// the sections in local coordinates. It then moves the result to ContextBounds.Left/Top
        /// and returns it, or returns null when the content overflows.
        /// </summary>
        public DrawingElement BuildLayout()
        {
            double width = this.ContextBounds.Width;
            switch (this.Format.Kind)
            {
            case CellFormatKind.TextLayout:
                this.symbolInfo = this.Format.Format(this.NumericValue);
                break;
            case CellFormatKind.DateTimeLayout:
                this.symbolInfo = this.Format.FormatWithFlag(this.NumericValue, false);
                break;
            case CellFormatKind.GeneralLayout:
                // Only this kind receives the cell width and Options; the cast means Options must
                // implement INumberParser, or an InvalidCastException is thrown.
                this.symbolInfo = this.Format.FormatWithContext(this.NumericValue, (INumberParser)this.Options, width);
                break;
            // Every other kind is logged and raised as an InvalidOperationException.
            default:
                Logger.LogError("Internal Error: Format mode is not accounting mode.");
                throw new InvalidOperationException("Internal Error: Format mode is not accounting mode.");
            }

            DoubleSize size = this.ContextBounds.Size;
            DoubleSize measured = this.MeasureSections(size);
            this.ArrangeSections(measured);

            // layout is null after an overflow, so there is nothing to move.
            if (this.layout != null)
            {
                this.layout.Translate(this.ContextBounds.Left, this.ContextBounds.Top);
            }

            return this.layout;
        }

        /// <summary>
        /// Sizes both sections and sets IsOverflow; every path returns available unchanged, so the
        /// arranged width is the full context width. Example fill count: with available width 100,
        /// prefix 20, suffix 20 and a fill character 7 wide, (100 - 40) / 7 = 8.57 truncates to 8
        /// characters, and the 4-unit remainder is left as space.
        /// </summary>
        private DoubleSize MeasureSections(DoubleSize available)
        {
            // Reset on every call so that a previous overflow doesn't carry over.
            this.IsOverflow = false;

            if (this.symbolInfo == null)
            {
                this.IsOverflow = true;
                return available;
            }

            // A NaN width sets no width limit; FormatSection.Measure only uses the height.
            DoubleSize unbounded = new DoubleSize(double.NaN, available.Height);
            this.rightSection.Items = this.symbolInfo.SuffixTokens;
            this.rightSection.Measure(unbounded, this.Options);

            this.leftSection.Items = this.symbolInfo.PrefixTokens;
            // Clears fill text from an earlier run so that required counts only the prefix tokens.
            this.leftSection.Text = string.Empty;
            this.leftSection.Measure(unbounded, this.Options);

            double required = this.rightSection.Bounds.Width + this.leftSection.Bounds.Width;
            double availableWidth = available.Width;

            // The tokens don't fit even without fill, so BuildLayout will return null.
            if (required > availableWidth)
            {
                this.IsOverflow = true;
                return available;
            }

            // A zero symbol means there is no fill character: the prefix gets no fill, and the
            // suffix still goes to the right edge.
            if (this.symbolInfo.Symbol == '\0')
            {
                return available;
            }

            // Measures one fill character; truncating the division keeps the fill from exceeding
            // the free space.
            double charWidth = this.Options.ParseText(new string(this.symbolInfo.Symbol, 1));
            int count = (int)((availableWidth - required) / charWidth);
            this.leftSection.Text = new string(this.symbolInfo.Symbol, count);
            // Measures again so that leftSection.Bounds includes the fill; the prefix widths come
            // from MeasureItems' cache because Items is the same list.
            this.leftSection.Measure(unbounded, this.Options);

            return available;
        }

        /// <summary>
        /// Places the left section at the origin and shifts the right section so its right edge
        /// meets size.Width; for example, a width of 100 and a suffix of 12 put the suffix at x =
        /// 88.
        /// </summary>
        private void ArrangeSections(DoubleSize size)
        {
            if (this.IsOverflow)
            {
                this.layout = null;
                return;
            }

            DrawingContainer group = new DrawingContainer();

            // Each section is arranged at the size it measured for itself.
            this.leftSection.Arrange(this.leftSection.Bounds);
            DoubleSize rightSize = this.rightSection.Bounds;
            this.rightSection.Arrange(rightSize);

            DrawingElement left = this.leftSection.Layout;
            group.Elements.Add(left);

            DrawingElement right = this.rightSection.Layout;
            right.Translate(size.Width - rightSize.Width, 0d);
            group.Elements.Add(right);

            this.layout = group;
        }

        private static readonly ILogger Logger = LogHelper.GetLogger<AccountingFormatter>();

        /// <summary>
        /// Matched case-insensitively in TryGetAccountingFormat, and rejected there.
        /// </summary>
        public static readonly string GeneralFormat = "General";
        /// <summary>
        /// A format must contain this string to pass TryGetAccountingFormat.
        /// </summary>
        public static readonly string AsteriskFill = "*";

        /// <summary>
        /// Measures and draws a run of format tokens followed by an optional fill string. Widths
        /// are cached between Measure and Arrange, so Arrange must follow a Measure made with the
        /// same Items.
        /// </summary>
        private class FormatSection
        {
            /// <summary>
            /// Sum of itemWidths for measuredItems; it is also the x position where the fill text
            /// starts.
            /// </summary>
            private double itemsWidth;
            /// <summary>
            /// Width of Text from the last non-empty measurement. It is kept when Text becomes
            /// empty, but ArrangeFillText skips empty text.
            /// </summary>
            private double textWidth;
            private double[] itemWidths;
            /// <summary>
            /// The list whose widths are cached, compared by reference rather than by content.
            /// </summary>
            private IReadOnlyList<FormatPart2> measuredItems;
            private readonly AccountingFormatter owner;

            public IReadOnlyList<FormatPart2> Items { get; set; }
            public string Text { get; set; }
            public DrawingElement Layout { get; private set; }
            public DoubleSize Bounds { get; private set; }

            public FormatSection(AccountingFormatter owner)
            {
                this.owner = owner;
            }

            public void Measure(DoubleSize available, CellSizeMeasurer measurer)
            {
                double items = this.MeasureItems(measurer);
                double text = this.MeasureFillText(measurer);

                // The width is tokens plus fill; the height is taken unchanged from available.
                this.Bounds = new DoubleSize(items + text, available.Height);
            }

            private double MeasureFillText(CellSizeMeasurer measurer)
            {
                string text = this.Text;
                if (string.IsNullOrEmpty(text))
                {
                    return 0;
                }
                double width = measurer.ParseText(text);
                this.textWidth = width;
                return width;
            }

            private double MeasureItems(CellSizeMeasurer measurer)
            {
                IReadOnlyList<FormatPart2> items = this.Items;

                // Same list instance as last time, so the cached widths are reused; the list must
                // therefore not be modified in place after it is measured.
                if (object.ReferenceEquals(this.measuredItems, items))
                {
                    return this.itemsWidth;
                }

                if (items == null || items.Count == 0)
                {
                    // An empty list does not update itemWidths, so a later arrange must not
                    // depend on them.
                    this.measuredItems = items;
                    this.itemsWidth = 0;
                    return 0;
                }

                double total = 0;
                // A fresh array on each pass keeps its indexes aligned with Items for
                // ArrangeItems.
                this.itemWidths = new double[items.Count];
                for (int index = 0; index < items.Count; index++)
                {
                    FormatPart2 item = items[index];
                    double width = measurer.ParseText(item.Text);
                    this.itemWidths[index] = width;
                    total += width;
                }

                this.measuredItems = items;
                this.itemsWidth = total;
                return total;
            }

            /// <summary>
            /// Builds a new container on each call, with the tokens first and then the fill text to
            /// their right.
            /// </summary>
            public void Arrange(DoubleSize size)
            {
                DrawingContainer group = new DrawingContainer();
                this.ArrangeItems(group.Elements, size);
                this.ArrangeFillText(group.Elements, size);
                this.Layout = group;
            }

            private void ArrangeItems(IList<DrawingElement> elements, DoubleSize size)
            {
                IReadOnlyList<FormatPart2> items = this.Items;
                if (items == null || items.Count == 0)
                {
                    return;
                }

                double offset = 0;
                for (int index = 0; index < items.Count; index++)
                {
                    FormatPart2 item = items[index];
                    double width = this.itemWidths[index];
                    // A transparent token draws nothing but still advances offset, so its width
                    // stays as blank space.
                    if (item.Color != PaletteColor.Transparent)
                    {
                        TextElement caption = this.CreateCaption(item.Text, width, size.Height);
                        caption.Translate(offset, 0);
                        elements.Add(caption);
                    }
                    offset += width;
                }
            }

            /// <summary>
            /// Each caption is clipped to its measured width and the given height, is not wrapped
            /// or rotated, and takes its styling from the owner's properties.
            /// </summary>
            private TextElement CreateCaption(string text, double width, double height)
            {
                DoubleRect bounds = new DoubleRect(0, 0, width, height);
                return new TextElement
                {
                    TextBounds = bounds,
                    ClipBounds = new DoubleRect?(bounds),
                    Text = text,
                    Format = this.owner.CellBorder,
                    FontSize = this.owner.Padding,
                    Foreground = this.owner.FontColor,
                    VerticalAlign = this.owner.VerticalAnchor,
                    IsWrapped = false,
                    Rotation = 0,
                    IsVertical = false,
                    OriginalText = this.owner.TextValue,
                };
            }

            private void ArrangeFillText(IList<DrawingElement> elements, DoubleSize size)
            {
                string text = this.Text;
                if (string.IsNullOrEmpty(text))
                {
                    return;
                }

                TextElement caption = this.CreateCaption(text, this.textWidth, size.Height);
                // The fill begins right after the last token, at the summed token width.
                caption.Translate(this.itemsWidth, 0);
                elements.Add(caption);
            }
        }
    }
}
