/*
 * Breaks one line out of a text layout, starting at a given code point, and measures it. The
 * constructor walks the cluster map forward to find where the line ends: at the text end, a
 * mandatory break, a break opportunity, a new run or, under character wrap, the next grapheme. It
 * then measures ascent, descent, leading and width over the glyphs up to the last non-whitespace
 * code point. Empty, horizontal and vertical lines each have their own measuring branch, and the
 * advance of trailing whitespace is added afterwards. Results are kept in fields and a bit set,
 * which the other members read and which callers can later adjust through the settable properties.
 */
namespace GrapeCity.Documents.OpenType
{
    using System;
    using GrapeCity.Documents.Text;

    internal class LineLayout2
    {
        /// <summary>
        /// These bits are packed into flags. SeparatorMask covers both TextEndFlag and
        /// SeparatorFlag, so GetLineEndState can test them together.
        /// </summary>
        private const int GapBelowFlag = 1;
        private const int TextEndFlag = 2;
        private const int SeparatorFlag = 4;
        private const int SeparatorMask = 6;
        private const int KeepWithNextFlag = 8;
        private const int OpenEndFlag = 16;
        private const int ParagraphEndFlag = 32;
        private const int MeasuredFlag = 64;
        private const int NoWrapHintFlag = 128;
        private const int TabFlag = 256;
        private const int SoftHyphenFlag = 512;
        private readonly int startIndex;
        private readonly int endIndex;
        private readonly int nextIndex;
        private readonly int bidiLevel;
        private readonly TextFormat hyphenFormat;
        private readonly Text.GlyphInfo hyphenGlyph;

        private int rank;
        private int slot;
        private float ascent;
        private float leading;
        private float descent;
        private float maxAscent;
        private float maxDescent;
        private TabStopLeader tabLeader;
        private float width;
        /// <summary>
        /// Set only in the constructor, from the last measured glyph; it stays 0 when nothing was
        /// measured.
        /// </summary>
        private readonly float trailingSpace;
        private float totalAdvance;
        private float glyphOffset;
        private float extraOffset;
        private int flags;

