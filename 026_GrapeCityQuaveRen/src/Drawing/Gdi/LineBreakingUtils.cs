using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Text;
using GrapeCity.QuaveRen.Core.Drawing.Gdi.Canvases;
using GrapeCity.QuaveRen.Drawing.Gdi.Tools;

namespace GrapeCity.QuaveRen.Drawing.Gdi
{
    public static class LineBreakingUtils
    {
        #region constants
        private const float TwipsPerPoint = 20f;
        private const float TwipsPerInch = 1440f;
        #endregion

        #region thread initializations

        // this single-thread attribute allows a per thread specific data instance to be created
        [ThreadStatic]
        static System.Drawing.Graphics _measurer;

        /// <summary>
        /// This method will create a new Graphics object for every requesting thread and if the thread
        /// already has a valid instance of this object, it will returns it.
        /// </summary>
        /// <returns>a instance of the Graphics object.</returns>
        static System.Drawing.Graphics EnsureGraphicsInitialized() => _measurer ??= SafeGraphics.CreateReferenceGraphics();

        #endregion

        /// <summary>
        /// For the required <see cref="FontInfo"></see> and bounds <see cref="SizeF"/>,
        /// breaks the given text into lines based on its caculated required width using the Report's measuring provider.
        /// </summary>
        /// <param name="text">The text to be broken into lines.</param>
        /// <param name="metricsProvider">The <see cref="ITextMetricsProvider"/> with which to get fonts and measure strings.</param>
        /// <param name="format">The string format to use for line breaking.</param>
        /// <param name="fontInfo">The <see cref="FontInfo"></see> with which to calculate line breaks.</param>
        /// <param name="bounds">The area in which to wrap the text.</param>
        /// <returns>The string's lines broken from the given bounds.</returns>
        public static IEnumerable<Line> BreakLines(string text, ITextMetricsProvider metricsProvider, StringFormatEx format, FontInfo fontInfo, SizeF bounds)
        {
            if (text == null)
                yield break;

            if (text == string.Empty)
            {
                yield return new Line();
                yield break;
            }

            var lineSpacing = format.LineSpacing;
            var characterSpacing = format.CharacterSpacing;
            var hasTabs = text.Contains("\t");
            if (lineSpacing != 0f || characterSpacing != 0f || format.IsJustified || hasTabs)
            {
                // The engine result is copied into a list before the first line is handed out, so
                // the whole layout, and the font disposal in its finally block, completes before
                // the caller sees anything.
                foreach (var line in new List<Line>(BreakLinesInternal(text, metricsProvider, format, fontInfo, bounds)))
                    yield return line;
                yield break;
            }

            var vertical = (format.FormatFlags & StringFormatFlagsEx.DirectionVertical) != 0;
            var lineHeight = metricsProvider.GetFontMetrics(fontInfo).LineSpacing + lineSpacing;
            var lineLimit = (format.FormatFlags & StringFormatFlagsEx.LineLimit) == StringFormatFlagsEx.LineLimit;
            var availableHeight = vertical ? bounds.Width : bounds.Height;
            if (0f < availableHeight && availableHeight < float.MaxValue && lineLimit)
            {
                // Worked example: a height of 1000 twips with a line height of 276 gives 3.62,
                // plus 0.1 is 3.72, which rounds to 4 lines. The added 0.1 lets a line that is
                // almost whole count as a full line.
                var linesCount = System.Convert.ToInt32(Math.Round((availableHeight + lineSpacing) / lineHeight + 0.1, MidpointRounding.AwayFromZero));
                var currentHeight = vertical ? bounds.Width : bounds.Height;
                // The box only grows, to the height of the rounded line count, so the last line
                // that nearly fits is not dropped by the line limit; delta is never negative.
                var delta = Math.Max(currentHeight, linesCount * lineHeight - lineSpacing) - currentHeight;
                // In vertical text the line stack runs along the width, so the extra room goes to
                // the width and the height is left as it is.
                bounds = new SizeF(vertical ? bounds.Width + delta : bounds.Width, vertical ? bounds.Height : bounds.Height + delta);
            }

            foreach (var line in GetLines(text, metricsProvider, fontInfo, format, bounds, vertical))
            {
                if (string.IsNullOrEmpty(line.Text))
                {
                    // An empty line always ends its paragraph, so it is never justified.
                    yield return new Line(string.Empty, true);
                    continue;
                }

                var lineText = line.Text.Trim('\r');
                // Without justification every line counts as the end of a paragraph.
                var isLast = !format.IsJustified || line.IsLast;
                yield return new Line(lineText, isLast);
            }
        }

