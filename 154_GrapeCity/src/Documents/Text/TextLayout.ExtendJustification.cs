/*
 * Stretches a line of glyph runs so their total width comes close to an available width. It widens
 * glyph advances in place and then passes the runs to AdjustRunOffsets. JustifyRuns first picks
 * the span of runs to justify: it scans back from the end, drops trailing runs with no advancing
 * glyph, and starts after the last tab. It then tries InsertKashidas before any spacing. The
 * Default and Normal strategies stretch whitespace up to expansionLimit, then spread width between
 * clusters, then give any remainder back to whitespace; other strategies split the extra evenly
 * over counted gaps at spaces and wide-character boundaries. The two internal wrappers pass a
 * line's or section's runs and a stored value by reference to JustifyLine and write the updated
 * value back.
 */
using System;
namespace GrapeCity.Documents.Text
{
    public partial class TextLayout
    {
        /// <summary>
        /// length is both input and output: it starts as the measured width of runs and ends as the
        /// width after stretching. Every advance change below is scaled by the format's
        /// ScaledBaseSize and added both to the owning run's Length and to length, which keeps them
        /// consistent. When distributeAtEdges is true, the non-Normal strategies also place gaps
        /// before the first and after the last glyph.
        /// </summary>
        private void JustifyRuns(GlyphRun[] runs, ref float length, float available, bool distributeAtEdges)
        {
            // extra is the width still to fill. RightIndent is used as a tolerance: a remaining
            // width, weight or object length below it counts as nothing, so a line already within
            // it of available is left untouched.
            float extra = available - length;
            float threshold = RightIndent;
            if (extra < threshold)
            {
                return;
            }
            // codePointFlags and formats are indexed by a glyph's CodePointIndex. baseRightToLeft
            // is the base direction that decides traversal order and placement shifts below.
            CodePointFlags[] flags = codePointFlags;
            TextFormat[] runFormats = formats;
            int runCount = runs.Length;
            bool rtl = baseRightToLeft;
            int firstIndex = 0;
            int lastIndex = runCount - 1;
            bool hasVisible = false;
            bool hasContent = false;
            // Walks backwards from the last run to find the span. firstIndex moves past the last
            // tab, and lastIndex drops trailing runs whose glyphs have no advance.
            for (int i = lastIndex; i >= 0; i--)
            {
                GlyphRun run = runs[i];
                // Inline objects and ellipsis runs count as content when wider than the tolerance,
                // and they never trim lastIndex.
                if (run.InlineObject != null || run.IsEllipsis)
                {
                    if (run.Length > threshold)
                    {
                        hasVisible = true;
                        hasContent = true;
                    }
                }
                else
                {
                    if (run.IsTab)
                    {
                        // If the last tab has its own alignment or is the final run, the method
                        // returns without change. Otherwise only the runs after that tab are
                        // justified, and the scan stops there.
                        if (run.TabWithAlignment || i == lastIndex)
                        {
                            return;
                        }
                        firstIndex = i + 1;
                        break;
                    }
                    // Once non-whitespace content has been seen, earlier runs need no glyph
                    // inspection; the loop only keeps going to find a tab.
                    if (!hasContent)
                    {
                        GlyphInfo glyph = run.FirstGlyph;
                        for (int count = run.GlyphCount, j = 0; j < count; j++)
                        {
                            if (glyph.GlyphAdvance > 0)
                            {
                                hasVisible = true;
                                if ((flags[glyph.CodePointIndex] & GrapeCity.Documents.Text.CodePointFlags.Whitespace) == 0)
                                {
                                    hasContent = true;
                                    break;
                                }
                            }
                            glyph = glyph.NextGlyph;
                        }
                        // A run whose glyphs all have zero advance, found before any visible
                        // glyph, is dropped from the end of the span. A run of spaces with real
                        // advance stays in, because spaces also set hasVisible.
                        if (!hasVisible)
                        {
                            lastIndex = i - 1;
                        }
                    }
                }
            }
            // A span of only whitespace or invisible glyphs has nothing to stretch between, so it
            // is left as is.
            if (!hasContent)
            {
                return;
            }
            // This is the start edge of the span. When the first run's direction differs from the
            // base direction, its Offset marks its other end, so its length is subtracted.
            // AdjustRunOffsets uses this value after the widths change.
            GlyphRun firstRun = runs[firstIndex];
            float startOffset = firstRun.Offset;
            if (firstRun.RightToLeft != baseRightToLeft)
            {
                startOffset -= firstRun.Length;
            }
            // Kashida insertion gets the first chance. If it handles the line, extra and length
            // come back updated and no spacing is applied.
            if (InsertKashidas(runs, firstIndex, ref extra, ref length))
            {
                AdjustRunOffsets(runs, firstIndex, startOffset);
                return;
            }
            TextExtensionStrategy strategy = extensionStrategy;
            // Normal justification works in up to three passes, and each pass returns early once
            // the remaining extra falls below the tolerance.
            if (strategy == TextExtensionStrategy.Default || strategy == TextExtensionStrategy.Normal)
            {
                // First pass, measuring step: sum the scaled advances of whitespace glyphs and
                // remove that width from each run's Length, so the spaces can be rebuilt at their
                // new size.
                float weight = 0f;
                for (int i = firstIndex; i <= lastIndex; i++)
                {
                    GlyphRun run = runs[i];
                    if (run.InlineObject == null && !run.IsEllipsis)
                    {
                        GlyphInfo glyph = run.FirstGlyph;
                        int count = run.GlyphCount;
                        float spaceWidth = 0f;
                        // clusterStart stays set from a GraphemeStart glyph until the first glyph
                        // with positive advance in that cluster. Only that glyph stands for the
                        // cluster, and zero-advance glyphs before it are skipped.
                        bool clusterStart = false;
                        for (int j = 0; j < count; j++)
                        {
                            CodePointFlags glyphFlags = flags[glyph.CodePointIndex];
                            if ((glyphFlags & GrapeCity.Documents.Text.CodePointFlags.GraphemeStart) != 0)
                            {
                                clusterStart = true;
                            }
                            if (glyph.GlyphAdvance > 0 & clusterStart)
                            {
                                if ((glyphFlags & GrapeCity.Documents.Text.CodePointFlags.Whitespace) != 0)
                                {
                                    spaceWidth += runFormats[glyph.CodePointIndex].ScaledBaseSize * glyph.GlyphAdvance;
                                }
                                clusterStart = false;
                            }
                            glyph = glyph.NextGlyph;
                        }
                        run.Length -= spaceWidth;
                        weight += spaceWidth;
                    }
                }
                float added = 0f;
                bool noSpaces = true;
                if (weight > 0f)
                {
                    noSpaces = false;
                    length = length - weight;
                    // The spaces' new total is their natural width plus extra, capped at
                    // (expansionLimit + 1) times the natural width. With natural width 10, extra
                    // 30 and expansionLimit 1, the target is min(40, 20) = 20.
                    extra = System.Math.Min(extra + weight, (expansionLimit + 1f) * weight);
                    for (int i = firstIndex; i <= lastIndex; i++)
                    {
                        GlyphRun run = runs[i];
                        if (run.InlineObject == null && !run.IsEllipsis)
                        {
                            GlyphInfo glyph = run.FirstGlyph;
                            int count = run.GlyphCount;
                            float grown = 0f;
                            bool clusterStart = false;
                            for (int j = 0; j < count; j++)
                            {
                                CodePointFlags glyphFlags = flags[glyph.CodePointIndex];
                                if ((glyphFlags & GrapeCity.Documents.Text.CodePointFlags.GraphemeStart) != 0)
                                {
                                    clusterStart = true;
                                }
                                if (glyph.GlyphAdvance > 0 & clusterStart)
                                {
                                    if ((flags[glyph.CodePointIndex] & GrapeCity.Documents.Text.CodePointFlags.Whitespace) != 0)
                                    {
                                        float scale = runFormats[glyph.CodePointIndex].ScaledBaseSize;
                                        int advance = glyph.GlyphAdvance;
                                        // Once the remaining weight has dropped under the
                                        // tolerance, the advance is kept as it is.
                                        if (weight >= threshold)
                                        {
                                            // Each space takes advance / weight of the extra still
                                            // left, rounded to whole font units. Used weight and
                                            // actual width are subtracted afterwards, so rounding
                                            // error carries onto later spaces. Example: extra 20
                                            // and weight 10 turn an advance of 300 into 600; with
                                            // scale 0.01 that is 6 wide, leaving extra 14 and
                                            // weight 7.
                                            glyph.GlyphAdvance = (int)(extra * advance / weight + 0.5f);
                                        }
                                        weight -= scale * advance;
                                        scale *= glyph.GlyphAdvance;
                                        extra -= scale;
                                        grown += scale;
                                    }
                                    clusterStart = false;
                                }
                                glyph = glyph.NextGlyph;
                            }
                            // Each run gets back the rebuilt width of its spaces, so its Length
                            // again matches its glyph advances.
                            run.Length += grown;
                            added += grown;
                        }
                    }
                    length = length + added;
                }
                // Re-measures what is left after the first pass: the expansion cap can leave width
                // unfilled, and rounding can leave a little.
                extra = available - length;
                if (extra < threshold)
                {
                    AdjustRunOffsets(runs, firstIndex, startOffset);
                    return;
                }
                // Second pass, measuring step: each visible, non-Arabic cluster adds one gap of
                // the font's AvgCharWidth, counted as narrow or wide by its NeutralWidth flags. A
                // gap is only added when the next visible cluster appears, so inside a run the
                // gaps fall between clusters. Ellipsis runs take part here.
                weight = 0f;
                float wideWeight = 0f;
                for (int i = firstIndex; i <= lastIndex; i++)
                {
                    GlyphRun run = runs[i];
                    if (run.InlineObject == null)
                    {
                        GlyphInfo glyph = run.FirstGlyph;
                        int avgWidth = run.Format.Font.AvgCharWidth;
                        int count = run.GlyphCount;
                        int narrow = 0;
                        int wide = 0;
                        int lastNarrow = 0;
                        int lastWide = 0;
                        bool clusterStart = false;
                        for (int j = 0; j < count; j++)
                        {
                            CodePointFlags glyphFlags = flags[glyph.CodePointIndex];
                            // Arabic glyphs and zero-advance glyphs get no inter-character gap.
                            bool visible = glyph.GlyphAdvance > 0 && (glyphFlags & GrapeCity.Documents.Text.CodePointFlags.Arabic) == 0;
                            if ((glyphFlags & GrapeCity.Documents.Text.CodePointFlags.GraphemeStart) != 0)
                            {
                                clusterStart = true;
                            }
                            if (visible & clusterStart)
                            {
                                narrow += lastNarrow;
                                wide += lastWide;
                                if ((glyphFlags & GrapeCity.Documents.Text.CodePointFlags.NeutralWidth) == GrapeCity.Documents.Text.CodePointFlags.Wide)
                                {
                                    lastWide = avgWidth;
                                    lastNarrow = 0;
                                }
                                else
                                {
                                    lastNarrow = avgWidth;
                                    lastWide = 0;
                                }
                                clusterStart = false;
                            }
                            glyph = glyph.NextGlyph;
                        }
                        // This handles the pending gap after a run's last cluster. It is dropped
                        // when the span is a single run, halved when the run is first or last in
                        // the span, and kept in full for interior runs.
                        if (firstIndex == lastIndex)
                        {
                            lastNarrow = 0;
                            lastWide = 0;
                        }
                        else if (i == firstIndex || i == lastIndex)
                        {
                            lastNarrow /= 2;
                            lastWide /= 2;
                        }
                        // Weights are in scaled units: the AvgCharWidth count times the run's
                        // ScaledBaseSize.
                        float scale = run.Format.ScaledBaseSize;
                        weight += (narrow + lastNarrow) * scale;
                        wideWeight += (wide + lastWide) * scale;
                    }
                }
                float totalWeight = weight + wideWeight;
                if (totalWeight >= threshold)
                {
                    float wideExtra = extra;
                    // Extra is split by weight. Narrow gaps get their proportional share, capped
                    // at compressionLimit times their weight, and wide gaps take all the rest with
                    // no cap. With extra 30, narrow weight 20, wide weight 10 and compressionLimit
                    // 0.5, narrow gets min(20, 10) = 10 and wide gets 20.
                    extra = System.Math.Min(extra * weight / totalWeight, weight * compressionLimit);
                    wideExtra -= extra;
                    added = 0f;
                    for (int i = firstIndex; i <= lastIndex; i++)
                    {
                        GlyphRun run = runs[i];
                        if (run.InlineObject == null)
                        {
                            GlyphInfo glyph = run.FirstGlyph;
                            // prevGlyph is the glyph just before the current cluster start, that
                            // is the last glyph of the previous cluster. It receives the gap.
                            GlyphInfo prevGlyph = null;
                            int avgWidth = run.Format.Font.AvgCharWidth;
                            int count = run.GlyphCount;
                            float scale = run.Format.ScaledBaseSize;
                            float weightLeft, extraLeft;
                            bool afterNarrow = false;
                            bool afterWide = false;
                            bool clusterStart = false;
                            for (int j = 0; j < count; j++)
                            {
                                CodePointFlags glyphFlags = flags[glyph.CodePointIndex];
                                bool visible = glyph.GlyphAdvance > 0 && (glyphFlags & GrapeCity.Documents.Text.CodePointFlags.Arabic) == 0;
                                if ((glyphFlags & GrapeCity.Documents.Text.CodePointFlags.GraphemeStart) != 0)
                                {
                                    prevGlyph = glyph.PrevGlyph;
                                    clusterStart = true;
                                }
                                if (visible & clusterStart)
                                {
                                    // A gap is added only once a following visible cluster exists.
                                    // It draws on the narrow or wide pool of the cluster before
                                    // it.
                                    if (afterNarrow | afterWide)
                                    {
                                        if (afterNarrow)
                                        {
                                            weightLeft = weight;
                                            extraLeft = extra;
                                        }
                                        else
                                        {
                                            weightLeft = wideWeight;
                                            extraLeft = wideExtra;
                                        }
                                        if (weightLeft >= threshold)
                                        {
                                            float delta = scale;
                                            // The gap in font units is avgWidth / weightLeft of
                                            // the pool's extra, rounded. The pool's weight and
                                            // extra then shrink by what was used, so rounding
                                            // carries onward and the last gap takes the remainder.
                                            int gap = (int)(extraLeft * avgWidth / weightLeft + 0.5f);
                                            weightLeft -= delta * avgWidth;
                                            delta *= gap;
                                            extraLeft -= delta;
                                            prevGlyph.GlyphAdvance += gap;
                                            run.Length += delta;
                                            added += delta;
                                        }
                                        // Writes the reduced pool back to the narrow or wide
                                        // totals it came from.
                                        if (afterNarrow)
                                        {
                                            weight = weightLeft;
                                            extra = extraLeft;
                                        }
                                        else
                                        {
                                            wideWeight = weightLeft;
                                            wideExtra = extraLeft;
                                        }
                                    }
                                    // Classifies the current cluster, so the next gap draws on its
                                    // pool.
                                    afterWide = (glyphFlags & GrapeCity.Documents.Text.CodePointFlags.NeutralWidth) == GrapeCity.Documents.Text.CodePointFlags.Wide;
                                    afterNarrow = !afterWide;
                                    clusterStart = false;
                                }
                                glyph = glyph.NextGlyph;
                            }
                            // The gap after the run's last cluster follows the same single-run and
                            // edge rules as the measuring loop, and it is placed on the run's
                            // LastGlyph.
                            if (firstIndex != lastIndex && afterNarrow | afterWide)
                            {
                                if (afterNarrow)
                                {
                                    weightLeft = weight;
                                    extraLeft = extra;
                                }
                                else
                                {
                                    weightLeft = wideWeight;
                                    extraLeft = wideExtra;
                                }
                                if (weightLeft >= threshold)
                                {
                                    float delta = scale;
                                    if (i == firstIndex || i == lastIndex)
                                    {
                                        // At a span edge only half a gap is used, matching the
                                        // halved weight counted earlier.
                                        avgWidth /= 2;
                                        int gap = (int)(extraLeft * avgWidth / weightLeft + 0.5f);
                                        weightLeft -= delta * avgWidth;
                                        delta *= gap;
                                        extraLeft -= delta;
                                        run.LastGlyph.GlyphAdvance += gap;
                                        // For an edge run in these direction-and-position cases,
                                        // every glyph is also moved by the gap. The widened
                                        // advance then shows as space before the glyphs instead of
                                        // after them.
                                        if (!run.RightToLeft)
                                        {
                                            if (i == firstIndex & rtl || i == lastIndex && !rtl)
                                            {
                                                glyph = run.FirstGlyph;
                                                for (int k = 0; k < count; k++)
                                                {
                                                    glyph.XPlacement += gap;
                                                    glyph = glyph.NextGlyph;
                                                }
                                            }
                                        }
                                        else if (i == firstIndex && !rtl || i == lastIndex & rtl)
                                        {
                                            glyph = run.FirstGlyph;
                                            for (int k = 0; k < count; k++)
                                            {
                                                glyph.XPlacement += gap;
                                                glyph = glyph.NextGlyph;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        int gap = (int)(extraLeft * avgWidth / weightLeft + 0.5f);
                                        weightLeft -= delta * avgWidth;
                                        delta *= gap;
                                        extraLeft -= delta;
                                        run.LastGlyph.GlyphAdvance += gap;
                                        // Between interior runs the full gap widens the last
                                        // advance, while every glyph moves by half of it, so half
                                        // the space sits on each side of the run's content.
                                        gap /= 2;
                                        glyph = run.FirstGlyph;
                                        for (int k = 0; k < count; k++)
                                        {
                                            glyph.XPlacement += gap;
                                            glyph = glyph.NextGlyph;
                                        }
                                    }
                                    run.Length += delta;
                                    added += delta;
                                }
                                if (afterNarrow)
                                {
                                    weight = weightLeft;
                                    extra = extraLeft;
                                }
                                else
                                {
                                    wideWeight = weightLeft;
                                    wideExtra = extraLeft;
                                }
                            }
                        }
                    }
                    // Recomputes the remaining extra and stops if it is within the tolerance.
                    length = length + added;
                    extra = available - length;
                    if (extra < threshold)
                    {
                        AdjustRunOffsets(runs, firstIndex, startOffset);
                        return;
                    }
                }
                // Third pass, only when the line had spaces: the remaining extra goes to
                // whitespace with no expansion cap. Spaces are measured and cleared again, this
                // time including those in ellipsis runs. They are then rebuilt with the same
                // proportional, rounding-carrying formula.
                if (!noSpaces)
                {
                    weight = 0f;
                    for (int i = firstIndex; i <= lastIndex; i++)
                    {
                        GlyphRun run = runs[i];
                        if (run.InlineObject == null)
                        {
                            GlyphInfo glyph = run.FirstGlyph;
                            int count = run.GlyphCount;
                            float spaceWidth = 0f;
                            bool clusterStart = false;
                            for (int j = 0; j < count; j++)
                            {
                                CodePointFlags glyphFlags = flags[glyph.CodePointIndex];
                                if ((glyphFlags & GrapeCity.Documents.Text.CodePointFlags.GraphemeStart) != 0)
                                {
                                    clusterStart = true;
                                }
                                if (glyph.GlyphAdvance > 0 & clusterStart)
                                {
                                    if ((glyphFlags & GrapeCity.Documents.Text.CodePointFlags.Whitespace) != 0)
                                    {
                                        spaceWidth += runFormats[glyph.CodePointIndex].ScaledBaseSize * glyph.GlyphAdvance;
                                    }
                                    clusterStart = false;
                                }
                                glyph = glyph.NextGlyph;
                            }
                            run.Length -= spaceWidth;
                            weight += spaceWidth;
                        }
                    }
                    length = length - weight;
                    extra += weight;
                    added = 0f;
                    for (int i = firstIndex; i <= lastIndex; i++)
                    {
                        GlyphRun run = runs[i];
                        if (run.InlineObject == null)
                        {
                            GlyphInfo glyph = run.FirstGlyph;
                            int count = run.GlyphCount;
                            float grown = 0f;
                            bool clusterStart = false;
                            for (int j = 0; j < count; j++)
                            {
                                CodePointFlags glyphFlags = flags[glyph.CodePointIndex];
                                if ((glyphFlags & GrapeCity.Documents.Text.CodePointFlags.GraphemeStart) != 0)
                                {
                                    clusterStart = true;
                                }
                                if (glyph.GlyphAdvance > 0 & clusterStart)
                                {
                                    if ((glyphFlags & GrapeCity.Documents.Text.CodePointFlags.Whitespace) != 0)
                                    {
                                        float scale = runFormats[glyph.CodePointIndex].ScaledBaseSize;
                                        int advance = glyph.GlyphAdvance;
                                        if (weight >= threshold)
                                        {
                                            glyph.GlyphAdvance = (int)(extra * advance / weight + 0.5f);
                                        }
                                        weight -= scale * advance;
                                        scale *= glyph.GlyphAdvance;
                                        extra -= scale;
                                        grown += scale;
                                    }
                                    clusterStart = false;
                                }
                                glyph = glyph.NextGlyph;
                            }
                            run.Length += grown;
                            added += grown;
                        }
                    }
                    length = length + added;
                }
            }
            else
            {
                // Other strategies count gaps in a first walk, then give each gap an equal share
                // of extra in a second walk with the same state machine.
                int gapCount = 0;
                bool hasGlyphs = false;
                bool excel = strategy == TextExtensionStrategy.Excel;
                // Starting with afterWide set counts a gap before the first glyph when edges take
                // space. Starting with afterSpace set prevents a leading gap otherwise.
                bool afterWide = distributeAtEdges;
                bool afterSpace = !distributeAtEdges;
                for (int i = firstIndex; i <= lastIndex; i++)
                {
                    GlyphRun run = runs[i];
                    if (run.InlineObject != null)
                    {
                        if (run.Length > threshold)
                        {
                            afterSpace = false;
                            if (afterWide)
                            {
                                afterWide = false;
                                if (hasGlyphs)
                                {
                                    gapCount++;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Runs whose direction differs from the base direction are walked from
                        // their last glyph backwards, so glyphs are visited in the base order.
                        bool forward = run.RightToLeft == rtl;
                        GlyphInfo glyph = forward ? run.FirstGlyph : run.LastGlyph;
                        for (int count = run.GlyphCount, j = 0; j < count; j++)
                        {
                            CodePointFlags glyphFlags = flags[glyph.CodePointIndex];
                            if (glyph.GlyphAdvance > 0 && (glyphFlags & GrapeCity.Documents.Text.CodePointFlags.GraphemeStart) != 0)
                            {
                                hasGlyphs = true;
                                // A sequence of whitespace clusters counts as one gap.
                                if ((glyphFlags & GrapeCity.Documents.Text.CodePointFlags.Whitespace) != 0)
                                {
                                    if (!afterSpace)
                                    {
                                        afterSpace = true;
                                        afterWide = false;
                                        gapCount++;
                                    }
                                }
                                else if (!excel && (glyphFlags & GrapeCity.Documents.Text.CodePointFlags.NeutralWidth) == GrapeCity.Documents.Text.CodePointFlags.Wide)
                                {
                                    afterWide = true;
                                    if (afterSpace)
                                    {
                                        afterSpace = false;
                                    }
                                    else
                                    {
                                        gapCount++;
                                    }
                                }
                                else
                                {
                                    afterSpace = false;
                                    if (afterWide)
                                    {
                                        afterWide = false;
                                        gapCount++;
                                    }
                                }
                            }
                            glyph = forward ? glyph.NextGlyph : glyph.PrevGlyph;
                        }
                    }
                }
                // With edge distribution, a trailing gap is added unless the span ends in
                // whitespace. If no gap was counted, there is nothing to spread over.
                if (distributeAtEdges)
                {
                    if (gapCount == 0)
                    {
                        return;
                    }
                    if (!afterSpace)
                    {
                        gapCount++;
                    }
                }
                else if (gapCount == 0)
                {
                    // A span that has glyphs but no gaps switches to edge distribution with one
                    // gap before and one after, splitting extra between both ends.
                    if (!hasGlyphs)
                    {
                        return;
                    }
                    distributeAtEdges = true;
                    gapCount = 2;
                }
                // Second walk: each gap takes extra / gapCount of what is left, converted to font
                // units by the run's ScaledBaseSize and rounded. Then extra and gapCount drop, so
                // later gaps absorb the rounding. With extra 30, scale 0.01 and three gaps, each
                // gap is 1000 units, which is 10 in scaled width.
                GlyphRun prevRun = null;
                GlyphInfo prevGlyph = null;
                afterWide = distributeAtEdges;
                afterSpace = !distributeAtEdges;
                for (int i = firstIndex; i <= lastIndex; i++)
                {
                    GlyphRun run = runs[i];
                    if (run.InlineObject != null)
                    {
                        if (run.Length > threshold)
                        {
                            afterSpace = false;
                            if (afterWide)
                            {
                                afterWide = false;
                                // The gap before an object goes on the glyph visited just before
                                // it, and it is added to that glyph's run.
                                if (prevRun != null)
                                {
                                    float scale = prevRun.Format.ScaledBaseSize;
                                    int gap = (int)(extra / (scale * gapCount) + 0.5f);
                                    prevGlyph.GlyphAdvance += gap;
                                    if (prevRun.RightToLeft != rtl)
                                    {
                                        prevGlyph.XPlacement += gap;
                                    }
                                    scale *= gap;
                                    prevRun.Length += scale;
                                    length = length + scale;
                                    extra -= scale;
                                    gapCount--;
                                }
                            }
                            // After an object, the stored glyph and run are cleared, so a
                            // following gap goes on the next glyph itself.
                            prevGlyph = null;
                            prevRun = null;
                        }
                    }
                    else
                    {
                        bool forward = run.RightToLeft == rtl;
                        GlyphInfo glyph = forward ? run.FirstGlyph : run.LastGlyph;
                        int count = run.GlyphCount;
                        // hasGlyphs now tracks only glyphs already visited in this run. It decides
                        // whether a gap inside the run goes on the previous glyph in traversal
                        // order.
                        hasGlyphs = false;
                        for (int j = 0; j < count; j++)
                        {
                            CodePointFlags glyphFlags = flags[glyph.CodePointIndex];
                            if (glyph.GlyphAdvance > 0 && (glyphFlags & GrapeCity.Documents.Text.CodePointFlags.GraphemeStart) != 0)
                            {
                                if ((glyphFlags & GrapeCity.Documents.Text.CodePointFlags.Whitespace) != 0)
                                {
                                    // The first whitespace cluster of a sequence takes the whole
                                    // gap on its own advance.
                                    if (!afterSpace)
                                    {
                                        afterSpace = true;
                                        afterWide = false;
                                        float scale = run.Format.ScaledBaseSize;
                                        int gap = (int)(extra / (scale * gapCount) + 0.5f);
                                        glyph.GlyphAdvance += gap;
                                        scale *= gap;
                                        run.Length += scale;
                                        length = length + scale;
                                        extra -= scale;
                                        gapCount--;
                                    }
                                }
                                else
                                {
                                    bool addGap = false;
                                    if (!excel && (glyphFlags & GrapeCity.Documents.Text.CodePointFlags.NeutralWidth) == GrapeCity.Documents.Text.CodePointFlags.Wide)
                                    {
                                        afterWide = true;
                                        if (afterSpace)
                                        {
                                            afterSpace = false;
                                        }
                                        else
                                        {
                                            addGap = true;
                                        }
                                    }
                                    else
                                    {
                                        afterSpace = false;
                                        if (afterWide)
                                        {
                                            afterWide = false;
                                            addGap = true;
                                        }
                                    }
                                    if (addGap)
                                    {
                                        // A gap at a wide boundary goes on the glyph visited just
                                        // before the current one. With no earlier glyph (at the
                                        // leading edge or right after an object), it goes on the
                                        // current glyph, whose XPlacement moves when its run
                                        // follows the base direction, so the space lies before it.
                                        if (hasGlyphs)
                                        {
                                            prevGlyph = forward ? glyph.PrevGlyph : glyph.NextGlyph;
                                            prevRun = run;
                                        }
                                        if (prevRun != null)
                                        {
                                            float scale = prevRun.Format.ScaledBaseSize;
                                            int gap = (int)(extra / (scale * gapCount) + 0.5f);
                                            prevGlyph.GlyphAdvance += gap;
                                            if (prevRun.RightToLeft != rtl)
                                            {
                                                prevGlyph.XPlacement += gap;
                                            }
                                            scale *= gap;
                                            prevRun.Length += scale;
                                            length = length + scale;
                                            extra -= scale;
                                        }
                                        else
                                        {
                                            float scale = run.Format.ScaledBaseSize;
                                            int gap = (int)(extra / (scale * gapCount) + 0.5f);
                                            glyph.GlyphAdvance += gap;
                                            if (run.RightToLeft == rtl)
                                            {
                                                glyph.XPlacement += gap;
                                            }
                                            scale *= gap;
                                            run.Length += scale;
                                            length = length + scale;
                                            extra -= scale;
                                        }
                                        gapCount--;
                                    }
                                }
                                hasGlyphs = true;
                            }
                            glyph = forward ? glyph.NextGlyph : glyph.PrevGlyph;
                        }
                        // Remembers the run's last glyph in traversal order as the target for a
                        // gap at the start of the next run.
                        if (hasGlyphs)
                        {
                            prevGlyph = forward ? run.LastGlyph : run.FirstGlyph;
                            prevRun = run;
                        }
                    }
                }
                // The trailing edge gap takes all the remaining extra, placed on the last glyph
                // visited.
                if (distributeAtEdges && !afterSpace && prevRun != null)
                {
                    float scale = prevRun.Format.ScaledBaseSize;
                    int gap = (int)(extra / scale + 0.5f);
                    prevGlyph.GlyphAdvance += gap;
                    if (prevRun.RightToLeft != rtl)
                    {
                        prevGlyph.XPlacement += gap;
                    }
                    scale *= gap;
                    prevRun.Length += scale;
                    length = length + scale;
                }
            }
            // Widths have changed, so offsets are rebuilt from the span start saved before any
            // change.
            AdjustRunOffsets(runs, firstIndex, startOffset);
        }
        /// <summary>
        /// Passes a's runs and Height by reference to JustifyLine together with b and c, then
        /// stores back the value JustifyLine leaves in it.
        /// </summary>
        internal void JustifyTextLine(TextLine a, float b, bool c)
        {
            float @do = a.Height;
            JustifyLine(a.GlyphRuns, ref @do, b, c);
            a.Height = @do;
        }
        /// <summary>
        /// Same pattern as JustifyTextLine, but the value passed by reference and written back is
        /// a's ContentLength.
        /// </summary>
        internal void JustifyLineSection2(LineSection a, float b, bool c)
        {
            float @do = a.ContentLength;
            JustifyLine(a.GlyphRuns, ref @do, b, c);
            a.ContentLength = @do;
        }
    }
}