        internal LineLayout2(TextLayout layout, int start, bool gapBelow)
        {
            TextFormat[] _formats = layout.Formats;
            Text.GlyphInfo[] _clusterMap = layout.ClusterMap;
            CodePointFlags[] _flags = layout.CodePointFlags;

            Text.GlyphInfo glyph = _clusterMap[start]; // first glyph of the 1st cluster in the line
            int end1 = start; // points to the code point next to the last one in the line so far
            int end2 = start; // index of the 1st non-whitespace code point after (exclusive) the last whitespace sequence
            int _end = layout.CodePointCount; // points past the last code point of the text
            int bidiLevel = glyph.BidiLevel;
            // In this mode, once a glyph with advance has been seen, the line ends before the next
            // grapheme that is not whitespace.
            bool noBreaks = layout.WrapMode == WrapMode.CharWrap || !layout.AllowOverhangingWords;
            // A line starting with a tab skips the search for a primary glyph. forceAddTabPosition
            // keeps this fact so that TabFlag is set and the trailing-space pass is skipped.
            bool inFastForward = glyph.IsTab;
            bool forceAddTabPosition = inFastForward;

            bool hardBreak = false;
            bool separator = false;
            bool keepWithNext = false;
            bool isLast = true;
            bool lineBreak = false;
            int hyphenPosition;
            CodePointFlags cpflags;

            while (true)
            {
                glyph = _clusterMap[end1];
                // A run that starts after the first cluster ends the line without a break. isLast
                // then becomes false, so OpenEndFlag is not set.
                if (end1 > start && glyph.RunStart)
                {
                    isLast = false;
                    break;
                }

                if (!inFastForward)
                {
                    // find the primary glyph of the cluster
                    Text.GlyphInfo g = glyph;
                    // Steps through the cluster's glyphs to the first one with a positive advance
                    // or an inline object. If none has either, glyph is left on the cluster's last
                    // glyph.
                    while (true)
                    {
                        glyph = g;
                        if (glyph.GlyphAdvance > 0 || glyph.IsInlineObject)
                        {
                            inFastForward = true;
                            break;
                        }

                        g = glyph.NextGlyph;
                        if (g == null || g.ClusterStart)
                            break;
                    }
                }

                // end1 moves past the last code point covered by the chosen glyph, so the next
                // loop pass reads the following cluster.
                end1 = glyph.LastCodePointIndex;
                cpflags = _flags[end1];
                end1++;
                // end2 only moves past clusters that are not whitespace or tabs, so any trailing
                // blanks lie between end2 and end1.
                if ((cpflags & (CodePointFlags.Whitespace | CodePointFlags.Tabulation)) == 0)
                {
                    end2 = end1;
                }

                separator = (cpflags & CodePointFlags.LineSeparator) != 0;
                keepWithNext = (cpflags & CodePointFlags.KeepWithNext) != 0;
                // Only the two break bits are kept. The equality tests below therefore match only
                // when exactly one of them is set.
                cpflags &= CodePointFlags.CanBreak | CodePointFlags.MustBreak;

                // Reaching the text end overrides the separator and keep-with-next flags of the
                // last code point.
                if (end1 == _end)
                {
                    // text end
                    hardBreak = true;
                    separator = false;
                    keepWithNext = false;
                    lineBreak = true;
                    break;
                }

                if (cpflags == CodePointFlags.MustBreak)
                {
                    hardBreak = true;
                    lineBreak = true;
                    break;
                }

                // Until a glyph with advance has been seen, break opportunities and the no-break
                // check are skipped; mandatory breaks still end the line.
                if (!inFastForward)
                    continue;

                if (cpflags == CodePointFlags.CanBreak)
                {
                    lineBreak = true;
                    break;
                }

                if (!noBreaks)
                    continue;

                // WrapMode is CharWrap or OverhangingWords not allowed
                // stop before the next grapheme if it is not whitespace
                cpflags = _flags[end1];
                if ((cpflags & (CodePointFlags.Whitespace | CodePointFlags.Tabulation)) == 0 && (cpflags & CodePointFlags.GraphemeStart) != 0)
                    break;
            }

            // If the last non-whitespace code point is 173 (soft hyphen) and a replacement
            // character is set, a hyphen glyph is built using that code point's format.
            hyphenPosition = end2 - 1;
            if (start < end2 && layout.CodePoints[hyphenPosition] == 173 && layout.SoftHyphenReplacementCharCode != 0)
            {
                this.hyphenFormat = _formats[hyphenPosition];
                this.hyphenGlyph = layout.CreateHyphenGlyph(this.hyphenFormat.TextFontTables, hyphenPosition);
            }

            float _ascent = 0f;
            float _leading = 0f;
            float _descent = 0f;
            float _maxAscent = 0f;
            float _maxDescent = 0f;
            float _width = 0f;
            glyph = _clusterMap[start];
            Text.GlyphInfo lastGlyph = null;

            // A line of only whitespace takes its metrics from the font of its first code point
            // alone.
            if (start == end2)
            {
                TextFormat textFormat1 = _formats[start];
                float fontSizeFactor1 = textFormat1.layoutScale;
                Font f1 = textFormat1.Font;
                int asc, desc, gap;
                bool verd = layout.VerticalDirection;
                // UseTypoMetrics chooses the typo values. For vertical text the gap also depends
                // on the UseHorizontalMetricsForVerticalText and UseVerticalLineGapForSideways
                // options.
                if (!textFormat1.UseTypoMetrics)
                {
                    asc = f1.HorizontalAscender;
                    desc = f1.HorizontalDescender;
                    if (!verd)
                        gap = f1.HorizontalLineGap;
                    else if (textFormat1.UseHorizontalMetricsForVerticalText)
                        gap = Math.Max(f1.VerticalLineGap, f1.HorizontalLineGap);
                    else if (textFormat1.UseVerticalLineGapForSideways)
                        gap = f1.VerticalLineGap;
                    else
                        gap = f1.HorizontalLineGap;
                }
                else
                {
                    asc = f1.TypoAscenderValue;
                    desc = f1.TypoDescenderValue;
                    if (!verd)
                        gap = f1.TypoLineGapValue;
                    else if (textFormat1.UseHorizontalMetricsForVerticalText)
                        gap = Math.Max(f1.VerticalLineGap, f1.TypoLineGapValue);
                    else if (textFormat1.UseVerticalLineGapForSideways)
                        gap = f1.VerticalLineGap;
                    else
                        gap = f1.TypoLineGapValue;
                }

                float ldg;
                // An explicit LineGap in the format is used as is; otherwise the chosen font gap
                // is scaled by layoutScale.
                if (textFormat1.LineGap.HasValue)
                    ldg = textFormat1.LineGap.Value;
                else if (verd && f1.IsVerticalFont && !textFormat1.UseHorizontalMetricsForVerticalText)
                    ldg = fontSizeFactor1 * f1.VerticalLineGap;
                else
                    ldg = fontSizeFactor1 * gap;

                float asc1, desc1;
                if (!verd)
                {
                    asc1 = fontSizeFactor1 * asc;
                    desc1 = fontSizeFactor1 * desc;
                }
                else if (!f1.IsVerticalFont)
                {
                    // A horizontal font in vertical text is shifted by its ideographic centered
                    // baseline: ascent shrinks and descent grows by the same amount.
                    short code2 = f1.IdeographicCenteredBaseline;
                    asc1 = fontSizeFactor1 * (asc - code2);
                    desc1 = fontSizeFactor1 * (desc + code2);
                }
                else if (textFormat1.UseHorizontalMetricsForVerticalText)
                {
                    short num = f1.IdeographicCenteredBaseline;
                    asc1 = Math.Max(f1.VerticalAscender, asc - num) * fontSizeFactor1;
                    desc1 = Math.Max(f1.VerticalDescender, desc + num) * fontSizeFactor1;
                }
                else
                {
                    asc1 = fontSizeFactor1 * f1.VerticalAscender;
                    desc1 = fontSizeFactor1 * f1.VerticalDescender;
                }

                // _leading keeps the extent on the gap side before the gap is added; gapBelow
                // picks whether that side is the descent or the ascent.
                if (gapBelow)
                {
                    _leading = desc1;
                    desc1 += ldg;
                }
                else
                {
                    _leading = asc1;
                    asc1 += ldg;
                }

                _maxAscent = asc1;
                _maxDescent = desc1;
                // maxAscent and maxDescent are taken before the transverse offset is applied, so
                // they never include it.
                if (textFormat1.TransverseOffset > 0f)
                    asc1 += textFormat1.TransverseOffset;
                if (textFormat1.TransverseOffset < 0f)
                    desc1 -= textFormat1.TransverseOffset;

                _ascent = asc1;
                _descent = desc1;
                // An empty line that ends with a hard break takes the paragraph level: 1 for
                // right-to-left text, otherwise 0.
                if (hardBreak)
                    bidiLevel = layout.RightToLeft ? 1 : 0;
            }
            else if (!layout.VerticalDirection)
            {
                // 1st loop - actual glyph clusters, horizontal layout
                while (glyph != null && glyph.CodePointIndex < end2)
                {
                    // Each pass of this loop takes one glyph, not one cluster, and stops at the
                    // first glyph whose code point is at or past end2.
                    lastGlyph = glyph;
                    TextFormat textFormat2 = _formats[glyph.CodePointIndex];
                    float fontSizeFactor2 = textFormat2.layoutScale;
                    float num = textFormat2.baseFontSize;
                    // Superscript uses baseFontSize instead of layoutScale for the ascent, and
                    // subscript does the same for the descent.
                    float num2 = (textFormat2.Superscript ? num : fontSizeFactor2);
                    float num3 = (textFormat2.Subscript ? num : fontSizeFactor2);
                    Font f2 = textFormat2.Font;
                    int asc, desc, gap;
                    if (!textFormat2.UseTypoMetrics)
                    {
                        asc = f2.HorizontalAscender;
                        desc = f2.HorizontalDescender;
                        gap = f2.HorizontalLineGap;
                    }
                    else
                    {
                        asc = f2.TypoAscenderValue;
                        desc = f2.TypoDescenderValue;
                        gap = f2.TypoLineGapValue;
                    }

                    // maxAscent is baseFontSize times the ascender plus the gap; maxDescent has no
                    // gap.
                    float num4 = num * asc;
                    if (textFormat2.LineGap.HasValue)
                        num4 += textFormat2.LineGap.Value;
                    else
                        num4 += fontSizeFactor2 * gap;
                    if (_maxAscent < num4)
                        _maxAscent = num4;

                    num4 = num * desc;
                    if (_maxDescent < num4)
                        _maxDescent = num4;

                    if (!glyph.IsInlineObject)
                    {
                        _width += textFormat2.baseFontSize * textFormat2.CharWidthFactor * glyph.GlyphAdvance;
                        // The leading is the ascent before the gap is added. For example, with an
                        // ascender of 800, a scale of 0.01 and a gap of 2, leading is 8 and ascent
                        // is 10.
                        num4 = num2 * asc;
                        if (textFormat2.TransverseOffset > 0f)
                            num4 += textFormat2.TransverseOffset;
                        if (textFormat2.Tracking > 0f)
                            num4 += textFormat2.Tracking;
                        if (_leading < num4)
                            _leading = num4;

                        if (textFormat2.LineGap.HasValue)
                            num4 += textFormat2.LineGap.Value;
                        else
                            num4 += fontSizeFactor2 * gap;

                        if (_ascent < num4)
                            _ascent = num4;

                        num4 = num3 * desc;
                        if (textFormat2.TransverseOffset < 0f)
                            num4 -= textFormat2.TransverseOffset;
                        if (textFormat2.Tracking < 0f)
                            num4 -= textFormat2.Tracking;
                        if (_descent < num4)
                            _descent = num4;
                    }
                    else
                    {
                        // An inline object adds its height above the baseline and nothing below,
                        // unless the transverse offset is negative.
                        InlineObject obj = layout.GetInlineObjectAt(glyph.CodePointIndex);
                        _width += obj.Width;
                        float num5 = obj.Height;
                        if (textFormat2.TransverseOffset > 0f)
                            num5 += textFormat2.TransverseOffset;
                        if (_leading < num5)
                            _leading = num5;

                        if (textFormat2.LineGap.HasValue)
                            num5 += textFormat2.LineGap.Value;
                        else
                            num5 += fontSizeFactor2 * gap;

                        if (_ascent < num5)
                            _ascent = num5;

                        num5 = 0f;
                        if (textFormat2.TransverseOffset < 0f)
                            num5 -= textFormat2.TransverseOffset;
                        if (_descent < num5)
                            _descent = num5;
                    }

                    glyph = glyph.NextGlyph;
                }
            }
            else
            {
                // 2nd loop - actual glyph clusters, vertical layout
                while (glyph != null && glyph.CodePointIndex < end2)
                {
                    lastGlyph = glyph;
                    TextFormat textFormat2 = _formats[glyph.CodePointIndex];
                    float fontSizeFactor2 = textFormat2.layoutScale;
                    float num = textFormat2.baseFontSize;
                    Font f2 = textFormat2.Font;
                    int asc, desc, gap;
                    if (!textFormat2.UseTypoMetrics)
                    {
                        asc = f2.HorizontalAscender;
                        desc = f2.HorizontalDescender;
                        if (textFormat2.UseHorizontalMetricsForVerticalText)
                            gap = Math.Max(f2.VerticalLineGap, f2.HorizontalLineGap);
                        else if (textFormat2.UseVerticalLineGapForSideways)
                            gap = f2.VerticalLineGap;
                        else
                            gap = f2.HorizontalLineGap;
                    }
                    else
                    {
                        asc = f2.TypoAscenderValue;
                        desc = f2.TypoDescenderValue;
                        if (textFormat2.UseHorizontalMetricsForVerticalText)
                            gap = Math.Max(f2.VerticalLineGap, f2.TypoLineGapValue);
                        else if (textFormat2.UseVerticalLineGapForSideways)
                            gap = f2.VerticalLineGap;
                        else
                            gap = f2.TypoLineGapValue;
                    }

                    float ldg;
                    if (textFormat2.LineGap.HasValue)
                        ldg = textFormat2.LineGap.Value;
                    else if (glyph.Vertical && !textFormat2.UseHorizontalMetricsForVerticalText)
                        ldg = fontSizeFactor2 * f2.VerticalLineGap;
                    else
                        ldg = fontSizeFactor2 * gap;

                    float asc1, desc1;
                    float asc2, desc2;
                    if (!glyph.IsInlineObject)
                    {
                        _width += textFormat2.baseFontSize * textFormat2.CharWidthFactor * glyph.GlyphAdvance;

                        // A rotated glyph in vertical text is centered on the ideographic
                        // baseline, with tracking added to one side.
                        if (!glyph.Vertical)
                        {
                            float code2 = fontSizeFactor2 * f2.IdeographicCenteredBaseline;
                            asc1 = num * asc - code2;
                            desc1 = num * desc + code2;
                            float num2 = (textFormat2.Superscript ? num : fontSizeFactor2);
                            float num3 = (textFormat2.Subscript ? num : fontSizeFactor2);
                            asc2 = num2 * asc - code2;
                            desc2 = num3 * desc + code2;
                            if (textFormat2.Tracking > 0f)
                                asc2 += textFormat2.Tracking;
                            if (textFormat2.Tracking < 0f)
                                desc2 -= textFormat2.Tracking;
                        }
                        else
                        {
                            if (textFormat2.UseHorizontalMetricsForVerticalText)
                            {
                                short baseline = f2.IdeographicCenteredBaseline;
                                asc1 = Math.Max(f2.VerticalAscender, asc - baseline) * fontSizeFactor2;
                                desc1 = Math.Max(f2.VerticalDescender, desc + baseline) * fontSizeFactor2;
                            }
                            else
                            {
                                asc1 = fontSizeFactor2 * f2.VerticalAscender;
                                desc1 = fontSizeFactor2 * f2.VerticalDescender;
                            }

                            if ((glyph.Flags & GlyphFlags.EmulatedUpright) == 0)
                            {
                                asc2 = asc1;
                                desc2 = desc1;
                            }
                            else
                            {
                                // Folds the grapheme's remaining glyphs into this step. Their
                                // advances go into the width and their ClusterIndex values into
                                // num8. Both glyph and lastGlyph move forward, so the outer loop
                                // resumes after them.
                                Text.GlyphInfo g = glyph;
                                int num8 = g.ClusterIndex;
                                g = g.NextGlyph;
                                while (g != null && (!g.ClusterStart || (_flags[g.CodePointIndex] & CodePointFlags.GraphemeStart) == 0))
                                {
                                    glyph = lastGlyph = g;
                                    _width += fontSizeFactor2 * textFormat2.CharWidthFactor * glyph.GlyphAdvance;
                                    num8 += g.ClusterIndex;
                                    g = g.NextGlyph;
                                }

                                // num8 is raised to at least UnitsPerEm and split evenly. For
                                // example, num8 of 600 with UnitsPerEm 1000 and a scale of 0.012
                                // gives 6 on each side.
                                if (num8 < f2.UnitsPerEm)
                                    num8 = f2.UnitsPerEm;
                                asc2 = (desc2 = fontSizeFactor2 * num8 * 0.5f);
                            }
                        }
                    }
                    else
                    {
                        asc1 = fontSizeFactor2 * asc;
                        desc1 = fontSizeFactor2 * desc;
                        InlineObject inlineObject = layout.GetInlineObjectAt(glyph.CodePointIndex);
                        if (!glyph.Vertical)
                        {
                            _width += inlineObject.Width;
                            float shift = f2.IdeographicCenteredBaseline * fontSizeFactor2;
                            asc1 -= shift;
                            desc1 += shift;
                            asc2 = inlineObject.Height - shift;
                            desc2 = shift;
                        }
                        else
                        {
                            // An upright inline object uses its height along the line, and its
                            // width is split evenly across it.
                            _width += inlineObject.Height;
                            asc2 = (desc2 = inlineObject.Width * 0.5f);
                        }
                    }

                    if (textFormat2.TransverseOffset > 0f)
                        asc2 += textFormat2.TransverseOffset;
                    if (textFormat2.TransverseOffset < 0f)
                        desc2 -= textFormat2.TransverseOffset;
                    // In vertical text the gap is added to both the measured pair and the max
                    // pair, on the side chosen by gapBelow.
                    if (gapBelow)
                    {
                        if (_leading < desc2)
                            _leading = desc2;
                        desc2 += ldg;
                        desc1 += ldg;
                    }
                    else
                    {
                        if (_leading < asc2)
                            _leading = asc2;
                        asc2 += ldg;
                        asc1 += ldg;
                    }

                    if (_ascent < asc2)
                        _ascent = asc2;
                    if (_descent < desc2)
                        _descent = desc2;
                    if (_maxAscent < asc1)
                        _maxAscent = asc1;
                    if (_maxDescent < desc1)
                        _maxDescent = desc1;

                    glyph = glyph.NextGlyph;
                }
            }

            // add trailing spaces
            float _totalAdvance = 0f;
            // Glyphs between end2 and end1 (the trailing blanks) add their scaled advance to
            // totalAdvance; glyphs flagged NoAdvance add nothing.
            if (!forceAddTabPosition)
            {
                while (glyph != null && glyph.CodePointIndex < end1)
                {
                    if ((glyph.Flags & GlyphFlags.NoAdvance) == 0)
                    {
                        TextFormat textFormat3 = _formats[glyph.CodePointIndex];
                        _totalAdvance += textFormat3.ScaledBaseSize * glyph.GlyphAdvance;
                    }

                    glyph = glyph.NextGlyph;
                }

                // trailingSpace is the last measured glyph's Scale times ScaledBaseSize. It stays
                // 0 for a line with no measured glyph.
                if (lastGlyph != null && (lastGlyph.Flags & GlyphFlags.NoAdvance) == 0)
                {
                    TextFormat textFormat4 = _formats[lastGlyph.CodePointIndex];
                    this.trailingSpace = lastGlyph.Scale * textFormat4.ScaledBaseSize;
                }
            }
            else
            {
                this.flags |= LineLayout2.TabFlag;
            }

            if (gapBelow)
                this.flags |= LineLayout2.GapBelowFlag;
            if (hardBreak)
                this.flags |= LineLayout2.TextEndFlag;
            if (separator)
                this.flags |= LineLayout2.SeparatorFlag;
            if (keepWithNext)
                this.flags |= LineLayout2.KeepWithNextFlag;
            if (isLast)
                this.flags |= LineLayout2.OpenEndFlag;
            if (lineBreak)
                this.flags |= LineLayout2.ParagraphEndFlag;
            if (this.hyphenGlyph != null)
                this.flags |= LineLayout2.SoftHyphenFlag;

            // endIndex excludes trailing whitespace, while nextIndex is where the next line
            // starts.
            this.startIndex = start;
            this.endIndex = end2;
            this.nextIndex = end1;
            this.bidiLevel = bidiLevel;
            this.ascent = _ascent;
            this.leading = _leading;
            this.descent = _descent;
            this.maxAscent = _maxAscent;
            this.maxDescent = _maxDescent;
            this.totalAdvance = _totalAdvance;
            this.width = _width;
        }

