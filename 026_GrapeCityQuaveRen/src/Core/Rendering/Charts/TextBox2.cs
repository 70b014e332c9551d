/*
 * Lays out and paints one run of styled text. The constructor reads the element's white-space mode
 * and, for inline display, its box edges. ResolveDisplayText prepares the text once per
 * white-space mode, and on the first call with a font it records the minimum widths. Split breaks
 * freshly prepared text at a line end or at the fitting width into two new TextBox2 instances, a
 * leading piece and a remainder, and copies layout state from this box into each. MeasureContent
 * sizes the box from the resolved text, and Draw paints the background, inline borders, background
 * image, an optional hyperlink area and then the text.
 */
using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;
using System;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using System.Diagnostics;
using System.Drawing;
using GrapeCity.QuaveRen.FormattedText.Layout;
using System.Xml;
using GrapeCity.QuaveRen.Drawing;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    /// <summary>
    /// An inline layout box over one text range. The white-space mode decides how its text is
    /// prepared, measured and split into pieces.
    /// </summary>
    internal class TextBox2 : LayoutBox
    {
        #region Fields (6) 

        /// <summary>
        /// The source range. Text reads from it and applies text-transform on every access.
        /// </summary>
        private TextContentRange textRange;
        /// <summary>
        /// Read per side through GetBorderWidth and GetMargin, and read directly as Margins[1] in
        /// Split.
        /// </summary>
        private BoxDecoration decoration;
        /// <summary>
        /// Chosen once in the constructor. It selects the preparation helper and the break rules in
        /// ResolveDisplayText, GetPreparedText and Split.
        /// </summary>
        private WhiteSpace whiteSpace;
        /// <summary>
        /// Width of the narrowest unbreakable piece, set by ResolveDisplayText. It stays 0 until
        /// that method runs with a non-null font.
        /// </summary>
        private float minimumWidth;
        /// <summary>
        /// Also works as the "already measured" flag: ResolveDisplayText measures only while this
        /// is 0, so a measured width of 0 is measured again on later calls.
        /// </summary>
        private float minimumContentWidth;
        /// <summary>
        /// Cache of the text prepared with firstBox false. An empty result is not treated as cached
        /// and is prepared again on the next call.
        /// </summary>
        private string preparedText;

        #endregion Fields

        /// <summary>
        /// A run of text styled by its element: white-space mode from the computed style; the
        /// margins, borders and paddings only of an inline element (a block's edges belong to its
        /// block box).
        /// </summary>
        public TextBox2(TextContentRange range, ContainerBox container, RenderContext2 context) : base(range, container, BoxType.Inline, context)
        {
            textRange = range;
            var style = ComputedStyle();
            var display = style.GetPropertyValue("display");
            // An empty display value counts as inline. Any other value gets four zero entries per
            // array, so the per-side reads in this class still find an entry for each side.
            decoration = string.IsNullOrEmpty(display) || display == "inline"
                ? new BoxDecoration(style, this)
                : new BoxDecoration { Margins = new float[4], Paddings = new float[4], BorderWidths = new float[4], BorderColors = new Color[4], BorderStyles = new BorderStyle[4] };
            // Unrecognised or missing values fall back to Normal.
            switch (style.GetPropertyValue("white-space"))
            {
                case "pre": whiteSpace = WhiteSpace.Pre; break;
                case "nowrap": whiteSpace = WhiteSpace.NoWrap; break;
                case "pre-wrap": whiteSpace = WhiteSpace.PreWrap; break;
                case "pre-line": whiteSpace = WhiteSpace.PreLine; break;
                default: whiteSpace = WhiteSpace.Normal; break;
            }
        }

        #region Properties (3) 

        /// <summary>
        /// Recomputed from the current style on each read, so Split, MeasureContent and Draw all
        /// see the transformed text.
        /// </summary>
        public string Text
        {
            get
            {
                var textTransform = ComputedStyle().GetPropertyValue("text-transform");
                switch (textTransform)
                {
                    // capitalize upper-cases only the first character of the whole range, not of
                    // each word: "ab cd" becomes "Ab cd". An empty range falls through and returns
                    // the untransformed text.
                    case "capitalize":
                        if (textRange.TextLength == 1)
                            return textRange.Text.ToUpper();
                        if (textRange.TextLength > 1)
                            return textRange.Text.Substring(0, 1).ToUpper() + textRange.Text.Substring(1);
                        break;
                    case "uppercase":
                        return textRange.Text.ToUpper();
                    case "lowercase":
                        return textRange.Text.ToLower();
                }
                return textRange.Text;
            }
        }

        /// <summary>
        /// Meaningful only after ResolveDisplayText has run with a font, which MeasureContent and
        /// Split both do.
        /// </summary>
        public override float MinimumWidth
        {
            get { return minimumWidth; }
        }

        public override float MinimumContentWidth
        {
            get
            {
                return minimumContentWidth;
            }
        }

        #endregion Properties

        #region Methods (10) 

        /// <summary>
        /// Collaps and trim Text, according with white-space settings, but just once
        /// </summary>
        internal string ResolveDisplayText(GrapeCity.QuaveRen.Drawing.FontInfo font)
        {
            // Returns the text used for measuring. In Pre it is cut to the first line. In PreWrap
            // it is cut to the part before the first line end unless a space break comes earlier.
            // Otherwise it is the whole prepared text.
            string text = string.Empty;
            string line;
            switch (whiteSpace)
            {
                case WhiteSpace.Pre:
                    // Prepared with firstBox false. Split prepares its own copy with the caller's
                    // firstBox flag.
                    if (string.IsNullOrEmpty(preparedText))
                        preparedText = TextLayoutHelper.PrepareTextUnchanged(Text, false);
                    text = preparedText;

                    // A Windows line end is searched first, and the Unix search runs only when
                    // none is found. An index beyond the text length leaves the text whole.
                    var lineEndInd = TextLayoutHelper.FindNextWindowsLineEnd(0, text);
                    if (lineEndInd < 0 || lineEndInd > text.Length)
                    {
                        if (lineEndInd < 0)
                        {
                            lineEndInd = TextLayoutHelper.FindNextUnixLineEnd(0, text);
                            if (lineEndInd >= 0)
                            {
                                text = text.Substring(0, lineEndInd);
                                // A line end at index 0 would leave an empty string, so a single
                                // space keeps the line measurable. For example, a Unix line end at
                                // 3 in a 7-character text keeps indexes 0–2.
                                if (lineEndInd == 0)
                                    text = " ";
                            }
                        }
                    }
                    else
                    {
                        text = text.Substring(0, lineEndInd);
                        if (lineEndInd == 0)
                            text = " ";
                    }

                    // Measured with unlimited width and height, so the measurer never wraps the
                    // line.
                    if (minimumContentWidth == 0 && font != null)
                    {
                        // In Pre the first line cannot wrap, so its width is the minimum width.
                        var metrics = RenderContext.MetricsProvider.MeasureString(font, text, GrapeCity.QuaveRen.Drawing.StringFormatEx.GetGenericTypographic, float.MaxValue, float.MaxValue);
                        minimumWidth = metrics.Width;
                        minimumContentWidth = minimumWidth;
                    }
                    break;
                case WhiteSpace.NoWrap:
                    if (string.IsNullOrEmpty(preparedText))
                        preparedText = TextLayoutHelper.PrepareTextWithBreaks(Text, false);
                    text = preparedText;
                    // Nothing can break in this mode, so the whole prepared text gives both
                    // minimum widths.
                    if (minimumContentWidth == 0 && font != null)
                    {
                        var metrics = RenderContext.MetricsProvider.MeasureString(font, text, GrapeCity.QuaveRen.Drawing.StringFormatEx.GetGenericTypographic, float.MaxValue, float.MaxValue);
                        minimumWidth = metrics.Width;
                        minimumContentWidth = minimumWidth;
                    }
                    break;
                case WhiteSpace.PreWrap:
                    if (string.IsNullOrEmpty(preparedText))
                        preparedText = TextLayoutHelper.PrepareTextPassThrough(Text, false);
                    text = preparedText;
                    line = text;

                    // Holds the index of the first line end found, Windows first and then Unix, or
                    // -1 when there is none.
                    var lastLineFeedInd = TextLayoutHelper.FindNextWindowsLineEnd(0, line);
                    if (lastLineFeedInd < 0)
                        lastLineFeedInd = TextLayoutHelper.FindNextUnixLineEnd(0, line);

                    // takeAll stays true, cutting at the line end, unless lastWasSpace is set and
                    // either there is no line end or lastSpaceInd lies before it. For example,
                    // lastSpaceInd 3, a line end at 8 and lastWasSpace true give a cut at 3.
                    var lastSpaceInd = TextLayoutHelper.GetFirstLineLength(line, out var lastWasSpace);
                    var takeAll = true;
                    if (lastLineFeedInd == -1)
                    {
                        if (lastWasSpace)
                            takeAll = false;
                    }
                    else if (lastWasSpace && lastSpaceInd < lastLineFeedInd)
                        takeAll = false;

                    if (takeAll && lastLineFeedInd >= 0 && lastLineFeedInd <= line.Length)
                    {
                        // A line end at 0 leaves text untouched and measures a single space. Any
                        // later line end also cuts text, so the multiline width below covers only
                        // the first line.
                        if (lastLineFeedInd == 0)
                            line = " ";
                        else
                        {
                            line = line.Substring(0, lastLineFeedInd);
                            text = line;
                        }
                    }
                    else if (!takeAll && lastSpaceInd >= 0 && lastSpaceInd < line.Length)
                    {
                        // Only line is shortened here. text keeps everything, so
                        // minimumContentWidth still measures the whole prepared text.
                        if (lastSpaceInd == 0)
                            line = " ";
                        else
                            line = line.Substring(0, lastSpaceInd);
                    }

                    if (minimumContentWidth == 0 && font != null)
                    {
                        // minimumWidth is the width of the first unbreakable piece.
                        // minimumContentWidth is MeasureMultilineWidth over text, which here is
                        // either the whole prepared text or only its first line.
                        var metrics = RenderContext.MetricsProvider.MeasureString(font, line, GrapeCity.QuaveRen.Drawing.StringFormatEx.GetGenericTypographic, float.MaxValue, float.MaxValue);
                        minimumWidth = metrics.Width;
                        minimumContentWidth = TextLayoutHelper.MeasureMultilineWidth(RenderContext.MetricsProvider, text, font);
                    }
                    break;
                case WhiteSpace.PreLine:
                    if (string.IsNullOrEmpty(preparedText))
                        preparedText = TextLayoutHelper.PrepareTextWithTabs(Text, false);
                    text = preparedText;
                    // As in NoWrap, the whole prepared text is measured for both widths.
                    if (minimumContentWidth == 0 && font != null)
                    {
                        var metrics = RenderContext.MetricsProvider.MeasureString(font, text, GrapeCity.QuaveRen.Drawing.StringFormatEx.GetGenericTypographic, float.MaxValue, float.MaxValue);
                        minimumWidth = metrics.Width;
                        minimumContentWidth = minimumWidth;
                    }
                    break;
                default:
                    if (string.IsNullOrEmpty(preparedText))
                        preparedText = TextLayoutHelper.PrepareTextWithNewlines(Text, false);
                    text = preparedText;
                    line = text;

                    // Only the piece up to GetFirstLineLength is measured for minimumWidth. An
                    // index outside [0, length) leaves the whole text as that piece, and 0 is
                    // replaced by a space.
                    int ind = TextLayoutHelper.GetFirstLineLength(line, out var lastWasSpace1);
                    if (ind >= 0 && ind < line.Length)
                    {
                        if (ind == 0)
                            line = " ";
                        else
                            line = line.Substring(0, ind);
                    }

                    if (minimumContentWidth == 0 && font != null)
                    {
                        var metrics = RenderContext.MetricsProvider.MeasureString(font, line, GrapeCity.QuaveRen.Drawing.StringFormatEx.GetGenericTypographic, float.MaxValue, float.MaxValue);
                        minimumWidth = metrics.Width;
                        // Normal mode may wrap, so the content width comes from the multiline
                        // measure of the whole prepared text.
                        minimumContentWidth = TextLayoutHelper.MeasureMultilineWidth(RenderContext.MetricsProvider, text, font);
                    }
                    break;
            }
            return text;
        }
        /// <summary>
        /// Splits this box's text to fit width. The leading piece becomes startBox, and the
        /// remainder is returned as a new box, or null when nothing remains. success turns false
        /// only when a non-first box fits nothing.
        /// </summary>
        public override LayoutBox Split(float width, GrapeCity.QuaveRen.Drawing.FontInfo font, bool firstBox, out bool success, out LayoutBox startBox)
        {
            success = true;
            // When the container is an inline box, the margin at index 1 of decoration.Margins is
            // taken off the available width.
            var self = Container as LayoutBox;
            if (self != null && self.BoxKind == BoxType.Inline)
                width -= decoration.Margins[1];

            // Prepared fresh with firstBox, independently of the preparedText cache.
            var text = GetPreparedText(firstBox);
            string extraText = string.Empty;

            switch (whiteSpace)
            {
                case WhiteSpace.Pre:
                    {
                        // Pre breaks only at line ends, never on width, and drops the line end
                        // characters: two for a Windows end, one for a Unix end. For a
                        // 10-character text with a Windows end at 4, startBox gets indexes 0–3 and
                        // the remainder starts at 6. With no line end, the whole text stays in
                        // startBox.
                        int lastInd = TextLayoutHelper.FindNextWindowsLineEnd(0, text);
                        if (lastInd < 0 || lastInd > text.Length)
                        {
                            if (lastInd < 0)
                            {
                                lastInd = TextLayoutHelper.FindNextUnixLineEnd(0, text);
                                if (lastInd >= 0)
                                {
                                    if (text.Length > (lastInd + 1))
                                    {
                                        extraText = text.Substring(lastInd + 1);
                                    }
                                    text = text.Substring(0, lastInd);
                                    if (lastInd == 0)
                                        text = " ";
                                }
                            }
                        }
                        else
                        {
                            if (text.Length > (lastInd + 2))
                            {
                                extraText = text.Substring(lastInd + 2);
                            }
                            text = text.Substring(0, lastInd);
                            if (lastInd == 0)
                                text = " ";
                        }
                        break;
                    }
                case WhiteSpace.PreWrap:
                    {
                        // Length of the line end that was found, so the remainder skips exactly
                        // its characters.
                        int lastLineFeedIndLength = 2;
                        int lastLineFeedInd = TextLayoutHelper.FindNextWindowsLineEnd(0, text);
                        if (lastLineFeedInd < 0)
                        {
                            lastLineFeedInd = TextLayoutHelper.FindNextUnixLineEnd(0, text);
                            lastLineFeedIndLength = 1;
                        }

                        // lastInd is the index from GetFittingLength for width and the container's
                        // MaxSize. lastIndInString is passed out alongside it.
                        var lastInd = TextLayoutHelper.GetFittingLength(RenderContext.MetricsProvider, text, width, Container.MaxSize, font, out var lastIndInString);
                        var takeAll = true;

                        // The cut goes at the fitting index instead of the line end when there is
                        // no line end, or when lastIndInString is set and lastInd+1 lies before
                        // the line end. For example, a line end at 10 and lastInd 5 give 6 < 10,
                        // so the text breaks after index 5.
                        if (lastLineFeedInd == -1 || (lastIndInString && (lastInd + 1) < lastLineFeedInd))
                            takeAll = false;

                        if (takeAll)
                        {
                            if (lastLineFeedInd >= 0 && lastLineFeedInd <= text.Length)
                            {
                                if (text.Length > lastLineFeedInd + lastLineFeedIndLength)
                                {
                                    extraText = text.Substring(lastLineFeedInd + lastLineFeedIndLength);
                                }

                                if (lastLineFeedInd == 0)
                                    text = " ";
                                else
                                    text = text.Substring(0, lastLineFeedInd);
                            }
                        }
                        else
                        {
                            // The character at lastInd stays in the leading piece. The remainder
                            // starts right after it with no spaces trimmed.
                            if (lastInd >= 0 && lastInd < text.Length)
                            {
                                if (text.Length > lastInd + 1)
                                {
                                    extraText = text.Substring(lastInd + 1);
                                }

                                if (lastInd == 0)
                                    text = " ";
                                else
                                    text = text.Substring(0, lastInd + 1);
                            }
                            else if (lastInd < 0)
                            {
                                // Nothing fits. A first box keeps its whole text with success
                                // true. Any other box reports success false and still gets
                                // startBox with its whole text, with null returned.
                                if (firstBox)
                                    success = true;
                                else
                                    success = false;
                            }
                        }
                        break;
                    }
                // These modes are never split here: startBox receives the whole prepared text and
                // null is returned.
                case WhiteSpace.NoWrap:
                case WhiteSpace.PreLine:
                    break;
                case WhiteSpace.Normal:
                default:
                    {
                        int lastInd = TextLayoutHelper.GetFittingLength(RenderContext.MetricsProvider, text, width, Container.MaxSize, font, out var lastIndInString);
                        // No usable index. If lastIndInString is also false, a first box is cut at
                        // GetFirstLineLength and a later box fails with success false, keeping its
                        // text. If lastIndInString is true, the whole text stays in startBox.
                        if (lastInd < 0 || lastInd >= text.Length)
                        {
                            if (!lastIndInString)
                            {
                                if (firstBox)
                                {
                                    int ind = TextLayoutHelper.GetFirstLineLength(text, out lastIndInString);
                                    if (lastIndInString)
                                    {
                                        if (text.Length > ind)
                                        {
                                            // Leading whitespace of the remainder is trimmed. With
                                            // ind 0, the leading piece becomes a single space.
                                            extraText = text.Substring(ind).TrimStart();
                                            if (ind > 0)
                                                text = text.Substring(0, ind);
                                        }
                                        if (ind == 0)
                                            text = " ";
                                    }
                                    success = true;
                                }
                                else
                                    success = false;
                            }
                        }
                        else
                        {
                            // Separators after lastInd are skipped and kept by neither piece. With
                            // 6 characters, lastInd 1 and separators at 2 and 3, ind stops at 3,
                            // text keeps indexes 0–1 and the remainder starts at 4.
                            var ind = 1;
                            var st = lastInd;

                            while (((lastInd + ind) < text.Length) && (TextLayoutHelper.IsSpaceSeparator(text[lastInd + ind]))) ind++;

                            if (text.Length > (lastInd + ind))
                            {
                                extraText = text.Substring(lastInd + ind);
                            }
                            // st keeps the original lastInd. A fit at index 0 gives a single
                            // space.
                            if (st == 0)
                                text = " ";
                            else
                                text = text.Substring(0, lastInd + 1);
                        }
                        break;
                    }
            }

            if (!String.IsNullOrEmpty(text))
            {
                // Each piece becomes a new box over an UnboundTextContentRange for the same
                // element. Layout state is copied from this box before the piece's display text
                // and minimum widths are resolved.
                var txt = new UnboundTextContentRange(text, 0, text.Length, Content.Element);
                startBox = LayoutBox.Create(txt, Container, RenderContext);

                TextLayoutHelper.CopyLayoutState(startBox as TextBox2, this);

                (startBox as TextBox2).ResolveDisplayText(font);
            }
            else startBox = null;

            // Every branch that fills extraText also leaves text non-empty, so startBox exists
            // below.
            if (String.IsNullOrEmpty(extraText)) return null;
            else
            {
                // After state is copied from this box, the break flag on the side where the two
                // pieces meet is cleared. MeasureContent and GetTextRectangles read these flags to
                // place inline edges.
                startBox.HasForcedBreakAfter = false;
                var endBox = LayoutBox.Create(new UnboundTextContentRange(extraText, 0, extraText.Length, Content.Element), Container, RenderContext);

                TextLayoutHelper.CopyLayoutState(endBox as TextBox2, this);

                endBox.HasForcedBreakBefore = false;
                (endBox as TextBox2).ResolveDisplayText(font);
                // The remainder is handed back for the caller to place.
                return endBox;
            }
        }

        /// <summary>
        /// Uses the same mode-to-helper mapping as ResolveDisplayText, but passes firstBox through
        /// and never touches the preparedText cache.
        /// </summary>
        private string GetPreparedText(bool firstBox)
        {
            string text = string.Empty;
            switch (whiteSpace)
            {
                case WhiteSpace.Pre:
                    text = TextLayoutHelper.PrepareTextUnchanged(Text, firstBox);
                    break;
                case WhiteSpace.NoWrap:
                    text = TextLayoutHelper.PrepareTextWithBreaks(Text, firstBox);
                    break;
                case WhiteSpace.PreWrap:
                    text = TextLayoutHelper.PrepareTextPassThrough(Text, firstBox);
                    break;
                case WhiteSpace.PreLine:
                    text = TextLayoutHelper.PrepareTextWithTabs(Text, firstBox);
                    break;
                default:
                    text = TextLayoutHelper.PrepareTextWithNewlines(Text, firstBox);
                    break;
            }
            return text;
        }

        /// <summary>
        /// Resolves the display text, which fills the minimum widths on the first measure with a
        /// font. It then sizes that text and takes the baseline from the font metrics.
        /// </summary>
        protected override System.Drawing.SizeF MeasureContent(System.Drawing.SizeF maxSize)
        {
            SizeF size = SizeF.Empty;
            var style = ComputedStyle();
            var fontInfo = RenderContext.Resources.GetFontForStyle(style, Content.Element, PseudoState, RenderContext.MetricsProvider);

            var text = ResolveDisplayText(fontInfo);
            size = TextLayoutHelper.CalcStringSize(RenderContext.MetricsProvider, text, fontInfo);
            // Edge widths on the top-left and bottom-right sides, derived from decoration.
            SizeF paddingLeftRight = LayoutBox2.GetTopLeftOffset(decoration);
            SizeF padding = LayoutBox2.GetBottomRightOffset(decoration);
            Baseline = RenderContext.MetricsProvider.GetFontMetrics(fontInfo).BaseLine;
            // Edges are added only on sides flagged as forced breaks. Split clears the flags where
            // two pieces meet, so middle pieces of a split run get neither edge.
            if (BoxKind == BoxType.Inline && Container is LayoutBox && (Container as LayoutBox).BoxKind == BoxType.Inline)
            {
                if (HasForcedBreakBefore)
                    size.Width += paddingLeftRight.Width;
                if (HasForcedBreakAfter)
                    size.Width += padding.Width;
            }
            SetSize(size);
            return this.Size;
        }

        /// <summary>
        /// Returns the background rectangle and the text display rectangle. The box is centred
        /// vertically in the line height: line height 20 and box height 14 give breakHeight 3.
        /// </summary>
        private Tuple<System.Drawing.RectangleF, System.Drawing.RectangleF> GetTextRectangles(CssStyle style)
        {
            float breakHeight = 0;
            float maxHeight = LineBox.DetermineLineHeight(style, Content.Element, PseudoState);
            var height = Size.Height;
            if (maxHeight > height)
                breakHeight = (maxHeight - Size.Height) / 2;

            var box = new System.Drawing.RectangleF(Location.X, Location.Y + breakHeight, Size.Width, Size.Height);
            var background = new System.Drawing.RectangleF(box.X, box.Y, Size.Width, Size.Height);
            var display = new RectangleF(box.X, box.Y, Size.Width, Size.Height);
            // Inside an inline container, the background grows by the top and bottom border
            // widths, and the display area is inset on flagged sides.
            if (Container is LayoutBox && (Container as LayoutBox).BoxKind == BoxType.Inline)
            {
                var borders = new SideValues<float, float, float, float>(GetBorderWidth(BoxSide.Left), GetBorderWidth(BoxSide.Right), GetBorderWidth(BoxSide.Top), GetBorderWidth(BoxSide.Bottom));
                // Despite its name, paddings holds the margins read through GetMargin.
                var paddings = new SideValues<float, float, float, float>(GetMargin(BoxSide.Left), GetMargin(BoxSide.Right), GetMargin(BoxSide.Top), GetMargin(BoxSide.Bottom));

                background.Y -= borders.top;
                background.Height += borders.top + borders.bottom;

                // AllowsSplit decides which flag insets the left side: with it, the break before
                // does; without it, the break after does. The right inset mirrors this.
                if (AllowsSplit && HasForcedBreakBefore || !AllowsSplit && HasForcedBreakAfter)
                {
                    display.X += borders.left + paddings.left;
                    display.Width -= borders.left + paddings.left;
                }

                if ((AllowsSplit && HasForcedBreakAfter)
                    || (!AllowsSplit && HasForcedBreakBefore))
                {
                    display.Width -= borders.right + paddings.right;
                }
            }
            return new Tuple<System.Drawing.RectangleF, System.Drawing.RectangleF>(background, display);
        }
        /// <summary>
        /// Paints the background colour, inline borders and background image, then the text.
        /// Nothing is drawn when the computed style is null.
        /// </summary>
        public override void Draw(GrapeCity.QuaveRen.Drawing.GraphicsRenderContext context, RenderContent content)
        {
            var style = ComputedStyle();

            System.Diagnostics.Trace.TraceInformation("Drawing TextBox: " + this.ToString() + " in area " + new System.Drawing.RectangleF(this.Location, this.Size));
            if (style != null)
            {
                var bgColor = style.GetPropertyCssValue("background-color");
                var color = Color.Transparent;
                var fontColor = Color.Black;

                if (bgColor != null)
                {
                    color = LayoutBox2.ParseBackgroundColor(bgColor);
                }

                var fontColorCss = style.GetPropertyCssValue("color");
                if (fontColorCss != null)
                {
                    fontColor = LayoutBox2.ParseBackgroundColor(fontColorCss);
                    // An empty parsed colour starts a walk up the ancestors, resolving each
                    // parent's style. The walk stops when a colour is found or no styled element
                    // or parent remains.
                    if (fontColor.IsEmpty && Content != null && Content.Element != null)
                    {
                        XmlNode parentNode;
                        for (XmlNode node = Content.Element; node != null && fontColor.IsEmpty; node = parentNode)
                        {
                            StyledElement element = null;
                            element = StyleResolver.DetermineStyledElement(node);
                            if (element == null)
                            {
                                break;
                            }
                            parentNode = element.ParentNode;
                            if (parentNode == null)
                            {
                                break;
                            }
                            fontColorCss = StyleResolver.ResolveStyle(parentNode, GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css.PseudoSelectors.None).GetPropertyCssValue("color");
                            fontColor = LayoutBox2.ParseBackgroundColor(fontColorCss);
                        }
                    }
                    // A fully transparent or still empty colour falls back to black. When the
                    // style has no color value at all, black is kept as well.
                    if (fontColor.A == Color.Transparent.A || fontColor.IsEmpty)
                        fontColor = Color.Black;
                }

                var fontInfo = RenderContext.Resources.GetFontInfoForStyle(style, Content.Element, PseudoState, context.MetricsProvider);
                var direction = style.GetPropertyValue("direction");

                var rects = GetTextRectangles(style);
                var area = rects.Item1;
                var display = rects.Item2;

                // The background fill is skipped for fully transparent colours.
                if (color.A != Color.Transparent.A)
                    using (GrapeCity.QuaveRen.Drawing.BrushEx brush = context.Canvas.CreateSolidBrush(color))
                        context.Canvas.FillRectangle(brush, area);

                // Borders are painted only when both this box and its container are inline. The
                // background image only needs this box to be inline inside a LayoutBox container.
                if (BoxKind == BoxType.Inline && Container is LayoutBox)
                {
                    if ((Container as LayoutBox).BoxKind == BoxType.Inline)
                    {
                        // The painter receives AllowsSplit and both break flags, the same inputs
                        // GetTextRectangles uses for its insets.
                        var drawBorders = new BoxBorderPainter(decoration, area, context.Canvas, AllowsSplit, HasForcedBreakBefore, HasForcedBreakAfter);
                        drawBorders.ProcessDrawBorders();
                    }
                    if (!string.IsNullOrEmpty(BackgroundImageUrl))
                    {
                        var backSetting = TextLayoutHelper.ParseBackgroundRepeat(style.GetPropertyCssValue("background-repeat").CssText);
                        FrameRenderer.FillBackground(BorderRenderer2.GetImage(RenderContext.ImageService, BackgroundImageUrl), context.Canvas, area, backSetting);
                    }
                }
                System.Diagnostics.Trace.TraceInformation("Drawing Text '" + Text + "' at " + display);

                // Draws the full transformed Text, not the display text returned by
                // ResolveDisplayText.
                var strText = Text;
                if (context.MetricsProvider != null && !String.IsNullOrEmpty(strText))
                {
                    // On canvases that accept actions, text inside a LinkBox registers its
                    // hyperlink over the display rectangle, shifted by the parent's current
                    // offset.
                    if (context.Canvas is IDrawingCanvasEx && Container is LinkBox)
                    {
                        var offset = Container.Parent.CurrentOffset;
                        (context.Canvas as IDrawingCanvasEx).RenderAction(new HyperlinkAction2((Container as LinkBox).Href), new RectangleF(new PointF(offset.X + display.X, offset.Y + display.Y), display.Size), 0);
                    }
                    var stringFormat = GrapeCity.QuaveRen.Drawing.StringFormatEx.GetGenericTypographic;
                    // direction is compared case-insensitively, so "rtl" also turns on
                    // right-to-left drawing.
                    if (direction.Equals("RTL", StringComparison.InvariantCultureIgnoreCase))
                        stringFormat.FormatFlags = stringFormat.FormatFlags | GrapeCity.QuaveRen.Drawing.StringFormatFlagsEx.DirectionRightToLeft;
                    using (GrapeCity.QuaveRen.Drawing.BrushEx brush = context.Canvas.CreateSolidBrush(fontColor))
                        context.Canvas.DrawString(strText, fontInfo, brush, display, stringFormat);
                }
            }
        }

        /// <summary>
        /// After the base entries, adds the same display rectangle Draw uses as this box's
        /// interactive area.
        /// </summary>
        public override void FillInteractivityMap(GrapeCity.QuaveRen.Rendering.RenderingTree.Components.FormattedText.IHasActionsMap hasActionsMap, GrapeCity.QuaveRen.Extensibility.Layout.ILayoutArea area)
        {
            base.FillInteractivityMap(hasActionsMap, area);
            var rects = GetTextRectangles(ComputedStyle());
            var display = rects.Item2;
            AddInteractiveArea(hasActionsMap, area, display);
        }

        /// <summary>
        /// Returns false only when both the transformed Text and its preparation for firstBox are
        /// non-empty. Empty text, before or after preparation, returns true.
        /// </summary>
        internal override bool SplitIntoLines(bool firstBox)
        {
            if (String.IsNullOrEmpty(Text)) return true;
            if (!String.IsNullOrEmpty(GetPreparedText(firstBox))) return false;
            return true;
        }

        /// <summary>
        /// The BoxSide value is used directly as the array index, so each decoration array must
        /// hold an entry per side.
        /// </summary>
        private float GetBorderWidth(BoxSide side)
        {
            return decoration.BorderWidths[(int)side];
        }

        private float GetMargin(BoxSide side)
        {
            return decoration.Margins[(int)side];
        }

        #endregion Methods

        #region Enums (1) 

        /// <summary>
        /// Mirrors the CSS white-space values read in the constructor. Normal also stands for any
        /// missing or unrecognised value.
        /// </summary>
        private enum WhiteSpace
        {
            Normal,
            Pre,
            NoWrap,
            PreWrap,
            PreLine
        }

        #endregion Enums
    }
}
