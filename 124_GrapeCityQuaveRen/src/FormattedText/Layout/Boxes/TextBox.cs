/*
 * Lays out and paints one run of inline text taken from a styled XML element. The constructor
 * reads the CSS white-space and text-align values once. PrepareText then normalizes the text for
 * that white-space mode, caches it, and measures it to fill the minimum, minimum-content and
 * maximum-content widths. Split cuts the text at a given width into a box that fits and a box
 * holding the remainder, and prepares each new box at once. OnMeasure sizes the box from the
 * prepared text plus inline edge offsets, and Draw paints the background, borders, image,
 * hyperlink action and string in rectangles built by BuildBackAreas.
 */
using System;
using System.Drawing;
using System.Xml;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.FormattedText.Layout.Utils;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.Rendering.RenderingTree.Components.FormattedText;
using GrapeCity.QuaveRen.Rendering.RenderingTree.Components.FormattedText.Layout;

namespace GrapeCity.QuaveRen.FormattedText.Layout.Boxes
{
    /// <summary>
    /// An inline box for one text fragment; Split produces new TextBox instances for the pieces of
    /// a wrapped run instead of editing this one.
    /// </summary>
    internal class TextBox : Box
    {
        /// <summary>
        /// Unwrapped width of the text. Zero means "not measured yet", so PrepareText computes it
        /// on the first call that has a font.
        /// </summary>
        private float _maxContentWidth;

        /// <summary>
        /// Supplies the raw characters; the Text property applies text-transform on top of it.
        /// </summary>
        private TextContentRange mTextRange;
        /// <summary>
        /// Created on first use by the BoxInfo property; read for margin and border widths.
        /// </summary>
        private BoxInfo _boxInfo;

        /// <summary>
        /// Mirrors the CSS white-space keywords. Normal is the first member, so it is also the
        /// value a new box holds before the constructor sets anything.
        /// </summary>
        private enum WhiteSpace
        {
            Normal,
            Pre,
            NoWrap,
            PreWrap,
            PreLine
        };

        /// <summary>
        /// Assigned only in the constructor; stays Normal when the style is null or has no
        /// white-space value.
        /// </summary>
        private WhiteSpace _whiteSpace;
        /// <summary>
        /// Stays at the enum's default value when the style is null or has no text-align value.
        /// </summary>
        private TextAlign _textAlign;
        /// <summary>
        /// Width of the first piece that cannot be broken, such as the first word in normal mode.
        /// Zero works as the "not measured" marker, shared with _minContentWidth.
        /// </summary>
        private float _minWidth;
        /// <summary>
        /// Narrowest width the text can wrap to; in normal and pre-wrap modes this is the widest
        /// single string found in the text.
        /// </summary>
        private float _minContentWidth;
        /// <summary>
        /// White-space-processed text, always built with firstBox false. An empty result counts as
        /// uncached, so empty text is processed again on each call.
        /// </summary>
        private string _preparedText;

