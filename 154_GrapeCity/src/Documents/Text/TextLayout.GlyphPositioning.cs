/*
 * Runs OpenType glyph substitution, plus contextual and mark positioning, over the linked list of
 * GlyphInfo records that TextLayout keeps. ApplyGlyphFeatures splits the list into runs at
 * GsubRunStart and uses CollectFeatureGlyphs to pick the enabled lookups for each run. It then
 * feeds each glyph to ApplyLookupSubtable, which dispatches by lookup type; reverse chaining
 * lookups are walked from the end of the run instead. CollectFeatureGlyphs refills five shared
 * lookup-index sets, and ApplyGlyphFeatures turns them into the IsSingleLine, HasMaxLines,
 * IsOverflowing, IsTrimmed and IsEmptyLayout flags before each lookup, so those fields describe
 * only the lookup being applied. The contextual positioning helpers match rule sequences around a
 * start glyph and then run nested lookups through ApplyLookup, while the mark helpers shift a
 * mark's placement so its anchor meets the anchor of a base or another mark.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Text
{
    public partial class TextLayout
    {
        /// <summary>
        /// Matches one contextual positioning lookup (formats 1 to 3) at glyph and, for the first
        /// rule that matches, runs its nested lookups. It returns the glyph where the caller should
        /// resume: the glyph after the last matched input glyph, or glyph.NextGlyph when nothing
        /// matched. Matching walks forward with NextGlyph and skips glyphs that IsGlyphAllowed
        /// rejects without using up a rule position. It fails on reaching null or a glyph with
        /// GposRunStart.
        /// </summary>
        private GlyphInfo ApplyGsubContext(GlyphInfo glyph, PositioningTable.ContextPosLookup lookup, GdefTable gdef, PositioningTable gpos)
        {
            GlyphInfo startGlyph = glyph;
            // Default resume point when no subtable matches: move on by exactly one glyph.
            GlyphInfo nextStartGlyph = glyph.NextGlyph;
            PositioningTable.SequenceLookupRecord[] lookupRecords = null;
            // Subtables are tried in order, and the loop exits after the first one with a matching
            // rule; a subtable that does not cover the start glyph, or has no matching rule, falls
            // through to the next.
            for (int ri = 0; ri < lookup.Flags.Length; ri++)
            {
                PositioningTable.ContextPosSubtable rs = lookup.Flags[ri];
                if (rs.Format == 1)
                {
                    PositioningTable.ContextPosFormat1 subst1 = (PositioningTable.ContextPosFormat1)rs;
                    // The coverage index of the start glyph selects the rule set; a negative index
                    // means this subtable does not cover the glyph.
                    int i = subst1.Coverage.GetCoverageIndex(startGlyph.GlyphIndex);
                    if (i < 0)
                        continue;

                    PositioningTable.SequenceContextRule[] rules = subst1.RuleSets[i];
                    bool bFound = false;
                    for (int rli = 0; rli < rules.Length; rli++)
                    {
                        // Each rule restarts at the glyph after the start glyph, because input[0]
                        // stands for the start glyph, which coverage has already matched.
                        glyph = startGlyph.NextGlyph;
                        PositioningTable.SequenceContextRule rule = rules[rli];
                        ushort[] input = rule.InputSequence;
                        bFound = true;
                        // j counts matched input positions only; skipped glyphs advance glyph but
                        // not j. For example, an input of three ids with one ignored mark between
                        // them uses four list glyphs.
                        int j = 1;
                        while (j < input.Length)
                        {
                            // Running off the list, or into the next positioning run, means the
                            // rule cannot complete.
                            if (glyph == null || glyph.GposRunStart)
                            {
                                bFound = false;
                                break;
                            }
                            if (!IsGlyphAllowed(glyph, lookup, gdef))
                            {
                                glyph = glyph.NextGlyph;
                                continue;
                            }
                            if (glyph.GlyphIndex != input[j])
                            {
                                bFound = false;
                                break;
                            }

                            glyph = glyph.NextGlyph;
                            j++;
                        }
                        if (bFound)
                        {
                            // glyph now sits just past the last matched input glyph, so the caller
                            // resumes there and does not try the matched glyphs again as start
                            // glyphs.
                            nextStartGlyph = glyph;
                            lookupRecords = rule.LookupRecords;
                            break;
                        }
                    }
                    if (!bFound)
                        continue;
                    break;
                }
                if (rs.Format == 2)
                {
                    ushort gi = startGlyph.GlyphIndex;
                    PositioningTable.ContextPosFormat2 subst2 = (PositioningTable.ContextPosFormat2)rs;
                    if (!subst2.Coverage.Contains(gi))
                        continue;

                    OpenTypeTags.ClassDefTable classes = subst2.ClassDef;

                    // GetClass returns an index into Classes or a negative value; glyphs absent
                    // from the class definition count as class 0, and that class picks the rule
                    // set. For example, if GetClass gives 2 and Classes[2] is 5, ClassSets[5] is
                    // used.
                    int ci = classes.GetClass(gi);
                    int ci1 = ci >= 0 ? classes.Classes[ci] : 0;
                    PositioningTable.ClassContextRule[] rules = subst2.ClassSets[ci1];
                    bool bFound = false;
                    for (int rli = 0; rli < rules.Length; rli++)
                    {
                        glyph = startGlyph.NextGlyph;
                        PositioningTable.ClassContextRule rule = rules[rli];
                        ushort[] input = rule.Classes;
                        bFound = true;
                        int j = 1;
                        while (j < input.Length)
                        {
                            if (glyph == null || glyph.GposRunStart)
                            {
                                bFound = false;
                                break;
                            }
                            if (!IsGlyphAllowed(glyph, lookup, gdef))
                            {
                                glyph = glyph.NextGlyph;
                                continue;
                            }

                            // Later input glyphs are classified with the same class definition as
                            // the start glyph and compared with the class values of the rule.
                            ci = classes.GetClass(glyph.GlyphIndex);
                            int cv = ci >= 0 ? classes.Classes[ci] : 0;
                            if (cv != input[j])
                            {
                                bFound = false;
                                break;
                            }

                            glyph = glyph.NextGlyph;
                            j++;
                        }
                        if (bFound)
                        {
                            nextStartGlyph = glyph;
                            lookupRecords = rule.LookupRecords;
                            break;
                        }
                    }
                    if (!bFound)
                        continue;
                    break;
                }
                if (rs.Format == 3)
                {
                    PositioningTable.ContextPosFormat3 subst3 = (PositioningTable.ContextPosFormat3)rs;
                    OpenTypeTags.CoverageTable[] coverages = subst3.Coverages;
                    // Format 3 has one coverage table per input position; an empty array, or a
                    // start glyph outside the first coverage, skips the subtable.
                    if (coverages.Length == 0 || !coverages[0].Contains(startGlyph.GlyphIndex))
                        continue;

                    glyph = startGlyph.NextGlyph;
                    bool bFound = true;
                    int i = 1;
                    while (i < coverages.Length)
                    {
                        if (glyph == null || glyph.GposRunStart)
                        {
                            bFound = false;
                            break;
                        }
                        if (!IsGlyphAllowed(glyph, lookup, gdef))
                        {
                            glyph = glyph.NextGlyph;
                            continue;
                        }

                        if (!coverages[i].Contains(glyph.GlyphIndex))
                        {
                            bFound = false;
                            break;
                        }

                        glyph = glyph.NextGlyph;
                        i++;
                    }
                    if (bFound)
                    {
                        nextStartGlyph = glyph;
                        // Format 3 has a single implicit rule, so the lookup records come straight
                        // from the subtable's Format array.
                        lookupRecords = subst3.Format;
                        break;
                    }
                    continue;
                }
            }

            // Nested lookups run only after matching, each at the input position given by
            // SequenceIndex. Positions are counted from the start glyph over allowed glyphs only:
            // index 0 is the start glyph, and index 2 is the second allowed glyph after it.
            if (lookupRecords != null)
            {
                for (int ri = 0; ri < lookupRecords.Length; ri++)
                {
                    PositioningTable.SequenceLookupRecord record = lookupRecords[ri];
                    glyph = startGlyph;
                    for (int ii = 0; ii < record.SequenceIndex; ii++)
                    {
                        glyph = glyph.NextGlyph;
                        // Glyphs excluded by the outer lookup's flags are stepped over, so
                        // SequenceIndex lines up with the positions used while matching.
                        while (!IsGlyphAllowed(glyph, lookup, gdef))
                            glyph = glyph.NextGlyph;
                    }
                    // The nested lookup is taken from the positioning lookup list by
                    // LookupListIndex and applied at that one glyph. Its return value is ignored,
                    // so the resume point stays the one found by matching.
                    ApplyLookup(glyph, gpos.Lookups[record.LookupListIndex], gdef, gpos);
                }
            }
            return nextStartGlyph;
        }

        /// <summary>
        /// Chained contextual positioning works like ApplyGsubContext, but a rule also needs its
        /// lookahead glyphs after the input and its backtrack glyphs before the start glyph. Input
        /// matching stops at GposRunStart, while lookahead and backtrack stop at BreakGposContext.
        /// The resume point excludes the lookahead glyphs, so they can still start a later match.
        /// </summary>
        private GlyphInfo ApplyGposContext(GlyphInfo glyph, PositioningTable.ChainContextPosLookup lookup, GdefTable gdef, PositioningTable gpos)
        {
            GlyphInfo startGlyph = glyph;
            GlyphInfo nextStartGlyph = glyph.NextGlyph;
            PositioningTable.SequenceLookupRecord[] lookupRecords = null;

            // The first matching rule of the first matching subtable wins; its lookup records are
            // applied after this loop.
            for (int ri = 0; ri < lookup.Flags.Length; ri++)
            {
                PositioningTable.ChainContextPosSubtable rs = lookup.Flags[ri];
                if (rs.Format == 1)
                {
                    PositioningTable.ChainContextPosFormat1 subst1 = (PositioningTable.ChainContextPosFormat1)rs;
                    int i = subst1.Coverage.GetCoverageIndex(startGlyph.GlyphIndex);
                    if (i < 0)
                        continue;

                    PositioningTable.ChainPosRule[] rules = subst1.RuleSets[i];
                    bool bFound = false;
                    for (int rli = 0; rli < rules.Length; rli++)
                    {
                        glyph = startGlyph.NextGlyph;
                        PositioningTable.ChainPosRule rule = rules[rli];
                        ushort[] input = rule.InputSequence;
                        bFound = true;
                        int j = 1;
                        while (j < input.Length)
                        {
                            if (glyph == null || glyph.GposRunStart)
                            {
                                bFound = false;
                                break;
                            }
                            if (!IsGlyphAllowed(glyph, lookup, gdef))
                            {
                                glyph = glyph.NextGlyph;
                                continue;
                            }
                            if (glyph.GlyphIndex != input[j])
                            {
                                bFound = false;
                                break;
                            }
                            glyph = glyph.NextGlyph;
                            j++;
                        }
                        // Lookahead continues from the glyph after the last input glyph;
                        // _nextStartGlyph saves that position first, because glyph moves on
                        // through the lookahead.
                        if (bFound)
                        {
                            GlyphInfo _nextStartGlyph = glyph;
                            ushort[] lookahead = rule.LookaheadSequence;
                            j = 0;
                            while (j < lookahead.Length)
                            {
                                // A lookahead glyph with BreakGposContext ends the context, so the
                                // rule fails even if that glyph would match.
                                if (glyph == null || glyph.BreakGposContext)
                                {
                                    bFound = false;
                                    break;
                                }
                                if (!IsGlyphAllowed(glyph, lookup, gdef))
                                {
                                    glyph = glyph.NextGlyph;
                                    continue;
                                }
                                if (glyph.GlyphIndex != lookahead[j])
                                {
                                    bFound = false;
                                    break;
                                }
                                glyph = glyph.NextGlyph;
                                j++;
                            }
                            if (bFound)
                            {
                                //test backward
                                glyph = startGlyph.BreakGposContext ? null : startGlyph.PrevGlyph;
                                // Backtrack entries are compared while walking backward from the
                                // glyph before the start glyph, so backtrack[0] is the nearest
                                // preceding glyph. If the start glyph has BreakGposContext, glyph
                                // is null, so any non-empty backtrack fails and an empty one
                                // passes.
                                ushort[] backtrack = rule.BacktrackSequence;
                                j = 0;
                                while (j < backtrack.Length)
                                {
                                    if (glyph == null)
                                    {
                                        bFound = false;
                                        break;
                                    }
                                    // A glyph with BreakGposContext is the last one backtracking
                                    // may reach: if it is skipped as not allowed, the rule fails,
                                    // and if it matches, the walk ends there, so any further
                                    // backtrack entry fails.
                                    if (!IsGlyphAllowed(glyph, lookup, gdef))
                                    {
                                        if (glyph.BreakGposContext)
                                        {
                                            bFound = false;
                                            break;
                                        }
                                        glyph = glyph.PrevGlyph;
                                        continue;
                                    }
                                    if (glyph.GlyphIndex != backtrack[j])
                                    {
                                        bFound = false;
                                        break;
                                    }
                                    glyph = glyph.BreakGposContext ? null : glyph.PrevGlyph;
                                    j++;
                                }
                                if (bFound)
                                {
                                    // Only once input, lookahead and backtrack have all matched is
                                    // the resume point taken from the end of the input.
                                    nextStartGlyph = _nextStartGlyph;
                                    lookupRecords = rule.LookupRecords;
                                    break;
                                }
                            }
                        }
                    }
                    if (!bFound)
                        continue;
                    break;
                }
                if (rs.Format == 2)
                {
                    ushort gi = startGlyph.GlyphIndex;
                    PositioningTable.ChainContextPosFormat2 subst2 = (PositioningTable.ChainContextPosFormat2)rs;
                    if (!subst2.Coverage.Contains(gi))
                        continue;

                    // Input glyphs use InputClassDef, while lookahead and backtrack glyphs below
                    // use their own class definitions, so one glyph can have different class
                    // values in the three sequences.
                    OpenTypeTags.ClassDefTable classes = subst2.InputClassDef;
                    int ci = classes.GetClass(gi);
                    int ci1 = ci >= 0 ? classes.Classes[ci] : 0;
                    PositioningTable.ChainClassRule[] rules = subst2.ClassSets[ci1];
                    bool bFound = false;
                    for (int rli = 0; rli < rules.Length; rli++)
                    {
                        glyph = startGlyph.NextGlyph;
                        PositioningTable.ChainClassRule rule = rules[rli];
                        ushort[] input = rule.InputClasses;
                        bFound = true;
                        int j = 1;
                        while (j < input.Length)
                        {
                            if (glyph == null || glyph.GposRunStart)
                            {
                                bFound = false;
                                break;
                            }
                            if (!IsGlyphAllowed(glyph, lookup, gdef))
                            {
                                glyph = glyph.NextGlyph;
                                continue;
                            }

                            ci = classes.GetClass(glyph.GlyphIndex);
                            int cv = ci >= 0 ? classes.Classes[ci] : 0;
                            if (cv != input[j])
                            {
                                bFound = false;
                                break;
                            }

                            glyph = glyph.NextGlyph;
                            j++;
                        }
                        if (bFound)
                        {
                            GlyphInfo _nextStartGlyph = glyph;
                            ushort[] lookahead = rule.LookaheadClasses;
                            j = 0;
                            while (j < lookahead.Length)
                            {
                                if (glyph == null || glyph.BreakGposContext)
                                {
                                    bFound = false;
                                    break;
                                }
                                if (!IsGlyphAllowed(glyph, lookup, gdef))
                                {
                                    glyph = glyph.NextGlyph;
                                    continue;
                                }

                                // Lookahead classes come from LookaheadClassDef; a glyph it does
                                // not list counts as class 0.
                                ci = subst2.LookaheadClassDef.GetClass(glyph.GlyphIndex);
                                int cv = ci >= 0 ? subst2.LookaheadClassDef.Classes[ci] : 0;
                                if (cv != lookahead[j])
                                {
                                    bFound = false;
                                    break;
                                }
                                glyph = glyph.NextGlyph;
                                j++;
                            }
                            if (bFound)
                            {
                                glyph = startGlyph.BreakGposContext ? null : startGlyph.PrevGlyph;
                                ushort[] backtrack = rule.BacktrackClasses;
                                j = 0;
                                while (j < backtrack.Length)
                                {
                                    if (glyph == null)
                                    {
                                        bFound = false;
                                        break;
                                    }
                                    if (!IsGlyphAllowed(glyph, lookup, gdef))
                                    {
                                        if (glyph.BreakGposContext)
                                        {
                                            bFound = false;
                                            break;
                                        }
                                        glyph = glyph.PrevGlyph;
                                        continue;
                                    }

                                    // Backtrack classes come from BacktrackClassDef, again with
                                    // class 0 for unlisted glyphs.
                                    ci = subst2.BacktrackClassDef.GetClass(glyph.GlyphIndex);
                                    int cv = ci >= 0 ? subst2.BacktrackClassDef.Classes[ci] : 0;
                                    if (cv != backtrack[j])
                                    {
                                        bFound = false;
                                        break;
                                    }
                                    glyph = glyph.BreakGposContext ? null : glyph.PrevGlyph;
                                    j++;
                                }
                                if (bFound)
                                {
                                    nextStartGlyph = _nextStartGlyph;
                                    lookupRecords = rule.LookupRecords;
                                    break;
                                }
                            }
                        }
                    }
                    if (!bFound)
                        continue;
                    break;
                }
                if (rs.Format == 3)
                {
                    PositioningTable.ChainContextPosFormat3 subst3 = (PositioningTable.ChainContextPosFormat3)rs;
                    // For format 3, the input coverage array is read from Format, and its first
                    // entry must cover the start glyph.
                    OpenTypeTags.CoverageTable[] coverages = subst3.Format;
                    if (coverages.Length == 0 || !coverages[0].Contains(startGlyph.GlyphIndex))
                        continue;

                    glyph = startGlyph.NextGlyph;
                    bool bFound = true;
                    int i = 1;
                    while (i < coverages.Length)
                    {
                        if (glyph == null || glyph.GposRunStart)
                        {
                            bFound = false;
                            break;
                        }
                        if (!IsGlyphAllowed(glyph, lookup, gdef))
                        {
                            glyph = glyph.NextGlyph;
                            continue;
                        }

                        if (!coverages[i].Contains(glyph.GlyphIndex))
                        {
                            bFound = false;
                            break;
                        }

                        glyph = glyph.NextGlyph;
                        i++;
                    }
                    if (bFound)
                    {
                        GlyphInfo _nextStartGlyph = glyph;

                        // Once input matching is done, coverages is reused for the lookahead array
                        // and then for the backtrack array.
                        coverages = subst3.LookaheadCoverages;
                        i = 0;
                        while (i < coverages.Length)
                        {
                            if (glyph == null || glyph.BreakGposContext)
                            {
                                bFound = false;
                                break;
                            }
                            if (!IsGlyphAllowed(glyph, lookup, gdef))
                            {
                                glyph = glyph.NextGlyph;
                                continue;
                            }

                            if (!coverages[i].Contains(glyph.GlyphIndex))
                            {
                                bFound = false;
                                break;
                            }
                            glyph = glyph.NextGlyph;
                            i++;
                        }
                        if (bFound)
                        {
                            //test backward
                            coverages = subst3.BacktrackCoverages;
                            glyph = startGlyph.BreakGposContext ? null : startGlyph.PrevGlyph;
                            i = 0;
                            while (i < coverages.Length)
                            {
                                if (glyph == null)
                                {
                                    bFound = false;
                                    break;
                                }
                                if (!IsGlyphAllowed(glyph, lookup, gdef))
                                {
                                    if (glyph.BreakGposContext)
                                    {
                                        bFound = false;
                                        break;
                                    }
                                    glyph = glyph.PrevGlyph;
                                    continue;
                                }

                                if (!coverages[i].Contains(glyph.GlyphIndex))
                                {
                                    bFound = false;
                                    break;
                                }
                                glyph = glyph.BreakGposContext ? null : glyph.PrevGlyph;
                                i++;
                            }
                            if (bFound)
                            {
                                nextStartGlyph = _nextStartGlyph;
                                lookupRecords = subst3.SequenceLookupRecords;
                                break;
                            }
                        }
                        // If lookahead or backtrack failed, the loop moves to the next subtable; a
                        // full match has already left the loop through the break above.
                        continue;
                    }
                    continue;
                }
            }

            // Nested lookups are applied as in ApplyGsubContext; SequenceIndex counts from the
            // start glyph, so backtrack glyphs are never addressed.
            if (lookupRecords != null)
            {
                for (int ri = 0; ri < lookupRecords.Length; ri++)
                {
                    PositioningTable.SequenceLookupRecord record = lookupRecords[ri];
                    glyph = startGlyph;
                    for (int ii = 0; ii < record.SequenceIndex; ii++)
                    {
                        glyph = glyph.NextGlyph;
                        while (!IsGlyphAllowed(glyph, lookup, gdef))
                            glyph = glyph.NextGlyph;
                    }
                    ApplyLookup(glyph, gpos.Lookups[record.LookupListIndex], gdef, gpos);
                }
            }
            return nextStartGlyph;
        }

        /// <summary>
        /// Moves mark gm so that its anchor for mark index mi meets base g's anchor for the mark's
        /// class. markArrays[gi] holds the base's anchors indexed by mark class, and rs supplies
        /// each mark's class and its own anchor. Returns false and changes nothing when the base
        /// has no anchor for that class.
        /// </summary>
        private bool PositionMarkToBase(GlyphInfo g, GlyphInfo gm, PositioningTable.Anchor[][] markArrays, PositioningTable.MarkArray rs, int gi, int mi)
        {
            int ci = rs.MarkClasses[mi];
            PositioningTable.Anchor anchorTable = rs.MarkAnchors[mi];
            PositioningTable.Anchor markArray = markArrays[gi][ci];

            if (markArray == null)
                return false;

            // With EmulatedUpright, the X offset also subtracts g.ClusterIndex minus its truncated
            // half, which for non-negative values is half rounded up (5 - 2 = 3). The Y step flips
            // signs: gm.YPlacement gains (mark anchor Y - gm.YPlacement) - (base anchor Y -
            // g.YPlacement). This branch leaves GlyphAdvance unchanged.
            if (gm.EmulatedUpright)
            {
                int p1X = markArray.X + g.XPlacement;
                int p2X = anchorTable.X + gm.XPlacement + g.ClusterIndex - g.ClusterIndex / 2;
                gm.XPlacement += p1X - p2X;

                int p1Y = markArray.Y - g.YPlacement;
                int p2Y = anchorTable.Y - gm.YPlacement;
                gm.YPlacement += p2Y - p1Y;
            }
            else
            {
                // In the branches below, the results replace gm's earlier placement instead of
                // adding to it, because gm's own placement appears on both sides and cancels. For
                // Y, the new YPlacement is base anchor Y + g.YPlacement - mark anchor Y.
                int placementY = markArray.Y + g.YPlacement;
                int placementY1 = anchorTable.Y + gm.YPlacement;

                // Vertically, new XPlacement = base anchor X + g.XPlacement - mark anchor X, with
                // no advance involved.
                if (gm.Vertical)
                {
                    int p1X = markArray.X + g.XPlacement;
                    int p2X = anchorTable.X + gm.XPlacement;
                    gm.XPlacement += p1X - p2X;
                }
                else if (gm.RightToLeft)
                {
                    // Right to left, the new XPlacement is (mark anchor X - base anchor X) +
                    // g.XPlacement + (g.RunIndex - gm.RunIndex) - g.GlyphAdvance; gm.XPlacement
                    // itself cancels out.
                    int placementX = markArray.X - g.XPlacement - g.RunIndex;
                    int placementX1 = anchorTable.X - gm.XPlacement - gm.RunIndex - g.GlyphAdvance;

                    gm.XPlacement += placementX1 - placementX;
                }
                else
                {
                    // Left to right, the advance of LigatureHead (the mark's, otherwise the
                    // base's, otherwise g itself) is subtracted. Example: base anchor X 300,
                    // g.XPlacement 0, advance 500 and mark anchor X 100 give XPlacement 300 - 600
                    // = -300.
                    GlyphInfo g_prev = gm.LigatureHead ?? g.LigatureHead;

                    if (g_prev == null)
                        g_prev = g;

                    int placementX = markArray.X + g.XPlacement;
                    int placementX1 = g_prev.GlyphAdvance + anchorTable.X + gm.XPlacement;

                    gm.XPlacement += placementX - placementX1;
                }

                gm.YPlacement += placementY - placementY1;
                // The attached mark gets a zero advance, so it adds no width of its own after the
                // base.
                gm.GlyphAdvance = 0;

            }
            return true;
        }

        /// <summary>
        /// Applies the same anchor alignment as PositionMarkToBase, but mark g serves as the base
        /// for mark gm. No ligature head or base advance is involved, and gm keeps its
        /// GlyphAdvance. Returns false without changes when g has no anchor for gm's class.
        /// </summary>
        private bool PositionMarkToMark(GlyphInfo g, GlyphInfo gm, PositioningTable.Anchor[][] markArrays, PositioningTable.MarkArray rs, int gi, int mi)
        {
            int ci = rs.MarkClasses[mi];
            PositioningTable.Anchor anchorTable = rs.MarkAnchors[mi];
            PositioningTable.Anchor markArray = markArrays[gi][ci];
            if (markArray == null)
                return false;

            if (!gm.EmulatedUpright)
            {
                int placementY = markArray.Y + g.YPlacement;

                if (!gm.RightToLeft)
                {
                    // Left to right, new XPlacement = base-mark anchor X + g.XPlacement - mark
                    // anchor X, since gm.XPlacement cancels.
                    int placementX = markArray.X + g.XPlacement;
                    int placementX1 = anchorTable.X + gm.XPlacement;
                    gm.XPlacement += placementX - placementX1;
                }
                else
                {
                    // Right to left, new XPlacement = mark anchor X - base-mark anchor X +
                    // g.XPlacement + g.RunIndex - gm.RunIndex.
                    int placementX = markArray.X - g.XPlacement - g.RunIndex;
                    int placementX1 = anchorTable.X - gm.XPlacement - gm.RunIndex;
                    gm.XPlacement += placementX1 - placementX;
                }

                int placementY1 = anchorTable.Y + gm.YPlacement;

                gm.YPlacement += placementY - placementY1;
            }
            else
            {
                // EmulatedUpright uses the same arithmetic as PositionMarkToBase, including the
                // rounded-up half of g.ClusterIndex.
                int p1X = markArray.X + g.XPlacement;
                int p2X = anchorTable.X + gm.XPlacement + g.ClusterIndex - g.ClusterIndex / 2;
                gm.XPlacement += p1X - p2X;

                int p1Y = markArray.Y - g.YPlacement;
                int p2Y = anchorTable.Y - gm.YPlacement;
                gm.YPlacement += p2Y - p1Y;
            }

            return true;
        }

        /// <summary>
        /// Finds the GSUB LangSys record for script scr and the language of the format. Returns
        /// null when the font has no GSUB data, or when neither scr nor a leading DFLT script is
        /// present.
        /// </summary>
        private OpenTypeTags.LangSysRecord FindLangSysTable(TextFormat t, ScriptTag scr)
        {
            LayoutTable gsub = t.TextFontTables.GsubData;
            OpenTypeTags.LangSysRecord result = null;
            if (gsub == null)
                return result;

            OpenTypeTags.ScriptRecord sr = null, srDefault = null;
            OpenTypeTags.ScriptRecord[] scripts = gsub.Scripts;
            // A DFLT record counts as the fallback only when it is the first script record, and
            // the search for scr then starts after it; otherwise every record, including a later
            // DFLT, is compared with scr.
            if (scripts.Length != 0)
            {
                int i = 0;
                if (scripts[0].Tag == ScriptTag.DFLT)
                {
                    srDefault = scripts[0];
                    i = 1;
                }
                while (i < scripts.Length)
                {
                    OpenTypeTags.ScriptRecord s = scripts[i];
                    if (s.Tag == scr)
                    {
                        sr = s;
                        break;
                    }
                    i++;
                }

            }
            if (sr == null)
            {
                if (srDefault == null)
                    return result;
                sr = srDefault;
            }
            // A language without its own record falls back to the script's DefaultLangSys.
            LangSysTag langSys = OpenTypeTags.ToLangSysTag(t.Language);
            OpenTypeTags.LangSysRecord ssLang = null;
            foreach (OpenTypeTags.LangSysRecord s in sr.LangSysRecords)
            {
                if (s.Tag == langSys)
                {
                    ssLang = s;
                    break;
                }
            }
            return ssLang ?? sr.DefaultLangSys;
        }

        /// <summary>
        /// Applies GSUB to the whole glyph list, one run at a time. A run starts at glyphs[0] or at
        /// a glyph with GsubRunStart and ends before the next such glyph; endGlyph is its last
        /// glyph, and nextStartGlyph is the first glyph of the next run, or null.
        /// </summary>
        private void ApplyGlyphFeatures()
        {
            GlyphInfo startGlyph = glyphs[0];
            GlyphInfo nextStartGlyph, endGlyph;
            for (; startGlyph != null; startGlyph = nextStartGlyph)
            {
                endGlyph = startGlyph;
                nextStartGlyph = startGlyph.NextGlyph;
                while (nextStartGlyph != null && !nextStartGlyph.GsubRunStart)
                {
                    endGlyph = nextStartGlyph;
                    nextStartGlyph = nextStartGlyph.NextGlyph;
                }

                // Typeface holds the LangSys record chosen for the run; a run without one gets no
                // substitution.
                OpenTypeTags.LangSysRecord lang = startGlyph.Typeface;
                if (lang != null)
                {
                    int cpi = startGlyph.CodePointIndex;
                    TextFormat t = formats[cpi];
                    // bForceUpright is true only when the first code point of the run has Sideways
                    // set and UprightIfTransformed clear.
                    bool bForceUpright = (codePointFlags[cpi] & (GrapeCity.Documents.Text.CodePointFlags.Sideways | GrapeCity.Documents.Text.CodePointFlags.UprightIfTransformed)) == GrapeCity.Documents.Text.CodePointFlags.Sideways;
                    Dictionary<int, int> lumDict;
                    // This call also refills the five lookup-index sets read below, so it must
                    // come before the flags are set.
                    var gsubLookups = CollectFeatureGlyphs(t, lang, bForceUpright, out lumDict);
                    if (gsubLookups != null)
                    {
                        GdefTable gdef = t.TextFontTables.GdefData;
                        LayoutTable ss = t.TextFontTables.GsubData;
                        OpenTypeTags.LookupHeader[] lookups = ss.Lookups;

                        // Lookups run in lookup-list order, not feature order, and each enabled
                        // lookup is applied across the whole run before the next one starts.
                        for (int li = 0; li < lookups.Length; li++)
                        {
                            if (gsubLookups.Contains(li))
                            {
                                OpenTypeTags.LookupHeader rs = lookups[li];
                                if (rs.LookupType != 8)
                                {
                                    // Each flag records which feature group the current lookup
                                    // came from: openingPunctuation holds vert or vrt2 lookups,
                                    // closingPunctuation medi, finalGlyphs fina, initialGlyphs
                                    // init and hangingChars isol. A lookup found in several sets
                                    // raises several flags.
                                    IsSingleLine = openingPunctuation.Contains(li);
                                    HasMaxLines = closingPunctuation.Contains(li);
                                    IsOverflowing = finalGlyphs.Contains(li);
                                    IsTrimmed = initialGlyphs.Contains(li);
                                    IsEmptyLayout = hangingChars.Contains(li);

                                    // lum defaults to 1 and is replaced per lookup by a font
                                    // feature's encoded value collected in CollectFeatureGlyphs.
                                    int lum = 1;
                                    if (lumDict != null && lumDict.TryGetValue(li, out var v))
                                        lum = v;

                                    // ApplyLookupSubtable returns the next glyph to process, past
                                    // any glyphs it consumed; the loop stops only when that glyph
                                    // equals nextStartGlyph, which is null for the last run.
                                    GlyphInfo g = startGlyph;
                                    do
                                    {
                                        g = ApplyLookupSubtable(g, rs, gdef, ss, lum);
                                    }
                                    while (g != nextStartGlyph);
                                }
                                else
                                {
                                    // Reverse chaining lookups (type 8) go from the last glyph of
                                    // the run back to its first. The walk stops after a glyph with
                                    // GsubRunStart or when PrevGlyph is null, and glyphs that
                                    // IsGlyphAllowed rejects are left as they are.
                                    GlyphInfo g = endGlyph;
                                    do
                                    {
                                        if (IsGlyphAllowed(g, rs, gdef))
                                            ApplyReverseChainingSubstitution(g, (LayoutTable.ReverseChainingLookup)rs, gdef);
                                        g = g.GsubRunStart ? null : g.PrevGlyph;
                                    }
                                    while (g != null);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the set of GSUB lookup indices to apply for format f and LangSys lang, or returns
        /// null when no enabled feature has lookups. It clears and refills the shared sets
        /// openingPunctuation, closingPunctuation, finalGlyphs, initialGlyphs and hangingChars.
        /// Through lumDict it returns per-lookup values for font features whose EncodedValue lies
        /// outside -1..1.
        /// </summary>
        private HashSet<int> CollectFeatureGlyphs(TextFormat f, OpenTypeTags.LangSysRecord lang, bool bForceUpright, out Dictionary<int, int> lumDict)
        {
            lumDict = null;
            openingPunctuation.Clear();
            closingPunctuation.Clear();
            finalGlyphs.Clear();
            initialGlyphs.Clear();
            hangingChars.Clear();
            // gsEnabled holds indices into the font's feature list gf; only features listed by
            // this LangSys are considered below.
            ushort[] gsEnabled = lang.FeatureIndices;
            OpenTypeTags.FeatureRecord[] gf = f.TextFontTables.GsubData.Features;

            HashSet<FeatureTag> enabledSet;
            // Horizontal text gets the default horizontal feature list, and so does a sideways
            // code point in vertical text when the format does not ask for upright. Other vertical
            // text gets a small set plus vertical forms.
            if (!isVertical || (bForceUpright && !f.UprightInVerticalText))
            {
                enabledSet = new HashSet<FeatureTag>()
                {
                    FeatureTag.abvf,
                    FeatureTag.abvs,
                    FeatureTag.blws,
                    FeatureTag.calt,
                    FeatureTag.ccmp,
                    FeatureTag.clig,
                    FeatureTag.fin2,
                    FeatureTag.fin3,
                    FeatureTag.fina,
                    FeatureTag.init,
                    FeatureTag.isol,
                    FeatureTag.haln,
                    FeatureTag.liga,
                    FeatureTag.ljmo,
                    FeatureTag.locl,
                    FeatureTag.med2,
                    FeatureTag.medi,
                    FeatureTag.mset,
                    FeatureTag.pres,
                    FeatureTag.psts,
                    FeatureTag.rclt,
                    FeatureTag.rlig,
                    FeatureTag.stch,
                    FeatureTag.tjmo,
                    FeatureTag.vjmo
                };

            }
            else
            {
                enabledSet = new HashSet<FeatureTag>()
                {
                    FeatureTag.ccmp, FeatureTag.locl, FeatureTag.mset
                };

                // Vertical forms are added only when the code point is not forced upright: vrt2 if
                // this LangSys lists it, otherwise both vert and vrtr.
                if (!bForceUpright)
                {
                    bool vrt2found = false;
                    for (int i = 0; i < gsEnabled.Length; i++)
                    {
                        if (gf[gsEnabled[i]].Tag == FeatureTag.vrt2)
                        {
                            vrt2found = true;
                            break;
                        }
                    }
                    if (vrt2found)
                        enabledSet.Add(FeatureTag.vrt2);
                    else
                    {
                        enabledSet.Add(FeatureTag.vert);
                        enabledSet.Add(FeatureTag.vrtr);
                    }
                }
            }

            // At most one width feature is added; other GlyphWidths values add none.
            switch (f.GlyphWidths)
            {
                case GlyphWidths.ProportionalWidths:
                    enabledSet.Add(FeatureTag.pwid);
                    break;
                case GlyphWidths.FullWidths:
                    enabledSet.Add(FeatureTag.fwid);
                    break;
                case GlyphWidths.HalfWidths:
                    enabledSet.Add(FeatureTag.hwid);
                    break;
                case GlyphWidths.ThirdWidths:
                    enabledSet.Add(FeatureTag.twid);
                    break;
                case GlyphWidths.QuarterWidths:
                    enabledSet.Add(FeatureTag.qwid);
                    break;
            }

            // A negative RequiredFeatureIndex means there is none; otherwise its tag is enabled
            // like any other, so a FontFeature below can still disable it.
            if (lang.RequiredFeatureIndex >= 0)
                enabledSet.Add(gf[lang.RequiredFeatureIndex].Tag);

            // User font features are applied in order, so a later entry for a tag overrides an
            // earlier one; null entries are skipped.
            var ff = f.FontFeatures;
            if (ff != null)
            {
                for (int i = 0; i < ff.Length; i++)
                {
                    FontFeature frf = ff[i];
                    if (frf != null)
                    {
                        if (!frf.Enabled)
                        {
                            enabledSet.Remove(frf.FeatureTag);
                            continue;
                        }
                        enabledSet.Add(frf.FeatureTag);
                        int v = frf.EncodedValue;
                        // The feature list is scanned only when this value must be recorded
                        // (outside -1..1) or earlier records may need clearing. For example,
                        // EncodedValue 3 for a feature with lookups 7 and 9 stores lumDict[7] = 3
                        // and lumDict[9] = 3, and a later entry with value 1 removes them again.
                        if(lumDict != null || v < -1 || v > 1)
                        { 
                            for (int j = 0; j < gsEnabled.Length; j++)
                            {
                                OpenTypeTags.FeatureRecord featureRecord = gf[gsEnabled[j]];
                                if (featureRecord.Tag == frf.FeatureTag)
                                {
                                    ushort[] lookups = featureRecord.LookupIndices;
                                    if (v < -1 || v > 1)
                                    {
                                        if (lumDict == null)
                                            lumDict = new Dictionary<int, int>();
                                        for (int k = 0; k < lookups.Length; k++)
                                            lumDict[lookups[k]] = v;
                                    }
                                    else
                                    {
                                        for(int k = 0; k < lookups.Length; k++)
                                            lumDict.Remove(lookups[k]);
                                    }
                                    // Only the first feature record with this tag in the LangSys
                                    // is used.
                                    break;
                                }                    
                            }
                        }                               
                    }
                }
            }
            HashSet<int> lookups1 = new HashSet<int>();
            bool lookupsFound = false;
            for (int i = 0; i < gsEnabled.Length; i++)
            {
                OpenTypeTags.FeatureRecord gji = gf[gsEnabled[i]];
                FeatureTag key = gji.Tag;
                if (enabledSet.Contains(key))
                {
                    bool vert = false;
                    // && binds tighter than ||, so vert lookups are recorded only while
                    // openingPunctuation is still empty, while vrt2 always clears the set and
                    // records its own. As a result, vrt2 wins when both are enabled and it has
                    // lookups.
                    if(key == FeatureTag.vert && openingPunctuation.Count == 0 || key == FeatureTag.vrt2)
                    {
                        openingPunctuation.Clear();
                        vert = true;
                    }
                    bool medi = key == FeatureTag.medi;
                    bool fina = key == FeatureTag.fina;
                    bool init = key == FeatureTag.init;
                    bool isol = key == FeatureTag.isol;

                    // A lookup index shared by several enabled features enters lookups1 once but
                    // may land in several of the flag sets.
                    foreach (int j in gji.LookupIndices)
                    {
                        lookups1.Add(j);
                        if (vert)
                            openingPunctuation.Add(j);
                        if (medi)
                            closingPunctuation.Add(j);
                        if (fina)
                            finalGlyphs.Add(j);
                        if (init)
                            initialGlyphs.Add(j);
                        if (isol)
                            hangingChars.Add(j);
 
                        lookupsFound = true;
                    }
                }
            }
            if (!lookupsFound)
                return null;
            return lookups1;
        }

        /// <summary>
        /// Applies one GSUB lookup at glyph and returns the glyph to continue with: glyph.NextGlyph
        /// when the glyph is skipped, otherwise whatever the type-specific routine returns.
        /// </summary>
        private GlyphInfo ApplyLookupSubtable(GlyphInfo glyph, OpenTypeTags.LookupHeader lookup, GdefTable gdef, LayoutTable gsub, int lum)
        {
            if (!IsGlyphAllowed(glyph, lookup, gdef))
                return glyph.NextGlyph;

            // The XM bits of the glyph gate the positional lookups flagged by ApplyGlyphFeatures.
            // With no bit set only isol lookups (IsEmptyLayout) pass, XR passes fina
            // (IsOverflowing), XL passes init (IsTrimmed) and XM passes medi (HasMaxLines).
            // Lookups that raise none of these flags are not filtered, and a lookup that raises
            // two of them is rejected in all four cases.
            switch (glyph.Flags & GlyphFlags.XM)
            {
                case GlyphFlags.None:
                    if (IsOverflowing || IsTrimmed || HasMaxLines)
                    {
                        return glyph.NextGlyph;
                    }
                    break;
                case GlyphFlags.XR:
                    if (IsEmptyLayout || IsTrimmed || HasMaxLines)
                    {
                        return glyph.NextGlyph;
                    }
                    break;
                case GlyphFlags.XL:
                    if (IsOverflowing || IsEmptyLayout || HasMaxLines)
                    {
                        return glyph.NextGlyph;
                    }
                    break;
                case GlyphFlags.XM:
                    if (IsOverflowing || IsEmptyLayout || IsTrimmed)
                    {
                        return glyph.NextGlyph;
                    }
                    break;
            }

            // LookupType follows the GSUB numbering. Type 3 goes through an
            // ApplySingleSubstitution overload that also takes lum, and types 5 and 6 receive lum
            // and gsub. Any other type leaves the glyph unchanged and moves on by one glyph.
            switch (lookup.LookupType)
            {
                case 1:
                    glyph = ApplySingleSubstitution(glyph, (LayoutTable.SingleSubstLookup)lookup, gdef);
                    break;
                case 2:
                    glyph = ApplyMultipleSubstitution(glyph, (LayoutTable.MultipleSubstLookup)lookup, gdef);
                    break;
                case 3:
                    glyph = ApplySingleSubstitution(glyph, (LayoutTable.AlternateSubstLookup)lookup, gdef, lum);
                    break;
                case 4:
                    glyph = ApplyLigatureSubstitution(glyph, (LayoutTable.LigatureSubstLookup)lookup, gdef);
                    break;
                case 5:
                    glyph = ApplyChainingSubstitution(glyph, (LayoutTable.ContextLookup)lookup, gdef, gsub, lum);
                    break;
                case 6:
                    glyph = ApplyExtendedChainingSubstitution(glyph, (LayoutTable.ChainingContextLookup)lookup, gdef, gsub, lum);
                    break;
                case 8:
                    glyph = ApplyReverseChainingSubstitution(glyph, (LayoutTable.ReverseChainingLookup)lookup, gdef);
                    break;
                default:
                    glyph = glyph.NextGlyph;
                    break;
            }
            return glyph;
        }

        /// <summary>
        /// Replaces the glyph id using the first subtable that covers it, and returns
        /// glyph.NextGlyph whether or not a substitution happened.
        /// </summary>
        private GlyphInfo ApplySingleSubstitution(GlyphInfo glyph, LayoutTable.SingleSubstLookup lookup, GdefTable gdef)
        {
            ushort gi = glyph.GlyphIndex;
            bool bCombining = false;
            for (int li = 0; li < lookup.Flags.Length; li++)
            {
                LayoutTable.SingleSubtable op = lookup.Flags[li];
                if (op.Format == 1)
                {
                    LayoutTable.SingleSubtableFormat1 s1 = (LayoutTable.SingleSubtableFormat1)op;
                    if (!s1.Coverage.Contains(gi))
                        continue;
                    // Format 1 adds Delta and wraps to 16 bits through the ushort cast: id 10 with
                    // Delta -3 becomes 7, and id 65535 with Delta 2 becomes 1.
                    glyph.GlyphIndex = (ushort)(gi + s1.Delta);
                    bCombining = true;
                    break;
                }
                if (op.Format == 2)
                {
                    LayoutTable.SingleSubtableFormat2 s2 = (LayoutTable.SingleSubtableFormat2)op;
                    // Format 2 takes the replacement from Substitutes at the glyph's coverage
                    // index.
                    int j = s2.Coverage.GetCoverageIndex(gi);
                    if (j >= 0)
                    {
                        glyph.GlyphIndex = s2.Substitutes[j];
                        bCombining = true;
                        break;
                    }
                    continue;
                }
            }
            if (bCombining)
            {
                // The new glyph id may have a different GDEF class, so the class is assigned
                // again; the ?. passes null when there is no GDEF table.
                ApplyGlyphClass(gdef?.GlyphClasses, glyph);
                // For lookups from vert or vrt2 (IsSingleLine), this block finds the first code
                // point of the glyph's grapheme and, if UprightIfTransformed is set there, clears
                // both Sideways and UprightIfTransformed on it.
                if (IsSingleLine)
                { 
                    int cpi = glyph.CodePointIndex;
                    var cf = codePointFlags;
                    GlyphInfo[] gls1 = glyphs;
                    // Steps back until it reaches a code point with GraphemeStart whose glyphs
                    // entry has a CodePointIndex not below it, or index 0. Example: starting at
                    // code point 4 with the grapheme starting at 3, it stops at 3 if
                    // glyphs[3].CodePointIndex >= 3 and keeps going otherwise.
                    while (cpi > 0 && ((cf[cpi] & GrapeCity.Documents.Text.CodePointFlags.GraphemeStart) == 0 || gls1[cpi].CodePointIndex < cpi))
                        cpi--;
                    CodePointFlags f = cf[cpi];
                    if ((f & GrapeCity.Documents.Text.CodePointFlags.UprightIfTransformed) != 0)
                    {
                        f &= ~(GrapeCity.Documents.Text.CodePointFlags.Sideways | GrapeCity.Documents.Text.CodePointFlags.UprightIfTransformed);
                        cf[cpi] = f;
                    }
                }
            }
            return glyph.NextGlyph;
        }

    }
}