        /// <summary>
        /// For the required <see cref="FontInfo"></see> and bounds <see cref="SizeF"/>,
        /// breaks the given text into lines based on its caculated required width using the Report's measuring provider.
        /// </summary>
        /// <param name="text">The text to be broken into lines.</param>
        /// <param name="metricsProvider">The <see cref="ITextMetricsProvider"/> with which to get fonts and measure strings.</param>
        /// <param name="formatEx">The string format to use for line breaking.</param>
        /// <param name="fontInfo">The <see cref="FontInfo"></see> with which to calculate line breaks.</param>
        /// <param name="bounds">The area in which to wrap the text.</param>
        /// <returns>The string's lines broken from the given bounds.</returns>
        private static IEnumerable<Line> BreakLinesInternal(string text, ITextMetricsProvider metricsProvider, StringFormatEx formatEx, FontInfo fontInfo, SizeF bounds)
        {
            var graphics = EnsureGraphicsInitialized();
            Font ownedFont = null;
            Font font;
            if (metricsProvider is TextMetricsProvider textMetricsProvider)
                font = textMetricsProvider.Fonts.GetFont(fontInfo);
            else
                font = ownedFont = FontInfoExtensions.ToNative(fontInfo);

            try
            {
                using (var cache = new GraphicsCache(graphics))
                {
                    // The format is cloned before LineLimit is cleared, so the caller's format is
                    // never changed.
                    formatEx = formatEx.Clone();
                    formatEx.FormatFlags &= ~StringFormatFlagsEx.LineLimit;
                    TextLayoutHelper.CopyStringFormatSettings(formatEx, cache.StringFormat);
                    var rtext = TextLayoutHelper.CreateRText(text, font, Color.Black, formatEx);
                    // The layout engine works in inches while the bounds are in twips, so the
                    // width is divided by 1440.
                    rtext.FormatText(cache, bounds.Width / TwipsPerInch);
                    rtext.FixLineEnds();

                    var lines = (rtext.GetBlocks() ?? Enumerable.Empty<RText.Line>()).ToArray();
                    if (lines.Length == 0)
                        yield break;

                    var lastLineIndexes = rtext.GetLastLinesIndexes().ToArray();
                    var linesCount = lines.Length;
                    // When the laid out text is taller than the box, the metrics provider decides
                    // how many lines fit; if no character or no line fits, nothing is returned.
                    if (rtext.m_outputSize.Height * TwipsPerInch > bounds.Height)
                    {
                        var metrics = metricsProvider.MeasureString(fontInfo, text, formatEx, bounds.Width, bounds.Height);
                        linesCount = metrics.LinesFilled;
                        if (metrics.CharsFitted == 0 || linesCount == 0)
                            yield break;
                    }

                    for (var i = 0; i < lines.Length; i++)
                    {
                        var line = lines[i];
                        var lineText = line.GetText().TrimEnd('\n', '\r');
                        // Lines past the fitted count are cut off here rather than clipped by the
                        // engine.
                        if (i >= linesCount)
                            yield break;

                        if (string.IsNullOrEmpty(lineText))
                        {
                            yield return new Line();
                            continue;
                        }

                        // For NoWrap, the line is laid out again with character wrapping and only
                        // its first row is kept, so a long line is cut at the box width instead of
                        // overflowing it.
                        if (formatEx.WrapMode == WrapMode.NoWrap)
                        {
                            rtext.Text = lineText;
                            rtext.WrapMode = WrapMode.CharWrap;
                            rtext.FormatText(cache, bounds.Width / TwipsPerInch);
                            line = rtext.GetBlocks().ToArray()[0];
                        }

                        // BinarySearch requires lastLineIndexes to be in ascending order.
                        var isLast = Array.BinarySearch(lastLineIndexes, i) >= 0;
                        yield return new Line(Convert(line.Pieces), isLast);
                    }
                }
            }
            finally
            {
                // Only a font built here is disposed; a font taken from the provider's cache
                // belongs to that cache.
                ownedFont?.Dispose();
            }
        }