        /// <summary>
        /// Reads the computed style once; white-space and text-align are not re-read later, but
        /// Text, Draw and OnMeasure query the style again.
        /// </summary>
        public TextBox(TextContentRange textRange, IContainer container, CreateBoxContext context)
            : base(textRange, container, BoxType.Inline, context)
        {
            mTextRange = textRange;

            // Determine white-space status
            var style = ComputedStyle();
            FindBackgroungImage(style);

            if (style != null)
            {
                var ws = style.GetPropertyValue("white-space");
                if (!string.IsNullOrEmpty(ws))
                {
                    // Unrecognized keywords fall through to default, so a value such as
                    // "break-spaces" behaves as normal.
                    switch (ws)
                    {
                        case "pre":
                            _whiteSpace = WhiteSpace.Pre;
                            break;
                        case "pre-wrap":
                            _whiteSpace = WhiteSpace.PreWrap;
                            break;
                        case "pre-line":
                            _whiteSpace = WhiteSpace.PreLine;
                            break;
                        case "nowrap":
                            _whiteSpace = WhiteSpace.NoWrap;
                            break;
                        case "normal":
                        default:
                            _whiteSpace = WhiteSpace.Normal;
                            break;
                    }
                }

                var ta = style.GetPropertyValue("text-align");

                if (!string.IsNullOrEmpty(ta))
                {
                    // Any value other than right, center or justify, for example "start", is
                    // treated as left.
                    switch (ta)
                    {
                        case "right":
                            _textAlign = TextAlign.Right;
                            break;
                        case "center":
                            _textAlign = TextAlign.Center;
                            break;
                        case "justify":
                            _textAlign = TextAlign.Justify;
                            break;
                        case "left":
                        default:
                            _textAlign = TextAlign.Left;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Built lazily because it needs the computed style and a reference to this box.
        /// </summary>
        private BoxInfo BoxInfo
        {
            get
            {
                if (_boxInfo == null)
                {
                    _boxInfo = new BoxInfo(ComputedStyle(), this);
                }
                return _boxInfo;
            }
        }

        /// <summary>
        /// Lets callers outside this class test for normal wrapping without seeing the private
        /// enum.
        /// </summary>
        internal bool IsNormalWhiteSpace
        {
            get { return _whiteSpace == WhiteSpace.Normal; }
        }

        /// <summary>
        /// Applies text-transform to the range text. Capitalize upper-cases only the first
        /// character of the whole range, not every word: "hello world" becomes "Hello world". A
        /// zero-length range breaks out and returns the raw text. ToUpper and ToLower use the
        /// current culture.
        /// </summary>
        public string Text
        {
            get
            {
                if (mTextRange != null)
                {
                    var style = ComputedStyle();
                    var transform = style.GetPropertyValue("text-transform");

                    switch (transform)
                    {
                        case "capitalize":

                            if (mTextRange.TextLength == 1)
                            {
                                return mTextRange.Text.ToUpper();
                            }
                            else if (mTextRange.TextLength > 1)
                            {
                                return mTextRange.Text.Substring(0, 1).ToUpper() +
                                       mTextRange.Text.Substring(1);
                            }
                            break;

                        case "uppercase":

                            return mTextRange.Text.ToUpper();

                        case "lowercase":

                            return mTextRange.Text.ToLower();
                    }
                }

                return mTextRange.Text;
            }
        }

        /// <summary>
        /// Set as a side effect of PrepareText; stays zero until PrepareText runs with a non-null
        /// font.
        /// </summary>
        public override float MinimumWidth => _minWidth;

        /// <inheritdoc />
        public override float MinimumContentWidth => _minContentWidth;

        /// <inheritdoc />
        public override float MaximumContentWidth => _maxContentWidth;

        /// <summary>
        /// Returns the text this box will draw and measure, and fills the width fields the first
        /// time a font is supplied. Each branch caches the processed text in _preparedText and then
        /// picks the piece whose width decides how narrow the box may get. Later calls return the
        /// cached text and skip measuring while the widths are non-zero.
        /// </summary>
        internal string PrepareText(FontInfo font)
        {
            string text;
            switch (_whiteSpace)
            {
                case WhiteSpace.Pre:
                    // The same _preparedText cache serves every mode, which is safe because the
                    // mode never changes after construction.
                    if (string.IsNullOrEmpty(_preparedText))
                        _preparedText = TextHelper.ProcessPreWhiteSpace(Text, false);

                    text = _preparedText;

                    // find first <br/> if any
                    {
                        // In pre mode only the first line is kept: the text up to the first break
                        // marker, or failing that the first line feed. "ab\ncd" yields "ab". A
                        // break at index 0 gives a single space so the measured line has a width.
                        int i = TextHelper.NextLineBreakChar(0, text);
                        if (i >= 0 && i <= text.Length)
                        {
                            text = text.Substring(0, i);
                            if (i == 0)
                                text = " ";
                        }
                        else if (i < 0)
                        {
                            i = TextHelper.NextLineFeedChar(0, text);
                            if (i >= 0)
                            {
                                text = text.Substring(0, i);
                                if (i == 0)
                                    text = " ";
                            }
                        }
                    }
                    // Preformatted text cannot wrap, so the minimum, minimum-content and
                    // maximum-content widths are all the width of that first line.
                    if (_minContentWidth == 0 && font != null)
                    {
                        var size = Context.MetricsProvider.MeasureString(font, text, StringFormatEx.GetGenericTypographic, float.MaxValue, float.MaxValue);
                        _minWidth = size.Width;
                        _minContentWidth = _minWidth;
                    }
                    if (_maxContentWidth == 0 && font != null)
                    {
                        _maxContentWidth = _minContentWidth;
                    }
                    return text;
                // No-wrap text is one unbreakable line; its full width is both the minimum and the
                // maximum.
                case WhiteSpace.NoWrap:
                    if (string.IsNullOrEmpty(_preparedText))
                        _preparedText = TextHelper.ProcessNoWrapWhiteSpace(Text, false);

                    // Store time processed text.
                    text = _preparedText;
                    string returnText = text;

                    if (_minContentWidth == 0 && font != null)
                    {
                        var size = Context.MetricsProvider.MeasureString(font, text, StringFormatEx.GetGenericTypographic, float.MaxValue, float.MaxValue);
                        _minWidth = size.Width;
                        _minContentWidth = _minWidth;
                    }

                    if (_maxContentWidth == 0.0f && font != null)
                    {
                        _maxContentWidth = _minContentWidth;
                    }

                    return returnText;
                case WhiteSpace.PreWrap:
                    if (string.IsNullOrEmpty(_preparedText))
                        _preparedText = TextHelper.ProcessPreWrapWhiteSpace(Text, false);

                    // Store time both processed text and return text.
                    text = _preparedText;
                    string retText = text;
                    // A break marker takes priority; a plain line feed is looked up only when no
                    // marker exists.
                    int breakByLineBreakIndex = TextHelper.NextLineBreakChar(0, text);
                    if (breakByLineBreakIndex < 0)
                    {
                        breakByLineBreakIndex = TextHelper.NextLineFeedChar(0, text);
                    }

                    // hasOnlyBreakingChars is reported by the helper together with the first split
                    // position and changes which cut point is used below.
                    int firstNonBreakCharIndex = TextHelper.DetermineFirstSplitIndex(text, out var hasOnlyBreakingChars);
                    bool processIfTextHasBreakChars = true;

                    // Picks the cut rule. With no forced break and the helper flag set, or with a
                    // forced break placed after the first split point while the flag is set, the
                    // measured piece ends at the first split point instead of the forced break.
                    if (breakByLineBreakIndex == -1)
                    {
                        if (hasOnlyBreakingChars)
                        {
                            processIfTextHasBreakChars = false;
                        }
                    }
                    else if (hasOnlyBreakingChars && firstNonBreakCharIndex < breakByLineBreakIndex)
                    {
                        processIfTextHasBreakChars = false;
                    }

                    // retText is shortened only here, so in pre-wrap mode the returned text stops
                    // at the first forced break. The non-break branch below shortens just the
                    // measured piece.
                    if (processIfTextHasBreakChars)
                    {
                        // Process the text if it has breaking chars
                        if (breakByLineBreakIndex >= 0 && breakByLineBreakIndex <= text.Length)
                        {
                            if (breakByLineBreakIndex == 0)
                            {
                                text = " ";
                            }
                            else
                            {
                                text = text.Substring(0, breakByLineBreakIndex);
                                retText = text;
                            }
                        }
                    }
                    else
                    {
                        // Process the text if it only has a non breaking chars
                        if (firstNonBreakCharIndex >= 0 && firstNonBreakCharIndex < text.Length)
                        {
                            // A split point at index 0 means the text starts with a breaking
                            // character, so a single space stands in for the measured piece.
                            if (firstNonBreakCharIndex == 0)
                            {
                                text = " ";
                            }
                            else
                            {
                                text = text.Substring(0, firstNonBreakCharIndex);
                            }
                        }
                    }

                    // _minWidth is the width of the measured prefix, while _minContentWidth is the
                    // widest string the helper finds in the returned text; the maximum is then set
                    // equal to the minimum.
                    if (_minContentWidth == 0 && font != null)
                    {
                        var size = Context.MetricsProvider.MeasureString(font, text, StringFormatEx.GetGenericTypographic, float.MaxValue, float.MaxValue);
                        _minWidth = size.Width;
                        _minContentWidth = TextHelper.DetermineLargestString(Context.MetricsProvider, retText, font);
                    }

                    if (_maxContentWidth == 0.0f && font != null)
                    {
                        _maxContentWidth = _minContentWidth;
                    }

                    return retText;
                // Pre-line text is measured as one whole string, so its three width fields all
                // match.
                case WhiteSpace.PreLine:
                    if (string.IsNullOrEmpty(_preparedText))
                        _preparedText = TextHelper.ProcessPreLineWhiteSpace(Text, false);

                    // Store time processed text.
                    text = _preparedText;
                    returnText = text;

                    if (_minContentWidth == 0 && font != null)
                    {
                        var size = Context.MetricsProvider.MeasureString(font, text, StringFormatEx.GetGenericTypographic, float.MaxValue, float.MaxValue);
                        _minWidth = size.Width;
                        _minContentWidth = _minWidth;
                    }

                    if (_maxContentWidth == 0.0f && font != null)
                    {
                        _maxContentWidth = _minContentWidth;
                    }

                    return returnText;
                case WhiteSpace.Normal:
                default:
                    if (string.IsNullOrEmpty(_preparedText))
                        _preparedText = TextHelper.ProcessNormalWhiteSpace(Text, false);

                    // Store time both processed text and return text.
                    text = _preparedText;
                    string result = text;

                    // Text might have a leading whitespace which we would like to skip (yet keep in box text).
                    int index = TextHelper.DetermineFirstSplitIndex(text, out _);
                    // Only the leading word is measured for _minWidth. With "one two" and a split
                    // index just past "one", the measured piece is "one" while result keeps "one
                    // two".
                    if (index >= 0 && index < text.Length)
                    {
                        if (index == 0)
                        {
                            text = " ";
                        }
                        else
                        {
                            text = text.Substring(0, index);
                        }
                    }

                    // _minWidth comes from the leading piece; _minContentWidth is the widest
                    // string inside the full text, the narrowest width this box can wrap to.
                    if (_minContentWidth == 0 && font != null)
                    {
                        var size = Context.MetricsProvider.MeasureString(font, text, StringFormatEx.GetGenericTypographic, float.MaxValue, float.MaxValue);
                        _minWidth = size.Width;
                        _minContentWidth = TextHelper.DetermineLargestString(Context.MetricsProvider, result, font);
                    }

                    // In normal mode the maximum is the width of the whole unwrapped text, unlike
                    // the other modes, which copy the minimum.
                    if (_maxContentWidth == 0 && font != null)
                    {
                        var size = Context.MetricsProvider.MeasureString(font, result, StringFormatEx.GetGenericTypographic, float.MaxValue, float.MaxValue);
                        _maxContentWidth = size.Width;
                    }

                    return result;
            }
        }

        /// <summary>
        /// Cuts the text so that a first piece fits in width. The fitting piece comes back through
        /// startBox; the remainder is returned as a new box, or null when nothing is left. success
        /// false tells the caller that nothing fits on a line that is not the first.
        /// </summary>
        public override Box Split(float width, FontInfo font, bool firstBox, out bool success, out Box startBox)
        {
            startBox = null;
            success = true;

            // Inside an inline parent the margin entry at index 1 is taken off the available
            // width, so that margin still fits on the line.
            if (Container is Box &&
                ((Box)Container).Type == BoxType.Inline)
            {
                width = width - BoxInfo.MarginWidths[1];
            }

            // Processed again with the firstBox flag rather than read from _preparedText, which
            // was built with firstBox false.
            string splitText = GetTextToSplit(firstBox);
            string unusedText = string.Empty;

            switch (_whiteSpace)
            {
                case WhiteSpace.Pre:
                    {
                        // Pre mode cuts only at explicit breaks, never at width. Two characters
                        // are skipped after a break marker and one after a line feed, so "ab\ncd"
                        // splits into "ab" and "cd".
                        int index = TextHelper.NextLineBreakChar(0, splitText);
                        if (index >= 0 && index <= splitText.Length)
                        {
                            // split <br/> splitText if any
                            if (splitText.Length > index + 2)
                            {
                                unusedText = splitText.Substring(index + 2);
                            }
                            splitText = splitText.Substring(0, index);
                            if (index == 0)
                                splitText = " ";
                        }
                        else if (index < 0)
                        {
                            index = TextHelper.NextLineFeedChar(0, splitText);
                            if (index >= 0)
                            {
                                // split <br/> splitText if any
                                if (splitText.Length > index + 1)
                                {
                                    unusedText = splitText.Substring(index + 1);
                                }
                                splitText = splitText.Substring(0, index);
                                if (index == 0)
                                    splitText = " ";
                            }
                        }
                    }
                    break;
                case WhiteSpace.PreWrap:
                    {
                        // skipCount is the length of the break sequence to drop from the
                        // remainder: 2 for a break marker, 1 for a line feed.
                        int skipCount = 2;
                        int index = TextHelper.NextLineBreakChar(0, splitText);
                        if (index < 0)
                        {
                            index = TextHelper.NextLineFeedChar(0, splitText);
                            skipCount = 1;
                        }

                        // actualIndex is the last character index that fits in width. The helper
                        // may also rewrite splitText through the ref parameter, so all later
                        // indexes refer to the rewritten string.
                        int actualIndex = TextHelper.DetermineSplitIndex(Context.MetricsProvider, ref splitText, width, font, firstBox, out var carryAtTheEnd);
                        bool processIfTextHasBreakChars = true;

                        // A width cut wins when there is no forced break, or when the helper flag
                        // is set and the width limit falls before the forced break; otherwise the
                        // text is cut at the forced break.
                        if (index == -1)
                        {
                            processIfTextHasBreakChars = false;
                        }
                        else if (carryAtTheEnd && actualIndex + 1 < index)
                        {
                            processIfTextHasBreakChars = false;
                        }

                        if (processIfTextHasBreakChars)
                        {
                            if (index >= 0 && index <= splitText.Length)
                            {
                                if (splitText.Length > index + skipCount)
                                {
                                    unusedText = splitText.Substring(index + skipCount);
                                }

                                if (index == 0)
                                {
                                    splitText = " ";
                                }
                                else
                                {
                                    splitText = splitText.Substring(0, index);
                                }
                            }
                        }
                        else
                        {
                            // A width cut keeps the character at actualIndex in the first piece,
                            // which is why the remainder starts at actualIndex + 1.
                            if (actualIndex >= 0 && actualIndex < splitText.Length)
                            {
                                if (splitText.Length > actualIndex + 1)
                                {
                                    unusedText = splitText.Substring(actualIndex + 1);
                                }
                                if (actualIndex == 0)
                                {
                                    splitText = " ";
                                }
                                else
                                {
                                    splitText = splitText.Substring(0, actualIndex + 1);
                                }
                            }
                            else
                            {
                                // A negative index means nothing fits. On the first box of a line
                                // the text is accepted anyway; on a later box success becomes
                                // false so the caller can move the text to the next line.
                                if (actualIndex < 0)
                                {
                                    if (firstBox)
                                    {
                                        success = true;
                                    }
                                    else
                                    {
                                        success = false;
                                    }
                                }
                            }
                        }
                    }
                    break;
                // No-wrap and pre-line text is never cut here: the whole processed text becomes
                // startBox, and null is returned.
                case WhiteSpace.NoWrap:
                case WhiteSpace.PreLine:
                    break;
                case WhiteSpace.Normal:
                default:
                    {
                        // Normal mode cuts at the last break point that fits in width, given back
                        // as an index into splitText.
                        int index = TextHelper.DetermineSplitIndex(Context.MetricsProvider, ref splitText, width, font, firstBox, out var hasOnlyBreakingChars);
                        if (index < 0 || index >= splitText.Length)
                        {
                            if (!hasOnlyBreakingChars)
                            {
                                if (firstBox)
                                {
                                    // When nothing fits and this is the first box on the line, the
                                    // text is cut at its first break point instead, so at least
                                    // the first word is placed even if it overflows.
                                    index = TextHelper.DetermineFirstSplitIndex(splitText, out hasOnlyBreakingChars);
                                    if (hasOnlyBreakingChars)
                                    {
                                        if (splitText.Length > index)
                                        {
                                            // Leading whitespace is trimmed from the remainder so
                                            // the next line does not start with a space.
                                            unusedText = splitText.Substring(index).TrimStart();
                                            if (index > 0)
                                            {
                                                splitText = splitText.Substring(0, index);
                                            }
                                        }
                                        if (index == 0)
                                            splitText = " ";
                                    }

                                    success = true;
                                }
                                else
                                {
                                    success = false;
                                }
                            }
                        }
                        else
                        {
                            // Next box is splitText from next non-breaking char.
                            int nextNonBreakingCharIndex = 1;
                            // Skips the run of breaking characters after the cut point, so in "one
                            // two" cut after "one" the remainder starts at "two".
                            while (index + nextNonBreakingCharIndex < splitText.Length && TextHelper.IsBreakChar(splitText[index + nextNonBreakingCharIndex]))
                                nextNonBreakingCharIndex++;
                            // When the helper flag is set, the remainder starts at the first
                            // non-breaking character after the cut.
                            if (splitText.Length > index + nextNonBreakingCharIndex)
                            {
                                unusedText = hasOnlyBreakingChars
                                    ? splitText.Substring(index + nextNonBreakingCharIndex)
                                    : splitText;
                            }

                            // Current box is splitText up to next breaking char.
                            splitText = splitText.Substring(0, index + 1);
                        }
                    }
                    break;
            }

            // Each piece becomes a fresh box over an unbound range, takes this box's settings
            // through CopyProperties, and is prepared at once so its width fields are set before
            // layout uses them.
            if (!string.IsNullOrEmpty(splitText))
            {
                UnboundTextContentRange range = new UnboundTextContentRange(splitText, 0, splitText.Length, Content.Element);
                startBox = Create(range, Container, Context);
                TextHelper.CopyProperties(startBox as TextBox, this);
                (startBox as TextBox).PrepareText(font);
            }

            if (!string.IsNullOrEmpty(unusedText))
            {
                // The fitting piece is no longer the last fragment and the remainder is not the
                // first, so OnMeasure and Draw put the left edge only on the first piece and the
                // right edge only on the last.
                startBox.IsLastBoxOfInlineElement = false;
                UnboundTextContentRange range = new UnboundTextContentRange(unusedText, 0, unusedText.Length, Content.Element);
                Box unusedBox = Create(range, Container, Context);
                TextHelper.CopyProperties(unusedBox as TextBox, this);
                unusedBox.IsFirstBoxOfInlineElement = false;
                (unusedBox as TextBox).PrepareText(font);
                return unusedBox;
            }

            // Null means the whole text went into startBox.
            return null;
        }

        /// <summary>
        /// Runs the mode's white-space processing on the current Text on every call, with no
        /// caching; firstBox is passed through to the helper.
        /// </summary>
        private string GetTextToSplit(bool firstBox)
        {
            string result = string.Empty;

            switch (_whiteSpace)
            {
                case WhiteSpace.Pre:
                    result = TextHelper.ProcessPreWhiteSpace(Text, firstBox);
                    break;
                case WhiteSpace.NoWrap:
                    result = TextHelper.ProcessNoWrapWhiteSpace(Text, firstBox);
                    break;
                case WhiteSpace.PreWrap:
                    result = TextHelper.ProcessPreWrapWhiteSpace(Text, firstBox);
                    break;
                case WhiteSpace.PreLine:
                    result = TextHelper.ProcessPreLineWhiteSpace(Text, firstBox);
                    break;
                case WhiteSpace.Normal:
                default:
                    result = TextHelper.ProcessNormalWhiteSpace(Text, firstBox);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Measures the prepared text with the font resolved from the style, then widens the result
        /// by the inline parent's edge offsets.
        /// </summary>
        protected override SizeF OnMeasure(SizeF maxSize)
        {
            SizeF size = SizeF.Empty;

            var style = ComputedStyle();
            var font = Context.Resources.GetFontForStyle(style, Content.Element, this.PseudoSelectors, Context.MetricsProvider, Context.DefaultFont);

            // Also fills the width fields as a side effect when they are still zero.
            string text = PrepareText(font);

            size = TextHelper.CalcStringSize(Context.MetricsProvider, text, font);

            // The baseline comes from the font metrics, so text boxes with the same font share a
            // baseline on a line.
            Baseline = Context.MetricsProvider.GetFontMetrics(font).BaseLine;

            // add offsets for border and margin
            if (Type == BoxType.Inline &&
                Container is Box &&
                ((Box)Container).Type == BoxType.Inline)
            {
                // Edge offsets belong only to the outer fragments: a span wrapped over three lines
                // gets its left offset on the first fragment and its right offset on the last, and
                // the middle fragment gets neither.
                if (IsFirstBoxOfInlineElement)
                {
                    SizeF topLeftOffset = ContainingBlock.CalculateTopLeftOffset(BoxInfo);
                    size.Width += topLeftOffset.Width;
                }

                if (IsLastBoxOfInlineElement)
                {
                    SizeF rightBottomOffset = ContainingBlock.CalculateRightBottomOffset(BoxInfo);
                    size.Width += rightBottomOffset.Width;
                }
            }

            // SetSize may apply its own limits, so the value returned is read back from base.Size
            // rather than the local size.
            SetSize(size);
            return base.Size;
        }

        /// <summary>
        /// Force to update the box size ignoring other restrictions.
        /// </summary>
        /// <param name="boxSize">The box size to set.</param>
        internal void SetTextBoxSize(SizeF boxSize)
        {
            SetSize(boxSize);
        }

        /// <summary>
        /// Returns two rectangles. Item1 is the background area, grown upward and downward by the
        /// top and bottom border widths. Item2 is the text area, narrowed on the fragment's outer
        /// edges by border plus margin. Both rectangles are first moved down to center the box
        /// within the line height.
        /// </summary>
        Tuple<RectangleF, RectangleF>  BuildBackAreas(ICssStyleDeclaration style)
        {
            float GetBorderWidth(BoxSide side)
            {
                return BoxInfo.BorderWidths[(int)side];
            }

            float GetMarginWidth(BoxSide side)
            {
                return BoxInfo.MarginWidths[(int)side];
            }

            float offsetDY = 0;
            // Centers the box vertically inside the line: with a line height of 20 and a box
            // height of 14, offsetDY is 3.
            float blockCorrectedHeight = LineBox.DetermineLineHeight(style, Content.Element, this.PseudoSelectors);
            if (blockCorrectedHeight > Size.Height)
            {
                offsetDY = (blockCorrectedHeight - Size.Height) / 2.0f;
            }

            RectangleF rectangle =
                new RectangleF(Location.X, Location.Y + offsetDY, Size.Width, Size.Height);

            RectangleF backRectangleHeight = new RectangleF(rectangle.X, rectangle.Y, Size.Width, Size.Height);
            RectangleF backRectangle = new RectangleF(rectangle.X, rectangle.Y, Size.Width, Size.Height);

            if (Container is Box && ((Box)Container).Type == BoxType.Inline)
            {
                // Despite the name, these values are the border widths from BoxInfo.
                var padding = (
                 top: GetBorderWidth(BoxSide.Top), right: GetBorderWidth(BoxSide.Right),
                 bottom: GetBorderWidth(BoxSide.Bottom), left: GetBorderWidth(BoxSide.Left));

                var margins = (
                    top: GetMarginWidth(BoxSide.Top), right: GetMarginWidth(BoxSide.Right),
                    bottom: GetMarginWidth(BoxSide.Bottom), left: GetMarginWidth(BoxSide.Left));


                backRectangleHeight.Y -= padding.top;
                backRectangleHeight.Height += padding.top + padding.bottom;

                // In left-to-right text the first fragment carries the left edge; in right-to-left
                // text the last fragment does.
                if ((LeftToRight && IsFirstBoxOfInlineElement) ||
                    (!LeftToRight && IsLastBoxOfInlineElement))
                {
                    backRectangle.X += padding.left + margins.left;
                    backRectangle.Width -= padding.left + margins.left;
                }

                if ((LeftToRight && IsLastBoxOfInlineElement) ||
                    (!LeftToRight && IsFirstBoxOfInlineElement))
                {
                    backRectangle.Width -= padding.right + margins.right;
                }
            }

            return new Tuple<RectangleF, RectangleF>(backRectangleHeight, backRectangle);
        }

        /// <inheritdoc />
        public override void Draw(GraphicsRenderContext context, IBoxStatusContext content)
        {
            // Paints in order: background color, inline borders, background image, hyperlink
            // action, then the text, so later layers cover earlier ones.
            var style = ComputedStyle();

            if (style != null)
            {
                var valueX = style.GetPropertyCssValue("background-color");
                // When no background color is given nothing is filled; when no color property is
                // present the text is black.
                Color backColor = Color.Transparent, foreColor = Color.Black;

                if (valueX != null)
                {
                    backColor = ContainingBlock.ColorFromCss(valueX);
                }

                var valueY = style.GetPropertyCssValue("color");

                if (valueY != null)
                {
                    foreColor = ContainingBlock.ColorFromCss(valueY);

                    // An empty resolved color starts a walk up the styled ancestors, resolving
                    // each parent's color until one gives a non-empty value or the tree ends.
                    if (foreColor.IsEmpty && Content != null && Content.Element != null)
                    {
                        XmlNode ownerNode = Content.Element;

                        while (ownerNode != null && foreColor.IsEmpty)
                        {
                            CssXmlElement styledElement = StyleManager.DetermineStyledElement(ownerNode);
                            if (styledElement == null)
                            {
                                break;
                            }

                            XmlNode parentDomNode = styledElement.ParentNode;
                            if (parentDomNode == null)
                            {
                                break;
                            }
                            valueY = StyleManager.ResolveStyle(parentDomNode, PseudoSelectors.None, true).GetPropertyCssValue("color");
                            foreColor = ContainingBlock.ColorFromCss(valueY);
                            ownerNode = parentDomNode;
                        }
                    }

                    // A color whose alpha equals that of Transparent, or one still empty, would
                    // draw invisible text, so black is used instead.
                    if ((foreColor.A == Color.Transparent.A) || foreColor.IsEmpty)
                    {
                        foreColor = Color.Black;
                    }
                }

                var font = Context.Resources.GetFontForStyle(style, Content.Element, this.PseudoSelectors, Context.MetricsProvider, Context.DefaultFont);

                var direction = style.GetPropertyValue("direction");

                var areaTuple = BuildBackAreas(style);
                var backRectangleHeight = areaTuple.Item1;
                var backRectangle = areaTuple.Item2;

                // The fill covers Item1, the background area including the vertical border
                // extension, not just the text rectangle.
                if (backColor.A != Color.Transparent.A)
                {
                    using (var brush = context.Canvas.CreateSolidBrush(backColor))
                    {
                        context.Canvas.FillRectangle(brush, backRectangleHeight);
                    }
                }

                // Borders and the background image are drawn only for inline text; borders also
                // require the parent box to be inline.
                if (Type == BoxType.Inline && Container is Box)
                {
                    if (((Box)Container).Type == BoxType.Inline)
                    {
                        var borderManager = new
                            DrawBordersManager(BoxInfo, backRectangleHeight, context.Canvas, LeftToRight, IsFirstBoxOfInlineElement, IsLastBoxOfInlineElement);
                        borderManager.ProcessDrawBorders();
                    }
                    if (!string.IsNullOrEmpty(BackgroundImage))
                    {
                        var imageLocatorService = Context.ImageService;
                        var backgroundRepeat = TextHelper.ParseBackgroundRepeat(style.GetPropertyCssValue("background-repeat").CssText);
                        GraphicalUtils.FillBackground(FormattedText.Layout.Utils.DrawingHelper.GetImage(imageLocatorService, BackgroundImage), context.Canvas, backRectangleHeight, backgroundRepeat, (ITextMetricsProvider)null, (ResourceLocator)null);
                    }
                }

                string text = Text;
                if (Context.MetricsProvider != null && !string.IsNullOrEmpty(text))
                {
                    // Only report canvases receive a hyperlink action, placed over the text
                    // rectangle on the current page.
                    if (context.Canvas is IReportDrawingCanvas canvas)
                    {
                        var container = Container as HyperLinkBox;
                        if (container != null)
                        {
                            canvas.RenderAction(new HyperLinkActionImpl(container.Href), backRectangle, content.CurrentPageNumber);
                        }
                    }

                    StringFormatEx format = StringFormatEx.GetGenericTypographic;
                    // Right-to-left layout is turned on when direction equals "rtl", compared
                    // without regard to case.
                    format.IsRightToLeft = direction.Equals("RTL", StringComparison.InvariantCultureIgnoreCase);

                    if (_textAlign == TextAlign.Center)
                    {
                        format.Alignment = StringAlignmentEx.Center;
                    }
                    else if (_textAlign == TextAlign.Left)
                    {
                        format.Alignment = StringAlignmentEx.Near;
                    }
                    else if (_textAlign == TextAlign.Right)
                    {
                        format.Alignment = StringAlignmentEx.Far;
                    }
                    else if (_textAlign == TextAlign.Justify)
                    {
                        // Justification is applied only in normal white-space mode; for other
                        // modes the alignment stays as GetGenericTypographic provides it.
                        if (_whiteSpace == WhiteSpace.Normal)
                        {
                            format.Alignment = StringAlignmentEx.Justify;
                            format.TextJustify = TextJustify.DistributeAllLines;
                        }
                    }

                    using (var brush = context.Canvas.CreateSolidBrush(foreColor))
                    {
                        context.Canvas.DrawString(text, font, brush, backRectangle, format);
                    }

                }
            }
        }
        /// <summary>
        /// Records interactive areas using the same text rectangle Draw uses, moved by the given
        /// offset.
        /// </summary>
        public override void FillInteractivityMap(IHasActionsMap hasActionsMap, ILayoutArea area, PointF offset)
        {
            base.FillInteractivityMap(hasActionsMap, area, offset);
            var backRectangle = BuildBackAreas(ComputedStyle()).Item2;
            var offsetRect = new RectangleF(backRectangle.Location.X + offset.X, backRectangle.Location.Y + offset.Y, backRectangle.Width, backRectangle.Height);
            HandleInteractivity(hasActionsMap, area, offsetRect);
        }
        /// <summary>
        /// Empty when the raw text is empty or when white-space processing for this position
        /// removes every character.
        /// </summary>
        internal override bool IsEmpty(bool firstBox)
        {
            if (string.IsNullOrEmpty(Text))
            {
                return true;
            }

            if (string.IsNullOrEmpty(GetTextToSplit(firstBox)))
            {
                return true;
            }

            return false;
        }
    }
}
