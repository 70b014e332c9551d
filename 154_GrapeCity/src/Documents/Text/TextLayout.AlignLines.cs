/*
 * Lays out lines in two stages: it measures each line's extents and baselines, then positions the
 * lines inside the available extent. It also prepares the per-code-point arrays that layout works
 * from. MeasureLine sizes a line from one format's font metrics. ComputeGlyphRunBaselines takes
 * the largest extents over every glyph run of a line, and ComputeLineBaselines places runs against
 * a baseline the caller supplies. AlignLines then shifts or mirrors each line's glyph runs and
 * records the union of all line extents. AssignCodePointIndices, AllocateCodePointArrays and
 * CollectInlineObjects feed one another: first the indices and codePointCount, then arrays sized
 * from that count, then the code points written into those arrays.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Text
{
    public partial class TextLayout
    {
        /// <summary>
        /// Positions the first lineCount entries of lines inside the extent offset by shifting or
        /// mirroring their glyph run offsets. It then stores the overall extents in contentTop,
        /// Margin, Tracking and Kerning.
        /// </summary>
        private void AlignLines(int lineCount, bool trim, float contentWidth)
        {
            // Lines advance toward higher coordinates when the base direction is left-to-right,
            // and vertical layout inverts this. So a vertical layout with a left-to-right base
            // direction places lines from the high end downward.
            bool lineProgressAscending = !baseRightToLeft;
            if (IsVertical)
                lineProgressAscending = !lineProgressAscending;
            // Both spacings together are the part of the extent that lines may not occupy. Offset
            // minus this sum is the room that lines are aligned within.
            float trailingSideBearing = SpaceBefore + SpaceAfter;
            // With bidi resolved, the extent is boundsHeight. Otherwise it is the content width
            // plus both spacings, which leaves no free room, so the block-level left and right
            // come out the same for Center, Trailing and Leading.
            float offset = IsBidiResolved ? boundsHeight : contentWidth + trailingSideBearing;
            // When trim is false, every line is placed as Leading whatever textAlignment holds,
            // and no line is justified.
            TextAlignment effectiveAlignment = trim ? textAlignment : TextAlignment.Leading;
            float left, right;
            // Only content wider than RightIndent gets a block position from the alignment.
            // Otherwise left and right collapse to one point on the start side: SpaceBefore when
            // ascending, offset minus SpaceAfter when descending. The per-line loop below then
            // widens them.
            if (contentWidth > RightIndent)
            {
                switch (effectiveAlignment)
                {
                    case TextAlignment.Center:
                    case TextAlignment.Distributed:
                        // Example: offset 120, SpaceBefore 5, SpaceAfter 5 and contentWidth 80
                        // give left = (120 - 10 - 80) / 2 + 5 = 20 and right = 100. Distributed
                        // blocks are centred the same way.
                        left = ((offset - trailingSideBearing - contentWidth) / 2) + SpaceBefore;
                        right = left + contentWidth;
                        break;
                    case TextAlignment.Trailing:
                        // Trailing is the end of the progression: the high end when lines ascend,
                        // and SpaceBefore when they descend. The Leading and Justified case below
                        // mirrors this.
                        if (lineProgressAscending)
                        {
                            right = offset - SpaceAfter;
                            left = right - contentWidth;
                        }
                        else
                        {
                            left = SpaceBefore;
                            right = left + contentWidth;
                        }
                        break;
                    case TextAlignment.Leading:
                    case TextAlignment.Justified:
                        if (lineProgressAscending)
                        {
                            left = SpaceBefore;
                            right = left + contentWidth;
                        }
                        else
                        {
                            right = offset - SpaceAfter;
                            left = right - contentWidth;
                        }
                        break;
                    // An alignment value outside the handled cases places the block at 0 with zero
                    // size.
                    default:
                        left = 0f;
                        right = 0f;
                        break;
                }

            }
            else
            {
                if (lineProgressAscending)
                {
                    right = left = SpaceBefore;
                }
                else
                {
                    right = left = offset - SpaceAfter;
                }
            }

            // Left and right track the line bodies, while x and topSideBearing also cover trailing
            // whitespace. All four start from the block range and can only widen in the loop.
            float x = left;
            float topSideBearing = right;
            List<TextLine> lines = this.lines;
            for (int lineIndex = 0; lineIndex < lineCount; ++lineIndex)
            {
                TextLine line = lines[lineIndex];
                GlyphRun[] glyphRuns = line.GlyphRuns;
                // A line with no glyph runs is skipped and adds nothing to the extents.
                if (glyphRuns == null)
                    continue;
                float lineOffset = 0f;
                TextAlignment lineAlignment = effectiveAlignment;
                // A trimmed line is never stretched: for that line only, Distributed falls back to
                // Center and Justified falls back to Leading.
                if (line.IsTrimmed)
                {
                    switch (effectiveAlignment)
                    {
                        case TextAlignment.Distributed:
                            lineAlignment = TextAlignment.Center;
                            break;
                        case TextAlignment.Justified:
                            lineAlignment = TextAlignment.Leading;
                            break;
                    }
                }
                switch (lineAlignment)
                {
                    case TextAlignment.Distributed:
                        // JustifyTextLine stretches the line to the free room, offset minus both
                        // spacings. Its last argument is true only for a paragraph's last line
                        // when UseKinsoku is on. The line is then centred using its Height.
                        JustifyTextLine(line, offset - trailingSideBearing, line.LastLineInParagraph && UseKinsoku);
                        lineOffset = (offset - trailingSideBearing - line.Height) * 0.5f;
                        // IsFontFallbackUsed is set whenever a line goes through JustifyTextLine.
                        IsFontFallbackUsed = true;
                        break;
                    case TextAlignment.Justified:
                        // The last line of a paragraph keeps its natural length and stays at the
                        // leading position.
                        if (!line.LastLineInParagraph)
                        {
                            JustifyTextLine(line, offset - trailingSideBearing, false);
                            IsFontFallbackUsed = true;
                        }
                        break;
                    case TextAlignment.Center:
                        // Example: room 100 and line Height 60 give lineOffset 20. Trailing would
                        // give 40, and Leading or any other value leaves 0.
                        lineOffset = (offset - trailingSideBearing - line.Height) * 0.5f;
                        break;
                    case TextAlignment.Trailing:
                        lineOffset = offset - trailingSideBearing - line.Height;
                        break;
                }
                float top, bottom, topWithOverhang, bottomWithOverhang;
                // When ascending, glyph run offsets are shifted by the line's position, and the
                // loop is skipped when the shift is zero. Trailing whitespace lies past the end,
                // so only the bottom side gets the overhang.
                if (lineProgressAscending)
                {
                    lineOffset += SpaceBefore;
                    top = topWithOverhang = lineOffset;
                    bottom = top + line.Height;
                    bottomWithOverhang = bottom + line.TrailingWhitespaceLength;
                    if (lineOffset != 0f)
                    {
                        for (int i = 0; i < glyphRuns.Length; ++i)
                            glyphRuns[i].Offset += lineOffset;
                    }
                }
                else
                {
                    // When descending, the position is measured back from the high end. For
                    // example, offset 100, SpaceAfter 0 and lineOffset 40 give 60. Each run offset
                    // is reflected about that point, so a run at 10 moves to 50. The reflection
                    // runs even when the shift is zero, because every offset must be mirrored.
                    lineOffset = offset - SpaceAfter - lineOffset;
                    bottom = bottomWithOverhang = lineOffset;
                    top = bottom - line.Height;
                    topWithOverhang = top - line.TrailingWhitespaceLength;
                    for (int i = 0; i < glyphRuns.Length; ++i)
                    {
                        GlyphRun glyphRun = glyphRuns[i];
                        glyphRun.Offset = lineOffset - glyphRun.Offset;
                    }
                }
                // Merges this line's body and overhang into the extents gathered so far.
                if (top < left)
                    left = top;
                if (bottom > right)
                    right = bottom;
                if (topWithOverhang < x)
                    x = topWithOverhang;
                if (bottomWithOverhang > topSideBearing)
                    topSideBearing = bottomWithOverhang;
            }
            // The results: contentTop gets the smallest start and Margin the span of the line
            // bodies. Tracking and Kerning get the start and end with trailing whitespace
            // included.
            contentTop = left;
            Margin = right - left;
            Tracking = x;
            Kerning = topSideBearing;
        }

        /// <summary>
        /// Sizes a line from the format of its first glyph's code point only, using font-wide
        /// metrics rather than glyphs. The length along the line is the font's average character
        /// width, scaled by layoutScale and CharWidthFactor, plus trailingSideBearing. Horizontal
        /// lines take this as Width and vertical lines as Height.
        /// </summary>
        internal void MeasureLine(TextLine line, bool vertical, float trailingSideBearing)
        {
            TextFormat textFormat = formats[line.FirstGlyph.CodePointIndex];
            Font font = textFormat.Font;
            float fontSize = textFormat.layoutScale;
            float advance = fontSize * font.AvgCharWidth * textFormat.CharWidthFactor + trailingSideBearing;
            if (!vertical)
            {
                line.Width = advance;
                float ascender, descender, lineGap;
                // UseTypoMetrics picks the Typo metric set over the Horizontal one for the
                // ascender, descender and line gap.
                if (!textFormat.UseTypoMetrics)
                {
                    ascender = font.HorizontalAscender;
                    descender = font.HorizontalDescender;
                    lineGap = font.HorizontalLineGap;
                }
                else
                {
                    ascender = font.TypoAscenderValue;
                    descender = font.TypoDescenderValue;
                    lineGap = font.TypoLineGapValue;
                }
                // ph and top are the plain font extents (ascent plus gap, and descent), each
                // clamped at zero. Their sum becomes ExtraLength, which ignores TransverseOffset.
                float bottom = fontSize * ascender;
                bottom += textFormat.LineGap == null ? fontSize * lineGap : textFormat.LineGap.Value;
                float ph = Math.Max(0f, bottom);
                float top = Math.Max(0f, fontSize * descender);
                float baseOffset = fontSize * ascender;
                // A positive TransverseOffset is added to the space above the baseline. A negative
                // one is added below it as its magnitude.
                if (textFormat.TransverseOffset > 0.0)
                    baseOffset += textFormat.TransverseOffset;
                float offsetDown = Math.Max(0f, baseOffset);
                // The gap, either an explicit LineGap in layout units or the scaled font gap, sits
                // above the ascent, so the baseline lies offsetUp from the line's top. Example:
                // layoutScale 0.012, ascender 900, descender 300, gap 0 and TransverseOffset 2
                // give offsetDown 12.8, offsetUp 12.8, vm 3.6, Height 16.4 and LineGap 0.
                baseOffset += textFormat.LineGap == null ? fontSize * lineGap : textFormat.LineGap.Value;
                float offsetUp = Math.Max(0f, baseOffset);
                baseOffset = fontSize * descender;
                if (textFormat.TransverseOffset < 0.0)
                    baseOffset -= textFormat.TransverseOffset;
                float vm = Math.Max(0f, baseOffset);
                line.ExtraLength = ph + top;
                line.Height = offsetUp + vm;
                line.BaselineOffset = offsetUp;
                line.VerticalBaselineOffset = -fontSize * font.IdeographicCenteredBaseline;
                // LineGap is the gap that survives clamping, not the raw value.
                line.LineGap = offsetUp - offsetDown;
            }
            else
            {
                line.Height = advance;
                // rightToLeft is IsVertical XOR whether the flow is VerticalLeftToRight, because
                // == binds before ^. It chooses the side of the column that receives the gap.
                bool lineProgressDescending = IsVertical;
                bool rightToLeft = lineProgressDescending ^ flowDirection == FlowDirection.VerticalLeftToRight;
                float ascender, descender, lineGap;
                if (!textFormat.UseTypoMetrics)
                {
                    ascender = font.HorizontalAscender;
                    descender = font.HorizontalDescender;
                    // With UseHorizontalMetricsForVerticalText, the gap is the larger of the
                    // vertical and horizontal gaps. Otherwise it is the vertical gap if
                    // UseVerticalLineGapForSideways is set, and the horizontal gap if not.
                    if (textFormat.UseHorizontalMetricsForVerticalText)
                        lineGap = Math.Max(font.VerticalLineGap, font.HorizontalLineGap);
                    else if (textFormat.UseVerticalLineGapForSideways)
                        lineGap = font.VerticalLineGap;
                    else
                        lineGap = font.HorizontalLineGap;
                }
                else
                {
                    ascender = font.TypoAscenderValue;
                    descender = font.TypoDescenderValue;
                    if (textFormat.UseHorizontalMetricsForVerticalText)
                        lineGap = Math.Max(font.VerticalLineGap, font.TypoLineGapValue);
                    else if (textFormat.UseVerticalLineGapForSideways)
                        lineGap = font.VerticalLineGap;
                    else
                        lineGap = font.TypoLineGapValue;
                }
                float add2;
                // add2 is the gap actually added: an explicit LineGap as given; the selected font
                // gap for non-vertical fonts or when horizontal metrics are forced; the font's
                // vertical gap otherwise.
                if (textFormat.LineGap.HasValue)
                    add2 = textFormat.LineGap.Value;
                else if (!font.IsVerticalFont || textFormat.UseHorizontalMetricsForVerticalText)
                    add2 = fontSize * lineGap;
                else
                    add2 = fontSize * font.VerticalLineGap;
                float vertAscender, vertDescender;
                float baselineOffset = font.IdeographicCenteredBaseline;
                // A font without vertical metrics reuses its horizontal ascender and descender,
                // shifted by the ideographic centred baseline while still in font units, so the
                // column centres on that baseline. Vertical fonts use their own vertical metrics,
                // or the larger of both sets when UseHorizontalMetricsForVerticalText is set.
                if (!font.IsVerticalFont)
                {
                    vertAscender = ascender - baselineOffset;
                    vertDescender = descender + baselineOffset;
                }
                else if (textFormat.UseHorizontalMetricsForVerticalText)
                {
                    vertAscender = Math.Max(font.VerticalAscender, ascender - baselineOffset);
                    vertDescender = Math.Max(font.VerticalDescender, descender + baselineOffset);
                }
                else
                {
                    vertAscender = font.VerticalAscender;
                    vertDescender = font.VerticalDescender;
                }
                // Values convert from font units to layout units only here, after the unit-based
                // sums above.
                baselineOffset *= fontSize;
                vertAscender *= fontSize;
                vertDescender *= fontSize;
                float offsetDown = vertAscender;
                if (textFormat.TransverseOffset > 0.0)
                    offsetDown += textFormat.TransverseOffset;
                float offsetUp = vertDescender;
                if (textFormat.TransverseOffset < 0.0)
                    offsetUp -= textFormat.TransverseOffset;
                float o;
                // o keeps the clamped extent of the gap side before the gap is added. LineGap
                // therefore equals that side's growth, which is add2 unless clamping intervenes.
                if (rightToLeft)
                {
                    o = Math.Max(0f, offsetUp);
                    offsetUp += add2;
                    vertDescender += add2;
                }
                else
                {
                    o = Math.Max(0f, offsetDown);
                    offsetDown += add2;
                    vertAscender += add2;
                }
                float ph = Math.Max(0f, offsetDown);
                float top = Math.Max(0f, offsetUp);
                float bottom = Math.Max(0f, vertAscender);
                float vm = Math.Max(0f, vertDescender);
                // When lines progress descending, the baseline lies ph plus the centred baseline
                // from the line's start; otherwise it lies top minus it. VerticalBaselineOffset
                // takes the matching sign.
                line.BaselineOffset = lineProgressDescending ? ph + baselineOffset : top - baselineOffset;
                line.VerticalBaselineOffset = lineProgressDescending ? -baselineOffset : baselineOffset;
                // Width is the transverse thickness, including transverse offset and gap.
                // ExtraLength includes the gap but not the transverse offset.
                line.Width = ph + top;
                line.ExtraLength = bottom + vm;
                line.LineGap = (rightToLeft ? top : ph) - o;
            }
        }

        /// <summary>
        /// Computes a line's thickness and baseline from all of its glyph runs by taking the
        /// largest extent above and below the baseline. It then gives each run its BaselineOffset,
        /// VerticalBaselineOffset and OriginOffset. Runs on hanging, ideographic-low or math
        /// baselines are aligned so that the run with the largest such baseline sits on the line
        /// baseline. An empty GlyphRuns array leaves all metrics at zero.
        /// </summary>
        internal void ComputeGlyphRunBaselines(TextLine line, bool vertical)
        {
            GlyphRun[] glyphRuns = line.GlyphRuns;
            int glyphRunCount = glyphRuns.Length;
            float bottom = 0f;
            float ph = 0f;
            float vm = 0f;
            float top4 = 0f;
            float descent4 = 0f;
            float offsetDown = 0f;
            float qm = 0f;
            float maxBaselineOffset = 0f;
            float xm = 0f;
            // The largest scaled ideographic centred baseline across runs, never below zero,
            // becomes the line's VerticalBaselineOffset in both orientations.
            for (int h = 0; h < glyphRunCount; ++h)
            {
                GlyphRun glyphRun = glyphRuns[h];
                float fontSizeFactor = glyphRun.Ascent;
                Font font = glyphRun.Format.Font;
                float drawingOffset = fontSizeFactor * font.IdeographicCenteredBaseline;
                maxBaselineOffset = Math.Max(maxBaselineOffset, drawingOffset);
            }
            if (!vertical)
            {
                for (int i = 0; i < glyphRunCount; ++i)
                {
                    GlyphRun glyphRun = glyphRuns[i];
                    GlyphInfo glyphInfo = glyphRun.FirstGlyph;
                    TextFormat format = glyphRun.Format;
                    Font font = format.Font;
                    float fontSizeFactor = glyphRun.Ascent;
                    float uniformFontScale = glyphRun.FontUnitsToSize;
                    // Subscript runs scale the ascent by FontUnitsToSize, and superscript runs
                    // scale the descent by it. Other runs use Ascent for both.
                    float r = glyphRun.Subscript ? uniformFontScale : fontSizeFactor;
                    float s = glyphRun.Superscript ? uniformFontScale : fontSizeFactor;
                    int ascender, descender, lineGap;
                    if (!format.UseTypoMetrics)
                    {
                        ascender = font.HorizontalAscender;
                        descender = font.HorizontalDescender;
                        lineGap = font.HorizontalLineGap;
                    }
                    else
                    {
                        ascender = font.TypoAscenderValue;
                        descender = font.TypoDescenderValue;
                        lineGap = font.TypoLineGapValue;
                    }
                    float custBottom;
                    // top4 and descent4 are the unshifted font extents used for ExtraLength. They
                    // ignore TransverseOffset and Tracking.
                    float extent = uniformFontScale * ascender;
                    extent += format.LineGap == null ? fontSizeFactor * lineGap : format.LineGap.Value;
                    if (top4 < extent)
                        top4 = extent;
                    extent = uniformFontScale * descender;
                    if (descent4 < extent)
                        descent4 = extent;
                    InlineObject inlineObject = glyphRun.InlineObject;
                    if (inlineObject == null)
                    {
                        // OriginOffset is first stored relative to the baseline, as minus the
                        // ascent. The second loop adds the run's baseline to make it absolute.
                        custBottom = r * ascender;
                        glyphRun.OriginOffset = -uniformFontScale * ascender;
                        if (format.TransverseOffset > 0.0)
                            custBottom += format.TransverseOffset;
                        // Positive TransverseOffset and Tracking add space above the baseline, and
                        // negative values add their magnitude below. ph excludes the gap and
                        // bottom includes it, so bottom - ph is the line's gap.
                        if (format.Tracking > 0.0)
                            custBottom += format.Tracking;
                        if (ph < custBottom)
                            ph = custBottom;
                        custBottom += format.LineGap == null ? fontSizeFactor * lineGap : format.LineGap.Value;
                        if (bottom < custBottom)
                            bottom = custBottom;
                        custBottom = s * descender;
                        if (format.TransverseOffset < 0.0)
                            custBottom -= format.TransverseOffset;
                        if (format.Tracking < 0.0)
                            custBottom -= format.Tracking;
                        if (vm < custBottom)
                            vm = custBottom;
                        // Only runs whose first glyph carries a special baseline flag feed these
                        // maxima. qm starts at 0 and takes minima, so it never rises above zero,
                        // and it is gathered only when HasAnchoredObjects is set.
                        GlyphFlags flags2 = glyphInfo.Flags & GlyphFlags.HangingBaseline;
                        switch (flags2)
                        {
                            case GlyphFlags.IdeographicBaseline:
                                if (!HasAnchoredObjects)
                                    break;
                                qm = Math.Min(qm, uniformFontScale * font.IdeographicLowBaseline);
                                break;
                            case GlyphFlags.MathBaseline:
                                xm = Math.Max(xm, uniformFontScale * font.MathBaseline);
                                break;
                            case GlyphFlags.HangingBaseline:
                                offsetDown = Math.Max(offsetDown, uniformFontScale * font.HangingBaseline);
                                break;
                        }
                    }
                    else
                    {
                        // An inline object stands wholly above the baseline at its Height. Only a
                        // negative TransverseOffset puts anything below it, and Tracking is not
                        // applied.
                        custBottom = inlineObject.Height;
                        glyphRun.OriginOffset = -custBottom;
                        if (format.TransverseOffset > 0.0)
                            custBottom += format.TransverseOffset;
                        if (ph < custBottom)
                            ph = custBottom;
                        custBottom += format.LineGap == null ? fontSizeFactor * lineGap : format.LineGap.Value;
                        if (bottom < custBottom)
                            bottom = custBottom;
                        custBottom = 0f;
                        if (format.TransverseOffset < 0.0)
                            custBottom -= format.TransverseOffset;
                        if (vm < custBottom)
                            vm = custBottom;
                    }
                }
                // The line baseline lies bottom from the top, so Height is bottom + vm.
                line.ExtraLength = top4 + descent4;
                line.Height = bottom + vm;
                line.BaselineOffset = bottom;
                line.LineGap = bottom - ph;
                line.VerticalBaselineOffset = -maxBaselineOffset;
                for (int h = 0; h < glyphRunCount; ++h)
                {
                    GlyphRun glyphRun = glyphRuns[h];
                    GlyphInfo glyphInfo = glyphRun.FirstGlyph;
                    TextFormat format = glyphRun.Format;
                    Font font = format.Font;
                    float uniformFontScale = glyphRun.FontUnitsToSize;
                    GlyphFlags flags3 = glyphInfo.Flags & GlyphFlags.HangingBaseline;
                    // A run on a special baseline is shifted so its own baseline meets the largest
                    // one found. With offsetDown 8 and a run whose scaled hanging baseline is 6,
                    // the run's BaselineOffset is bottom - 2.
                    switch (flags3)
                    {
                        case GlyphFlags.None:
                            glyphRun.BaselineOffset = bottom;
                            break;
                        case GlyphFlags.HangingBaseline:
                            glyphRun.BaselineOffset = bottom - offsetDown + (uniformFontScale * font.HangingBaseline);
                            break;
                        case GlyphFlags.IdeographicBaseline:
                            glyphRun.BaselineOffset = HasAnchoredObjects
                                ? bottom - qm + (uniformFontScale * font.IdeographicLowBaseline)
                                : bottom;
                            break;
                        case GlyphFlags.MathBaseline:
                            glyphRun.BaselineOffset = bottom - xm + (uniformFontScale * font.MathBaseline);
                            break;
                    }
                    // TransverseOffset and Tracking move the run itself. Inline objects take only
                    // the transverse offset, matching how their extents were gathered.
                    glyphRun.BaselineOffset -= format.TransverseOffset;
                    if (glyphRun.InlineObject == null)
                        glyphRun.BaselineOffset -= format.Tracking;
                    glyphRun.VerticalBaselineOffset = line.VerticalBaselineOffset;
                    glyphRun.OriginOffset += glyphRun.BaselineOffset;
                }
            }
            else
            {
                // In vertical layout, baselineDirection flips the sign of every transverse shift
                // when lines progress descending.
                bool lineProgressDescending = IsVertical;
                bool isRightToLeft = lineProgressDescending ^ flowDirection == FlowDirection.VerticalLeftToRight;
                float baselineDirection = lineProgressDescending ? -1.0f : 1.0f;
                for (int i = 0; i < glyphRunCount; ++i)
                {
                    GlyphRun glyphRun = glyphRuns[i];
                    GlyphInfo glyphInfo = glyphRun.FirstGlyph;
                    TextFormat format = glyphRun.Format;
                    Font font = format.Font;
                    float fontSizeFactor = glyphRun.Ascent;
                    float uniformFontScale = glyphRun.FontUnitsToSize;
                    // baselineOffset is the run's centred ideographic baseline in layout units.
                    // Sideways text is shifted by it so that it centres in the column.
                    float baselineOffset = fontSizeFactor * font.IdeographicCenteredBaseline;
                    int ascender, descender, lineGap;
                    if (!format.UseTypoMetrics)
                    {
                        ascender = font.HorizontalAscender;
                        descender = font.HorizontalDescender;
                        if (format.UseHorizontalMetricsForVerticalText)
                            lineGap = Math.Max(font.VerticalLineGap, font.HorizontalLineGap);
                        else if (format.UseVerticalLineGapForSideways)
                            lineGap = font.VerticalLineGap;
                        else
                            lineGap = font.HorizontalLineGap;
                    }
                    else
                    {
                        ascender = font.TypoAscenderValue;
                        descender = font.TypoDescenderValue;
                        if (format.UseHorizontalMetricsForVerticalText)
                            lineGap = Math.Max(font.VerticalLineGap, font.TypoLineGapValue);
                        else if (format.UseVerticalLineGapForSideways)
                            lineGap = font.VerticalLineGap;
                        else
                            lineGap = font.TypoLineGapValue;
                    }
                    float custDescender;
                    float lineGapScaled;
                    // The gap for each run is an explicit LineGap if set. Otherwise it is the
                    // selected font gap for sideways glyphs or forced horizontal metrics, and the
                    // font's vertical gap for the rest, scaled by Ascent.
                    if (format.LineGap.HasValue)
                        lineGapScaled = format.LineGap.Value;
                    else if (!glyphInfo.Vertical || format.UseHorizontalMetricsForVerticalText)
                        lineGapScaled = fontSizeFactor * lineGap;
                    else lineGapScaled = fontSizeFactor * font.VerticalLineGap;
                    float top;
                    float topWithOverhang, bottomWithOverhang;
                    InlineObject inlineObject = glyphRun.InlineObject;
                    if (inlineObject == null)
                    {
                        // A sideways glyph uses horizontal metrics shifted by the centred
                        // baseline, with top and custDescender scaled by FontUnitsToSize. The
                        // overhang extents use Ascent, except that subscript and superscript runs
                        // switch to FontUnitsToSize as in the horizontal branch.
                        if (!glyphInfo.Vertical)
                        {
                            top = uniformFontScale * ascender;
                            glyphRun.OriginOffset = top;
                            top -= baselineOffset;
                            custDescender = uniformFontScale * descender + baselineOffset;
                            float conditionalScaleA = glyphRun.Subscript ? uniformFontScale : fontSizeFactor;
                            float conditionalScaleD = glyphRun.Superscript ? uniformFontScale : fontSizeFactor;
                            topWithOverhang = conditionalScaleA * ascender - baselineOffset;
                            bottomWithOverhang = conditionalScaleD * descender + baselineOffset;
                            if (format.Tracking > 0.0)
                                topWithOverhang += format.Tracking;
                            if (format.Tracking < 0.0)
                                bottomWithOverhang -= format.Tracking;
                        }
                        else
                        {
                            // An upright glyph uses vertical metrics scaled by Ascent, or the
                            // larger of these and the shifted horizontal metrics when
                            // UseHorizontalMetricsForVerticalText is set. OriginOffset is then
                            // negated so it points back by the ascender.
                            top = font.VerticalAscender * fontSizeFactor;
                            custDescender = font.VerticalDescender * fontSizeFactor;
                            glyphRun.OriginOffset = font.VerticalAscender * glyphRun.FontUnitsToSize;
                            if (format.UseHorizontalMetricsForVerticalText)
                            {
                                top = Math.Max(top, (ascender * fontSizeFactor) - baselineOffset);
                                custDescender = Math.Max(custDescender, descender * fontSizeFactor + baselineOffset);
                                glyphRun.OriginOffset = Math.Max(glyphRun.OriginOffset, ascender * glyphRun.FontUnitsToSize - baselineOffset);
                            }
                            glyphRun.OriginOffset = -glyphRun.OriginOffset;
                            // Without EmulatedUpright, the overhang equals the metric extents.
                            // Otherwise half of a width goes on each side. Starting at each
                            // cluster start flagged GraphemeStart, the ClusterIndex values of that
                            // grapheme's glyphs are summed. The largest sum is raised to at least
                            // UnitsPerEm and scaled by Ascent. Example: UnitsPerEm 1000, largest
                            // sum 800 and Ascent 0.012 give 6 per side.
                            if ((glyphInfo.Flags & GlyphFlags.EmulatedUpright) == GlyphFlags.None)
                            {
                                topWithOverhang = top;
                                bottomWithOverhang = custDescender;
                            }
                            else
                            {
                                GlyphInfo nextGlyph = glyphRun.FirstGlyph;
                                int maxAdvanceWidth = 0;
                                int graphemeCount = glyphRun.GlyphCount;
                                for (int j = 0; j < graphemeCount; ++j)
                                {
                                    int wA = nextGlyph.ClusterIndex;
                                    nextGlyph = nextGlyph.NextGlyph;
                                    while (nextGlyph != null && (!nextGlyph.ClusterStart || (codePointFlags[nextGlyph.CodePointIndex] & GrapeCity.Documents.Text.CodePointFlags.GraphemeStart) == 0))
                                    {
                                        wA += nextGlyph.ClusterIndex;
                                        nextGlyph = nextGlyph.NextGlyph;
                                        ++j;
                                    }
                                    if (maxAdvanceWidth < wA)
                                        maxAdvanceWidth = wA;
                                }
                                if (maxAdvanceWidth < font.UnitsPerEm)
                                    maxAdvanceWidth = font.UnitsPerEm;
                                topWithOverhang = bottomWithOverhang = fontSizeFactor * maxAdvanceWidth * 0.5f;
                            }
                        }
                    }
                    else
                    {
                        // A sideways inline object extends its Height minus the centred baseline
                        // on one side and the centred baseline on the other. An upright one takes
                        // half its Width on each side.
                        top = fontSizeFactor * ascender;
                        custDescender = fontSizeFactor * descender;
                        if (!glyphInfo.Vertical)
                        {
                            topWithOverhang = inlineObject.Height;
                            glyphRun.OriginOffset = topWithOverhang;
                            topWithOverhang -= baselineOffset;
                            top -= baselineOffset;
                            bottomWithOverhang = baselineOffset;
                            custDescender += baselineOffset;
                        }
                        else
                        {
                            topWithOverhang = bottomWithOverhang = inlineObject.Width * 0.5f;
                            glyphRun.OriginOffset = -bottomWithOverhang;
                        }
                    }
                    if (format.TransverseOffset > 0.0)
                        topWithOverhang += format.TransverseOffset;
                    if (format.TransverseOffset < 0.0)
                        bottomWithOverhang -= format.TransverseOffset;
                    // The gap goes on the side chosen by isRightToLeft. ph records the widest
                    // extent on that side before the gap, so LineGap is that side's total minus
                    // ph.
                    if (isRightToLeft)
                    {
                        if (ph < bottomWithOverhang)
                            ph = bottomWithOverhang;
                        bottomWithOverhang += lineGapScaled;
                        custDescender += lineGapScaled;
                    }
                    else
                    {
                        if (ph < topWithOverhang)
                            ph = topWithOverhang;
                        topWithOverhang += lineGapScaled;
                        top += lineGapScaled;
                    }
                    if (bottom < topWithOverhang)
                        bottom = topWithOverhang;
                    if (vm < bottomWithOverhang)
                        vm = bottomWithOverhang;
                    if (top4 < top)
                        top4 = top;
                    if (custDescender > descent4)
                        descent4 = custDescender;
                    if (!glyphInfo.Vertical)
                    {
                        GlyphFlags flags4 = glyphInfo.Flags & GlyphFlags.HangingBaseline;
                        switch (flags4)
                        {
                            case GlyphFlags.IdeographicBaseline:
                                if (!HasAnchoredObjects)
                                    break;
                                qm = Math.Min(qm, uniformFontScale * font.IdeographicLowBaseline);
                                break;
                            case GlyphFlags.MathBaseline:
                                xm = Math.Max(xm, uniformFontScale * font.MathBaseline);
                                break;
                            case GlyphFlags.HangingBaseline:
                                offsetDown = Math.Max(offsetDown, uniformFontScale * font.HangingBaseline);
                                break;
                        }
                    }
                }
                // Descending lines put the baseline at bottom plus the largest centred baseline,
                // measured from the line's start. Ascending lines put it at vm minus that amount.
                float resolvedBaselineOffset = lineProgressDescending ? bottom + maxBaselineOffset : vm - maxBaselineOffset;
                line.BaselineOffset = resolvedBaselineOffset;
                line.VerticalBaselineOffset = maxBaselineOffset * baselineDirection;
                line.Width = bottom + vm;
                line.ExtraLength = top4 + descent4;
                line.LineGap = (isRightToLeft ? vm : bottom) - ph;
                for (int i = 0; i < glyphRunCount; ++i)
                {
                    GlyphRun glyphRun = glyphRuns[i];
                    GlyphInfo glyphInfo = glyphRun.FirstGlyph;
                    TextFormat format = glyphRun.Format;
                    float offset = format.TransverseOffset;
                    glyphRun.VerticalBaselineOffset = line.VerticalBaselineOffset;
                    // Upright runs use only the transverse offset, and their origin adds
                    // VerticalBaselineOffset on top of the baseline.
                    if (glyphInfo.Vertical)
                    {
                        glyphRun.BaselineOffset = offset * baselineDirection + resolvedBaselineOffset;
                        glyphRun.OriginOffset += glyphRun.BaselineOffset + glyphRun.VerticalBaselineOffset;
                    }
                    else
                    {
                        // Sideways runs add Tracking unless they hold an inline object. They are
                        // then aligned to special baselines as in the horizontal case, but scaled
                        // by Ascent and signed by baselineDirection. OriginOffset gets the same
                        // sign before the baseline is added.
                        if (glyphRun.InlineObject == null)
                            offset += format.Tracking;
                        Font font = format.Font;
                        float fontSizeFactor = glyphRun.Ascent;
                        GlyphFlags flags5 = glyphInfo.Flags & GlyphFlags.HangingBaseline;
                        switch (flags5)
                        {
                            case GlyphFlags.None:
                                glyphRun.BaselineOffset = offset * baselineDirection + resolvedBaselineOffset;
                                break;
                            case GlyphFlags.HangingBaseline:
                                glyphRun.BaselineOffset =
                                    (offset + offsetDown - (fontSizeFactor * font.HangingBaseline)) * baselineDirection +
                                    resolvedBaselineOffset;
                                break;
                            case GlyphFlags.IdeographicBaseline:
                                glyphRun.BaselineOffset = HasAnchoredObjects
                                    ? (offset + qm - (fontSizeFactor * font.IdeographicLowBaseline)) *
                                      baselineDirection + resolvedBaselineOffset
                                    : offset * baselineDirection + resolvedBaselineOffset;
                                break;
                            case GlyphFlags.MathBaseline:
                                glyphRun.BaselineOffset =
                                    (offset + xm - (fontSizeFactor * font.MathBaseline)) * baselineDirection +
                                    resolvedBaselineOffset;
                                break;
                        }
                        glyphRun.OriginOffset *= baselineDirection;
                        glyphRun.OriginOffset += glyphRun.BaselineOffset;
                    }
                }
            }
        }

        /// <summary>
        /// Places a line's glyph runs against a baseline the caller has already fixed, and leaves
        /// the line's extents unchanged. Horizontal lines use x as the baseline. Vertical lines use
        /// x plus the largest centred baseline when descending, and angularBaselineOffsetSin minus
        /// it otherwise. Special-baseline runs align to the largest such baseline, as in
        /// ComputeGlyphRunBaselines, but every scale here is Ascent.
        /// </summary>
        internal void ComputeLineBaselines(TextLine line, bool vertical, float x, float angularBaselineOffsetSin)
        {
            GlyphRun[] glyphRuns = line.GlyphRuns;
            int glyphRunCount = glyphRuns.Length;
            float offsetUp = 0f;
            float vm = 0f;
            float top = 0f;
            float bottom = 0f;
            // Collects the largest centred baseline over all runs, plus the special baselines from
            // non-vertical glyphs. vm starts at 0 and takes minima, and only when
            // HasAnchoredObjects is set.
            for (int i = 0; i < glyphRunCount; ++i)
            {
                GlyphRun glyphRun = glyphRuns[i];
                GlyphInfo glyphInfo = glyphRun.FirstGlyph;
                Font font = glyphRun.Format.Font;
                float fontSizeFactor = glyphRun.Ascent;
                bottom = Math.Max(bottom, fontSizeFactor * font.IdeographicCenteredBaseline);
                if (!glyphInfo.Vertical)
                {
                    GlyphFlags flags = glyphInfo.Flags & GlyphFlags.HangingBaseline;
                    switch (flags)
                    {
                        case GlyphFlags.IdeographicBaseline:
                            if (!HasAnchoredObjects)
                                break;
                            vm = Math.Min(vm, fontSizeFactor * font.IdeographicLowBaseline);
                            break;
                        case GlyphFlags.MathBaseline:
                            top = Math.Max(top, fontSizeFactor * font.MathBaseline);
                            break;
                        case GlyphFlags.HangingBaseline:
                            offsetUp = Math.Max(offsetUp, fontSizeFactor * font.HangingBaseline);
                            break;
                    }
                }
            }
            if (!vertical)
            {
                // The horizontal branch sets only VerticalBaselineOffset on the line and leaves
                // line.BaselineOffset as it was.
                line.VerticalBaselineOffset = -bottom;
                for (int i = 0; i < glyphRunCount; ++i)
                {
                    GlyphRun glyphRun = glyphRuns[i];
                    GlyphInfo glyphInfo = glyphRun.FirstGlyph;
                    TextFormat format = glyphRun.Format;
                    Font font = format.Font;
                    float fontSizeFactor = glyphRun.Ascent;
                    GlyphFlags flags = glyphInfo.Flags & GlyphFlags.HangingBaseline;
                    switch (flags)
                    {
                        case GlyphFlags.None:
                            glyphRun.BaselineOffset = x;
                            break;
                        case GlyphFlags.HangingBaseline:
                            glyphRun.BaselineOffset = x - offsetUp + (fontSizeFactor * font.HangingBaseline);
                            break;
                        case GlyphFlags.IdeographicBaseline:
                            glyphRun.BaselineOffset = HasAnchoredObjects
                                ? (x - vm + (fontSizeFactor * font.IdeographicLowBaseline))
                                : x;
                            break;
                        case GlyphFlags.MathBaseline:
                            glyphRun.BaselineOffset = x - top + (fontSizeFactor * font.MathBaseline);
                            break;
                    }
                    glyphRun.BaselineOffset -= format.TransverseOffset;
                    if (glyphRun.InlineObject == null)
                        glyphRun.BaselineOffset -= format.Tracking;
                    // OriginOffset is rebuilt from scratch as the baseline minus the ascent in
                    // FontUnitsToSize, or minus the inline object's Height.
                    int ascender = format.UseTypoMetrics ? font.TypoAscenderValue : font.HorizontalAscender;
                    glyphRun.OriginOffset = glyphRun.BaselineOffset;
                    if (glyphRun.InlineObject == null)
                        glyphRun.OriginOffset -= glyphRun.FontUnitsToSize * ascender;
                    else
                        glyphRun.OriginOffset -= glyphRun.InlineObject.Height;
                    glyphRun.VerticalBaselineOffset = line.VerticalBaselineOffset;
                }
            }
            else
            {
                bool lineProgressDescending = IsVertical;
                float direction = lineProgressDescending ? -1.0f : 1.0f;
                // Example: descending with x 10 and largest centred baseline 4 gives 14 and
                // VerticalBaselineOffset -4. Ascending with angularBaselineOffsetSin 30 gives 26
                // and +4.
                float resolvedOffsetUp = lineProgressDescending ? x + bottom : angularBaselineOffsetSin - bottom;
                line.VerticalBaselineOffset = bottom * direction;
                line.BaselineOffset = resolvedOffsetUp;
                for (int i = 0; i < glyphRunCount; ++i)
                {
                    GlyphRun glyphRun = glyphRuns[i];
                    GlyphInfo glyphInfo = glyphRun.FirstGlyph;
                    TextFormat format = glyphRun.Format;
                    Font font = format.Font;
                    InlineObject inlineObject = glyphRun.InlineObject;
                    float fontSizeFactor = glyphRun.Ascent;
                    float transverseOffset = format.TransverseOffset;
                    glyphRun.VerticalBaselineOffset = line.VerticalBaselineOffset;
                    if (glyphInfo.Vertical)
                    {
                        // For an upright run, the origin is the baseline plus
                        // VerticalBaselineOffset, moved back by the vertical ascender in
                        // FontUnitsToSize, or by half an inline object's Width.
                        glyphRun.BaselineOffset = transverseOffset * direction + resolvedOffsetUp;
                        glyphRun.OriginOffset = glyphRun.BaselineOffset + glyphRun.VerticalBaselineOffset;
                        if (inlineObject == null)
                            glyphRun.OriginOffset -= font.VerticalAscender * glyphRun.FontUnitsToSize;
                        else
                            glyphRun.OriginOffset -= inlineObject.Width * 0.5f;
                    }
                    else
                    {
                        if (inlineObject == null)
                            transverseOffset += format.Tracking;
                        switch (glyphInfo.Flags & GlyphFlags.HangingBaseline)
                        {
                            case GlyphFlags.None:
                                glyphRun.BaselineOffset = transverseOffset * direction + resolvedOffsetUp;
                                break;
                            case GlyphFlags.HangingBaseline:
                                glyphRun.BaselineOffset =
                                    ((transverseOffset + offsetUp - (fontSizeFactor * font.HangingBaseline)) *
                                     direction) + resolvedOffsetUp;
                                break;
                            case GlyphFlags.IdeographicBaseline:
                                glyphRun.BaselineOffset = HasAnchoredObjects
                                    ? ((transverseOffset + vm - (fontSizeFactor * font.IdeographicLowBaseline)) *
                                       direction) + resolvedOffsetUp
                                    : (transverseOffset * direction) + resolvedOffsetUp;
                                break;
                            case GlyphFlags.MathBaseline:
                                glyphRun.BaselineOffset =
                                    ((transverseOffset + top - (fontSizeFactor * font.MathBaseline)) * direction) +
                                    resolvedOffsetUp;
                                break;
                        }
                        // For a sideways run, the origin is the ascent (or the inline object's
                        // Height) signed by direction, then offset by the baseline.
                        int ascender = format.UseTypoMetrics ? font.TypoAscenderValue : font.HorizontalAscender;
                        glyphRun.OriginOffset = inlineObject == null
                            ? glyphRun.FontUnitsToSize * ascender
                            : inlineObject.Height;
                        glyphRun.OriginOffset *= direction;
                        glyphRun.OriginOffset += glyphRun.BaselineOffset;
                    }
                }
            }
        }
        /// <summary>
        /// Assigns the code point index and code point count of each inline.
        /// </summary>
        private void AssignCodePointIndices()
        {
            // Walks Inlines2 in order, so each inline's range starts where the previous one ended.
            // Counts of 3, 0 and 5 give indices 0, 3 and 3 and a codePointCount of 8, so an empty
            // inline shares its index with the next one.
            List<Inline> inlines = Inlines2;
            int inlineCount = inlines.Count;
            int p = 0;
            // The normalization options come from DefaultFormat2 and apply to every inline alike.
            bool skipNormalization = DefaultFormat2.SkipNormalization;
            bool strictCanonicalDecomosition = DefaultFormat2.StrictCanonicalDecomposition;
            for (int i = 0; i < inlineCount; ++i)
            {
                Inline inline = inlines[i];
                int codePointCount = inline.CountCodePoints(skipNormalization, strictCanonicalDecomosition);
                inline.CodePointIndex = p;
                inline.CodePointCount = codePointCount;
                p += codePointCount;
            }
            this.codePointCount = p;
        }

        /// <summary>
        /// Ensures the per-code-point arrays hold codePointCount entries, plus one spare slot when
        /// append is set for the space that CollectInlineObjects may add. It reads codePointCount,
        /// so it follows AssignCodePointIndices.
        /// </summary>
        private void AllocateCodePointArrays(bool append)
        {
            int[] codePoints = this.codePoints;
            int min = codePointCount;
            if (append)
                ++min;
            // Only the length of codePoints is checked. When it is large enough, every array is
            // kept with its old contents. When it is too short, all arrays are replaced together
            // and so stay the same length.
            if (codePoints == null || codePoints.Length < min)
            {
                // The new capacity goes through CoreUtilities.RoundUpToPowerOfTwo. The two cluster
                // arrays are sized by CoreUtilities.GetWordCount of that capacity rather than one
                // entry per code point.
                min = CoreUtilities.RoundUpToPowerOfTwo(min);
                this.codePoints = new int[min];
                formats = new TextFormat[min];
                bidiClasses = new BidiClass[min];
                bidiLevels = new byte[min];
                int wordCount = CoreUtilities.GetWordCount(min);
                ClusterIndices = new uint[wordCount];
                ClusterWidths = new uint[wordCount];
                generalCategories = new GeneralCategory[min];
                codePointFlags = new CodePointFlags[min];
                lineBreakClasses = new LineBreakingClass[min];
                scriptCodes = new ScriptCode[min];
                scriptExtensions = new ScriptExtension[min];
                scriptTags = new ScriptTag[min];
                glyphs = new GlyphInfo[min];
                glyphRuns = new GlyphRun[min];
            }
        }

        /// <summary>
        /// Writes each inline's code points into codePoints at the index set by
        /// AssignCodePointIndices, so the arrays must already be allocated. The inline and anchored
        /// object lists are rebuilt from empty on every call.
        /// </summary>
        private void CollectInlineObjects(bool append)
        {
            List<Inline> inlines = Inlines2;
            int inlineCount = inlines.Count;
            int[] codePoints = this.codePoints;
            List<InlineObject> inlineObjects = this.inlineObjects;
            List<AnchoredObject> anchoredObjects = this.anchoredObjects;
            inlineObjects.Clear();
            anchoredObjects.Clear();
            HasTrimming = false;
            for (int s = 0; s < inlineCount; ++s)
            {
                Inline inline = inlines[s];
                // Inline objects are looked for only among inlines that have code points, and
                // anchored objects only among those with none.
                if (inline.CodePointCount > 0)
                {
                    inline.WriteCodePoints(codePoints, inline.CodePointIndex);
                    InlineObject inlineObject = inline as InlineObject;
                    if (inlineObject != null)
                        inlineObjects.Add(inlineObject);
                }
                else
                {
                    AnchoredObject anchoredObject = inline as AnchoredObject;
                    if (anchoredObject != null)
                    {
                        anchoredObjects.Add(anchoredObject);
                        // HasTrimming is reset above and becomes true if any anchored object has
                        // WrapWithText.
                        if (anchoredObject.WrapWithText)
                            HasTrimming = true;
                    }
                }
            }
            // When append is set and the text ends with a code point from 0x0A to 0x0D, U+0085,
            // U+2028 or U+2029, a space is written after it and ExtendLastRun is set. This uses
            // the spare slot reserved by AllocateCodePointArrays.
            if (!append)
                return;
            int i = codePoints[codePointCount - 1];
            if ((i < 0x0000E && i >= 0x0000A) || (i == 8232 || i == 8233 || i == 133))
            {
                codePoints[codePointCount] = 32;
                ExtendLastRun = true;
                ++codePointCount;
            }
        }
    }
}