        private static IEnumerable<Line> GetLines(string text, ITextMetricsProvider metricsProvider, FontInfo fontInfo, StringFormatEx format, SizeF bounds, bool vertical)
        {
            // Tabs are removed as well, but this path is only reached when the text has no tabs;
            // tabbed text goes through the layout engine.
            text = text.Replace("\r", string.Empty);
            text = text.Replace("\t", string.Empty);
            var formatEx = format.Clone();
            if (format.WrapMode != WrapMode.WordWrap)
                formatEx.FormatFlags = formatEx.FormatFlags | StringFormatFlagsEx.NoWrap;

            var width = bounds.Width;
            var height = bounds.Height;
            // LineLimit is cleared for the first measurement so that the fit is counted over the
            // whole text.
            formatEx.FormatFlags &= ~StringFormatFlagsEx.LineLimit;

            var charWrap = format.WrapMode == WrapMode.CharWrap;
            // Character wrap skips the fit measurement, so the number of lines returned has no
            // cap.
            var linesFilled = int.MaxValue;
            if (!charWrap)
            {
                var measuredString = metricsProvider.MeasureString(fontInfo, text, formatEx, width, height);
                linesFilled = measuredString.LinesFilled;
                var charactersFilled = measuredString.CharsFitted;

                if (linesFilled == 0) //if no lines fit, there is not enough space and nothing should be returned.
                    yield break;

                formatEx.FormatFlags = formatEx.FormatFlags | StringFormatFlagsEx.LineLimit;//Measure string does not count partially shown lines as full lines. So we need to add the LineLimit flag.
                var srcLines = text.Split('\n');
                //if a couple of optimizations. Because GetLines will break the given text into multiple lines and then use the MeasureString method on each line (which is an expensive method), we optimize here. When there is not a possibility of a break on the text (and only one line is returned based on the LineLimit Flag) and we know how many characters fit, we use the existing text. In all other cases, we will try to break the text into lines.
                if (charactersFilled > 0 && linesFilled == 1 && srcLines.Length > 0)
                {
                    // When every character fits, the first source line is returned whole;
                    // otherwise it is trimmed to the width, with an ellipsis where the format asks
                    // for one.
                    var txt = charactersFilled == text.Length ? srcLines[0] : TrimString(new SplitLinesContext(srcLines[0], metricsProvider, fontInfo, formatEx, vertical ? bounds.Height : bounds.Width, vertical), out bool outOfWidth);
                    yield return new Line(txt);
                    yield break;
                }
            }
            else
            {
                formatEx.FormatFlags = formatEx.FormatFlags | StringFormatFlagsEx.LineLimit;
                var srcLines = text.Split('\n');
                if (string.IsNullOrEmpty(text) || srcLines.Length == 0)
                    linesFilled = 0;
            }

            int outputLinesCount = 0;

            // Each empty source line, such as one between two consecutive line feeds, becomes its
            // own empty line and counts toward the line limit.
            foreach (var sourceLine in text.Split('\n'))
            {

                if (sourceLine.Length == 0)
                {
                    //in case we might receive empty string, do not use Split for single line
                    if (outputLinesCount++ < linesFilled)
                        yield return new Line(sourceLine);
                    else
                        yield break;
                    continue;
                }
                var context = new SplitLinesContext(sourceLine, metricsProvider, fontInfo, formatEx, vertical ? bounds.Height : bounds.Width, vertical);

                if (formatEx.WrapMode == WrapMode.NoWrap)
                {
                    // If we don't wrap lines, trim if needed and return.
                    // Check if we need to trim. TrimString will take care of trimming if needed.

                    string splitLine = TrimString(context, out bool outOfWidth);
                    if (outputLinesCount++ < linesFilled)
                        yield return new Line(splitLine);
                    else
                        yield break;
                    continue;
                }

                if (!charWrap)
                {
                    // We are on default Word Wrap and there is no line limit, let's check which part of the text fits.
                    // Then compare to see if the text that fits is the same we are processing now. If so, return it immediately.
                    int MaxStringLength = DetermineMaxStringLength(context, out bool outOfWidth);
                    // A line that fits in full is passed on unchanged, which saves the repeated
                    // measuring that splitting would need.
                    if (MaxStringLength > 0 && MaxStringLength >= sourceLine.Length)
                    {
                        if (outputLinesCount++ < linesFilled)
                            yield return new Line(sourceLine);
                        else
                            yield break;
                        continue;
                    }
                }

                //Otherwise, we need to split the line and process start and end.
                IList<string> lines = SplitLines(context);

                for (int i = 0; i < lines.Count; i++)
                    if (outputLinesCount++ < linesFilled)
                        yield return new Line(lines[i], i == lines.Count - 1);
                    else
                        break;
            }
        }