        /// <summary>
        /// Walks the clusters from startIndex to nextIndex, comparing code point values (not
        /// indices) with codePoint. On a match it returns the scaled sum of the preceding clusters'
        /// advances, using the first code point's format. For example, advances of 500 and 600 with
        /// ScaledBaseSize 0.012 give 13.2 for a match in the third cluster.
        /// </summary>
        internal bool TryGetCodePointOffset(TextLayout layout, int codePoint, out float offset)
        {
            int[] _cps = layout.CodePoints;
            Text.GlyphInfo[] _cmap = layout.ClusterMap;
            int index = this.startIndex;
            TextFormat textFormat = layout.Formats[index];
            int relAdvance = 0;

            while (index < this.nextIndex)
            {
                Text.GlyphInfo g = _cmap[index];
                int n = g.ExtraCodePointCount + 1;
                for (int i = 0; i < n; i++)
                {
                    if (_cps[index + i] == codePoint)
                    {
                        offset = textFormat.ScaledBaseSize * relAdvance;
                        return true;
                    }
                }

                index += n;

                // Adds the advance of every glyph in the current cluster before moving on to the
                // next cluster.
                do
                {
                    relAdvance += g.GlyphAdvance;
                    g = g.NextGlyph;
                }
                while (g != null && !g.ClusterStart);
            }

            // When no code point matches, the offset is the full line width and the method returns
            // false.
            offset = this.width;
            return false;
        }

