/*
 * Renders the marker of a list item as an inline box whose content is chosen at construction:
 * counter styles get text such as "3." or "iv." built from the item's index, and the other styles
 * get content without text and are painted as shapes. MeasureMarker returns the glyph or shape's
 * own size, while MeasureContent returns the box size the owning ListItemBox positions, widening
 * counter text to the list-wide maximum marker width. Each caches its result in a field once it is
 * non-empty. Draw takes the CSS color (black when missing or fully transparent) and paints text,
 * an outlined circle, a filled square or a filled disc. ParseListStyleType maps CSS keywords to
 * ListStyleType, and RomanNumerals converts indices for the roman styles.
 */
using GrapeCity.QuaveRen.FormattedText.Layout;
using System;
using System.Drawing;
using System.Xml;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.FormattedText;
using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal sealed class ListMarkerBox : LayoutBox
    {
        /// <summary>
        /// Side lengths of the shape markers, set once by the static constructor: disc 75, circle
        /// 90, square 75.
        /// </summary>
        private static readonly float discSize;
        private static readonly float circleSize;
        private static readonly float squareSize;
        /// <summary>
        /// Fixed at construction; every switch in this class branches on it.
        /// </summary>
        private ListStyleType styleType;
        /// <summary>
        /// Cache for MeasureContent; while it is empty, the next call measures again.
        /// </summary>
        private SizeF measuredSize = SizeF.Empty;
        /// <summary>
        /// Cache for MeasureMarker; the shape branch of MeasureContent also takes its height from
        /// here.
        /// </summary>
        private SizeF markerSize = SizeF.Empty;

        /// <summary>
        /// The content is built by CreateContent before the base constructor runs, so the marker
        /// text is fixed from the index and count given here.
        /// </summary>
        public ListMarkerBox(
            ContainerBox container,
            ListStyleType listStyleType,
            int index,
            int count,
            XmlNode element,
            RenderContext2 context)
            : base(ListMarkerBox.CreateContent(listStyleType, index, count, element), container, BoxType.Inline, context)
        {
            this.styleType = listStyleType;
        }

        static ListMarkerBox()
        {
            float num = 75f;
            ListMarkerBox.circleSize = 90f;
            ListMarkerBox.discSize = num;
            ListMarkerBox.squareSize = 75f;
        }

        protected override SizeF MeasureContent(SizeF maxSize)
        {
            // Only the first call that produces a non-empty size is kept; later calls return the
            // cached value.
            if (this.measuredSize.IsEmpty)
            {
                switch (this.styleType)
                {
                    case ListStyleType.Decimal:
                    case ListStyleType.DecimalLeadingZero:
                    case ListStyleType.UpperLatin:
                    case ListStyleType.LowerLatin:
                    case ListStyleType.LowerGreek:
                    case ListStyleType.Armenian:
                    case ListStyleType.Georgian:
                    case ListStyleType.UpperRoman:
                    case ListStyleType.LowerRoman:
                        float val1 = 0.0f;
                        // The marker's container is the list item, so its parent is the list,
                        // which may hold the widest marker width; a non-positive result is
                        // ignored.
                        float val2 = ListItemBox.GetMaxMarkerWidth(this.Container.Parent);
                        if (val2 > 0.0f)
                            val1 = Math.Max(val1, val2);
                        TextContentRange content = this.Content as TextContentRange;
                        SizeF te = SizeF.Empty;
                        // Without text content the size stays empty, so the width override below
                        // can still give a width of zero height.
                        if (content != null)
                        {
                            FontInfo font = this.RenderContext.Resources.GetFontForStyle(this.ComputedStyle(), this.Content.Element, FormattedText.SharpVectors.Dom.Css.PseudoSelectors.None, this.RenderContext.MetricsProvider);
                            te = (SizeF) TextLayoutHelper.CalcStringSize(this.RenderContext.MetricsProvider, content.Text, font).ToSize();
                            this.Baseline = this.RenderContext.MetricsProvider.GetFontMetrics(font).BaseLine;
                        }
                        // All counter markers in one list share the widest width, e.g. own text
                        // width 300 and list maximum 420 give 420.
                        if (val1 > 0.0f)
                            te.Width = val1;
                        this.measuredSize = te;
                        break;
                    default:
                        // Shapes are measured as wide as the full gutter.
                        this.measuredSize = new SizeF(ListItemBox.MarkerSpacing, this.markerSize.Height);
                        this.Baseline = this.markerSize.Height;
                        break;
                }
            }
            return this.measuredSize;
        }

        public override void Draw(GraphicsRenderContext context, RenderContent content)
        {
            Color color = Color.Black;
            string s = string.Empty;
            CssStyle style = this.ComputedStyle();
            if (style != null)
            {
                CssValue cssValue = style.GetPropertyCssValue("color");
                if (cssValue != null)
                {
                    color = LayoutBox2.ParseBackgroundColor(cssValue);
                    // A color whose alpha matches Transparent's is replaced by black, so an
                    // invisible color never hides the marker.
                    if (color.A == Color.Transparent.A)
                        color = Color.Black;
                }
                s = style.GetPropertyValue("direction");
            }
            switch (this.styleType)
            {
                case ListStyleType.None:
                    break;
                case ListStyleType.Decimal:
                case ListStyleType.DecimalLeadingZero:
                case ListStyleType.UpperLatin:
                case ListStyleType.LowerLatin:
                case ListStyleType.LowerGreek:
                case ListStyleType.Armenian:
                case ListStyleType.Georgian:
                case ListStyleType.UpperRoman:
                case ListStyleType.LowerRoman:
                    // Counter text is drawn only when the content is a TextContentRange.
                    if (!(this.Content is TextContentRange _content))
                        break;
                    string text = _content.Text;
                    RectangleF layoutRectangle = new RectangleF(this.Location, this.Size);
                    FontInfo fontInfo = this.RenderContext.Resources.GetFontInfoForStyle(this.ComputedStyle(), this.Content.Element, FormattedText.SharpVectors.Dom.Css.PseudoSelectors.None, this.RenderContext.MetricsProvider);
                    // Left-to-right markers are shifted inside their box: with list maximum 420,
                    // own text width 300 and box width 420, X moves by 120 + 0, so shorter markers
                    // line up at the right of the widest one.
                    if (this.AllowsSplit)
                    {
                        layoutRectangle.X += ListItemBox.GetMaxMarkerWidth(this.Container.Parent) - this.markerSize.Width;
                        layoutRectangle.X += (this.Size.Width - ListItemBox.GetMaxMarkerWidth(this.Container.Parent)) / 2f;
                    }
                    // Nothing is drawn without a metrics provider or with empty text.
                    if (context.MetricsProvider == null || string.IsNullOrEmpty(text))
                        break;
                    StringFormatEx typographic = StringFormatEx.GetGenericTypographic;
                    // Only an exact "rtl" direction (any case) turns on right-to-left text layout.
                    if (s.Equals("RTL", StringComparison.InvariantCultureIgnoreCase))
                        typographic.FormatFlags |= StringFormatFlagsEx.DirectionRightToLeft;
                    using (BrushEx brush = context.Canvas.CreateSolidBrush(color))
                        context.Canvas.DrawString(text, fontInfo, brush, layoutRectangle, typographic);
                    break;
                // Circle is an outline; square and disc are filled.
                case ListStyleType.Circle:
                    using (PenEx pen = context.Canvas.CreatePen(color))
                    {
                        RectangleF bounds = new RectangleF(this.Location, new SizeF(ListMarkerBox.circleSize, ListMarkerBox.circleSize));
                        context.Canvas.DrawEllipse(pen, bounds);
                        break;
                    }
                case ListStyleType.Square:
                    using (BrushEx brush = context.Canvas.CreateSolidBrush(color))
                    {
                        RectangleF bounds = new RectangleF(this.Location, new SizeF(ListMarkerBox.squareSize, ListMarkerBox.squareSize));
                        context.Canvas.FillRectangle(brush, bounds);
                        break;
                    }
                // Disc and any type not named above are drawn as a filled disc.
                default:
                    using (BrushEx brush = context.Canvas.CreateSolidBrush(color))
                    {
                        RectangleF bounds = new RectangleF(this.Location, new SizeF(ListMarkerBox.discSize, ListMarkerBox.discSize));
                        context.Canvas.FillEllipse(brush, bounds);
                        break;
                    }
            }
        }

        /// <summary>
        /// Gives the marker's own size: the string size for counter text, or the fixed side length
        /// for shapes. If a counter marker has no text content, the size stays empty and is
        /// measured again on the next call.
        /// </summary>
        internal SizeF MeasureMarker()
        {
            if (this.markerSize.IsEmpty)
            {
                switch (this.styleType)
                {
                    case ListStyleType.Decimal:
                    case ListStyleType.DecimalLeadingZero:
                    case ListStyleType.UpperLatin:
                    case ListStyleType.LowerLatin:
                    case ListStyleType.LowerGreek:
                    case ListStyleType.Armenian:
                    case ListStyleType.Georgian:
                    case ListStyleType.UpperRoman:
                    case ListStyleType.LowerRoman:
                        FontInfo fontForStyle = this.RenderContext.Resources.GetFontForStyle(this.ComputedStyle(), this.Content.Element, FormattedText.SharpVectors.Dom.Css.PseudoSelectors.None, this.RenderContext.MetricsProvider);
                        if (!(this.Content is TextContentRange content))
                            break;
                        this.markerSize = TextLayoutHelper.CalcStringSize(this.RenderContext.MetricsProvider, content.Text, fontForStyle);
                        break;
                    case ListStyleType.Circle:
                        this.markerSize = new SizeF(ListMarkerBox.circleSize, ListMarkerBox.circleSize);
                        break;
                    case ListStyleType.Square:
                        this.markerSize = new SizeF(ListMarkerBox.squareSize, ListMarkerBox.squareSize);
                        break;
                    default:
                        this.markerSize = new SizeF(ListMarkerBox.discSize, ListMarkerBox.discSize);
                        break;
                }
            }
            return this.markerSize;
        }

        /// <summary>
        /// Letter styles count from a base character: index 3 with lower-latin gives 'a' + 2 = 'c',
        /// so "c.". Indices above the clamp repeat the last letter.
        /// </summary>
        private static ContentRange2 CreateContent(ListStyleType listStyleType, int index,
            int count, XmlNode element)
        {
            switch (listStyleType)
            {
                case ListStyleType.Armenian:
                    if (index > 25)
                        index = 25;
                    char ch1 = '\u0561';
                    char ch2 = (char) (ch1 + index - 1);
                    string source1 = ch2.ToString() + ".";
                    return new UnboundTextContentRange(source1, 0, source1.Length, element);
                case ListStyleType.Georgian:
                    if (index > 26)
                        index = 26;
                    char ch3 = '\u10D0';
                    char ch4 = (char) (ch3 + index - 1);
                    string source2 = ch4.ToString() + ".";
                    return new UnboundTextContentRange(source2, 0, source2.Length, element);
                case ListStyleType.Decimal:
                    string source3 = index.ToString() + ".";
                    return new UnboundTextContentRange(source3, 0, source3.Length, element);
                // The width of the list's count sets zero padding, e.g. count 12 gives format
                // "D2", so index 3 becomes "03.".
                case ListStyleType.DecimalLeadingZero:
                    int length = count.ToString().Length;
                    string source4 = index.ToString("D" + length.ToString()) + ".";
                    return new UnboundTextContentRange(source4, 0, source4.Length, element);
                // Index 4 becomes "IV", lowered to "iv.".
                case ListStyleType.LowerRoman:
                    string source5 = ListMarkerBox.RomanNumerals.ToRoman(index).ToLower() + ".";
                    return new UnboundTextContentRange(source5, 0, source5.Length, element);
                case ListStyleType.UpperRoman:
                    string source6 = ListMarkerBox.RomanNumerals.ToRoman(index).ToUpper() + ".";
                    return new UnboundTextContentRange(source6, 0, source6.Length, element);
                case ListStyleType.LowerGreek:
                    if (index > 25)
                        index = 25;
                    char ch5 = '\u03B1';
                    char ch6 = (char) (ch5 + index - 1);
                    string source7 = ch6.ToString() + ".";
                    return new UnboundTextContentRange(source7, 0, source7.Length, element);
                case ListStyleType.LowerLatin:
                    if (index > 26)
                        index = 26;
                    char ch7 = 'a';
                    char ch8 = (char) (ch7 + index - 1);
                    string source8 = ch8.ToString() + ".";
                    return new UnboundTextContentRange(source8, 0, source8.Length, element);
                case ListStyleType.UpperLatin:
                    if (index > 26)
                        index = 26;
                    char ch9 = 'A';
                    char ch10 = (char) (ch9 + index - 1);
                    string source9 = ch10.ToString() + ".";
                    return new UnboundTextContentRange(source9, 0, source9.Length, element);
                // Shape and none styles get content without text, so Draw paints a shape rather
                // than a string.
                default:
                    return new ContentRange2(element);
            }
        }

        /// <summary>
        /// Matching is exact and case-sensitive; any other string, including null, gives Disc.
        /// </summary>
        internal static ListStyleType ParseListStyleType(string listStyleType)
        {
            switch (listStyleType)
            {
                case "decimal":
                    return ListStyleType.Decimal;
                case "decimal-leading-zero":
                    return ListStyleType.DecimalLeadingZero;
                case "upper-roman":
                    return ListStyleType.UpperRoman;
                case "lower-roman":
                    return ListStyleType.LowerRoman;
                case "lower-greek":
                    return ListStyleType.LowerGreek;
                case "lower-alpha":
                case "lower-latin":
                    return ListStyleType.LowerLatin;
                case "upper-alpha":
                case "upper-latin":
                    return ListStyleType.UpperLatin;
                case "armenian":
                    return ListStyleType.Armenian;
                case "georgian":
                    return ListStyleType.Georgian;
                case "circle":
                    return ListStyleType.Circle;
                case "square":
                    return ListStyleType.Square;
                case "none":
                    return ListStyleType.None;
                default:
                    return ListStyleType.Disc;
            }
        }

        internal class RomanNumerals
        {
            /// <summary>
            /// Values are in descending order and include the subtractive pairs, so a greedy pass
            /// gives the standard form.
            /// </summary>
            private static ListMarkerBox.RomanNumerals.RomanNumeralEntry[] entries = new ListMarkerBox.RomanNumerals.RomanNumeralEntry[13]
            {
                new ListMarkerBox.RomanNumerals.RomanNumeralEntry(1000, "M"),
                new ListMarkerBox.RomanNumerals.RomanNumeralEntry(900, "CM"),
                new ListMarkerBox.RomanNumerals.RomanNumeralEntry(500, "D"),
                new ListMarkerBox.RomanNumerals.RomanNumeralEntry(400, "CD"),
                new ListMarkerBox.RomanNumerals.RomanNumeralEntry(100, "C"),
                new ListMarkerBox.RomanNumerals.RomanNumeralEntry(90, "XC"),
                new ListMarkerBox.RomanNumerals.RomanNumeralEntry(50, "L"),
                new ListMarkerBox.RomanNumerals.RomanNumeralEntry(40, "XL"),
                new ListMarkerBox.RomanNumerals.RomanNumeralEntry(10, "X"),
                new ListMarkerBox.RomanNumerals.RomanNumeralEntry(9, "IX"),
                new ListMarkerBox.RomanNumerals.RomanNumeralEntry(5, "V"),
                new ListMarkerBox.RomanNumerals.RomanNumeralEntry(4, "IV"),
                new ListMarkerBox.RomanNumerals.RomanNumeralEntry(1, "I")
            };

            /// <summary>
            /// Greedily subtracts the largest entry that fits: 1994 takes M (994 left), CM (94), XC
            /// (4), IV (0), giving "MCMXCIV". Zero or negative input gives an empty string.
            /// </summary>
            internal static string ToRoman(int number)
            {
                var str = new System.Text.StringBuilder();
                var index = 0;
                while (number > 0)
                {
                    var num = entries[index].Value;
                    while (num <= number)
                    {
                        number -= num;
                        str.Append(entries[index].Symbol);
                    }
                    ++index;
                }
                return str.ToString();
            }

            /// <summary>
            /// One value paired with the symbol ToRoman appends for it.
            /// </summary>
            internal struct RomanNumeralEntry
            {
                private int value;
                private string symbol;

                internal RomanNumeralEntry(int value, string symbol)
                {
                    this.value = value;
                    this.symbol = symbol;
                }

                public int Value
                {
                    get { return this.value; }
                }

                public string Symbol
                {
                    get { return this.symbol; }
                }
            }
        }
    }
}