        internal static string TrimString(SplitLinesContext context, out bool outOfWidth)
        {
            string resultLine = context.SourceLine;
            if (context.StringFormat.Trimming != StringTrimmingEx.None)
            {
                var trimming = context.StringFormat.Trimming;
                var isEllipsis = trimming == StringTrimmingEx.EllipsisCharacter
                    || trimming == StringTrimmingEx.EllipsisPath
                    || trimming == StringTrimmingEx.EllipsisWord;

                // The first measurement shows whether the line needs to be cut at all; the
                // ellipsis is only tried when the line is cut and at least one character fits.
                var split = DetermineSplitIndex(context, out bool success, out outOfWidth);
                var doEllipsisReplacement = split < context.SourceLine.Length;
                // WithEllipsisTrimming reserves the ellipsis width and changes the shared format's
                // trimming, so it has to be followed by WithoutEllipsisTrimming, as done below.
                var doEllipsisTrimming = isEllipsis && doEllipsisReplacement && split > 0 && context.WithEllipsisTrimming();
                if (doEllipsisTrimming)
                {
                    var splitEllipsis = DetermineSplitIndex(context, out _, out outOfWidth);
                    context.WithoutEllipsisTrimming();

                    // If nothing fits next to the ellipsis, the split from the first measurement
                    // is kept instead.
                    if (splitEllipsis > 0)
                    {
                        split = splitEllipsis;
                        doEllipsisReplacement = split < context.SourceLine.Length;
                    }
                }

                if (success)
                {
                    resultLine = doEllipsisReplacement ? resultLine.Substring(0, split) : resultLine;

                    if (doEllipsisTrimming && split > 0 && doEllipsisReplacement)
                        resultLine += "…";
                }
            }
            else
            {
                outOfWidth = false;
            }

            return resultLine;
        }

        private static IList<string> SplitLines(SplitLinesContext context)
        {
            List<string> result = new List<string>();

            // Each pass either cuts the line shorter or stops, so the loop always ends.
            while (!string.IsNullOrEmpty(context.SourceLine))
            {
                var split = DetermineSplitIndex(context, out var success, out var outOfWidth);
                if (success)
                {
                    if (split < context.SourceLine.Length)
                    {
                        var firstPart = context.SourceLine.Substring(0, split);
                        result.Add(firstPart);

                        var rest = context.SourceLine.Substring(split);
                        context = context.Update(rest);
                    }
                    else
                    {
                        result.Add(context.SourceLine);
                        break;
                    }
                }
                else if (outOfWidth)
                {
                    // When not even a single character is reported as fitting, one character is
                    // forced onto each line so that splitting still makes progress.
                    result.Add(context.SourceLine.Substring(0, 1));
                    context = context.Update(context.SourceLine.Substring(1));
                }
                else
                {
                    result.Add(context.SourceLine);
                    break;
                }
            }
            return result;
        }

        private static int DetermineSplitIndex(SplitLinesContext context, out bool success, out bool outOfWidth)
        {
            int maxStringLength = DetermineMaxStringLength(context, out outOfWidth);

            if (maxStringLength == 0)
            {
                // An empty line gives a split of 0 with no success.
                if (context.SourceLine.Length <= 0)
                {
                    success = false;
                    return 0;
                }

                success = false;
            }
            else
            {
                success = maxStringLength > 0;
            }

            return maxStringLength;
        }