        internal bool GetLineEndState(out bool keepWithNext)
        {
            keepWithNext = (this.flags & KeepWithNextFlag) != 0;
            // Returns true only when TextEndFlag is set and SeparatorFlag is clear.
            return (this.flags & SeparatorMask) == TextEndFlag;
        }

        /// <summary>
        /// Copies only the vertical metrics; width, indices and flags are left unchanged.
        /// </summary>
        internal void CopyMetricsFrom(LineLayout2 other)
        {
            this.ascent = other.ascent;
            this.leading = other.leading;
            this.descent = other.descent;
            this.maxAscent = other.maxAscent;
            this.maxDescent = other.maxDescent;
        }

        internal float GetLineHeight(TextLayout layout, bool fullHeight)
        {
            float res;
            if (!fullHeight)
            {
                // When fullHeight is false, the result is the ascent (with GapBelow) or the
                // descent (without it), plus the leading.
                res = (((this.flags & GapBelowFlag) != 0) ? this.ascent : this.descent) + this.leading;
            }
            else
            {
                res = this.ascent + this.descent;
            }

            // A uniform spacing value caps the height. Otherwise only a scale factor below 1
            // changes it: a factor of 0.8 with max extents 10 and 3 subtracts 2.6.
            if (layout.UniformLineSpacing.HasValue)
            {
                res = Math.Min(res, layout.UniformLineSpacing.Value);
            }
            else
            {
                float adjustment = layout.LineSpacingScaleFactor - 1f;
                if (adjustment < 0f)
                {
                    res += (this.maxAscent + this.maxDescent) * adjustment;
                }
            }

            return res;
        }

