/*
 * Converts the renderer's font and string-format settings into a configured GrapeCity `TextLayout`
 * holding the text, ready for layout and drawing. `BuildTextLayout` either takes a layout from an
 * optional pool or creates one. It sets flow direction, size limits, alignment, wrapping, trimming
 * and justification, appends the text with a `TextFormat` built from the font, then handles tab
 * stops. When tab stops are present, `RemoveOverTab` may pad the text with extra tabs, and
 * `AdjustSizeAfterTrim` fills tab gaps with leader characters while keeping the line count from
 * growing. Callers that enabled pooling hand finished layouts back through `Release`.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.Documents.Text;
using Font = GrapeCity.Documents.Text.Font;
using FontStyle = GrapeCity.QuaveRen.Drawing.FontStyle;
using TabStop = GrapeCity.Documents.Text.TabStop;
using TextAlignment = GrapeCity.Documents.Text.TextAlignment;
using DrawingFontWeight = GrapeCity.QuaveRen.Drawing.FontWeight;

namespace GrapeCity.QuaveRen.Core.Drawing.Gc.Pooling
{
    internal sealed class TextLayoutBuilder
    {
        /// <summary>
        /// Resolution passed to every `TextLayout` and used for all unit conversions through
        /// `Canvas.Converter`.
        /// </summary>
        private readonly float _resolution;
        private readonly GrapeCity.QuaveRen.Drawing.Core.IFontsFactory _fontsFactory;
        /// <summary>
        /// When true, bold and italic are set on the `TextFormat` from the font weight and style.
        /// </summary>
        private readonly bool _fontStyleEmulation;

        private const int PointPerInch = 1440 / 72;
        private const float DefTabStop = 720f; //0,5'' = traditional tab size

        /// <summary>
        /// Null unless pooling was requested in the constructor; every pool access uses `?.`, so
        /// both modes share one code path.
        /// </summary>
        private readonly ObjectPool<TextLayout> _pool;
        private readonly float _defaultTabStops;
        /// <summary>
        /// Read once from a default-constructed `TextLayout`, so the ellipsis can be put back on a
        /// reused layout after an earlier build set it to 0.
        /// </summary>
        private static readonly int DefaultEllipsisCharCode = new TextLayout().EllipsisCharCode;

        public TextLayoutBuilder(float resolution, GrapeCity.QuaveRen.Drawing.Core.IFontsFactory fontsFactory, bool fontStyleEmulation, bool usePool = false)
        {
            _resolution = resolution;
            _fontsFactory = fontsFactory;
            _fontStyleEmulation = fontStyleEmulation;
            _defaultTabStops = GrapeCity.QuaveRen.Drawing.Core.Canvas.Converter.ToValue(DefTabStop, resolution);
            // Pooled layouts get the same defaults as the unpooled path in `BuildTextLayout`; the
            // second delegate, which calls `Clear`, is handed to the pool with the factory.
            _pool = usePool ? new ObjectPool<TextLayout>(() => new TextLayout
            {
                Resolution = _resolution,
                DefaultTabStops = _defaultTabStops,
                LastLineIsEndOfParagraph = true
            },
            textLayout => textLayout.Clear()) : null;
        }

        /// <summary>
        /// Release TextLayout instance if internal TextLayout pool is used.
        /// </summary>
        /// <param name="textLayout">TextLayout instance to be released.</param>
        public void Release(TextLayout textLayout)
        {
            // Without a pool this does nothing and the layout is simply dropped.
            _pool?.Put(textLayout);
        }

        public TextLayout BuildTextLayout(FontInfo fontInfo, StringFormatEx format, string contentText, SizeF bounds)
        {
            // Transparent is the fore color when the caller gives none.
            return BuildTextLayout(fontInfo, format, contentText, bounds, Color.Transparent);
        }

        public TextLayout BuildTextLayout(FontInfo fontInfo, StringFormatEx format, String contentText, SizeF bounds, Color foreColor)
        {
            // A pooled layout is reused when available; otherwise a new one is made with the same
            // defaults as the pool factory.
            var tl = _pool?.Get() ?? new TextLayout
            {
                Resolution = _resolution,
                DefaultTabStops = _defaultTabStops,
                LastLineIsEndOfParagraph = true
            };
            var isVert = (format.FormatFlags & StringFormatFlagsEx.DirectionVertical) != 0;
            var isRtol = (format.FormatFlags & StringFormatFlagsEx.DirectionRightToLeft) != 0;
            // Vertical flow takes its column order from the right-to-left flag, while horizontal
            // flow passes the flag to `RightToLeft`.
            if (isVert)
            {
                tl.FlowDirection = isRtol ? FlowDirection.VerticalRightToLeft : FlowDirection.VerticalLeftToRight;
                tl.RightToLeft = false; //does not work in vertical mode
            }
            else
            {
                tl.FlowDirection = FlowDirection.HorizontalTopToBottom;
                tl.RightToLeft = isRtol;
            }
            tl.MaxWidth = GrapeCity.QuaveRen.Drawing.Core.Canvas.Converter.ToValue(bounds.Width, _resolution);
            tl.MaxHeight = GrapeCity.QuaveRen.Drawing.Core.Canvas.Converter.ToValue(bounds.Height, _resolution);

            tl.ParagraphAlignment = GetParagraphAlignment(format.LineAlignment);
            tl.WrapMode = GetWrapMode(format.WrapMode);
            tl.TrimmingGranularity = GetTextTrimming(format.Trimming);
            // Both branches assign `EllipsisCharCode`, so a reused layout never keeps the previous
            // caller's setting.
            if (!HasEllipsis(format.Trimming))
            {
                tl.EllipsisCharCode = 0;
            }
            else
            {
                tl.EllipsisCharCode = DefaultEllipsisCharCode;
            }

            if (format.IsJustified)
            {
                // `Auto` puts the extra width into spaces and `Distribute` into characters, each
                // scaled by font size. `DistributeAllLines` does the same with `Distributed`
                // alignment. Any other value leaves `TextAlignment` as it was.
                switch (format.TextJustify)
                {
                    case TextJustify.Auto:
                        tl.TextAlignment = TextAlignment.Justified;
                        tl.JustifiedTextExtension = 0.0f;
                        tl.JustifiedSpaceExtension = 100.0f * fontInfo.Size;
                        break;
                    case TextJustify.Distribute:
                        tl.TextAlignment = TextAlignment.Justified;
                        tl.JustifiedTextExtension = 100.0f * fontInfo.Size;
                        tl.JustifiedSpaceExtension = 0.0f * fontInfo.Size;
                        break;
                    case TextJustify.DistributeAllLines:
                        tl.TextAlignment = TextAlignment.Distributed;
                        tl.JustifiedTextExtension = 100.0f * fontInfo.Size;
                        tl.JustifiedSpaceExtension = 0.0f * fontInfo.Size;
                        break;
                }

            }
            else
            {
                tl.TextAlignment = GetTextAlignment(format.Alignment);
            }

            var fontCollection = _fontsFactory.GetFonts(fontInfo);
            // An empty collection becomes null rather than an empty set, so the layout is not
            // limited to no fonts.
            tl.FontCollection = fontCollection.Count > 0 ? fontCollection : null;
            var textFormat = ConvertFontInfoToTextFormat(fontInfo, format, foreColor);
            if (format.TabStops != null && format.TabStops.Count > 0)
            {
                // With underline or strikethrough, tabs are appended with a plain format so the
                // gaps they open are not decorated. For "A\tB", this appends "A" decorated, "\t"
                // plain, then "B" decorated. Empty pieces from `StringSplitOptions.None` keep
                // leading and repeated tabs in place.
                if (textFormat.Strikethrough || textFormat.Underline)
                {
                    var textFormatForTab = ConvertFontInfoToTextFormat(fontInfo, format, foreColor);
                    textFormatForTab.Strikethrough = false;
                    textFormatForTab.Underline = false;

                    var firstStringWithoutTabOrNoMatch = true;
                    foreach (var text in contentText.Split(new[] {"\t"}, StringSplitOptions.None))
                    {
                        if (!firstStringWithoutTabOrNoMatch)
                        {
                            tl.Append("\t", textFormatForTab);
                        }
                        tl.Append(text, textFormat);
                        firstStringWithoutTabOrNoMatch = false;
                    }
                }
                else
                {
                    tl.Append(contentText, textFormat);
                }
                // Each stop is converted to layout units and clamped to `MaxWidth`, so a stop
                // beyond the bounds sits at the right edge. With no `MaxWidth`, there is no clamp.
                tl.TabStops = format.TabStops.Select(ts =>
                {
                    var tabValue = GrapeCity.QuaveRen.Drawing.Core.Canvas.Converter.ToValue(ts.Position.ToTwips(), _resolution) ;
                    return new TabStop(Math.Min(tabValue, tl.MaxWidth ?? float.MaxValue), ConvertTabAlignment(ts.Type));
                }).ToList();

                // May insert extra tabs; the returned text is the one used for the leader pass
                // below.
                contentText = RemoveOverTab(contentText, tl, textFormat);

                // Leader filling runs only if at least one stop has a leading character; widths
                // are measured with the same font and format, then converted to layout units.
                if (format.TabStops.Any(x => !string.IsNullOrEmpty(x.LeadingChar)))
                {
                    var tm = new GrapeCity.QuaveRen.Drawing.Core.TextMetricsProvider(_fontsFactory, true);
                    float MeasureText(string t) => GrapeCity.QuaveRen.Drawing.Core.Canvas.Converter.ToValue(tm.MeasureString(fontInfo, t, format, float.MaxValue, float.MaxValue).Width, _resolution);

                    AdjustSizeAfterTrim(contentText, tl, textFormat, format, MeasureText);
                }
            }
            else
            {
                tl.Append(contentText, textFormat);
                tl.TabStops = null;
            }

            return tl;
        }

        /// <summary>
        /// Acts only when there are at least two stops, all but the last are non-trailing, and the
        /// last is trailing. It pads the text with tabs so the final tab reaches that trailing
        /// stop. Example: stops at 100, 200 and a trailing 400, with text "A\tB" whose tab run
        /// starts at 50. Two non-last stops (100 and 200) lie past 50, so "\t\t" is inserted before
        /// the last tab, giving "A\t\t\tB". The third tab then lands on 400.
        /// </summary>
        private static string RemoveOverTab(string contentText, TextLayout tl, TextFormat textFormat)
        {
            var lastTabStop = tl.TabStops.LastOrDefault();
            if (lastTabStop != null)
            {
                var lastTabAlignment = tl.TabStops.Last().Alignment;
                var isAllNonTrailing = tl.TabStops.Count > 1 && tl.TabStops.Take(tl.TabStops.Count - 1).All(x => x.Alignment != TabStopAlignment.Trailing);
                if (isAllNonTrailing && (lastTabAlignment == TabStopAlignment.Trailing))
                {
                    tl.PerformLayout(false);
                    // Only the last line that has glyph runs is inspected, and nothing changes
                    // when it has no tabs or already has as many tabs as there are stops.
                    var lineWithTab = tl.Lines.LastOrDefault(x => x.GlyphRuns != null);
                    if (lineWithTab != null)
                    {
                        var lastTabsInLastLine = lineWithTab.GlyphRuns.Where(g => g != null && g.IsTab)
                            .ToList();
                        if (lastTabsInLastLine.Count > 0 && lastTabsInLastLine.Count < tl.TabStops.Count)
                        {
                            var lastTabInLine = lastTabsInLastLine[lastTabsInLastLine.Count - 1];
                            var count = tl.TabStops.Take(tl.TabStops.Count - 1).Count(x => lastTabInLine.Offset < x.Offset);
                            if (count > 0)
                            {
                                var indextTab = contentText.LastIndexOf('\t');
                                contentText = contentText.Insert(indextTab, String.Join("", Enumerable.Repeat("\t", count)));
                                // The layout is rebuilt from the padded text so its lines match
                                // the returned string.
                                tl.Clear();
                                tl.Append(contentText, textFormat);
                                tl.PerformLayout(true);
                            }
                        }
                    }
                }
            }

            return contentText;
        }

        private TextFormat ConvertFontInfoToTextFormat(FontInfo fontInfo, StringFormatEx format, Color foreColor)
        {
            // Line spacing becomes the line gap in layout units; only strikethrough and underline
            // carry over as decorations.
            var textFormat = new TextFormat
            {
                FontSize = fontInfo.Size,
                FontSizeInGraphicUnits = false,
                ForeColor = foreColor,
                LineGap = GrapeCity.QuaveRen.Drawing.Core.Canvas.Converter.ToValue(format.LineSpacing, _resolution),
                TextDecorations = ConvertFontDecoratinosToTextDecorations(fontInfo.Decoration),
            };

            var fontCollection = _fontsFactory.GetFonts(fontInfo);

            // The first resolved font is used; with none, the family name is left for the layout
            // to resolve.
            if (fontCollection.Count > 0)
                textFormat.Font = fontCollection.First();
            else
                textFormat.FontName = fontInfo.Family;

            if (format.CharacterSpacing > 0 && textFormat.Font != null)
            { 
                // CharacterSpacing is in twips
                var glyphAdvanceFactor = format.CharacterSpacing * textFormat.Font.UnitsPerEm / ((20.0f) * fontInfo.Size);
                // To provide visual consistency between regular and bold styles
                if (textFormat.FontBold && !textFormat.Font.FontBold)
                    glyphAdvanceFactor = Math.Max(0, glyphAdvanceFactor - 0.017f * textFormat.Font.UnitsPerEm);
                // The factor is first in font units, from twips (÷20) over the font size. Dividing
                // by `AvgCharWidth` makes it a fraction of the average glyph width. Example: 20
                // twips at 10 pt with 2048 units/em gives 204.8; with an `AvgCharWidth` of 1000
                // that is 0.2048, so the advance factor is 1.2048. Values of 1% or less are
                // ignored.
                glyphAdvanceFactor /= textFormat.Font.AvgCharWidth;
                if (glyphAdvanceFactor > 0.01)
                    textFormat.GlyphAdvanceFactor = glyphAdvanceFactor + 1;
            }

            if (_fontStyleEmulation)
            {
                // Style emulation is only needed when no correct font is found.
                textFormat.FontBold = fontInfo.Weight >= DrawingFontWeight.SemiBold;
                // Only `Italic` turns on italic; bold starts at `SemiBold`.
                textFormat.FontItalic = fontInfo.Style == FontStyle.Italic;
            }

            return textFormat;
        }

        /// <summary>
        /// Inserts leader characters before tabs so each tab gap is filled without adding lines.
        /// Leaders per tab are floor(tab width × 10 / width of ten leaders), minus
        /// `insertTabOffset`. Example: a 60-unit gap and ten dots measuring 30 give 20 dots. The
        /// final text lives only in the layout; nothing is returned.
        /// </summary>
        private static void AdjustSizeAfterTrim(string text, TextLayout textLayout, TextFormat textFormat, StringFormatEx format, Func<string, float> measureString, bool isRecursiveCall = false)
        {
            textLayout.PerformLayout(true);
            bool hasTabBeyond = false;
            int insertTabOffset = 0;
            // The line count before any leaders are added is the limit that each padded version
            // must not exceed.
            var prevLinesCount = textLayout.Lines.Count;
            do
            {
                int numberOfTab = -1;
                string lastLeadingChar = string.Empty;
                var replacedText = text;
                foreach (var tab in textLayout.Lines
                    .Where(x => x.GlyphRuns != null).SelectMany(x => x.GlyphRuns)
                    .Where(g => g != null && g.IsTab))
                {
                    hasTabBeyond = true;
                    ++numberOfTab;
                    var actualTabWidth = tab.Length;
                    // Tabs past the last stop reuse the last stop's leader, and a stop with a
                    // blank leader inherits the most recent non-blank one. A tab with neither is
                    // left empty.
                    var possibleLeadingChar = numberOfTab < format.TabStops.Count
                        ? format.TabStops[numberOfTab].LeadingChar
                        : format.TabStops.Last().LeadingChar;
                    if (string.IsNullOrWhiteSpace(possibleLeadingChar))
                    {
                        if (string.IsNullOrWhiteSpace(lastLeadingChar))
                        {
                            continue;
                        }
                        possibleLeadingChar = lastLeadingChar;
                    }
                    else
                    {
                        lastLeadingChar = possibleLeadingChar;
                    }
                    var test = string.Join("", Enumerable.Repeat(possibleLeadingChar, 10));
                    var insertLeaderCount = (int)Math.Floor(actualTabWidth * 10f / measureString(test)) - insertTabOffset;
                    if (insertLeaderCount > 0)
                    {
                        var repeatedChar = string.Join("", Enumerable.Repeat(possibleLeadingChar, insertLeaderCount));
                        // Leaders contain no tab, so the tab count in `replacedText` stays the
                        // same and `numberOfTab` still points to the right tab on later
                        // replacements.
                        replacedText = ReplaceOccurrence(replacedText, "\t", "" + repeatedChar + "\t", numberOfTab);
                    }
                }

                if (hasTabBeyond)
                {
                    textLayout.Clear();
                    textLayout.Append(replacedText, textFormat);
                    textLayout.PerformLayout(true);
                    // If leaders made the text wrap onto more lines, the original text is restored
                    // and the next pass uses one fewer leader per tab. The loop ends once a
                    // version fits. It always can: once every count drops to zero, the text equals
                    // the original and its line count.
                    if (textLayout.Lines.Count > prevLinesCount)
                    {
                        textLayout.Clear();
                        textLayout.Append(text, textFormat);
                        textLayout.PerformLayout(true);
                        insertTabOffset++;
                    }
                    else
                    {
                        insertTabOffset = 0;
                        text = replacedText;
                    }
                }

            } while (insertTabOffset != 0 && hasTabBeyond);

            // This branch is taken when the text has a tab but layout produced no tab runs and
            // more than one line. The last tab is moved onto its own line and the leader pass runs
            // once more; `isRecursiveCall` blocks any further retry.
            if (!isRecursiveCall && !hasTabBeyond && text.Contains('\t') && textLayout.Lines.Count > 1)
            {
                text = ReplaceLastOccurrence(text, "\t", Environment.NewLine + '\t');
                textLayout.Clear();
                textLayout.Append(text, textFormat);
                AdjustSizeAfterTrim(text, textLayout, textFormat, format, measureString, true);
            }
        }


        /// <summary>
        /// Flags other than line-through and underline are dropped.
        /// </summary>
        private static TextDecorations ConvertFontDecoratinosToTextDecorations(FontDecoration fontDecoration)
        {
            TextDecorations textDecorations = 0;
            if ((fontDecoration & FontDecoration.Linethrough) != 0)
                textDecorations |= TextDecorations.Strikethrough;
            if ((fontDecoration & FontDecoration.Underline) != 0)
                textDecorations |= TextDecorations.Underline;

            return textDecorations;
        }

        private static GrapeCity.Documents.Text.ParagraphAlignment GetParagraphAlignment(StringLineAlignmentEx alignment)
        {
            switch (alignment)
            {
                case StringLineAlignmentEx.Near:
                    return GrapeCity.Documents.Text.ParagraphAlignment.Near;
                case StringLineAlignmentEx.Center:
                    return GrapeCity.Documents.Text.ParagraphAlignment.Center;
            }
            // Any value other than `Near` or `Center` maps to `Far`.
            return GrapeCity.Documents.Text.ParagraphAlignment.Far;
        }

        private static TabStopAlignment ConvertTabAlignment(TabType tabType)
        {
            switch (tabType)
            {
                case TabType.Left:
                    return TabStopAlignment.Leading;
                case TabType.Center:
                    return TabStopAlignment.Center;
            }

            // Every tab type other than `Left` and `Center` becomes `Trailing`.
            return TabStopAlignment.Trailing;
        }

        private static GrapeCity.Documents.Text.TextAlignment GetTextAlignment(StringAlignmentEx textAlignment)
        {
            switch (textAlignment)
            {
                case StringAlignmentEx.Near:
                    return GrapeCity.Documents.Text.TextAlignment.Leading;
                case StringAlignmentEx.Center:
                    return GrapeCity.Documents.Text.TextAlignment.Center;
            }

            // Any value other than `Near` or `Center` maps to `Trailing`.
            return GrapeCity.Documents.Text.TextAlignment.Trailing;
        }

        private static GrapeCity.Documents.Text.WrapMode GetWrapMode(GrapeCity.QuaveRen.Drawing.WrapMode wrapMode)
        {
            switch (wrapMode)
            {
                case GrapeCity.QuaveRen.Drawing.WrapMode.WordWrap:
                    return GrapeCity.Documents.Text.WrapMode.WordWrap;
                case GrapeCity.QuaveRen.Drawing.WrapMode.CharWrap:
                    return GrapeCity.Documents.Text.WrapMode.CharWrap;
            }

            // Only `WordWrap` and `CharWrap` wrap; any other mode disables wrapping.
            return GrapeCity.Documents.Text.WrapMode.NoWrap;
        }

        private static TrimmingGranularity GetTextTrimming(StringTrimmingEx trimming)
        {
            switch (trimming)
            {
                case StringTrimmingEx.Character:
                case StringTrimmingEx.EllipsisCharacter:
                    return TrimmingGranularity.Character;
                case StringTrimmingEx.Word:
                case StringTrimmingEx.EllipsisWord:
                    return TrimmingGranularity.Word;
            }

            // The ellipsis variants share a granularity with their plain forms; `HasEllipsis`
            // decides separately whether an ellipsis is shown.
            return TrimmingGranularity.None;
        }
        private static bool HasEllipsis(StringTrimmingEx trimming)
        {
            return trimming == StringTrimmingEx.EllipsisCharacter ||
                   trimming == StringTrimmingEx.EllipsisWord;
        }

        /// <summary>
        /// Yields ordinal match positions lazily. The search restarts one character after each hit,
        /// so overlapping matches count: "aaa" with "aa" yields 0 and 1.
        /// </summary>
        internal static IEnumerable<int> FindOccurrences(string source, string subString)
        {
            for (int index = source.IndexOf(subString, StringComparison.Ordinal); index >= 0; index = source.IndexOf(subString, index + 1, StringComparison.Ordinal))
            {
                yield return index;
            }
        }

        /// <summary>
        /// Replaces the zero-based `skipCount`-th match only, and returns the source unchanged if
        /// there are fewer matches. Example: "a\tb\tc" with `skipCount` 1 replaces the tab at index
        /// 3.
        /// </summary>
        internal static string ReplaceOccurrence(string source, string replaceIt, string replaceWith, int skipCount)
        {
            var lastIndex = FindOccurrences(source, replaceIt).Skip(skipCount).ToArray();

            if (!lastIndex.Any())
            {
                return source;
            }

            var lastTab = lastIndex.First();
            return source.Remove(lastTab, replaceIt.Length).Insert(lastTab, replaceWith);
        }

        internal static string ReplaceLastOccurrence(string source, string replaceIt, string replaceWith)
        {
            // An ordinal search for the last match; with no match, the source is returned
            // unchanged.
            var lastTab = source.LastIndexOf(replaceIt, StringComparison.Ordinal);
            if (lastTab <= -1)
            {
                return source;
            }

            return source.Remove(lastTab, replaceIt.Length).Insert(lastTab, replaceWith);
        }

    }
}