        private static int DetermineMaxStringLength(SplitLinesContext context, out bool outOfWidth)
        {
            var thresholdLength = context.SourceLine.Length;

            var width = float.MaxValue;
            // A single character is measured with no width limit, so at least one character is
            // always placed.
            if (thresholdLength > 1)
                width = (float)context.AvailableWidth;
            // The measuring box is one line high plus one point of slack, so CharsFitted counts
            // only what fits on the first line.
            var expectedWidth = context.FontLineHeight + TwipsPerPoint;
            var height = expectedWidth;
            if (context.Vertical)
            {
                var temp = width;
                width = height;
                height = temp;
            }

            var measuringResult = context.MetricsProvider.MeasureString(context.FontInfo, context.SourceLine, context.StringFormat, width, height);
            if (measuringResult.CharsFitted == 0)
            {
                // We are measuring this line to see if the text fits; however, if it doesn't and there are more than 1 characters, the
                // function  will return 0 just because there is not enough space to fit _ALL_ characters. In that case, we need later
                // to shorten the line and try again; we need to tell that to our caller here by using this information about out of width
                outOfWidth = context.SourceLine.Length > 1;
                return 0;
            }

            // This flag is true whenever the measuring width was the full available width, that
            // is, for any line longer than one character.
            outOfWidth = (context.Vertical ? height : width) >= context.AvailableWidth;

            return measuringResult.CharsFitted;
        }

        internal sealed class SplitLinesContext
        {
            public readonly string SourceLine;
            public readonly ITextMetricsProvider MetricsProvider;
            public readonly StringFormatEx StringFormat;
            public readonly bool Vertical;
            public readonly FontInfo FontInfo;
            private StringTrimmingEx _stringTrimmingBackup;
            private float _singleLineHeight;
            private float _ellipsisWidth;
            private bool _ellipsisTrimming;

            public double AvailableWidth
            {
                get;
                private set;
            }

            public SplitLinesContext(string sourceLine, ITextMetricsProvider metricsProvider, FontInfo fontInfo, StringFormatEx stringFormat, double availableWidth, bool vertical)
            {
                SourceLine = sourceLine;
                MetricsProvider = metricsProvider;
                StringFormat = stringFormat;
                _stringTrimmingBackup = StringFormat.Trimming;
                AvailableWidth = availableWidth;
                Vertical = vertical;
                FontInfo = fontInfo;
            }

            /// <summary>
            /// Zero means the value has not been measured yet; it is measured once and kept for
            /// later calls.
            /// </summary>
            public float FontLineHeight => _singleLineHeight > 0 ? _singleLineHeight : _singleLineHeight = MetricsProvider.GetFontMetrics(FontInfo).LineSpacing;

            /// <summary>
            /// The ellipsis width is measured with the same format and box height as the text, so
            /// the space it takes is in the same units.
            /// </summary>
            private float EllipsisWidth => _ellipsisWidth > 0 ? _ellipsisWidth : _ellipsisWidth = MetricsProvider.MeasureString(FontInfo, "…", StringFormat, (float)AvailableWidth, FontLineHeight + TwipsPerPoint).Width;

            public bool WithEllipsisTrimming()
            {
                if (_ellipsisTrimming)
                    throw new InvalidOperationException("Double ellipsis trimming");

                // If the ellipsis alone fills the width, no ellipsis is added.
                if (AvailableWidth <= EllipsisWidth)
                    return false;

                _ellipsisTrimming = true;
                AvailableWidth -= EllipsisWidth;
                // The format object is shared with the caller's copy, so its trimming must be
                // restored by WithoutEllipsisTrimming.
                _stringTrimmingBackup = StringFormat.Trimming;
                StringFormat.Trimming = StringTrimmingEx.Character;

                return true;
            }

            public void WithoutEllipsisTrimming()
            {
                if (!_ellipsisTrimming)
                    throw new InvalidOperationException("Double ellipsis trimming reset");

                _ellipsisTrimming = false;
                AvailableWidth += EllipsisWidth;
                StringFormat.Trimming = _stringTrimmingBackup;
            }

            /// <summary>
            /// The measured line height and ellipsis width are carried over so the next piece of
            /// the line does not measure them again.
            /// </summary>
            public SplitLinesContext Update(string sourceLine)
            {
                return new SplitLinesContext(sourceLine, MetricsProvider, FontInfo, StringFormat, AvailableWidth, Vertical)
                {
                    _singleLineHeight = _singleLineHeight,
                    _ellipsisWidth = _ellipsisWidth
                };
            }
        }