        /// <summary>
        /// These properties are not set here; callers assign them after the line is built.
        /// </summary>
        internal int Rank { get { return this.rank; } set { this.rank = value; } }
        internal int Slot { get { return this.slot; } set { this.slot = value; } }
        internal float GlyphOffset { get { return this.glyphOffset; } set { this.glyphOffset = value; } }
        internal bool IsMeasured
        {
            get { return (this.flags & MeasuredFlag) != 0; }
            set { if (value) { this.flags |= MeasuredFlag; } else { this.flags &= ~MeasuredFlag; } }
        }

        internal int StartIndex { get { return this.startIndex; } }
        internal int EndIndex { get { return this.endIndex; } }
        internal int NextIndex { get { return this.nextIndex; } }
        internal bool IsOddLevel { get { return (this.bidiLevel & 1) != 0; } }
        internal int BidiLevel { get { return this.bidiLevel; } }
        internal float Ascent { get { return this.ascent; } }
        internal float Leading { get { return this.leading; } }
        internal float Descent { get { return this.descent; } }
        internal float MaxAscent { get { return this.maxAscent; } }
        internal float MaxDescent { get { return this.maxDescent; } }
        internal float ExtraOffset
        {
            get { return this.extraOffset; }
            set { this.extraOffset = value; }
        }

