/*
 * Stretches one laid-out line of glyph runs to a target width by widening glyph advances and
 * shifting glyph placements. JustifyLine first drops trailing ink-free runs and starts after the
 * last unaligned tab. It then tries Arabic kashidas through InsertKashidas, which finds candidates
 * with FindKashidaPoint, keeps one per word, and links extender glyphs into the glyph list with
 * InsertKashidaGlyph. If kashidas do not fill the line, the Normal strategy widens spaces, then
 * grapheme gaps, then spaces again; other strategies split the space evenly over counted gaps.
 * RemoveKashidas unlinks the glyphs recorded in SpanList, and each stretching path ends with
 * AdjustRunOffsets from the line's start offset.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Text
{
    public partial class TextLayout
    {
        /// <summary>
        /// Justifies one line in place, updating glyph advances, placements, run lengths and
        /// lineWidth, with maxWidth minus lineWidth as the space to fill. RightIndent works as the
        /// tolerance: if less free space than that is left, the line is not touched, and the same
        /// value gates each later stage. includeEnds only matters for non-Normal strategies, where
        /// it adds gaps at the start and end of the line.
        /// </summary>
        private void JustifyLine(GlyphRun[] runs, ref float lineWidth, float maxWidth, bool includeEnds)
        {
            float remaining = maxWidth - lineWidth;
            float threshold = RightIndent;
            if (remaining < threshold)
                return;

            CodePointFlags[] flags = codePointFlags;
            TextFormat[] fmts = formats;
            int runCount = runs.Length;
            bool rtl = baseRightToLeft;
            int firstRun = 0;
            int lastRun = runCount - 1;
            bool hasInk = false;
            bool hasContent = false;

            // Scans runs from the end. Runs made only of zero-advance glyphs at the end of the
            // line are cut off by lowering lastRun. Once any positive-advance glyph is seen,
            // hasInk stays true and no further runs are cut. Whitespace glyphs set hasInk but not
            // hasContent, so trailing spaces stay inside the range.
            for (int i = lastRun; i >= 0; i--)
            {
                GlyphRun run = runs[i];
                // An inline object wider than the tolerance counts as content. The continue skips
                // the lastRun step, so even a narrow trailing inline object stays in range.
                if (run.InlineObject != null)
                {
                    if (run.Length > threshold)
                    {
                        hasInk = true;
                        hasContent = true;
                    }
                    continue;
                }
                // Only the part after the last tab is justified. A tab with its own alignment, or
                // a tab that is the last run, leaves the line as it is.
                if (run.IsTab)
                {
                    if (run.TabWithAlignment || i == lastRun)
                        return;
                    firstRun = i + 1;
                    break;
                }

                // Once content is found the glyph scan is skipped, but the loop keeps going so an
                // earlier tab can still set firstRun.
                if (hasContent)
                    continue;

                GlyphInfo glyph = run.FirstGlyph;
                for (int count = run.GlyphCount, k = 0; k < count; k++)
                {
                    if (glyph.GlyphAdvance > 0)
                    {
                        hasInk = true;

                        if ((flags[glyph.CodePointIndex] & GrapeCity.Documents.Text.CodePointFlags.Whitespace) == 0)
                        {
                            hasContent = true;
                            break;
                        }
                    }
                    glyph = glyph.NextGlyph;
                }
                if (!hasInk)
                    lastRun = i - 1;
            }

            // A line with only whitespace, zero-advance glyphs or narrow inline objects after the
            // last tab is not stretched.
            if (!hasContent)
                return;

            // The run's Length is subtracted from its Offset when its direction differs from the
            // base direction. AdjustRunOffsets repositions the runs from this value after advances
            // have changed.
            GlyphRun startRun = runs[firstRun];
            float startOffset = startRun.Offset;
            if (startRun.RightToLeft != baseRightToLeft)
                startOffset -= startRun.Length;

            // InsertKashidas lowers remaining and raises lineWidth itself. If that fills the line,
            // no other stretching is done. Otherwise the spacing stages below fill what is left.
            if (InsertKashidas(runs, firstRun, ref remaining, ref lineWidth))
            {
                AdjustRunOffsets(runs, firstRun, startOffset);
                return;
            }

            TextExtensionStrategy strategy = extensionStrategy;
            // The Normal or unset strategy has three stages. It stretches spaces up to the
            // expansion limit, then spreads the rest over grapheme gaps, and if space still
            // remains it stretches spaces again with no limit.
            if (strategy == default(TextExtensionStrategy) || strategy == TextExtensionStrategy.Normal)
            {
                // Stage one measures whitespace. Only the first positive-advance glyph after each
                // grapheme start is looked at, and it counts only if it is whitespace. Its scaled
                // width is taken out of the run length and added to weight so it can be handed out
                // again.
                float weight = 0;
                for (int i = firstRun; i <= lastRun; i++)
                {
                    GlyphRun run = runs[i];
                    if (run.InlineObject != null)
                        continue;

                    GlyphInfo glyph = run.FirstGlyph;
                    int count = run.GlyphCount;
                    float width = 0;
                    bool atGrapheme = false;
                    for (int k = 0; k < count; k++)
                    {
                        CodePointFlags f = flags[glyph.CodePointIndex];
                        if ((f & GrapeCity.Documents.Text.CodePointFlags.GraphemeStart) != 0)
                            atGrapheme = true;

                        if (glyph.GlyphAdvance > 0 & atGrapheme)
                        {
                            if ((f & GrapeCity.Documents.Text.CodePointFlags.Whitespace) != 0)
                                width += fmts[glyph.CodePointIndex].ScaledBaseSize * glyph.GlyphAdvance;

                            atGrapheme = false;
                        }
                        glyph = glyph.NextGlyph;
                    }
                    run.Length -= width;
                    weight += width;
                }

                float added = 0;
                bool noSpaces = true;
                // With no spaces at all, noSpaces stays true and stage three is skipped.
                if (weight > 0)
                {
                    noSpaces = false;
                    lineWidth -= weight;


                    // The new total width of the spaces is their old width plus the free space,
                    // capped at expansionLimit + 1 times the old width. Example: spaces totalling
                    // 10 with 50 free and expansionLimit 1 give min(60, 20) = 20, so the spaces at
                    // most double.
                    remaining = Math.Min(remaining + weight, (expansionLimit + 1) * weight);


                    for (int i = firstRun; i <= lastRun; i++)
                    {
                        GlyphRun run = runs[i];
                        if (run.InlineObject != null)
                            continue;
                        GlyphInfo glyph = run.FirstGlyph;
                        int count = run.GlyphCount;
                        float runAdded = 0;
                        bool atGrapheme = false;
                        for (int k = 0; k < count; k++)
                        {
                            CodePointFlags f = flags[glyph.CodePointIndex];
                            if ((f & GrapeCity.Documents.Text.CodePointFlags.GraphemeStart) != 0)
                                atGrapheme = true;

                            if (glyph.GlyphAdvance > 0 & atGrapheme)
                            {
                                if ((f & GrapeCity.Documents.Text.CodePointFlags.Whitespace) != 0)
                                {
                                    float scale = fmts[glyph.CodePointIndex].ScaledBaseSize;

                                    int advance = glyph.GlyphAdvance;
                                    // Each space gets its share of remaining in proportion to its
                                    // advance, rounded to whole font units. weight and remaining
                                    // then drop by what this space had and got, so rounding error
                                    // moves on and the last space takes whatever is left. Example:
                                    // remaining 20, weight 10, advance 500, scale 0.01 gives
                                    // advance 1000, then weight 5 and remaining 10. When weight
                                    // falls below the tolerance, the advance is kept as it is.
                                    if (weight >= threshold)
                                        glyph.GlyphAdvance = (int)(remaining * advance / weight + 0.5f);

                                    weight -= scale * advance;
                                    scale *= glyph.GlyphAdvance;
                                    remaining -= scale;
                                    runAdded += scale;
                                }
                                atGrapheme = false;
                            }
                            glyph = glyph.NextGlyph;
                        }
                        // Run lengths and lineWidth take back the new, rounded space widths.
                        run.Length += runAdded;
                        added += runAdded;
                    }
                    lineWidth += added;
                }

                // Recomputed from the real widths, since rounding can leave the line slightly
                // short of or past the planned width.
                remaining = maxWidth - lineWidth;
                if (remaining < threshold)
                {
                    AdjustRunOffsets(runs, firstRun, startOffset);
                    return;
                }

                // Stage two weighs the gaps between graphemes. Each grapheme whose first
                // positive-advance glyph is non-Arabic or emulated upright counts as one gap worth
                // the font's AvgCharWidth. The gap is booked as vertical or horizontal by that
                // glyph's orientation, and Arabic glyphs add nothing.
                weight = 0;
                float verticalWeight = 0;
                for (int i = firstRun; i <= lastRun; i++)
                {
                    GlyphRun run = runs[i];
                    if (run.InlineObject != null)
                        continue;

                    GlyphInfo glyph = run.FirstGlyph;
                    // avgWidth and scale come from the run's own format here, not from the
                    // per-code-point formats used for spaces.
                    int avgWidth = run.Format.Font.AvgCharWidth;
                    int count = run.GlyphCount;
                    int horizontal = 0, vertical = 0, pendingH = 0, pendingV = 0;
                    bool atGrapheme = false;
                    for (int k = 0; k < count; k++)
                    {
                        CodePointFlags f = flags[glyph.CodePointIndex];
                        bool isGap = glyph.GlyphAdvance > 0 && ((f & GrapeCity.Documents.Text.CodePointFlags.Arabic) == 0 || glyph.EmulatedUpright);
                        if ((f & GrapeCity.Documents.Text.CodePointFlags.GraphemeStart) != 0)
                            atGrapheme = true;
                        if (isGap & atGrapheme)
                        {
                            // A grapheme's gap waits in pendingH or pendingV and is only counted
                            // when another gap grapheme follows in the same run. The gap after a
                            // run's last grapheme is handled after the loop.
                            horizontal += pendingH;
                            vertical += pendingV;
                            if (glyph.Vertical)
                            {
                                pendingV = avgWidth;
                                pendingH = 0;
                            }
                            else
                            {
                                pendingH = avgWidth;
                                pendingV = 0;
                            }
                            atGrapheme = false;
                        }
                        glyph = glyph.NextGlyph;
                    }
                    // The gap after a run's last grapheme counts in full for middle runs and at
                    // half for the first and last runs. It does not count at all when a single run
                    // makes up the whole range. Example: avgWidth 500 in the last of several runs
                    // adds 250.
                    if (firstRun == lastRun)
                    {
                        pendingH = 0;
                        pendingV = 0;
                    }
                    else if (i == firstRun || i == lastRun)
                    {
                        pendingH /= 2;
                        pendingV /= 2;
                    }
                    float scale = run.Format.ScaledBaseSize;
                    weight += (horizontal + pendingH) * scale;
                    verticalWeight += (vertical + pendingV) * scale;
                }

                // When the gaps weigh at least the tolerance, the free space is split between
                // horizontal and vertical gaps by weight. The horizontal share is capped at weight
                // times compressionLimit, and the vertical share is the rest of remaining.
                // Example: remaining 30, weight 20, verticalWeight 10, with a large limit, gives
                // 20 and 10.
                float totalWeight = weight + verticalWeight;
                if (totalWeight >= threshold)
                {
                    float verticalRemaining = remaining;

                    remaining = Math.Min(remaining * weight / totalWeight, weight * compressionLimit);
                    verticalRemaining -= remaining;

                    added = 0;
                    for (int i = firstRun; i <= lastRun; i++)
                    {
                        GlyphRun run = runs[i];
                        if (run.InlineObject != null)
                            continue;

                        GlyphInfo glyph = run.FirstGlyph;
                        GlyphInfo prevGlyph = null;
                        int avgWidth = run.Format.Font.AvgCharWidth;
                        int count = run.GlyphCount;
                        float scale = run.Format.ScaledBaseSize;
                        bool vertical = run.Vertical;
                        // Uses the same pending scheme as the weighing pass. When a new gap
                        // grapheme starts, the gap for the previous one is paid to prevGlyph,
                        // which is the glyph just before the current grapheme's start.
                        bool pendingH = false, pendingV = false, atGrapheme = false;
                        for (int k = 0; k < count; k++)
                        {
                            CodePointFlags f = flags[glyph.CodePointIndex];
                            bool isGap = glyph.GlyphAdvance > 0 && ((f & GrapeCity.Documents.Text.CodePointFlags.Arabic) == 0 || glyph.EmulatedUpright);
                            if ((f & GrapeCity.Documents.Text.CodePointFlags.GraphemeStart) != 0)
                            {
                                prevGlyph = glyph.PrevGlyph;
                                atGrapheme = true;
                            }
                            if (isGap & atGrapheme)
                            {
                                if (pendingH | pendingV)
                                {
                                    float w, space;
                                    if (pendingH)
                                    {
                                        w = weight;
                                        space = remaining;
                                    }
                                    else
                                    {
                                        w = verticalWeight;
                                        space = verticalRemaining;
                                    }

                                    // The share for one gap is space * avgWidth / w in font units,
                                    // rounded. w and space then drop by this gap's weight and its
                                    // scaled extra, so the last gap takes up the rounding. The new
                                    // values are written back to the horizontal or vertical pair.
                                    if (w >= threshold)
                                    {
                                        float width = scale;
                                        int extra = (int)(space * avgWidth / w + 0.5f);
                                        w -= width * avgWidth;
                                        width *= extra;
                                        space -= width;
                                        prevGlyph.GlyphAdvance += extra;
                                        run.Length += width;
                                        added += width;
                                    }
                                    if (pendingH)
                                    {
                                        weight = w;
                                        remaining = space;
                                    }
                                    else
                                    {
                                        verticalWeight = w;
                                        verticalRemaining = space;
                                    }
                                }

                                pendingV = glyph.Vertical;
                                pendingH = !pendingV;
                                atGrapheme = false;
                            }
                            glyph = glyph.NextGlyph;
                        }

                        // In a range of several runs, a run's trailing gap is added to its last
                        // glyph's advance. The run's glyphs may then be shifted in placement by
                        // the extra, depending on the run's position and direction.
                        if (firstRun != lastRun && pendingH | pendingV)
                        {
                            float w, space;
                            if (pendingH)
                            {
                                w = weight;
                                space = remaining;
                            }
                            else
                            {
                                w = verticalWeight;
                                space = verticalRemaining;
                            }

                            if (w >= threshold)
                            {

                                float width = scale;
                                // First and last runs use half a gap, as in the weighing pass.
                                // Every glyph is shifted by the extra only in some cases. For
                                // vertical or left-to-right runs, this happens when the run is
                                // first in a right-to-left line or last in a left-to-right line.
                                // For right-to-left horizontal runs, it happens in the two
                                // opposite cases.
                                if (i == firstRun || i == lastRun)
                                {
                                    avgWidth /= 2;

                                    int extra = (int)(space * avgWidth / w + 0.5f);
                                    w -= width * avgWidth;
                                    width *= extra;
                                    space -= width;
                                    run.LastGlyph.GlyphAdvance += extra;

                                    if (vertical || !run.RightToLeft)
                                    {
                                        if ((i == firstRun && rtl) || (i == lastRun && !rtl))
                                        {
                                            glyph = run.FirstGlyph;
                                            for (int k = 0; k < count; k++)
                                            {
                                                if (vertical)
                                                    glyph.YPlacement += extra;
                                                else
                                                    glyph.XPlacement += extra;

                                                glyph = glyph.NextGlyph;
                                            }
                                        }
                                    }

                                    else if ((i == firstRun && !rtl) || (i == lastRun && rtl))
                                    {
                                        glyph = run.FirstGlyph;
                                        for (int k = 0; k < count; k++)
                                        {
                                            glyph.XPlacement += extra;

                                            glyph = glyph.NextGlyph;
                                        }
                                    }
                                }
                                else
                                {
                                    // Middle runs get a full gap, and every glyph moves by half
                                    // the extra, so the added space falls half before and half
                                    // after the run's glyphs.
                                    int extra = (int)(space * avgWidth / w + 0.5f);
                                    w -= width * avgWidth;
                                    width *= extra;
                                    space -= width;
                                    run.LastGlyph.GlyphAdvance += extra;
                                    extra /= 2;

                                    glyph = run.FirstGlyph;
                                    for (int k = 0; k < count; k++)
                                    {
                                        if (vertical)
                                            glyph.YPlacement += extra;
                                        else
                                            glyph.XPlacement += extra;

                                        glyph = glyph.NextGlyph;
                                    }
                                }

                                run.Length += width;
                                added += width;
                            }
                            if (pendingH)
                            {
                                weight = w;
                                remaining = space;
                            }
                            else
                            {
                                verticalWeight = w;
                                verticalRemaining = space;
                            }
                        }
                    }
                    // lineWidth grows by everything this stage added. If the line is now full
                    // within the tolerance, stage three is skipped.
                    lineWidth += added;

                    remaining = maxWidth - lineWidth;
                    if (remaining < threshold)
                    {
                        AdjustRunOffsets(runs, firstRun, startOffset);
                        return;
                    }
                }

                // Stage three repeats stage one's measuring and sharing out without the expansion
                // cap, so whatever is left after the grapheme gaps goes to the spaces. remaining
                // here already reflects stages one and two.
                if (!noSpaces)
                {
                    weight = 0;
                    for (int i = firstRun; i <= lastRun; i++)
                    {
                        GlyphRun run = runs[i];
                        if (run.InlineObject != null)
                            continue;

                        GlyphInfo glyph = run.FirstGlyph;
                        int count = run.GlyphCount;
                        float width = 0;
                        bool atGrapheme = false;
                        for (int k = 0; k < count; k++)
                        {
                            CodePointFlags f = flags[glyph.CodePointIndex];
                            if ((f & GrapeCity.Documents.Text.CodePointFlags.GraphemeStart) != 0)
                                atGrapheme = true;

                            if (glyph.GlyphAdvance > 0 & atGrapheme)
                            {
                                if ((f & GrapeCity.Documents.Text.CodePointFlags.Whitespace) != 0)
                                    width += fmts[glyph.CodePointIndex].ScaledBaseSize * glyph.GlyphAdvance;

                                atGrapheme = false;
                            }
                            glyph = glyph.NextGlyph;
                        }
                        run.Length -= width;
                        weight += width;
                    }
                    lineWidth -= weight;
                    // remaining grows by the width taken out, so the spaces are rebuilt at their
                    // current width plus the leftover.
                    remaining += weight;

                    added = 0;
                    for (int i = firstRun; i <= lastRun; i++)
                    {
                        GlyphRun run = runs[i];
                        if (run.InlineObject != null)
                            continue;

                        GlyphInfo glyph = run.FirstGlyph;
                        int count = run.GlyphCount;
                        float runAdded = 0;
                        bool atGrapheme = false;
                        for (int k = 0; k < count; k++)
                        {
                            CodePointFlags f = flags[glyph.CodePointIndex];
                            if ((f & GrapeCity.Documents.Text.CodePointFlags.GraphemeStart) != 0)
                                atGrapheme = true;

                            if (glyph.GlyphAdvance > 0 & atGrapheme)
                            {
                                if ((f & GrapeCity.Documents.Text.CodePointFlags.Whitespace) != 0)
                                {
                                    float scale = fmts[glyph.CodePointIndex].ScaledBaseSize;
                                    int advance = glyph.GlyphAdvance;
                                    if (weight >= threshold)
                                        glyph.GlyphAdvance = (int)(remaining * advance / weight + 0.5f);

                                    weight -= scale * advance;
                                    scale *= glyph.GlyphAdvance;
                                    remaining -= scale;
                                    runAdded += scale;
                                }

                                atGrapheme = false;
                            }
                            glyph = glyph.NextGlyph;
                        }
                        run.Length += runAdded;
                        added += runAdded;
                    }
                    lineWidth += added;
                }
            }

            else
            {
                // Other strategies count gaps in visual order and give each gap the same share. A
                // sequence of whitespace graphemes counts once, since afterSpace blocks repeats.
                // The first non-whitespace grapheme after pendingGap counts the pending gap.
                // Unless the strategy is Excel, a vertical glyph makes a gap before itself (unless
                // a space already did) and leaves one pending after itself. includeEnds starts
                // with a pending gap so that the start of the line can count.
                int gaps = 0;
                bool seenGrapheme = false;
                bool excel = strategy == TextExtensionStrategy.Excel;
                bool pendingGap = includeEnds;
                bool afterSpace = !includeEnds;
                for (int i = firstRun; i <= lastRun; i++)
                {
                    GlyphRun run = runs[i];
                    if (run.InlineObject != null)
                    {
                        if (run.Length > threshold)
                        {
                            afterSpace = false;
                            if (pendingGap)
                            {
                                pendingGap = false;
                                if (seenGrapheme)
                                    gaps++;
                            }
                        }
                        continue;
                    }

                    // forward is true when the run's order matches the base direction, where
                    // vertical runs count as left-to-right. Other runs are walked from their last
                    // glyph, so gaps are met in visual order.
                    bool forward = ((!run.Vertical) && run.RightToLeft) == rtl;
                    GlyphInfo glyph = forward ? run.FirstGlyph : run.LastGlyph;
                    for (int count = run.GlyphCount, k = 0; k < count; k++)
                    {
                        CodePointFlags f = flags[glyph.CodePointIndex];
                        if (glyph.GlyphAdvance > 0 && (f & GrapeCity.Documents.Text.CodePointFlags.GraphemeStart) != 0)
                        {
                            seenGrapheme = true;

                            if ((f & GrapeCity.Documents.Text.CodePointFlags.Whitespace) != 0)
                            {
                                if (!afterSpace)
                                {
                                    afterSpace = true;
                                    pendingGap = false;
                                    gaps++;
                                }
                            }
                            else if (!excel && glyph.Vertical)
                            {
                                pendingGap = true;

                                if (afterSpace)
                                {
                                    afterSpace = false;
                                }
                                else
                                {
                                    gaps++;
                                }
                            }
                            else
                            {
                                afterSpace = false;
                                if (pendingGap)
                                {
                                    pendingGap = false;
                                    gaps++;
                                }
                            }
                        }
                        glyph = forward ? glyph.NextGlyph : glyph.PrevGlyph;
                    }
                }

                GlyphRun gapRun = null;
                GlyphInfo gapGlyph = null;
                // With ends included, a line that does not end on a space gets one more gap at the
                // end. Without ends, a line with content but no inner gap switches to ends with
                // two gaps, so the space is split between the start and the end.
                if (includeEnds)
                {
                    if (gaps == 0)
                        return;
                    if (!afterSpace)
                        gaps++;
                }
                else
                {
                    if (gaps == 0)
                    {
                        if (!seenGrapheme)
                            return;
                        else
                        {
                            includeEnds = true;
                            gaps = 2;
                        }
                    }
                }

                // The second pass follows the same gap rules and pays each gap as it is met. extra
                // = remaining / (scale * gaps), rounded, in font units. remaining and gaps then
                // drop, so the last gap gets what is left. Example: 30 free, scale 0.01 and 3 gaps
                // give 1000 units, which is 10, for each gap.
                pendingGap = includeEnds;
                afterSpace = !includeEnds;
                for (int i = firstRun; i <= lastRun; i++)
                {
                    GlyphRun run = runs[i];
                    if (run.InlineObject != null)
                    {
                        if (run.Length > threshold)
                        {
                            afterSpace = false;
                            if (pendingGap)
                            {
                                // A gap in front of an inline object is paid to the last visual
                                // glyph of the text before it, since the object has no glyph.
                                // gapRun and gapGlyph are then cleared so a later gap cannot use
                                // them.
                                pendingGap = false;

                                if (gapRun != null)
                                {
                                    float scale = gapRun.Format.ScaledBaseSize;
                                    int extra = (int)(remaining / (scale * gaps) + 0.5f);
                                    gapGlyph.GlyphAdvance += extra;
                                    if (gapRun.Vertical)
                                    {
                                        if (rtl)
                                            gapGlyph.YPlacement += extra;
                                    }
                                    else if (gapRun.RightToLeft != rtl)
                                    {
                                        gapGlyph.XPlacement += extra;
                                    }
                                    scale *= extra;
                                    gapRun.Length += scale;
                                    lineWidth += scale;
                                    remaining -= scale;
                                    gaps--;
                                }
                            }

                            gapGlyph = null;
                            gapRun = null;
                        }

                        continue;
                    }

                    bool forward = ((!run.Vertical) && run.RightToLeft) == rtl;
                    GlyphInfo glyph = forward ? run.FirstGlyph : run.LastGlyph;

                    int count = run.GlyphCount;
                    seenGrapheme = false;
                    for (int k = 0; k < count; k++)
                    {
                        CodePointFlags f = flags[glyph.CodePointIndex];
                        if (glyph.GlyphAdvance > 0 && (f & GrapeCity.Documents.Text.CodePointFlags.GraphemeStart) != 0)
                        {
                            if ((f & GrapeCity.Documents.Text.CodePointFlags.Whitespace) != 0)
                            {
                                // Only the first space of a sequence is widened, and it takes the
                                // whole share for that gap in its advance.
                                if (!afterSpace)
                                {
                                    afterSpace = true;
                                    pendingGap = false;

                                    float scale = run.Format.ScaledBaseSize;
                                    int extra = (int)(remaining / (scale * gaps) + 0.5f);
                                    glyph.GlyphAdvance += extra;
                                    scale *= extra;
                                    run.Length += scale;
                                    lineWidth += scale;
                                    remaining -= scale;
                                    gaps--;
                                }
                            }
                            else
                            {
                                bool insertGap = false;
                                if (!excel && glyph.Vertical)
                                {
                                    pendingGap = true;

                                    if (afterSpace)
                                    {
                                        afterSpace = false;
                                    }
                                    else
                                    {
                                        insertGap = true;
                                    }
                                }
                                else
                                {
                                    afterSpace = false;

                                    if (pendingGap)
                                    {
                                        pendingGap = false;
                                        insertGap = true;
                                    }
                                }

                                if (insertGap)
                                {
                                    // The glyph that gets the gap is the previous visual glyph in
                                    // this run if a grapheme was already seen in the run.
                                    // Otherwise it is whatever gapRun still holds, normally the
                                    // last visual glyph of the previous run.
                                    if (seenGrapheme)
                                    {
                                        gapGlyph = forward ? glyph.PrevGlyph : glyph.NextGlyph;
                                        gapRun = run;
                                    }

                                    if (gapRun != null)
                                    {
                                        float scale = gapRun.Format.ScaledBaseSize;
                                        int extra = (int)(remaining / (scale * gaps) + 0.5f);
                                        gapGlyph.GlyphAdvance += extra;
                                        if (gapRun.Vertical)
                                        {
                                            if (rtl)
                                                gapGlyph.YPlacement += extra;
                                        }
                                        else if (gapRun.RightToLeft != rtl)
                                        {
                                            gapGlyph.XPlacement += extra;
                                        }
                                        scale *= extra;
                                        gapRun.Length += scale;
                                        lineWidth += scale;
                                        remaining -= scale;
                                    }
                                    else
                                    {
                                        // With no glyph before the gap, as at the start of the
                                        // line, the current glyph takes the extra. Its placement
                                        // moves for vertical runs in a left-to-right line, or for
                                        // horizontal runs matching the base direction.
                                        float scale = run.Format.ScaledBaseSize;
                                        int extra = (int)(remaining / (scale * gaps) + 0.5f);
                                        glyph.GlyphAdvance += extra;
                                        if (run.Vertical)
                                        {
                                            if (!rtl)
                                                glyph.YPlacement += extra;
                                        }
                                        else if (run.RightToLeft == rtl)
                                        {
                                            glyph.XPlacement += extra;
                                        }
                                        scale *= extra;
                                        run.Length += scale;
                                        lineWidth += scale;
                                        remaining -= scale;
                                    }
                                    gaps--;
                                }
                            }
                            // In this pass seenGrapheme covers only the current run. It is reset
                            // at the start of each run, while in the counting pass it covered the
                            // whole line.
                            seenGrapheme = true;
                        }
                        glyph = forward ? glyph.NextGlyph : glyph.PrevGlyph;
                    }

                    if (seenGrapheme)
                    {
                        gapGlyph = forward ? run.LastGlyph : run.FirstGlyph;
                        gapRun = run;
                    }
                }

                // The end gap takes all of remaining in one piece, rounded to font units.
                if (includeEnds && !afterSpace && gapRun != null)
                {
                    float scale = gapRun.Format.ScaledBaseSize;
                    int extra = (int)(remaining / scale + 0.5f);
                    gapGlyph.GlyphAdvance += extra;
                    if (gapRun.Vertical)
                    {
                        if (rtl)
                            gapGlyph.YPlacement += extra;
                    }
                    else if (gapRun.RightToLeft != rtl)
                    {
                        gapGlyph.XPlacement += extra;
                    }
                    scale *= extra;
                    gapRun.Length += scale;
                    lineWidth += scale;
                }
            }

            // Paths that stretched the line finish by placing the runs again from startOffset.
            AdjustRunOffsets(runs, firstRun, startOffset);
        }

        #region Text Extension Support

        /// <summary>
        /// Undoes InsertKashidas. Each AnchorMark holds the glyph-array index of the glyph the
        /// kashidas were linked in front of, and how many were inserted. The code steps back from
        /// that glyph past the inserted ones and links its neighbours around them, lowers
        /// glyphCount and clears the list. Example: Index 12 with Length 2 goes from
        /// glyphs[12].PrevGlyph back two more steps to the glyph before both kashidas.
        /// </summary>
        private void RemoveKashidas()
        {
            List<AnchorMark> keList = SpanList;
            if (keList != null && keList.Count > 0)
            {
                GlyphInfo[] array = glyphs;
                for (int i = keList.Count - 1; i >= 0; i--)
                {
                    AnchorMark mark = keList[i];
                    GlyphInfo markGlyph = array[mark.Index];
                    GlyphInfo prev = markGlyph.PrevGlyph;
                    for (int j = 0; j < mark.Length; j++)
                    {
                        prev = prev.PrevGlyph;
                    }
                    markGlyph.PrevGlyph = prev;
                    prev.NextGlyph = markGlyph;
                    glyphCount -= mark.Length;
                }
                keList.Clear();
            }
        }

        // returns true if the line is fully justified. otherwise, false.
        private bool InsertKashidas(GlyphRun[] runs, int startRun, ref float remaining, ref float lineWidth)
        {
            // Fills BreakOffsets with candidate code point indexes and ClusterStarts with their
            // priorities, one pair at a time, and sums the scaled widths of Arabic and other
            // content. In vertical layout, emulated upright glyphs do not count as Arabic. Runs
            // are taken from startRun to the end of the array, not only up to the caller's
            // lastRun.
            TextFormat[] txtFmts = formats;
            CodePointFlags[] codePointFlagsArray = codePointFlags;
            bool considerExtenderGlyphs = isVertical;
            // Both lists are kept between calls and cleared first.
            if (BreakOffsets == null)
            {
                BreakOffsets = new List<int>();
                ClusterStarts = new List<int>();
            }
            else
            {
                BreakOffsets.Clear();
                ClusterStarts.Clear();
            }

            // processed is how many candidates have already been pruned, so each group of joined
            // runs is pruned on its own.
            int runIndex = startRun, runsLength = runs.Length;
            int processed = 0;
            float arabicLgArabTxtLength = 0, otherLgArabTxtLength = 0;
            while (runIndex < runsLength)
            {
                // get next run
                GlyphRun run = runs[runIndex++];
                // Ellipsis runs add to the non-Arabic width but are never scanned.
                if (run.IsEllipsis)
                {
                    otherLgArabTxtLength += run.Length;
                    continue;
                }

                // Following runs whose code point ranges carry on directly are joined into one
                // group, and runIndex moves past them, so text split over several runs is scanned
                // as one sequence.
                int dorraViodIndex = run.CodePointIndex + run.CodePointCount;
                for (; runIndex < runsLength; runIndex++)
                {
                    GlyphRun run2 = runs[runIndex];
                    if (run2.CodePointIndex != dorraViodIndex)
                        break;
                    dorraViodIndex = run2.CodePointIndex + run2.CodePointCount;
                }

                // If the group's first run is an inline object, its width (or its height when
                // vertical) adds to the non-Arabic length and the whole group is skipped.
                InlineObject inlineObject = run.InlineObject;
                if (inlineObject != null)
                {
                    if (run.Vertical)
                    {
                        otherLgArabTxtLength += inlineObject.Height;
                    }
                    else
                    {
                        otherLgArabTxtLength += inlineObject.Width;
                    }
                    continue;
                }

                GlyphInfo nextMapper = glyphs[dorraViodIndex - 1].NextGlyph;
                // find the first cluster start after the joined runs
                while (nextMapper != null && !nextMapper.ClusterStart)
                    nextMapper = nextMapper.NextGlyph;

                // Walks cluster by cluster until the cluster start found above. Within Arabic
                // glyphs, an XL glyph opens a span and a following XR glyph closes it. A closed
                // span is searched for a candidate if the font has Arabic extender glyphs. A
                // non-Arabic glyph or an XR glyph clears the open span.
                GlyphInfo runBeginGlyph = run.FirstGlyph;
                GlyphInfo arabicKashidaLeadingPresent = null;
                do
                {
                    int cpIndex = runBeginGlyph.CodePointIndex;
                    TextFormat currentTextFormat = txtFmts[cpIndex];
                    int cgsitemLength = 0;

                    bool lgArab = (codePointFlagsArray[cpIndex] & GrapeCity.Documents.Text.CodePointFlags.Arabic) != 0 && (!considerExtenderGlyphs || !runBeginGlyph.EmulatedUpright);
                    do
                    {
                        if (!lgArab)
                        {
                            arabicKashidaLeadingPresent = null;
                        }
                        else
                        {
                            switch (runBeginGlyph.Flags & GlyphFlags.XM)
                            {
                                case GlyphFlags.XL:
                                    arabicKashidaLeadingPresent = runBeginGlyph;
                                    break;
                                case GlyphFlags.XR:
                                    if (arabicKashidaLeadingPresent != null && currentTextFormat.TextFontTables.GetExtenderGlyphs(ScriptTag.arab) != null)
                                        FindKashidaPoint(arabicKashidaLeadingPresent, runBeginGlyph);

                                    arabicKashidaLeadingPresent = null;
                                    break;
                            }
                        }
                        cgsitemLength += runBeginGlyph.GlyphAdvance;
                        runBeginGlyph = runBeginGlyph.NextGlyph;
                    } while (runBeginGlyph != null && !runBeginGlyph.ClusterStart);

                    // Each cluster's advances times its format's scale are added to the Arabic or
                    // the other total.
                    if (cgsitemLength > 0)
                    {
                        if (!lgArab)
                        {
                            otherLgArabTxtLength += currentTextFormat.ScaledBaseSize * cgsitemLength;
                        }
                        else
                        {
                            arabicLgArabTxtLength += currentTextFormat.ScaledBaseSize * cgsitemLength;
                        }
                    }
                } while (runBeginGlyph != nextMapper);

                // 1.3 For each sequence, select the best KashidaList item by priority:
                int kashidaInfoCountCurr = BreakOffsets.Count;
                // khKsSequenceCount is how many candidates this group added.
                int khKsSequenceCount = kashidaInfoCountCurr - processed;
                kashidaInfoCountCurr--;
                if (khKsSequenceCount > 0)
                {
                    // Walks from the newest candidate back, and the kept candidate is always the
                    // one at index i + 1. Within one word, only the lowest priority number
                    // survives. On a tie the later candidate stays, because the one at i is
                    // removed. Example: priorities 3 then 1 in one word keep 1, and 1 then 3 keep
                    // the earlier 1.
                    int leastKashidaInfo = BreakOffsets[kashidaInfoCountCurr];
                    int leastKashidaPriority = ClusterStarts[kashidaInfoCountCurr];
                    for (int i = kashidaInfoCountCurr - 1; i >= processed; i--)
                    {
                        int currentKashidaInfo = BreakOffsets[i];
                        int currentKashidaPriority = ClusterStarts[i];
                        // candidates in different words are both kept
                        bool hasSpace = false;
                        for (int j = currentKashidaInfo + 1; j < leastKashidaInfo; j++)
                        {
                            if ((codePointFlagsArray[j] & GrapeCity.Documents.Text.CodePointFlags.WordStart) != 0)
                            {
                                hasSpace = true;
                                break;
                            }
                        }
                        if (hasSpace)
                        {
                            leastKashidaInfo = currentKashidaInfo;
                            leastKashidaPriority = currentKashidaPriority;
                        }
                        else
                        {
                            if (leastKashidaPriority > currentKashidaPriority)
                            {
                                BreakOffsets.RemoveAt(i + 1);
                                ClusterStarts.RemoveAt(i + 1);
                                leastKashidaInfo = currentKashidaInfo;
                                leastKashidaPriority = currentKashidaPriority;
                            }
                            else
                            {
                                BreakOffsets.RemoveAt(i + 0);
                                ClusterStarts.RemoveAt(i + 0);
                            }
                        }
                    }

                    processed = BreakOffsets.Count;
                }
            }

            // Without candidates, the caller goes on to the spacing stages.
            int kashidaInfoCount = BreakOffsets.Count;
            if (kashidaInfoCount == 0)
                return false;

            // 2. Distribute the Arabic share of the remaining space evenly among the candidates:
            float remainingArabicSpace = remaining * arabicLgArabTxtLength / (arabicLgArabTxtLength + otherLgArabTxtLength);
            // SpanList records each insertion so that RemoveKashidas can undo it.
            List<AnchorMark> keList = SpanList;
            if (keList == null)
            {
                keList = new List<AnchorMark>();
                SpanList = keList;
            }

            // The run search for each candidate resumes from the run that held the previous one.
            int inlineObjectRunIndex = startRun;
            for (int i = 0; i < kashidaInfoCount; i++)
            {
                // sourceIndex is the code point before the candidate. Kashidas are linked in after
                // its glyph and in front of the candidate's glyph.
                int sourceIndex = BreakOffsets[i] - 1;
                TextFormat format = txtFmts[sourceIndex];
                // Each candidate gets an even share of what is left, in font units:
                // remainingArabicSpace / (scale * candidates left). Example: 30 left, scale 0.01
                // and 3 candidates give 1000 units. If only 900 are used, the next share is 21 /
                // 0.02 = 1050.
                int cpForEachKc = (int)(remainingArabicSpace / (format.ScaledBaseSize * (kashidaInfoCount - i)));

                HorizontalMetricsTable metrics = format.TextFontTables.HmtxData;
                ushort[] kchArr = format.TextFontTables.GetExtenderGlyphs(ScriptTag.arab);
                int kchArrlen = kchArr.Length;
                int kcCount = 0;
                int gkreps = 0;
                // repeatedly insert the widest extender glyph that still fits
                while (true)
                {
                    // cksElement holds the chosen glyph id. If the scan leaves cksAdvance at zero,
                    // nothing fits the budget and the loop ends. After each inner loop the budget
                    // is below the chosen advance, so the next scan can only pick a narrower
                    // glyph.
                    int cksAdvance = 0, cksElement = 0;

                    for (int j = 0; j < kchArrlen; j++)
                    {
                        ushort kchCandidateG = kchArr[j];
                        int candidateAdvance = metrics.GetAdvanceWidth(kchCandidateG);

                        if (candidateAdvance <= cpForEachKc && candidateAdvance > cksAdvance)
                        {
                            cksAdvance = candidateAdvance;
                            cksElement = kchCandidateG;
                        }
                    }
                    if (cksAdvance == 0)
                        break;

                    do
                    {
                        gkreps += cksAdvance;
                        cpForEachKc -= cksAdvance;
                        InsertKashidaGlyph(sourceIndex, (ushort)cksElement, cksAdvance);

                        kcCount++;
                    } while (cpForEachKc >= cksAdvance);
                }

                // Font units are scaled back into line units. The run holding sourceIndex gets the
                // new glyph count and length.
                if (kcCount > 0)
                {
                    keList.Add(new AnchorMark { Index = sourceIndex + 1, Length = kcCount });
                    float length = format.ScaledBaseSize * gkreps;
                    remainingArabicSpace -= length;
                    lineWidth += length;
                    remaining -= length;
                    int count = inlineObjectRunIndex;
                    for (int runPos = count; runPos < runsLength; runPos++)
                    {
                        GlyphRun run = runs[runPos];
                        int startIndex = run.CodePointIndex;

                        // The run holds sourceIndex when CodePointIndex <= sourceIndex <
                        // CodePointIndex + CodePointCount.
                        if (startIndex + run.CodePointCount > sourceIndex && startIndex <= sourceIndex)
                        {
                            run.GlyphCount += kcCount;
                            run.Length += length;
                            inlineObjectRunIndex = runPos;
                            break;
                        }
                    }
                }
            }
            // The non-Arabic share is never spent here, so the line counts as fully justified only
            // when that share, together with rounding leftovers, is under RightIndent.
            return remaining < RightIndent;
        }

        // Finds the preferred kashida insertion point between two joined glyphs and records it with its priority.
        private void FindKashidaPoint(GlyphInfo start, GlyphInfo limit)
        {
            // Scans code points from start up to limit and keeps at most one position, the one
            // with the best priority, 0 being best. Each step moves to the next code point that is
            // not transparent (joining type T), and returns at once if it meets a non-joining one.
            // Each test uses >=, so a later position of equal priority replaces an earlier one.
            int start1 = start.CodePointIndex;
            int limit1 = limit.CodePointIndex; // limit
            if (start1 >= limit1)
                return;

            int[] cmptable = codePoints;

            int beforePrevious;
            int km = 0;
            int currentCodePoint = cmptable[start1];
            JoiningGroup currentGroup;
            JoiningGroup nextGroup = UnicodeTables.GetJoiningGroup(currentCodePoint);

            int reducibleState = 7; // lower value means higher priority

            int klSubBeginMap = -1;
            while (start1 < limit1)
            {
                int currentMap = start1;
                beforePrevious = km;
                km = currentCodePoint;
                currentGroup = nextGroup;
                JoiningType joiningType;
                do
                {
                    start1++;
                    currentCodePoint = cmptable[start1];
                    joiningType = UnicodeTables.GetJoiningType(currentCodePoint);

                    if (joiningType == JoiningType.U) // non-joining character: no kashida here
                        return;

                } while (joiningType == JoiningType.T && start1 < limit1);

                nextGroup = UnicodeTables.GetJoiningGroup(currentCodePoint);

                // The position right after code point 0x0640 gets priority 0.
                if (km == 0x0640)
                {
                    klSubBeginMap = start1;
                    reducibleState = 0;
                    continue;
                }

                if (reducibleState >= 1)
                {
                    // The position after a Seen or Sad group letter gets priority 1.
                    if (currentGroup == JoiningGroup.Seen || currentGroup == JoiningGroup.Sad)
                    {
                        klSubBeginMap = start1;
                        reducibleState = 1;
                        continue;
                    }
                }

                // Priorities 2 and 3 apply only at the last step, before the letter at limit.
                // Priority 2 is used before Teh_Marbuta, Dal or Hah, and priority 3 before Alef,
                // Lam, Kaf or Gaf.
                if (start1 == limit1)
                {
                    if (reducibleState >= 2)
                    {
                        if (nextGroup == JoiningGroup.Teh_Marbuta
                            || nextGroup == JoiningGroup.Dal
                            || nextGroup == JoiningGroup.Hah)
                        {
                            klSubBeginMap = start1;
                            reducibleState = 2;
                            continue;
                        }
                    }
                    if (reducibleState >= 3)
                    {
                        if (nextGroup == JoiningGroup.Alef
                            || nextGroup == JoiningGroup.Lam
                            || nextGroup == JoiningGroup.Kaf
                            || nextGroup == JoiningGroup.Gaf
                            )
                        {
                            klSubBeginMap = start1;
                            reducibleState = 3;
                            continue;
                        }
                    }
                }

                // Priority 4 marks the position before the current letter (currentMap), not after
                // it. It applies when a Beh group letter that is not the first letter scanned
                // comes before Reh, Yeh or Farsi_Yeh.
                if (reducibleState >= 4 && beforePrevious != 0)
                {
                    if (currentGroup == JoiningGroup.Beh)
                    {
                        if (nextGroup == JoiningGroup.Reh || nextGroup == JoiningGroup.Yeh || nextGroup == JoiningGroup.Farsi_Yeh)
                        {
                            klSubBeginMap = currentMap;
                            reducibleState = 4;
                            continue;
                        }
                    }
                }

                // Priorities 5 and 6 also apply only at the last step. Priority 5 is used before
                // Waw, Ain, Qaf or Feh, and priority 6 before Reh or any code point from 0x060C to
                // 0x06FE.
                if (start1 == limit1)
                {
                    if (reducibleState >= 5)
                    {
                        if (nextGroup == JoiningGroup.Waw || nextGroup == JoiningGroup.Ain || nextGroup == JoiningGroup.Qaf || nextGroup == JoiningGroup.Feh)
                        {
                            klSubBeginMap = start1;
                            reducibleState = 5;
                            continue;
                        }
                    }

                    if (reducibleState >= 6)
                    {
                        if (nextGroup == JoiningGroup.Reh || currentCodePoint >= 0x060C && currentCodePoint <= 0x06FE)
                        {
                            klSubBeginMap = start1;
                            reducibleState = 6;
                            continue;
                        }
                    }
                }
            }

            // a candidate at a word start is not used
            if (klSubBeginMap > 0 && (codePointFlags[klSubBeginMap] & GrapeCity.Documents.Text.CodePointFlags.WordStart) == 0 && formats[klSubBeginMap - 1].TextFontTables.GetExtenderGlyphs(ScriptTag.arab) != null)
            {
                // The format of the code point before the position must have Arabic extender
                // glyphs, since InsertKashidas takes its extenders and scale from that format.
                BreakOffsets.Add(klSubBeginMap);
                ClusterStarts.Add(reducibleState);
            }
        }

        /// <summary>
        /// Links one extender glyph into the glyph list just in front of glyphs[start + 1], after
        /// any extenders already linked there, so repeated calls chain in order. The new glyph
        /// copies the code point, vertical placement and bidi level of glyphs[start]. It gets the
        /// XR, XL and BaseClass flags plus the Sideways flag of glyphs[start], and glyphCount grows
        /// by one.
        /// </summary>
        private void InsertKashidaGlyph(int start, ushort currentKashidaElement, int advance)
        {
            GlyphInfo lgdKc1 = glyphs[start];
            GlyphInfo lgdKc2 = glyphs[start + 1];
            GlyphInfo lgdKc3 = lgdKc2.PrevGlyph;

            GlyphInfo lgdAlf = new GlyphInfo
            {
                NextGlyph = lgdKc2,
                PrevGlyph = lgdKc3,
                CodePointIndex = lgdKc1.CodePointIndex,
                ExtraCodePointCount = lgdKc1.ExtraCodePointCount,
                GlyphIndex = currentKashidaElement,
                GlyphAdvance = advance,
                RunIndex = advance,
                YPlacement = lgdKc1.YPlacement,
                BidiLevel = lgdKc1.BidiLevel,
                Flags = GlyphFlags.XR | GlyphFlags.XL | GlyphFlags.BaseClass | lgdKc1.Flags & GlyphFlags.Sideways
            };

            lgdKc3.NextGlyph = lgdAlf;
            lgdKc2.PrevGlyph = lgdAlf;
            glyphCount++;
        }

        #endregion

        /// <summary>
        /// Each of these internal properties returns another member of this class unchanged, and
        /// IsJustified also writes through to IsFontFallbackUsed.
        /// </summary>
        internal float LeadingSpace { get => Ascent; }
        internal float OffsetX { get => Descent; }
        internal float LineAscent { get => SpaceBefore; }
        internal float LineDescent { get => SpaceAfter; }
        internal float LineWidth { get => boundsWidth; }
        internal float LineHeight { get => boundsHeight; }
        internal bool IsJustified { get => IsFontFallbackUsed; set => IsFontFallbackUsed = value; }
    }
}