        /// <summary>
        /// Provides text lines as broken up by the text measuring system.
        /// </summary>
        public sealed class Line
        {
            /// <summary>
            /// Gets empty line.
            /// </summary>
            public Line() : this(Enumerable.Empty<LineBlock>(), true) { }

            /// <summary>
            /// Initializes a new instance of the <see cref="Line"/> class with the specified text and isLast set to true.
            /// </summary>
            /// <param name="text">The text that comprises this line.</param>
            public Line(string text) : this(text, true) { }

            /// <summary>
            /// Initializes a new instance of the <see cref="Line"/> class with the specified text and last setting.
            /// </summary>
            /// <param name="text">The text that comprises this line.</param>
            /// <param name="isLast"><c>true</c> if this line is last in the paragraph or in the text; otherwise, <c>false</c>.</param>
            public Line(string text, bool isLast) : this(new TextBlock(0.0f, text), isLast) { }

            /// <summary>
            /// Initializes a new instance of the <see cref="Line"/> class with single block and last setting.
            /// </summary>
            /// <param name="block">The text that comprises this line.</param>
            /// <param name="isLast"><c>true</c> if this line is last in the paragraph or in the text; otherwise, <c>false</c>.</param>
            public Line(LineBlock block, bool isLast) : this(new[] { block }, isLast) { }

            /// <summary>
            /// Initializes a new instance of the <see cref="Line"/> class with specified blocks and last setting.
            /// </summary>
            /// <param name="blocks">The text and tabs that comprises this line.</param>
            /// <param name="isLast"><c>true</c> if this line is last in the paragraph or in the text; otherwise, <c>false</c>.</param>
            public Line(IEnumerable<LineBlock> blocks, bool isLast)
            {
                Blocks = blocks;
                IsLast = isLast;
            }

            /// <summary>
            /// Gets or sets the <see cref="LineBlock">LineBlock</see>s that make up this line.
            /// </summary>
            /// <value>The line blocks that comprise this line.</value>
            public IEnumerable<LineBlock> Blocks { get; private set; }

            /// <summary>
            /// Gets or sets a value indicating whether this line is last in the paragraph.
            /// </summary>
            /// <value><c>true</c> if this the last line in the paragraph; otherwise, <c>false</c>.</value>
            public bool IsLast { get; private set; }

            public string Text
            {
                get
                {
                    // The text of a tab block is a single tab character, so Text keeps the tabs in
                    // their places.
                    return Blocks.Aggregate(
                        new StringBuilder(),
                        (acc, b) => acc.Append(b.Text))
                        .ToString();
                }
            }
        }

        public abstract class LineBlock
        {
            public readonly float X;
            public readonly string Text;

            protected LineBlock(float x, string text)
            {
                X = x;
                Text = text;
            }
        }

        public sealed class TextBlock : LineBlock
        {
            public TextBlock(float x, string text) : base(x, text) { }
        }

        public sealed class Tab : LineBlock
        {
            public readonly float Anchor;
            public readonly float Width;
            public readonly string LeadingChar;

            public Tab(float x, float width, float anchor, string leadingChar) : base(x, "\t")
            {
                Anchor = anchor;
                LeadingChar = leadingChar;
                Width = width;
            }
        }

        static IEnumerable<LineBlock> Convert(IEnumerable<RText.LinePiece> blocks)
        {
            foreach (var block in blocks)
            {
                if (block is RText.TextPiece textBlock)
                {
                    // The engine positions are in inches and are converted to twips for the line
                    // blocks.
                    yield return new TextBlock(textBlock.X * TwipsPerInch, textBlock.Text);
                    continue;
                }

                if (block is RText.TabPiece tabBlock)
                {
                    // A tab piece with no tab settings gets a null leading character.
                    yield return new Tab(tabBlock.X * TwipsPerInch, tabBlock.Width * TwipsPerInch, tabBlock.Anchor * TwipsPerInch, tabBlock.Tab != null ? tabBlock.Tab.LeadingChar : null);
                    continue;
                }
            }
        }
    }
}