        internal float Width
        {
            get { return this.width; }
            set { this.width = value; }
        }

        internal float TrailingSpace { get { return this.trailingSpace; } }
        /// <summary>
        /// Width minus the space taken by the last measured glyph.
        /// </summary>
        internal float VisibleWidth { get { return this.width - this.trailingSpace; } }
        internal float TotalAdvance
        {
            get { return this.totalAdvance; }
            set { this.totalAdvance = value; }
        }

        internal TextFormat HyphenFormat { get { return this.hyphenFormat; } }
        internal Text.GlyphInfo HyphenGlyph { get { return this.hyphenGlyph; } }
        /// <summary>
        /// hyphenGlyph is null unless HasSoftHyphen is true, so read this only in that case.
        /// </summary>
        internal float HyphenWidth { get { return this.hyphenFormat.ScaledBaseSize * this.hyphenGlyph.GlyphAdvance; } }
        internal bool HasSoftHyphen { get { return (this.flags & SoftHyphenFlag) != 0; } }
        /// <summary>
        /// True when the line holds only whitespace or nothing at all.
        /// </summary>
        internal bool IsEmpty { get { return this.startIndex == this.endIndex; } }
        internal bool IsTextEnd { get { return (this.flags & TextEndFlag) != 0; } }
        internal bool IsOpenEnd { get { return (this.flags & OpenEndFlag) != 0; } }
        internal bool IsParagraphEnd { get { return (this.flags & ParagraphEndFlag) != 0; } }
        internal TabStopLeader TabLeader
        {
            get { return this.tabLeader; }
            set { this.tabLeader = value; }
        }

        internal bool HasNoWrapHint
        {
            get { return (this.flags & NoWrapHintFlag) != 0; }
            set { if (value) { this.flags |= NoWrapHintFlag; } else { this.flags &= ~NoWrapHintFlag; } }
        }

        /// <summary>
        /// Set when the line starts with a tab; such lines skip the trailing-space measurement.
        /// </summary>
        internal bool ContainsTab { get { return (this.flags & TabFlag) != 0; } }
    }
}
