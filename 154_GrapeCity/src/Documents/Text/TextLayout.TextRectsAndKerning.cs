/*
 * Maps code point ranges of a laid-out TextLayout to rectangles, moves a finished layout by an
 * offset, and adjusts glyph positions with OpenType GPOS lookups or a legacy kern table.
 * GetTextRects finds the lines and glyph runs that hold a range, builds rects through
 * GetPartialRect and CreateRect, then merges neighbouring rects. ApplyPositioning walks the shared
 * glyph chain in segments, each starting at a glyph with GposRunStart. For each segment it picks
 * lookup indices with GetLookupIndices and steps through the segment with ApplyLookup, which
 * dispatches by lookup type and returns the glyph to continue from. The cursive and mark handlers
 * search backwards in the chain and stop at run or context boundaries.
 */
#nullable enable

using System;
using System.Collections.Generic;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Text
{
    public partial class TextLayout
    {
        /// <summary>
        /// Returns rectangles covering code points codePointIndex through codePointIndex +
        /// codePointCount - 1, in layout coordinates. A negative start is clipped to 0 and the
        /// count shrinks by the same amount, so (-3, 5) becomes (0, 2). An empty layout, a
        /// non-positive count or a start at or past the end gives an empty list. The withLineGap
        /// and withLineSpacing flags decide whether each rect's cross-axis size includes the line
        /// gap and the line spacing.
        /// </summary>
        public IReadOnlyList<TextRect> GetTextRects(int codePointIndex,
            int codePointCount, bool withLineGap = false, bool withLineSpacing = false)
        {
            List<TextRect> r = new List<TextRect>();

            var lines = this.lines;

            if (codePointIndex < 0)
            {
                codePointCount += codePointIndex;
                codePointIndex = 0;
            }

            if (lines.Count > 0 && codePointCount > 0 && codePointIndex < this.codePointCount)
            {
                // limit is first the exclusive end clamped to the text length, then decremented to
                // the inclusive index of the last code point; e.g. index 5 and count 10 in 12 code
                // points give 15, clamped to 12, then 11.
                int limit = codePointIndex + codePointCount;
                if (limit > this.codePointCount)
                    limit = this.codePointCount;

                limit--;
                // Binary search for the last line whose first glyph starts at or before
                // codePointIndex; n ends one past that line, hence the decrement below. With lines
                // starting at 0, 10 and 20 and index 15, n ends at 2 and the start line is 1.
                int n = 0;
                int k = lines.Count - 1;

                // find the line where index belongs to 
                while (n <= k)
                {
                    int i = (n + k) >> 1;
                    if (lines[i].FirstGlyph.CodePointIndex <= codePointIndex)
                        n = i + 1;
                    else
                        k = i - 1;
                }
                if (n > 0)
                    n--;

                int startLine = n;
                int endLine = n;

                // if necessary, find the line where (limit) belongs to 
                if (limit > codePointIndex)
                {
                    // The second search starts from the start line, since the end cannot lie
                    // before it; it is skipped when the range is a single code point, and endLine
                    // then equals startLine.
                    k = lines.Count - 1;
                    while (n <= k)
                    {
                        int i = (n + k) >> 1;
                        if (lines[i].FirstGlyph.CodePointIndex <= limit)
                            n = i + 1;
                        else
                            k = i - 1;
                    }
                    if (n > 0)
                        n--;

                    endLine = n;
                }

                GlyphRun? startGlyphRun = null;

                // find the GrapRun where index belongs to
                var glyphRuns = lines[startLine].GlyphRuns;
                if (glyphRuns != null)
                {
                    for (int i = 0; i < glyphRuns.Length; i++)
                    {
                        var gr = glyphRuns[i];
                        // Ellipsis runs are never matched, so an end that falls only inside
                        // ellipsis text finds no run; a run matches when the index lies between
                        // its first glyph's first code point and its last glyph's last code point.
                        if (!gr.IsEllipsis && gr.FirstGlyph.CodePointIndex <= codePointIndex && gr.LastGlyph.LastCodePointIndex >= codePointIndex)
                        {
                            startGlyphRun = gr;
                            break;
                        }
                    }
                }

                GlyphRun? endGlyphRun = null;

                // A one-code-point range uses the same run for both ends, which leads to a single
                // partial rect below.
                if (limit == codePointIndex)
                {
                    endGlyphRun = startGlyphRun;
                }
                else
                {
                    // find the GrapRun where limit belongs to
                    glyphRuns = lines[endLine].GlyphRuns;
                    if (glyphRuns != null)
                    {
                        for (int i = 0; i < glyphRuns.Length; i++)
                        {
                            var gr = glyphRuns[i];
                            if (!gr.IsEllipsis && gr.FirstGlyph.CodePointIndex <= limit && gr.LastGlyph.LastCodePointIndex >= limit)
                            {
                                endGlyphRun = gr;
                                break;
                            }
                        }
                    }
                }

                // Both ends in one run: a single rect trimmed on both sides.
                if (startGlyphRun != null && endGlyphRun == startGlyphRun)
                {
                    r.Add(GetPartialRect(startGlyphRun, lines[startLine],
                        withLineGap, withLineSpacing, codePointIndex, limit));
                }
                else
                {
                    // Otherwise the start run is trimmed only before codePointIndex and the end
                    // run only after limit; either rect is left out when its end lies in no run.
                    if (startGlyphRun != null)
                    {
                        r.Add(GetPartialRect(startGlyphRun, lines[startLine],
                            withLineGap, withLineSpacing, codePointIndex,
                            startGlyphRun.LastGlyph.LastCodePointIndex));
                    }

                    if (endGlyphRun != null)
                    {
                        r.Add(GetPartialRect(endGlyphRun, lines[endLine], withLineGap, withLineSpacing,
                            endGlyphRun.FirstGlyph.CodePointIndex, limit));
                    }

                    // Every other non-ellipsis run on the lines from startLine to endLine is added
                    // untrimmed, but only when its whole code point range lies inside the
                    // requested range; runs sticking out on either side are covered only through
                    // the start and end runs.
                    for (int iLine = startLine; iLine <= endLine; iLine++)
                    {
                        var line = lines[iLine];
                        glyphRuns = line.GlyphRuns;
                        if (glyphRuns != null)
                        {
                            for (int i = 0; i < glyphRuns.Length; i++)
                            {
                                var gr = glyphRuns[i];
                                if (gr != startGlyphRun && gr != endGlyphRun && !gr.IsEllipsis)
                                {
                                    int grStart = gr.CodePointIndex;
                                    int grEnd = grStart + gr.CodePointCount - 1;
                                    if (codePointIndex <= grStart && grEnd <= limit)
                                        r.Add(CreateRect(gr, line, withLineGap, withLineSpacing, 0f, 0f));
                                }
                            }
                        }
                    }

                    // consolidate rects
                    int count = r.Count;
                    // Consolidation: after sorting with RectComparer the list is walked from the
                    // back, and each rect is merged into its predecessor when they touch along the
                    // reading direction, share cross-axis edges and direction, and hold
                    // consecutive code points. Because rPrev becomes the merged rect, a chain of
                    // adjacent rects collapses into one.
                    if (count > 1)
                    {
                        r.Sort(new RectComparer());
                        var rPrev = r[count - 1];
                        if (!isVertical)
                        {
                            for (int j = count - 2; j >= 0; j--)
                            {
                                var rThis = r[j];

                                bool rtl = rThis.RightToLeft;
                                // In left-to-right text the later rect lies to the right, so the
                                // gap is its Left minus this Right; in right-to-left text it lies
                                // to the left and the sides swap. For example, rThis.Right 100 and
                                // rPrev.Left 100.5 give a gap of 0.5.
                                float dist = rtl ? rThis.Left - rPrev.Right : rPrev.Left - rThis.Right;

                                // The gap tolerance is the layout's RightIndent value, compared by
                                // absolute value, so small overlaps merge as well as small gaps.
                                if (Math.Abs(dist) < RightIndent
                                    && rThis.Top == rPrev.Top
                                    && rtl == rPrev.RightToLeft
                                    && rThis.CodePointIndex + rThis.CodePointCount == rPrev.CodePointIndex
                                    && rThis.Bottom == rPrev.Bottom)
                                {
                                    // The later rect is removed and its count and far edge are
                                    // taken over; removing at j + 1 keeps the indexes below j
                                    // valid for the rest of the backward walk.
                                    r.RemoveAt(j + 1);
                                    rThis.CodePointCount += rPrev.CodePointCount;

                                    if (rtl)
                                        rThis.Left = rPrev.Left;
                                    else
                                        rThis.Right = rPrev.Right;
                                }

                                rPrev = rThis;
                            }
                        }
                        else
                        {
                            for (int j = count - 2; j >= 0; j--)
                            {
                                var rThis = r[j];

                                bool rtl = rThis.RightToLeft;
                                bool ccw = rThis.RotateSidewaysCounterclockwise;

                                // In vertical layout reading runs along y: when rtl XOR ccw holds
                                // the run reads bottom to top, so the later rect lies above and
                                // the gap is this Top minus its Bottom; otherwise the later rect
                                // lies below.
                                float dist = (rtl ^ ccw) ? rThis.Top - rPrev.Bottom : rPrev.Top - rThis.Bottom;

                                // Vertical rects must also share Left, Right and the Vertical flag
                                // to be merged.
                                if (Math.Abs(dist) < RightIndent
                                    && rThis.Left == rPrev.Left
                                    && rThis.Vertical == rPrev.Vertical
                                    && rtl == rPrev.RightToLeft
                                    && rThis.CodePointIndex + rThis.CodePointCount == rPrev.CodePointIndex
                                    && rThis.Right == rPrev.Right)
                                {
                                    r.RemoveAt(j + 1);
                                    rThis.CodePointCount += rPrev.CodePointCount;

                                    if (rtl ^ ccw)
                                        rThis.Top = rPrev.Top;
                                    else
                                        rThis.Bottom = rPrev.Bottom;
                                }

                                rPrev = rThis;
                            }
                        }
                    }
                }
            }

            return r;
        }

        /// <summary>
        /// Builds the rect of glyph run gr trimmed to code points codePointIndex through limit.
        /// Glyph advances in font units are summed for glyphs whose last code point lies before the
        /// range (start trim) or after limit (end trim), then scaled by FontUnitsToSize and
        /// CharWidthFactor. For example, four glyphs of 500 units with the range covering the
        /// middle two give 500 units per side; with a scale of 0.01 the rect loses 5 at each end.
        /// Tab runs and inline-object runs are never trimmed.
        /// </summary>
        private TextRect GetPartialRect(GlyphRun gr, TextLine line,
            bool withLineGap, bool withLineSpacing, int codePointIndex, int limit)
        {
            int startX = 0;
            int endX = 0;
            float f = gr.FontUnitsToSize;
            if (!gr.IsTab && gr.InlineObject == null)
            {
                // last is the glyph after the run's last glyph, so the loop visits each glyph of
                // the run once; a glyph is judged by its last code point, so a glyph spanning
                // several code points counts as inside when its last one is in range.
                for (GlyphInfo g = gr.FirstGlyph, last = gr.LastGlyph.NextGlyph; g != last; g = g.NextGlyph)
                {
                    int c = g.LastCodePointIndex;
                    if (c < codePointIndex)
                    {
                        startX += g.GlyphAdvance;
                    }
                    else if (c > limit)
                    {
                        endX += g.GlyphAdvance;
                    }
                }
                f *= gr.CharWidthFactor;
            }
            return CreateRect(gr, line, withLineGap, withLineSpacing, f * startX, f * endX);
        }

        /// <summary>
        /// Builds the rect of glyph run gr on line, shortened by startX at the start of the run and
        /// endX at its end, both already in layout units. Along the line, position and length come
        /// from gr.Offset and gr.Length; across it, from the line's Position and Height or Width,
        /// adjusted for line gap and spacing. The rect carries the run's own CodePointIndex and
        /// CodePointCount, so a trimmed rect from GetPartialRect reports the whole run's range.
        /// </summary>
        private TextRect CreateRect(GlyphRun gr, TextLine line,
            bool withLineGap, bool withLineSpacing, float startX, float endX)
        {
            float x, y, w, h;
            bool rtl = gr.RightToLeft;
            bool vertical = false;
            bool sideways = false;
            bool ccw = false;

            if (!isVertical)
            {
                y = line.Position;
                h = line.Height;

                // The line gap sits at the top of the line box: leaving it out moves the top down
                // and shrinks the height by the same amount, while line spacing is added below.
                if (!withLineGap)
                {
                    y += line.LineGap;
                    h -= line.LineGap;
                }
                if (withLineSpacing)
                {
                    h += line.Spacing;
                }

                // For a right-to-left run gr.Offset is its right end, so the run spans Offset -
                // Length to Offset and the end trim comes off the left side; e.g. Offset 200,
                // Length 80, endX 10 and startX 0 give x 130 and width 70.
                if (rtl) // 右から左
                {
                    x = gr.Offset - gr.Length + endX;
                }
                else
                {
                    x = gr.Offset + startX;
                }

                w = gr.Length - (startX + endX);
            }
            else
            {
                // In vertical layout each line is a column: line.Position and Width give its x
                // extent and the run extends along y.
                vertical = gr.Vertical;
                sideways = gr.Sideways;
                ccw = gr.RotateSidewaysCounterclockwise;

                x = line.Position;
                w = line.Width;

                // With columns advancing left to right the gap lies on the column's left and
                // spacing is added on its right; otherwise the gap lies on the right, so only the
                // width shrinks, and spacing is added on the left by moving x back.
                if (flowDirection == FlowDirection.VerticalLeftToRight)
                {
                    if (!withLineGap)
                    {
                        x += line.LineGap;
                        w -= line.LineGap;
                    }
                    if (withLineSpacing)
                        w += line.Spacing;
                }
                else
                {
                    if (!withLineGap)
                    {
                        w -= line.LineGap;
                    }
                    if (withLineSpacing)
                    {
                        x -= line.Spacing;
                        w += line.Spacing;
                    }
                }

                // When the run reads bottom to top, gr.Offset is its bottom end and endX trims
                // from the top, mirroring the right-to-left case above.
                if (rtl ^ ccw) // 下から上
                {
                    y = gr.Offset - gr.Length + endX;
                }
                else
                {
                    y = gr.Offset + startX;
                }

                h = gr.Length - (startX + endX);
            }

            return new TextRect(gr.CodePointIndex, gr.CodePointCount, x, y, w, h, rtl,
                vertical, sideways, ccw);
        }

        /// <summary>
        /// Moves the laid-out content by dx horizontally and dy vertically by adding to stored
        /// positions, without relayout. A line's Position is its cross-axis coordinate, so it takes
        /// dy in horizontal layout and dx in vertical layout, while glyph run and section offsets
        /// take the other delta and are not visited when that delta is zero. Inline object rects
        /// move by both deltas; anchored objects move only on the axes where they are placed
        /// relative to the text.
        /// </summary>
        public void ApplyOffset(float dx, float dy)
        {
            if (!isVertical)
            {
                var lines = this.lines;
                for (int i = 0; i < lines.Count; i++)
                {
                    var line = lines[i];
                    line.Position += dy;
                    if (dx != 0)
                    {
                        var gr = line.GlyphRuns;
                        if (gr != null)
                        {
                            for (int j = 0; j < gr.Length; j++)
                            {
                                gr[j].Offset += dx;
                            }
                        }

                        var sections = line.Sections;
                        if (sections != null)
                        {
                            for (int j = 0; j < sections.Length; j++)
                            {
                                var s = sections[j];
                                s.ContentOffset += dx;
                                s.Offset += dx;
                            }
                        }

                        var et = line.Section;
                        if (et != null)
                        {
                            et.Offset += dx;
                        }
                    }
                }
            }
            else
            {
                var lines = this.lines;
                for (int i = 0; i < lines.Count; i++)
                {
                    var line = lines[i];
                    line.Position += dx;
                    if (dy != 0)
                    {
                        var gr = line.GlyphRuns;
                        if (gr != null)
                        {
                            for (int j = 0; j < gr.Length; j++)
                            {
                                gr[j].Offset += dy;
                            }
                        }

                        var sections = line.Sections;
                        if (sections != null)
                        {
                            for (int j = 0; j < sections.Length; j++)
                            {
                                var s = sections[j];
                                s.ContentOffset += dy;
                                s.Offset += dy;
                            }
                        }

                        var et = line.Section;
                        if (et != null)
                        {
                            et.Offset += dy;
                        }
                    }
                }
            }

            // Inline objects without an ObjectRect are left as they are.
            var iobjs = inlineObjects;
            for (int i = 0; i < iobjs.Count; i++)
            {
                var rect = iobjs[i].ObjectRect;
                if (rect != null)
                {
                    rect.X += dx;
                    rect.Y += dy;
                }
            }

            var aobjs = anchoredObjects;
            for (int i = 0; i < aobjs.Count; i++)
            {
                var obj = aobjs[i];
                var rect = obj.ContentObjectRect;
                var rect2 = obj.ObjectRect;

                if (rect2 != null)
                {
                    // Anchored objects placed against the character or the paragraph (the position
                    // types ordered before the Content ones) move with the text; the others, placed
                    // against the content area, the margins or fixed, keep their place.
                    if (obj.HorizontalPosition < HorizontalPosition.ContentLeftIn)
                    {
                        rect.X += dx;
                        rect2.X += dx;
                    }
                    if (obj.VerticalPosition < VerticalPosition.ContentTopIn)
                    {
                        rect.Y += dy;
                        rect2.Y += dy;
                    }
                }
            }

            contentLeft += dx;
            contentTop += dy;

            Spacing += dx;
            Stretch += dx;
            Tracking += dy;
            Kerning += dy;

            Ascent += dx;
            Descent -= dx;
            SpaceBefore += dy;
            SpaceAfter -= dy;
        }

        /// <summary>
        /// Picks the GPOS language system record for script scriptTag and the format's language.
        /// The script record matching scriptTag is used; failing that, a DFLT record, recognised
        /// only as the first script record; with neither, or with no GPOS data, the result is null.
        /// Within the chosen script the record whose tag equals the tag derived from tf.Language is
        /// returned, else the script's DefaultLangSys.
        /// </summary>
        private OpenTypeTags.LangSysRecord? FindLangSys(TextFormat tf, ScriptTag scriptTag)
        {
            var gpos = tf.TextFontTables.GposData;
            if (gpos == null)
                return null;

            OpenTypeTags.ScriptRecord? specific = null;
            OpenTypeTags.ScriptRecord? defLang = null;

            var lS = gpos.Scripts;

            if (lS.Length > 0)
            {
                int i = 0;
                // Only index 0 is checked for DFLT; the search for the specific script then starts
                // after it.
                if (lS[0].Tag == ScriptTag.DFLT)
                {
                    defLang = lS[0];
                    i = 1;
                }

                for (; i < lS.Length; i++)
                {
                    var lang = lS[i];
                    if (lang.Tag == scriptTag)
                    {
                        specific = lang;
                        break;
                    }
                }
            }

            if (specific == null)
            {
                if (defLang == null)
                    return null;
                specific = defLang;
            }

            var lgTag = OpenTypeTags.ToLangSysTag(tf.Language);

            OpenTypeTags.LangSysRecord? lang2 = null;
            var lS2 = specific.LangSysRecords;
            foreach (var lc in lS2)
            {
                if (lc.Tag == lgTag)
                {
                    lang2 = lc;
                    break;
                }
            }
            return lang2 ?? specific.DefaultLangSys;
        }

        /// <summary>
        /// OpenType layoutによるグリフ位置調整
        /// </summary>
        private void ApplyPositioning()
        {
            // glyphs[0] must exist: the walk starts there and follows NextGlyph links through the
            // whole chain.
            var glyphs = this.glyphs;

            // 処理対象となるグリフを先頭から辿る
            GlyphInfo? g2;
            for (GlyphInfo? g1 = glyphs[0]; g1 != null; g1 = g2)
            {
                // g1から次のGPOS対象グリフを検索
                g2 = g1.NextGlyph;
                // g2 becomes the next glyph with GposRunStart, or null at the end of the chain;
                // glyphs from g1 up to but not including g2 form one segment, handled entirely
                // with the format and Typeface of g1.
                for (; g2 != null && !g2.GposRunStart; g2 = g2.NextGlyph)
                {
                }

                int charIndex = g1.CodePointIndex;
                var tf = formats[charIndex];

                // A language system record on g1 selects GPOS processing; without one only
                // horizontal segments get kerning, from the legacy kern table.
                var langContext = g1.Typeface;
                if (langContext != null)
                {
                    var flags = codePointFlags[charIndex];
                    // sideways holds only when Sideways is set and UprightIfTransformed is not;
                    // ccWidth holds when the bits under the NeutralWidth mask equal Wide.
                    bool sideways = (flags & (GrapeCity.Documents.Text.CodePointFlags.Sideways | GrapeCity.Documents.Text.CodePointFlags.UprightIfTransformed))
                                    == GrapeCity.Documents.Text.CodePointFlags.Sideways;
                    bool ccWidth = (flags & GrapeCity.Documents.Text.CodePointFlags.NeutralWidth) == GrapeCity.Documents.Text.CodePointFlags.Wide;
                    var featuresToApply = GetLookupIndices(tf, langContext, sideways, ccWidth,
                        out bool needsKern);
                    // needsKern is set by GetLookupIndices when kerning is wanted but the language
                    // system has no GPOS kern lookups, so the kern table is applied before any
                    // GPOS lookup runs.
                    if (needsKern)
                        ApplyPairKerning(tf.TextFontTables.KernData, g1, g2);

                    // A null set means no selected feature has lookups, leaving only the kern
                    // table step above.
                    if (featuresToApply != null)
                    {
                        var glyphDefTable = tf.TextFontTables.GdefData;
                        var gpos = tf.TextFontTables.GposData;
                        var lfTable = gpos.Lookups;

                        // Selected lookups run in GPOS lookup-list order, not feature order. Each
                        // pass starts at g1 and keeps calling ApplyLookup with the glyph it
                        // returned, ending only when that glyph equals g2, so the handlers must
                        // step through the segment and land on g2 (null at the chain end).
                        for (int iLF = 0; iLF < lfTable.Length; iLF++)
                        {
                            if (featuresToApply.Contains(iLF))
                            {
                                var lf = lfTable[iLF];
                                GlyphInfo? lfStart = g1;
                                do
                                {
                                    lfStart = ApplyLookup(lfStart, lf, glyphDefTable, gpos);
                                } while (lfStart != g2);
                            }
                        }
                    }
                }
                else if (!g1.Vertical)
                {
                    // Kerning is on by default; FontFeatures is scanned from its end, so the last
                    // kern entry decides.
                    bool kern = true;
                    var fontFeatures = tf.FontFeatures;
                    if (fontFeatures != null)
                    {
                        for (int j = fontFeatures.Length - 1; j >= 0; j--)
                        {
                            if (fontFeatures[j] != null && fontFeatures[j].FeatureTag == FeatureTag.kern)
                            {
                                kern = fontFeatures[j].Enabled;
                                break;
                            }
                        }
                    }

                    if (kern)
                        ApplyPairKerning(tf.TextFontTables.KernData, g1, g2);
                }
            }
        }

        /// <summary>
        /// 指定したグリフ範囲内でカーニングを適用する。
        /// </summary>
        /// <param name="kern">フォントのカーニング情報</param>
        /// <param name="glyph">この位置を先頭とし</param>
        /// <param name="after">この位置までカーニングする。</param>
        private void ApplyPairKerning(CmapTable2? kern, GlyphInfo glyph, GlyphInfo? after)
        {
            // Only the first subtable of the kern table is consulted; a missing table or one
            // without subtables leaves advances unchanged.
            if (kern == null || kern.Subtables.Length == 0)
                return;
            var tt = kern.Subtables[0];
            var glyphL = glyph;
            // The loop visits pairs (glyphL, glyphR). It runs while glyphR is not after, and also
            // handles the pair whose right glyph is after unless after has BreakGposContext; with
            // after null it runs to the end of the chain. So a segment's last glyph is kerned
            // against the next segment's first glyph unless that glyph breaks the context.
            for (var glyphR = glyph.NextGlyph;
                 glyphR != after || after != null && !after.BreakGposContext;
                 glyphR = glyphR.NextGlyph)
            {
                int pos = tt.FindIndex(glyphL.GlyphIndex, glyphR.GlyphIndex);
                if (pos >= 0 && !glyphL.NoKerning && !glyphR.NoKerning)
                {
                    // The pair value, in font units, is added to the left glyph's advance; for
                    // right-to-left glyphs XPlacement gets the same amount. Pairs where either
                    // glyph has NoKerning are skipped.
                    int xAdvance = tt.GlyphIds[pos];
                    glyphL.GlyphAdvance += xAdvance;
                    if (glyphL.RightToLeft)
                        glyphL.XPlacement += xAdvance;
                }

                if (glyphR == after)
                    break;
                glyphL = glyphR;
            }
        }

        /// <summary>
        /// 指定した設定に対応するGPOS要素を返す。
        /// </summary>
        /// <param name="supportsKern">GPOSにkernがなく、kernテーブルを使う場合はtrueが</param>
        /// <returns>要素がなければnullが返される</returns>
        private HashSet<int>? GetLookupIndices(
            TextFormat tf, OpenTypeTags.LangSysRecord lang, bool sideways, bool ccWidth, out bool supportsKern)
        {
            var langlangFeatures = lang.FeatureIndices;
            // default enabled
            var gpos = tf.TextFontTables.GposData.Features;
            supportsKern = false;

            // The mark positioning features abvm, blwm, mark and mkmk are always requested.
            var features = new HashSet<FeatureTag>
                { FeatureTag.abvm, FeatureTag.blwm, FeatureTag.mark, FeatureTag.mkmk };

            // if not in text-orientation: vertical mode, kern and other horizontal text related GPOS features are
            // always used
            if (!isVertical || (sideways && !tf.UprightInVerticalText))
            {
                // A GlyphWidths setting adds its width feature and then skips curs and kern; only
                // the default case adds cursive attachment and kerning, and not when ccWidth
                // holds. For example, HalfWidths in horizontal text selects abvm, blwm, mark, mkmk
                // and hwid.
                switch (tf.GlyphWidths)
                {
                    case GlyphWidths.FullWidths: features.Add(FeatureTag.fwid); break;
                    case GlyphWidths.HalfWidths: features.Add(FeatureTag.hwid); break;
                    case GlyphWidths.AlternateHalfWidths: features.Add(FeatureTag.halt); break;
                    case GlyphWidths.ThirdWidths: features.Add(FeatureTag.twid); break;
                    case GlyphWidths.QuarterWidths: features.Add(FeatureTag.qwid); break;
                    case GlyphWidths.ProportionalAlternateWidths: features.Add(FeatureTag.palt); break;

                    default:
                        if (!ccWidth)
                        {
                            features.Add(FeatureTag.curs);
                            features.Add(FeatureTag.kern);
                        }

                        break;
                }
            }
            else
            {
                // Upright glyphs in vertical text get vertical alternates (valt) and vertical
                // kerning (vkrn); sideways glyphs whose format asks for them upright get neither.
                if (!sideways)
                {
                    features.Add(FeatureTag.valt);
                    features.Add(FeatureTag.vkrn);
                }
            }

            // Required feature
            if (lang.RequiredFeatureIndex >= 0)
                features.Add(gpos[lang.RequiredFeatureIndex].Tag);

            // User font features are applied in order after the defaults, so they can add or
            // remove any tag, and a later entry for the same tag overrides an earlier one.
            var fontFeatures = tf.FontFeatures;
            if (fontFeatures != null)
            {
                for (int i = 0; i < fontFeatures.Length; i++)
                {
                    var f = fontFeatures[i];
                    if (f != null)
                    {
                        if (f.Enabled)
                            features.Add(f.FeatureTag);
                        else
                            features.Remove(f.FeatureTag);
                    }
                }
            }

            // palt is used if font has kern feature
            bool kern = features.Contains(FeatureTag.kern);

            // vpal is used if font has vkrn feature
            bool vkern = features.Contains(FeatureTag.vkrn);

            // When kern or vkrn is still wanted, the language system is checked for kern and vkrn
            // features with at least one lookup. A vkrn feature with lookups adds vpal. For kern,
            // GPOS kern lookups add palt; without them supportsKern tells the caller to fall back
            // to the kern table.
            if ((kern | vkern))
            {
                bool palt = false, vpal = false;
                for (int i = 0; i < langlangFeatures.Length; i++)
                {
                    var feature = gpos[langlangFeatures[i]];
                    if (feature.Tag == FeatureTag.kern && feature.LookupIndices.Length != 0)
                    {
                        palt = true;
                    }
                    else if (feature.Tag == FeatureTag.vkrn && feature.LookupIndices.Length != 0)
                    {
                        vpal = true;
                    }
                }

                if (vpal & vkern)
                    features.Add(FeatureTag.vpal);

                if (kern)
                {
                    if (palt)
                        features.Add(FeatureTag.palt);
                    else
                        supportsKern = true;
                }
            }

            // The result gathers the lookup indices of every language-system feature whose tag was
            // selected; a lookup shared by several features appears once. Null is returned when no
            // selected feature has a lookup.
            var r = new HashSet<int>();
            bool containsFeature = false;

            // Add the lookup indices of every selected feature to the list
            for (int i = 0; i < langlangFeatures.Length; i++)
            {
                var feature = gpos[langlangFeatures[i]];
                if (features.Contains(feature.Tag))
                {
                    var lookups = feature.LookupIndices;
                    for (int iLookup = 0; iLookup < lookups.Length; iLookup++)
                    {
                        r.Add(lookups[iLookup]);
                        containsFeature = true;
                    }
                }
            }

            if (!containsFeature)
                return null;
            return r;
        }

        /// <summary>
        /// Applies one GPOS lookup at glyph gl and returns the glyph from which the caller
        /// continues. A glyph that IsGlyphAllowed rejects for this lookup is passed over unchanged.
        /// Lookup types 1 to 8 go to their handlers, types 7 and 8 to the context methods; any
        /// other type just advances to the next glyph. gl must not be null.
        /// </summary>
        private GlyphInfo? ApplyLookup(GlyphInfo? gl, OpenTypeTags.LookupHeader lookup, GdefTable? glyphDef, PositioningTable gpos)
        {
            if (!IsGlyphAllowed(gl!, lookup, glyphDef))
                return gl!.NextGlyph;

            switch (lookup.LookupType)
            {
                case 1:
                    return ApplySingleAdjustment(gl!, (PositioningTable.SinglePosLookup)lookup);
                case 2:
                    return ApplyPairAdjustment(gl!, (PositioningTable.PairPosLookup)lookup, glyphDef);
                case 3:
                    return ApplyCursiveAttachment(gl!, (PositioningTable.CursivePosLookup)lookup, glyphDef);
                case 4:
                    return ApplyMarkToBase(gl!, (PositioningTable.MarkBasePosLookup)lookup, glyphDef);
                case 5:
                    return ApplyMarkToLigature(gl!, (PositioningTable.MarkLigaturePosLookup)lookup, glyphDef);
                case 6:
                    return ApplyMarkToMark(gl!, (PositioningTable.MarkMarkPosLookup)lookup, glyphDef);
                case 7:
                    return ApplyGsubContext(gl!, (PositioningTable.ContextPosLookup)lookup, glyphDef, gpos);
                case 8:
                    return ApplyGposContext(gl!, (PositioningTable.ChainContextPosLookup)lookup, glyphDef, gpos);
            }

            return gl!.NextGlyph;
        }

        /// <summary>
        /// Applies a single-glyph adjustment from the first subtable whose coverage contains the
        /// glyph: format 1 uses one value for all covered glyphs, format 2 the value at the glyph's
        /// coverage index. Other formats are skipped, and the next glyph is always returned.
        /// </summary>
        private GlyphInfo? ApplySingleAdjustment(GlyphInfo gl, PositioningTable.SinglePosLookup lookup)
        {
            ushort glyph = gl.GlyphIndex;
            for (int iSub = 0; iSub < lookup.Flags.Length; iSub++)
            {
                var s = lookup.Flags[iSub];
                if (s.Format == 1)
                {
                    var s1 = (PositioningTable.SinglePosFormat1)s;
                    if (!s1.Coverage.Contains(glyph))
                        continue;

                    gl.ApplyAdjustment(s1.Value);
                    break;
                }

                if (s.Format == 2)
                {
                    var s2 = (PositioningTable.SinglePosFormat2)s;
                    int ip = s2.Coverage.GetCoverageIndex(glyph);
                    if (ip >= 0)
                    {
                        gl.ApplyAdjustment(s2.Values[ip]);
                        break;
                    }
                }
            }

            return gl.NextGlyph;
        }

        /// <summary>
        /// Adjusts the pair formed by gl and the next glyph this lookup accepts, skipping glyphs
        /// IsGlyphAllowed rejects. The search ends without adjustment at the chain end or at a
        /// glyph with BreakGposContext, and nothing is applied when either glyph has NoKerning. A
        /// format 2 subtable covering gl decides the values; a format 1 subtable decides only when
        /// it also lists the second glyph, otherwise the next subtable is tried.
        /// </summary>
        private GlyphInfo? ApplyPairAdjustment(GlyphInfo gl, PositioningTable.PairPosLookup lookup, GdefTable? glyphDef)
        {
            var gld = gl.NextGlyph;         // 2番目のグリフ

            GlyphInfo? runStart = null;
            // 2番目のグリフから、ルックアップ対象となるグリフを探す。
            bool inRun = true;
            while (true)
            {
                if (gld == null || gld.BreakGposContext)
                {
                    inRun = false;
                    break;
                }

                // The first run-start glyph met during the search is remembered; returning it
                // makes the caller's segment loop stop at that boundary.
                if (gld.GposRunStart)
                {
                    if (runStart == null)
                        runStart = gld;
                }

                if (IsGlyphAllowed(gld, lookup, glyphDef))
                    break;
                gld = gld.NextGlyph;
            }

            // gld is non-null here because inRun stays true only when the search stopped at an
            // accepted glyph.
            if (inRun && !gl.NoKerning && !gld!.NoKerning)
            {
                ushort glyph = gl.GlyphIndex;
                for (int iSub = 0; iSub < lookup.Flags.Length; iSub++)
                {
                    var sub = lookup.Flags[iSub];
                    if (sub.Format == 1)
                    {
                        var f = (PositioningTable.PairPosFormat1)sub;

                        int c1glyph = f.Coverage.GetCoverageIndex(glyph);
                        if (c1glyph >= 0)
                        {
                            var c1 = f.PairSets[c1glyph];
                            ushort glyphInNext = gld!.GlyphIndex;

                            // BinarySearch
                            int n = 0;
                            // Pair records are binary-searched by SecondGlyph, so they must be in
                            // ascending glyph order; a miss leaves found false and the next
                            // subtable is tried.
                            int k = c1.Length - 1;
                            bool found = false;
                            while (n <= k)
                            {
                                int i = n + k >> 1;
                                ushort g = c1[i].SecondGlyph;
                                if (g < glyphInNext)
                                {
                                    n = i + 1;
                                    continue;
                                }

                                if (g > glyphInNext)
                                {
                                    k = i - 1;
                                    continue;
                                }

                                var p = c1[i];

                                gl.ApplyAdjustment(p.Value1);

                                // When the record also adjusts the second glyph, that glyph is
                                // passed over so the next step starts after the pair; otherwise
                                // the second glyph becomes the next first glyph.
                                if (p.Value2 != null)
                                {
                                    // second glyph was adjusted
                                    gld!.ApplyAdjustment(p.Value2);
                                    gld = gld.NextGlyph;
                                }

                                found = true;
                                break;
                            }

                            if (found)
                                break;
                        }
                    }
                    else if (sub.Format == 2)
                    {
                        var f = (PositioningTable.PairPosFormat2)sub;

                        if (f.Coverage.Contains(glyph))
                        {
                            // A glyph's class comes from GetClass and then Classes; a negative
                            // result means class 0. ClassRecords is indexed by the two classes,
                            // e.g. first class 2 and second class 0 use ClassRecords[2][0].
                            int index1 = f.ClassDef1.GetClass(glyph);
                            if (index1 < 0)
                                index1 = 0;
                            else
                                index1 = f.ClassDef1.Classes[index1];
                            int index2 = f.ClassDef2.GetClass(gld!.GlyphIndex);
                            if (index2 < 0)
                                index2 = 0;
                            else
                                index2 = f.ClassDef2.Classes[index2];

                            var p = f.ClassRecords[index1][index2];

                            // Always adjust first glyph
                            gl.ApplyAdjustment(p.Value1);

                            if (p.Value2 != null)
                            {
                                // Adjust second glyph
                                gld!.ApplyAdjustment(p.Value2);
                                gld = gld.NextGlyph;
                            }

                            break;
                        }
                    }
                }
            }

            // GPOS featureの処理対象は、runStartから現在のGrからgldまで。
            return runStart ?? gld;
        }

        /// <summary>
        /// Attaches gl by its entry anchor to the exit anchor of the nearest preceding glyph this
        /// lookup accepts, and always returns the glyph after gl. The backward search gives up at
        /// the start of the chain or when the glyph being left, gl included, has BreakGposContext.
        /// The exit anchor comes from the same subtable, or else from the first subtable that has
        /// one for that glyph.
        /// </summary>
        private GlyphInfo? ApplyCursiveAttachment(GlyphInfo gl, PositioningTable.CursivePosLookup lookup, GdefTable? glyphDef)
        {
            var cur = gl;
            var next = gl.NextGlyph;
            for (int iSub = 0; iSub < lookup.Flags.Length; iSub++)
            {
                var b = lookup.Flags[iSub] as PositioningTable.CursivePosFormat1;
                if (b == null)
                    continue;

                int anchors = b.Coverage.GetCoverageIndex(cur.GlyphIndex);
                if (anchors < 0)
                    continue;

                var curAnchor = b.EntryAnchors[anchors];
                if (curAnchor == null)
                    continue;

                PositioningTable.Anchor? prevAnchor = null;

                // search backwards for the preceding glyph handled by this lookup
                GlyphInfo? prev2 = gl;
                do
                {
                    if (prev2.BreakGposContext)
                        return next;
                    prev2 = prev2.PrevGlyph;

                    if (prev2 == null)
                        return next;
                } while (!IsGlyphAllowed(prev2, lookup, glyphDef));

                int ip2 = b.Coverage.GetCoverageIndex(prev2.GlyphIndex);
                if (ip2 >= 0)
                    prevAnchor = b.ExitAnchors[ip2];

                if (prevAnchor == null)
                {
                    for (int j = 0; j < lookup.Flags.Length; j++)
                    {
                        var b2 = lookup.Flags[j] as PositioningTable.CursivePosFormat1;
                        if (b2 != null)
                        {
                            ip2 = b2.Coverage.GetCoverageIndex(prev2.GlyphIndex);
                            if (ip2 >= 0)
                            {
                                prevAnchor = b2.ExitAnchors[ip2];
                                if (prevAnchor != null)
                                    break;
                            }
                        }
                    }

                    if (prevAnchor == null)
                        return next;
                }

                // The previous glyph's chain head is reused, or it becomes its own head when it
                // starts a new chain, so all glyphs of one cursive sequence point to the same head
                // through LinkedGlyph.
                var chainHead = prev2.LinkedGlyph;
                if (chainHead == null)
                {
                    prev2.LinkedGlyph = prev2;
                    chainHead = prev2;
                }
                cur.LinkedGlyph = chainHead;

                // After an EmulatedUpright predecessor the glyph is linked but not moved.
                if (prev2.EmulatedUpright)
                    break;

                if (!prev2.Vertical)
                {
                    // Horizontal text align
                    if (!prev2.RightToLeft)
                    {
                        // Left to right, cur is shifted so its entry anchor lands on the previous
                        // exit anchor, and its advance changes by the same amount. For example,
                        // previous placement 0, exit X 500, advance 600, and cur placement 0,
                        // entry X 50 give dx -150: cur is drawn at 450, with its entry point at
                        // 500.
                        int dx = (prev2.XPlacement + prevAnchor.X)
                                 - (cur.XPlacement + curAnchor.X + prev2.GlyphAdvance);
                        cur.GlyphAdvance += dx;
                        cur.XPlacement += dx;
                    }
                    else
                    {
                        int dx = (prev2.XPlacement + prevAnchor.X)
                                 - (cur.XPlacement + curAnchor.X - cur.GlyphAdvance);
                        cur.GlyphAdvance -= dx;
                    }

                    // YPlacement becomes the previous YPlacement plus exit Y minus entry Y, so
                    // both anchors sit at the same height.
                    cur.YPlacement += (prev2.YPlacement + prevAnchor.Y) - (cur.YPlacement + curAnchor.Y);

                    // For a right-to-left lookup on right-to-left glyphs the vertical offset is
                    // moved off cur: cur returns to 0 and every glyph back to and including the
                    // chain head is shifted by the opposite amount, keeping their relative
                    // heights.
                    if (lookup.RightToLeft && cur.RightToLeft && cur.YPlacement != 0)
                    {
                        int adjust = -cur.YPlacement;
                        cur.YPlacement = 0;

                        do
                        {
                            cur = cur.PrevGlyph!;
                            cur.YPlacement += adjust;
                        } while (cur != chainHead);
                    }

                    break;
                }

                // Vertical text align
                int dy = (prev2.YPlacement + prevAnchor.Y)
                         - (cur.YPlacement + curAnchor.Y - cur.GlyphAdvance);
                cur.GlyphAdvance -= dy;
                cur.XPlacement += (prev2.XPlacement + prevAnchor.X) - (cur.XPlacement + curAnchor.X);
                break;
            }

            return next;
        }

        /// <summary>
        /// Positions gl against the nearest preceding glyph that this lookup accepts and that is
        /// not a mark, not part of a ligature and has Variant 0. gl must be in a subtable's
        /// BaseCoverage and the found glyph in its MarkCoverage; PositionMarkToBase does the
        /// placement, and the first subtable for which it returns true ends the loop. The backward
        /// search runs once and is reused; it gives up at the chain start or when the glyph being
        /// left, gl included, is a GposRunStart. The next glyph is always returned.
        /// </summary>
        private GlyphInfo? ApplyMarkToBase(GlyphInfo gl, PositioningTable.MarkBasePosLookup lookup, GdefTable? glyphDef)
        {
            var cur = gl;
            var next = gl.NextGlyph;
            GlyphInfo? prev2 = gl;
            bool found = false;
            for (int iSub = 0; iSub < lookup.Flags.Length; iSub++)
            {
                var b = lookup.Flags[iSub] as PositioningTable.MarkBasePosFormat1;
                if (b == null)
                    continue;

                int ip = b.BaseCoverage.GetCoverageIndex(cur.GlyphIndex);
                if (ip < 0)
                    continue;

                if (!found)
                {
                    do
                    {
                        if (prev2.GposRunStart)
                            return next;
                        prev2 = prev2.PrevGlyph;

                        if (prev2 == null)
                            return next;
                    } while (!IsGlyphAllowed(prev2, lookup, glyphDef) || prev2.MarkClass ||
                             prev2.LigatureHead != null || prev2.Variant != 0);

                    found = true;
                }

                int ip2 = b.MarkCoverage.GetCoverageIndex(prev2.GlyphIndex);
                if (ip2 >= 0 && PositionMarkToBase(prev2, cur, b.BaseArray, b.MarkArray, ip2, ip))
                    break;
            }

            return next;
        }

        /// <summary>
        /// Like the mark-to-base case, but the preceding candidate may have a nonzero Variant; its
        /// glyph index picks an entry of LigatureArray through MarkCoverage, and one component's
        /// anchor is used. The last component is chosen unless the candidate's glyph id equals gl's
        /// nonzero ShapingId, when gl's Variant caps it; e.g. with three components and Variant 1,
        /// component 1 is used, otherwise component 2.
        /// </summary>
        private GlyphInfo? ApplyMarkToLigature(GlyphInfo gl, PositioningTable.MarkLigaturePosLookup lookup, GdefTable? glyphDef)
        {
            var cur = gl;
            var next = gl.NextGlyph;
            GlyphInfo? prev2 = gl;
            ushort lastPrevGlyph = 0;
            bool lastPrevHasValue = false;
            for (int iSub = 0; iSub < lookup.Flags.Length; iSub++)
            {
                var b = lookup.Flags[iSub] as PositioningTable.MarkLigaturePosFormat1;
                if (b == null)
                    continue;

                int ip = b.LigatureCoverage.GetCoverageIndex(cur.GlyphIndex);
                if (ip < 0)
                    continue;

                // search backwards for last ligature or base glyph
                if (!lastPrevHasValue)
                {
                    do
                    {
                        if (prev2.GposRunStart)
                            return next;
                        prev2 = prev2.PrevGlyph;

                        if (prev2 == null)
                            return next;
                    } while (!IsGlyphAllowed(prev2, lookup, glyphDef) || prev2.MarkClass || prev2.LigatureHead != null);

                    lastPrevGlyph = prev2.GlyphIndex;
                    lastPrevHasValue = true;
                }

                int ligClass = b.MarkCoverage.GetCoverageIndex(lastPrevGlyph);
                if (ligClass < 0)
                    continue;

                var complex = b.LigatureArray[ligClass];

                int componentCount = complex.ComponentCount;
                if (componentCount <= 0)
                    continue;

                int lastUnit = componentCount - 1;
                if (lastPrevGlyph == cur.ShapingId && lastPrevGlyph != 0)
                    lastUnit = Math.Min(lastUnit, (int)cur.Variant);

                if (PositionMarkToBase(prev2, cur, complex.ComponentAnchors, b.MarkArray, lastUnit, ip))
                    break;
            }

            return next;
        }

        /// <summary>
        /// Positions gl, which must be in Mark1Coverage, against the nearest preceding glyph this
        /// lookup accepts, which must be in Mark2Coverage. The pairing is refused when that glyph
        /// has a different LigatureHead than gl, or, when gl's ShapingId is nonzero, a different
        /// Variant, so both marks share one ligature head and component. PositionMarkToMark does
        /// the placement; the next glyph is always returned.
        /// </summary>
        private GlyphInfo? ApplyMarkToMark(GlyphInfo gl, PositioningTable.MarkMarkPosLookup lookup, GdefTable? glyphDef)
        {
            var cur = gl;
            var next = gl.NextGlyph;
            GlyphInfo? prev2 = gl;
            var start = gl.LigatureHead;
            ushort ch = gl.ShapingId;
            bool found = false;
            for (int iSub = 0; iSub < lookup.Flags.Length; iSub++)
            {
                var b = lookup.Flags[iSub] as PositioningTable.MarkMarkPosFormat1;
                if (b == null)
                    continue;

                int ip = b.Mark1Coverage.GetCoverageIndex(cur.GlyphIndex);
                if (ip < 0)
                    continue;

                // Now we search backwards for the preceding mark glyph.
                if (!found)
                {
                    do
                    {
                        if (prev2.GposRunStart)
                            return next;
                        prev2 = prev2.PrevGlyph;

                        if (prev2 == null)
                            return next;
                    } while (!IsGlyphAllowed(prev2, lookup, glyphDef));

                    if (prev2.LigatureHead != start ||
                        (ch != 0 && cur.Variant != prev2.Variant))
                    {
                        return next;
                    }

                    found = true;
                }

                int ip2 = b.Mark2Coverage.GetCoverageIndex(prev2.GlyphIndex);
                if (ip2 >= 0 && PositionMarkToMark(prev2, cur, b.Mark2Array, b.Mark1Array, ip2, ip))
                    break;
            }

            return next;
        }
    }
}
