/*
 * Applies glyph substitution lookups to a doubly linked list of GlyphInfo nodes, editing the list
 * in place: one glyph into a sequence, one glyph into a chosen alternate, a component sequence
 * into one ligature glyph, contextual and chaining contextual rules that run nested lookups
 * through ApplyLookupSubtable, and reverse chaining single substitution. Each Apply method tries
 * the lookup's subtables in order, applies at most one of them, and returns the node from which
 * the caller continues. Matching skips nodes rejected by IsGlyphAllowed and never crosses a node
 * marked GsubRunStart. Multiple and ligature substitution update the shared glyphCount field and
 * tie component nodes to a head node through LigatureHead, ShapingId and Variant, which later
 * lookups compare. The closing methods recompute run offsets and pass a line's or section's width
 * to JustifyRuns by reference and store the result back.
 */
namespace GrapeCity.Documents.Text;

#nullable enable

/// <summary>
/// Helps to layout text.
/// </summary>
public partial class TextLayout
{
    // lookups into OpenType advanced font (GSUB) tables

    private GlyphInfo? ApplyMultipleSubstitution(GlyphInfo prev, OpenType.LayoutTable.MultipleSubstLookup lookup, OpenType.GdefTable? context)
    {
        // Captured before any insertion, so the returned node is the one that originally followed
        // prev; glyphs inserted below are skipped by the caller. When no subtable applies, this is
        // simply prev.NextGlyph.
        var dest = prev.NextGlyph;
        // Subtables are tried in order; the first one that covers the glyph and gives a non-empty
        // sequence is applied, and the loop then ends through one of the breaks at the bottom.
        for (int gsubIdx = 0; gsubIdx < lookup.Flags.Length; gsubIdx++)
        {
            // Subtables of any other type are passed over without effect.
            if (lookup.Flags[gsubIdx] is not OpenType.LayoutTable.MultipleSubtableFormat1 table)
                continue;
            // A negative coverage index means the glyph is not covered; an index past Sequences is
            // treated the same way.
            int glyphIdx = table.Coverage.GetCoverageIndex(prev.GlyphIndex);
            if (glyphIdx < 0 || glyphIdx >= table.Sequences.Length)
                continue;
            ushort[] glyphs = table.Sequences[glyphIdx];
            int count = glyphs.Length;
            // An empty sequence is skipped, so the original glyph is never deleted by this method.
            if (count <= 0)
                continue;

            ushort oldGlyph = prev.GlyphIndex;
            // The XR and XL edge flags of the original glyph are saved and cleared here so they
            // can be moved onto whichever node ends up as the replacement.
            bool savedXR = (prev.Flags & GlyphFlags.XR) != 0;
            bool savedXL = (prev.Flags & GlyphFlags.XL) != 0;
            prev.Flags &= ~(GlyphFlags.XL | GlyphFlags.XR);
            GlyphInfo? replacement = null;
            GlyphInfo? oldPrev = prev.PrevGlyph;
            var jstfTable = context?.GlyphClasses;
            // True when prev is not a component of an earlier ligature; only then are trailing
            // component nodes re-tagged and Variant numbered below.
            var first = prev.LigatureHead == null;
            // The first glyph of the sequence overwrites the original in place, so the existing
            // node and its links are kept.
            prev.GlyphIndex = glyphs[0];
            // When ApplyGlyphClass returns false for the new glyph, that node becomes the
            // replacement and receives the saved edge flags; the class table is null when context
            // is null.
            if (!ApplyGlyphClass(jstfTable, prev))
            {
                replacement = prev;
                if (savedXR)
                    prev.Flags |= GlyphFlags.XR;
                // If either flag was saved, XL is set and savedXR is forced true, so every later
                // replacement also gets both flags. Example: only XL saved gives XL here, then XR
                // and XL on the next replacement addition.
                if (savedXL || savedXR)
                {
                    prev.Flags |= GlyphFlags.XL;
                    savedXR = true;
                }
            }
            else if (!first)
            {
                // A glyph that already belongs to a ligature hands its own head on as the
                // replacement.
                replacement = prev.LigatureHead;
            }
            else if (oldPrev != null)
            {
                // Otherwise the preceding node is used: directly when it is not a mark, and when
                // it is a mark the two glyph ids are swapped and the mark's LigatureHead becomes
                // the replacement.
                if (!oldPrev.MarkClass)
                    replacement = oldPrev;
                else
                {
                    (prev.GlyphIndex, oldPrev.GlyphIndex) = (oldPrev.GlyphIndex, prev.GlyphIndex);
                    replacement = oldPrev.LigatureHead;
                }
                // Ties prev to the chosen replacement so it is treated as its component.
                prev.LigatureHead = replacement;
            }

            // The shared glyph count grows by one less than the sequence length; a sequence of 3
            // glyphs adds 2.
            glyphCount += (count - 1);
            // Keeps the original node; its cluster, shaping and bidi data are copied into each
            // added glyph, and LigatureHead comparisons below test against it.
            GlyphInfo first2 = prev;
            if (first)
            {
                // Nodes right after prev that were tagged as position 0 under the old glyph
                // (ShapingId equals its id, Variant 0, LigatureHead this node) stay before the
                // inserted glyphs and are re-tagged to the replacement with ShapingId and Variant
                // reset.
                for (var next = prev.NextGlyph; next != null && next.ShapingId == oldGlyph && next.Variant == 0 && next.LigatureHead == first2; next = prev.NextGlyph)
                {
                    prev = next;
                    prev.ShapingId = 0;
                    prev.Variant = 0;
                    prev.LigatureHead = replacement;
                }
            }

            // The NoKerning state of the node the additions follow is copied onto every added
            // glyph.
            bool noKerning = prev.NoKerning;
            for (int counter = 1; counter < count; ++counter)
            {
                // Each added glyph shares the original's code point index and extra code point
                // count, so all of them map to the same characters.
                var addition = new GlyphInfo()
                {
                    CodePointIndex = first2.CodePointIndex,
                    ExtraCodePointCount = first2.ExtraCodePointCount,
                    ShapingId = first2.ShapingId,
                    GlyphIndex = glyphs[counter],
                    BidiLevel = first2.BidiLevel
                };
                // Same rule as for the first glyph: a false result makes this addition the
                // replacement and gives it the saved edge flags.
                if (!ApplyGlyphClass(jstfTable, addition))
                {
                    replacement = addition;
                    if (savedXR)
                        addition.Flags |= GlyphFlags.XR;
                    if (savedXL || savedXR)
                    {
                        addition.Flags |= GlyphFlags.XL;
                        savedXR = true;
                    }
                }
                else
                {
                    // Otherwise the addition is tied to the current replacement.
                    addition.LigatureHead = replacement;
                }

                // For a glyph that was not a ligature component, Variant numbers the addition's
                // position in the sequence (1, 2, ...); otherwise it inherits the original's
                // Variant.
                addition.Variant = first ? (byte)counter : first2.Variant;
                if (noKerning)
                    addition.Flags |= GlyphFlags.NoKerning;

                // Splices the addition after prev and advances prev to it, so the next addition is
                // linked after this one.
                var temp = prev.NextGlyph;
                prev.NextGlyph = addition;
                addition.PrevGlyph = prev;
                addition.NextGlyph = temp;
                prev = addition;
                // At the end of the list there is no following node to back-link or re-tag.
                if (temp == null)
                    continue;

                // Completes the double link so the following node points back to the new glyph.
                temp.PrevGlyph = prev;
                if (!first)
                    continue;
                // Nodes tagged with Variant equal to this position under the old glyph stay right
                // after this addition and are re-tagged. Example: with a 3-glyph sequence, a
                // trailing node of Variant 1 ends up after the second output glyph.
                for (; temp != null && temp.ShapingId == oldGlyph && temp.Variant == counter && temp.LigatureHead == first2; temp = prev.NextGlyph)
                {
                    prev = temp;
                    prev.ShapingId = 0;
                    prev.Variant = 0;
                    prev.LigatureHead = replacement;
                }
            }

            // With only XR saved, every replacement got both flags, so XR is now taken off the
            // last replacement and it keeps only XL.
            if (savedXR && !savedXL && replacement != null)
            {
                replacement.Flags &= ~GlyphFlags.XR;
            }

            // For a glyph that was already a ligature component, no further re-tagging is done.
            if (!first)
                break;

            // Any remaining nodes that still name the original node as their head are moved to the
            // replacement and reset.
            for (var next = prev.NextGlyph; next != null && next.LigatureHead == first2; next = prev.NextGlyph)
            {
                prev = next;
                prev.ShapingId = 0;
                prev.Variant = 0;
                prev.LigatureHead = replacement;
            }
            break;
        }
        {
            // Returns the node captured at entry, past all inserted glyphs.
            return dest;
        }
    }


    // lookup of Glyph Substitution (GSUB)
    // supports only 16-bit indexed glyphs

    private GlyphInfo? ApplySingleSubstitution(GlyphInfo prev, OpenType.LayoutTable.AlternateSubstLookup lookup, OpenType.GdefTable? context, int groupIndex)
    {
        // The glyph id before substitution is used for every coverage test.
        var oldGlyph = prev.GlyphIndex;
        for (int i = 0; i < lookup.Flags.Length; ++i)
        {
            if (lookup.Flags[i] is not OpenType.LayoutTable.AlternateSubtableFormat1 table)
                continue;
            int glyphIdx = table.Coverage.GetCoverageIndex(oldGlyph);
            if (glyphIdx < 0 || glyphIdx >= table.Sequences.Length)
                continue;
            ushort[] glyphs = table.Sequences[glyphIdx];
            // A positive groupIndex picks a 1-based alternate and an out-of-range value leaves the
            // glyph as it is. Example: groupIndex 2 selects glyphs[1].
            if (groupIndex > 0)
            {
                groupIndex--;
                if (groupIndex < glyphs.Length)
                {
                    prev.GlyphIndex = glyphs[groupIndex];
                }
            }
            else
            {
                // Zero or negative values map through -(groupIndex + 1) and are clamped to the
                // last alternate. Example: 0 gives -1 and no change, -1 gives glyphs[0], and -3
                // with two alternates gives 2, clamped to glyphs[1].
                groupIndex = -(groupIndex + 1);
                if (groupIndex >= glyphs.Length)
                    groupIndex = glyphs.Length - 1;
                if (groupIndex >= 0)
                {
                    prev.GlyphIndex = glyphs[groupIndex];
                }
            }

            // Glyph classes are applied once a covering subtable is found, even when the index
            // left the glyph unchanged.
            var jstfTable = context?.GlyphClasses;
            ApplyGlyphClass(jstfTable, prev);
            // Only the first covering subtable is used.
            break;
        }
        {
            // Single substitution never changes the list, so the caller continues at the next
            // node.
            return prev.NextGlyph;
        }
    }


    // lookups into OpenType advanced font (GSUB) tables

    private GlyphInfo? ApplyLigatureSubstitution(GlyphInfo prev, OpenType.LayoutTable.LigatureSubstLookup lookup, OpenType.GdefTable? context)
    {
        // The first component node; when a rule matches it is rewritten in place to the ligature
        // glyph and the other components are unlinked.
        GlyphInfo dest = prev;
        for (int i = 0; i < lookup.Flags.Length; ++i)
        {
            if (lookup.Flags[i] is not OpenType.LayoutTable.LigatureSubtableFormat1 table)
                continue;
            // The coverage of the first component selects the rule set; rules inside it are tried
            // in order and the first full match wins.
            int glyphIdx = table.Coverage.GetCoverageIndex(dest.GlyphIndex);
            if (glyphIdx < 0 || glyphIdx >= table.RuleSets.Length)
                continue;

            // Later components must carry the same ShapingId as the first and, when it is nonzero,
            // the same Variant, so components of different earlier substitutions are not joined.
            var yPos = dest.ShapingId;
            byte clusters = dest.Variant;

            // search through rule sets
            foreach (var rule in table.RuleSets[glyphIdx])
            {
                // Tracks the last matched component; prev walks forward from the node after dest.
                var prev2 = dest;
                prev = dest.NextGlyph;
                ushort[] input = rule.Glyphs;
                int length = input.Length;

                // Edge flags are merged across all components into xr and xl for the ligature
                // glyph.
                bool xr = (dest.Flags & GlyphFlags.XR) != 0,
                    xl = (dest.Flags & GlyphFlags.XL) != 0;
                bool andXL = xl;

                bool ok = true;
                // Position 0 of the rule is dest itself, matched by coverage, so comparison starts
                // at 1. A rule of length 1 matches without reading any further node.
                for (int counter = 1; counter < length; ++counter)
                {
                    // skip skippables

                    if (prev == null || prev.GsubRunStart)
                    {
                        // A match fails at the end of the list or at a run boundary.
                        ok = false;
                    }
                    else
                    {
                        // Nodes rejected by IsGlyphAllowed are stepped over and are not compared
                        // against the rule.
                        while (!IsGlyphAllowed(prev, lookup, context))
                        {
                            prev = prev.NextGlyph;
                            if (prev == null || prev.GsubRunStart)
                            {
                                ok = false;
                                break;
                            }
                        }
                    }

                    if (!ok)
                        break;

                    // The component's glyph id must equal the rule entry at this position.
                    if (prev.GlyphIndex != input[counter])
                    {
                        ok = false;
                        break;
                    }

                    // Beyond the glyph id, the component must share ShapingId, Variant (when
                    // ShapingId is nonzero) and LigatureHead with dest.
                    if (prev.ShapingId != yPos || (yPos != 0 && prev.Variant != clusters) || prev.LigatureHead != dest.LigatureHead)
                    {
                        ok = false;
                        break;
                    }

                    // A component with XR sets xr only while no XL has been seen, and xl then
                    // follows that component's XL; a component with XL alone sets xl and marks
                    // that XL has been seen.
                    if ((prev.Flags & GlyphFlags.XR) != 0)
                    {
                        if (!andXL)
                            xr = true;
                        xl = (prev.Flags & GlyphFlags.XL) != 0;
                        andXL |= xl;
                    }
                    else if ((prev.Flags & GlyphFlags.XL) != 0)
                    {
                        xl = andXL = true;
                    }

                    prev2 = prev;
                    prev = prev.NextGlyph;
                }

                // On a mismatch the next rule is tried from the node after dest again.
                if (!ok)
                    continue;

                // The node after the last matched component; it is returned on success.
                var lookahead = prev;
                var cp = dest.CodePointIndex;
                // When the last component lies at a later code point than the first, the ligature
                // spans clusters, so prev is advanced to the next ClusterStart and prev2 to the
                // last node of the final cluster.
                if (prev2.CodePointIndex > cp)
                {
                    for (; prev != null && !prev.ClusterStart; prev = prev.NextGlyph)
                    {
                        prev2 = prev;
                    }
                }

                // Re-tagging and cluster merging below stop at this node.
                var backtrack = prev;
                // The glyph count drops by one less than the rule length; a 3-component ligature
                // removes 2.
                glyphCount -= (length - 1);
                dest.GlyphIndex = rule.StartGlyph;
                // Edge flags are replaced by the values merged during matching.
                dest.Flags &= ~(GlyphFlags.XL | GlyphFlags.XR);
                if (xr)
                {
                    dest.Flags |= GlyphFlags.XR;
                }
                if (xl)
                {
                    dest.Flags |= GlyphFlags.XL;
                }
                var jstfTable = context?.GlyphClasses;
                ApplyGlyphClass(jstfTable, dest);
                // Holds the most recently unlinked component, which the tagging tests below
                // compare against.
                GlyphInfo first = dest;
                prev = dest.NextGlyph;
                // Repeats the matching walk, so it lands on exactly the nodes matched above and
                // prev is not null here.
                for (int counter = 1; counter < length; ++counter)
                {
                    // Skipped nodes between components that belong to nothing or to the previous
                    // component are tagged as part of the ligature, with Variant the index of the
                    // component they follow.
                    while (!IsGlyphAllowed(prev, lookup, context))
                    {
                        if (prev.LigatureHead == first || prev.LigatureHead == null)
                        {
                            prev.ShapingId = rule.StartGlyph;
                            prev.Variant = (byte)(counter - 1);
                            prev.LigatureHead = dest;
                        }
                        prev = prev.NextGlyph;
                    }

                    // The matched component is unlinked; its neighbours are joined directly and
                    // the node itself is kept in first.
                    first = prev;
                    GlyphInfo prev3 = prev.PrevGlyph;
                    prev = prev.NextGlyph;
                    prev3.NextGlyph = prev;
                    if (prev != null)
                        prev.PrevGlyph = prev3;
                }

                // Nodes after the last component up to the boundary (the rest of the final
                // cluster) that belong to nothing or to the last component are tagged with Variant
                // length - 1.
                for (; prev != null && prev != backtrack; prev = prev.NextGlyph)
                {
                    if (prev.LigatureHead != first && prev.LigatureHead != null)
                        continue;
                    prev.ShapingId = rule.StartGlyph;
                    prev.Variant = (byte)(length - 1);
                    prev.LigatureHead = dest;
                }

                // For a ligature spanning clusters, glyphs entries for code points cp + 1 through
                // max are set to the node stored at cp, and every node up to the boundary takes cp
                // as its code point and loses ClusterStart. Example: cp 4 and max 6 set entries 5
                // and 6 and an extra code point count of 2.
                if (prev2.CodePointIndex > cp)
                {
                    int max = prev2.LastCodePointIndex;
                    prev = glyphs[cp];
                    byte clusterCount = (byte)(max - cp);
                    for (int index = cp + 1; index <= max; ++index)
                    {
                        glyphs[index] = prev;
                    }

                    prev.ExtraCodePointCount = clusterCount;
                    prev = prev.NextGlyph;
                    for (; prev != backtrack; prev = prev.NextGlyph)
                    {
                        prev.CodePointIndex = cp;
                        prev.ExtraCodePointCount = clusterCount;
                        prev.Flags &= ~GlyphFlags.ClusterStart;
                    }
                }

                // The first rule that matches ends the lookup.
                return lookahead; // no need to go further
            }
        }

        // Without a match the caller moves on by one node.
        return dest.NextGlyph;
    }

    // lookups into OpenType advanced font (GSUB) tables

    private GlyphInfo? ApplyChainingSubstitution(GlyphInfo prev, OpenType.LayoutTable.ContextLookup lookup, OpenType.GdefTable? context, OpenType.LayoutTable features,
        int estimate)
    {
        // dest is the first input glyph; without a match the caller continues at the next node.
        var dest = prev;
        var lookahead = dest.NextGlyph;
        // Nested lookup records of the matched rule; null means nothing matched and nothing is
        // applied.
        OpenType.LayoutTable.LookupRecord[]? ops = null;
        // Subtables are tried in order; a matching case breaks out of the switch and the break
        // after it ends the loop, while continue moves to the next subtable.
        for (int j = 0; j < lookup.Flags.Length; ++j)
        {
            OpenType.LayoutTable.ContextSubtable table = lookup.Flags[j];
            switch (table.Format)
            {
                // Format 1 matches rules by exact glyph ids; position 0 is dest, found through
                // coverage.
                case 1:
                    {
                        OpenType.LayoutTable.ContextSubtableFormat1 ligaTable = (OpenType.LayoutTable.ContextSubtableFormat1)table;
                        int ligaIdx = ligaTable.Coverage.GetCoverageIndex(dest.GlyphIndex);
                        if (ligaIdx < 0 || ligaIdx >= ligaTable.RuleSets.Length)
                            continue;
                        OpenType.LayoutTable.ContextRuleSet[] ruleSet = ligaTable.RuleSets[ligaIdx];

                        // search through rule sets
                        var del = false;
                        for (int i = 0; i < ruleSet.Length; ++i)
                        {
                            prev = dest.NextGlyph;
                            OpenType.LayoutTable.ContextRuleSet rule = ruleSet[i];
                            ushort[] input = rule.Glyphs;

                            // Each rule starts as a match and any failed position clears it.
                            del = true; // initial value for next loop

                            // match glyph sequence
                            for (int counter = 1; counter < input.Length; ++counter)
                            {
                                // skip skippables

                                if (prev == null || prev.GsubRunStart)
                                {
                                    del = false;
                                }
                                else
                                {
                                    while (!IsGlyphAllowed(prev, lookup, context))
                                    {
                                        prev = prev.NextGlyph;

                                        if (prev == null || prev.GsubRunStart)
                                        {
                                            del = false;
                                            break;
                                        }
                                    }
                                }

                                if (!del)
                                    break;

                                if (prev.GlyphIndex != input[counter])
                                {
                                    del = false;
                                    break;
                                }

                                prev = prev.NextGlyph;
                            }

                            if (del)
                            {
                                // The returned position is the node after the last input glyph.
                                lookahead = prev;
                                ops = rule.Lookups;
                                break;
                            }
                        }

                        // No rule matched, so the next subtable is tried.
                        if (!del)
                            continue;

                        break;
                    }
                // Format 2 matches by class: dest must be covered, and its class picks the rule
                // set.
                case 2:
                    {
                        ushort oldGlyph = dest.GlyphIndex;
                        OpenType.LayoutTable.ContextSubtableFormat2 coverageTable = (OpenType.LayoutTable.ContextSubtableFormat2)table;
                        if (!coverageTable.Coverage.Contains(oldGlyph))
                            continue;

                        OpenType.OpenTypeTags.ClassDefTable coverage = coverageTable.ClassDef;

                        int dummy = coverage.GetClass(oldGlyph);
                        // A negative class lookup counts as class 0; a class beyond RuleSets means
                        // this subtable does not apply.
                        int coverageIdx = (dummy < 0) ? 0 : coverage.Classes[dummy];
                        if (coverageIdx >= coverageTable.RuleSets.Length)
                            continue;
                        OpenType.LayoutTable.ContextClassRuleSet[] localRS = coverageTable.RuleSets[coverageIdx];

                        // search through rule sets
                        bool del = false;
                        for (int i = 0; i < localRS.Length; ++i)
                        {
                            prev = dest.NextGlyph;
                            OpenType.LayoutTable.ContextClassRuleSet rule = localRS[i];
                            ushort[] input = rule.Glyphs;

                            del = true; // initial value for next loop

                            // match glyph sequence
                            for (int counter = 1; counter < input.Length; ++counter)
                            {
                                // skip skippables

                                if (prev == null || prev.GsubRunStart)
                                {
                                    del = false;
                                }
                                else
                                {
                                    while (!IsGlyphAllowed(prev, lookup, context))
                                    {
                                        prev = prev.NextGlyph;

                                        if (prev == null || prev.GsubRunStart)
                                        {
                                            del = false;
                                            break;
                                        }
                                    }
                                }


                                if (!del)
                                    break;

                                // Each later input glyph is compared by its class value from the
                                // same class definition, not by glyph id.
                                int idx = coverage.GetClass(prev.GlyphIndex);
                                int coverageIdx2 = idx < 0 ? 0 : coverage.Classes[idx];

                                if (coverageIdx2 != input[counter])
                                {
                                    del = false;
                                    break;
                                }

                                prev = prev.NextGlyph;
                            }

                            if (del)
                            {
                                lookahead = prev;
                                ops = rule.Lookups;
                                break;
                            }
                        }

                        if (!del)
                            continue;

                        break;
                    }
                // Format 3 gives one coverage table per input position, with coverage[0] for dest;
                // a subtable with no coverages is passed over.
                case 3:
                    {
                        OpenType.LayoutTable.ContextSubtableFormat3 classTable = (OpenType.LayoutTable.ContextSubtableFormat3)table;
                        OpenType.OpenTypeTags.CoverageTable[] coverage = classTable.Coverages;

                        if (coverage.Length == 0 || !coverage[0].Contains(dest.GlyphIndex))
                            continue;

                        // search through glyph sets
                        bool del = true;
                        prev = dest.NextGlyph;
                        for (int counter = 1; counter < coverage.Length; ++counter)
                        {
                            // skip skippables

                            if (prev == null || prev.GsubRunStart)
                            {
                                del = false;
                            }
                            else
                            {
                                while (!IsGlyphAllowed(prev, lookup, context))
                                {
                                    prev = prev.NextGlyph;

                                    if (prev == null || prev.GsubRunStart)
                                    {
                                        del = false;
                                        break;
                                    }
                                }
                            }

                            if (!del)
                                break;

                            if (!coverage[counter].Contains(prev.GlyphIndex))
                            {
                                del = false;
                                break;
                            }

                            prev = prev.NextGlyph;
                        }

                        if (del)
                        {
                            lookahead = prev;
                            // The lookup records of a format 3 subtable are read from its Format
                            // member.
                            ops = classTable.Format;
                            break;
                        }

                        // Reached only when the format 3 match failed.
                        continue;
                    }
                // Unknown formats are passed over.
                default:
                    continue;
            }

            break;
        }

        // Each record is applied in array order, on the list as earlier records left it.
        if (ops != null)
        {
            for (var i = 0; i < ops.Length; ++i)
            {
                var rule = ops[i];
                prev = dest;
                // SequenceIndex counts allowed nodes forward from dest, skipping nodes rejected by
                // IsGlyphAllowed. Example: index 0 is dest, index 2 is the second allowed node
                // after it.
                for (int c = 0; c < rule.SequenceIndex && prev != null; ++c)
                {
                    prev = prev.NextGlyph;

                    while (prev != null && !IsGlyphAllowed(prev, lookup, context))
                        prev = prev.NextGlyph;
                }

                // A record that walks off the list or names a lookup outside features.Lookups is
                // skipped.
                if (prev == null || rule.LookupIndex < 0 || rule.LookupIndex >= features.Lookups.Length)
                    continue;

                // Its return value is not used; the position returned to the caller stays
                // lookahead.
                ApplyLookupSubtable(prev, features.Lookups[rule.LookupIndex], context, features, estimate);
            }
        }

        // The node after the matched input, or after dest when nothing matched.
        return lookahead;
    }


    // lookups into OpenType advanced font (GSUB) tables

    private GlyphInfo? ApplyExtendedChainingSubstitution(GlyphInfo prev, OpenType.LayoutTable.ChainingContextLookup lookup, OpenType.GdefTable? context, OpenType.LayoutTable features,
        int estimate)
    {
        // Works like the context lookup but also checks a lookahead sequence after the input and a
        // backtrack sequence before dest.
        var dest = prev;
        var lookahead = dest.NextGlyph;
        OpenType.LayoutTable.LookupRecord[]? ops = null;
        for (int j = 0; j < lookup.Flags.Length; ++j)
        {
            OpenType.LayoutTable.ChainingSubtable table = lookup.Flags[j];

            switch (table.Format)
            {
                // Format 1: input, lookahead and backtrack are all compared by exact glyph id.
                case 1:
                    {
                        OpenType.LayoutTable.ChainingSubtableFormat1 contextTable = (OpenType.LayoutTable.ChainingSubtableFormat1)table;

                        // search through rule sets
                        int ctxIdx = contextTable.Coverage.GetCoverageIndex(dest.GlyphIndex);
                        if (ctxIdx < 0 || ctxIdx >= contextTable.RuleSets.Length)
                            continue;

                        var ruleSet = contextTable.RuleSets[ctxIdx];
                        var del = false;
                        for (int i = 0; i < ruleSet.Length; ++i)
                        {
                            prev = dest.NextGlyph;
                            OpenType.LayoutTable.ChainingRule rule = ruleSet[i];
                            var input = rule.Input;

                            del = true; // initial value for next loop

                            // match glyph sequence
                            for (int counter = 1; counter < input.Length; ++counter)
                            {
                                // skip skippables

                                if (prev == null || prev.GsubRunStart)
                                {
                                    del = false;
                                }
                                else
                                {
                                    while (!IsGlyphAllowed(prev, lookup, context))
                                    {
                                        prev = prev.NextGlyph;

                                        if (prev == null || prev.GsubRunStart)
                                        {
                                            del = false;
                                            break;
                                        }
                                    }
                                }

                                if (!del)
                                    break;

                                if (prev.GlyphIndex != input[counter])
                                {
                                    del = false;
                                    break;
                                }

                                prev = prev.NextGlyph;
                            }

                            if (del)
                            {
                                // Saved before the lookahead context is matched, so the caller
                                // continues right after the input and the lookahead glyphs are
                                // visited again.
                                var lookahead2 = prev;
                                var cs = rule.Lookahead;
                                // Lookahead glyphs follow the input with the same skipping and
                                // run-boundary rules.
                                for (int counter = 0; counter < cs.Length; ++counter)
                                {
                                    if (prev == null || prev.GsubRunStart)
                                    {
                                        del = false;
                                    }
                                    else
                                    {
                                        while (!IsGlyphAllowed(prev, lookup, context))
                                        {
                                            prev = prev.NextGlyph;

                                            if (prev == null || prev.GsubRunStart)
                                            {
                                                del = false;
                                                break;
                                            }
                                        }
                                    }

                                    if (!del)
                                        break;

                                    if (prev.GlyphIndex != cs[counter])
                                    {
                                        del = false;
                                        break;
                                    }

                                    prev = prev.NextGlyph;
                                }

                                if (del)
                                {
                                    // Backtrack is matched backward from the node before dest,
                                    // nearest first; nothing precedes a node that starts a run.
                                    prev = dest.GsubRunStart ? null : dest.PrevGlyph;
                                    cs = rule.Backtrack;
                                    for (int counter = 0; counter < cs.Length; ++counter)
                                    {
                                        if (prev == null)
                                        {
                                            del = false;
                                        }
                                        else
                                        {
                                            while (!IsGlyphAllowed(prev, lookup, context))
                                            {
                                                // Skipping backward stops at a run start, so the
                                                // search never crosses into the previous run.
                                                if (prev.GsubRunStart)
                                                {
                                                    del = false;
                                                    break;
                                                }

                                                prev = prev.PrevGlyph;

                                                if (prev == null)
                                                {
                                                    del = false;
                                                    break;
                                                }
                                            }
                                        }

                                        if (!del)
                                            break;

                                        if (prev.GlyphIndex != cs[counter])
                                        {
                                            del = false;
                                            break;
                                        }

                                        // A run-start node can be matched itself, but the walk
                                        // does not go past it.
                                        prev = prev.GsubRunStart ? null : prev.PrevGlyph;
                                    }

                                    if (del)
                                    {
                                        // All three sequences matched, so this rule's nested
                                        // lookups are taken.
                                        lookahead = lookahead2;
                                        ops = rule.Lookups;
                                        break;
                                    }
                                }
                            }

                        }

                        // No rule in the set fully matched; the next subtable is tried.
                        if (!del)
                            continue;

                        break;
                    }
                // Format 2 uses three class definitions: InputClassDef for the input,
                // LookaheadClassDef and BacktrackClassDef for the context; the input variable is
                // reused for each class sequence.
                case 2:
                    {

                        ushort oldGlyph = dest.GlyphIndex;
                        OpenType.LayoutTable.ChainingSubtableFormat2 contextTable = (OpenType.LayoutTable.ChainingSubtableFormat2)table;

                        if (!contextTable.Coverage.Contains(oldGlyph))
                            continue;

                        OpenType.OpenTypeTags.ClassDefTable coverage = contextTable.InputClassDef;

                        int dummy = coverage.GetClass(oldGlyph);
                        // A negative class lookup counts as class 0; a class beyond RuleSets skips
                        // this subtable.
                        int coverageIdx = (dummy < 0) ? 0 : coverage.Classes[dummy];
                        if (coverageIdx >= contextTable.RuleSets.Length)
                            continue;
                        var localRS = contextTable.RuleSets[coverageIdx];

                        // search through rule sets
                        bool del = false;
                        for (int i = 0; i < localRS.Length; ++i)
                        {
                            prev = dest.NextGlyph;
                            OpenType.LayoutTable.ChainingClassRule rule = localRS[i];
                            ushort[] input = rule.Input;

                            del = true; // initial value for next loop

                            // match glyph sequence
                            for (int counter = 1; counter < input.Length; ++counter)
                            {
                                // skip skippables

                                if (prev == null || prev.GsubRunStart)
                                {
                                    del = false;
                                }
                                else
                                {
                                    while (!IsGlyphAllowed(prev, lookup, context))
                                    {
                                        prev = prev.NextGlyph;

                                        if (prev == null || prev.GsubRunStart)
                                        {
                                            del = false;
                                            break;
                                        }
                                    }
                                }

                                if (!del)
                                    break;

                                int idx = coverage.GetClass(prev.GlyphIndex);
                                int coverageIdx2 = idx < 0 ? 0 : coverage.Classes[idx];

                                if (coverageIdx2 != input[counter])
                                {
                                    del = false;
                                    break;
                                }

                                prev = prev.NextGlyph;
                            }

                            if (del)
                            {
                                var lookahead2 = prev;
                                // Lookahead class values are read through their own class
                                // definition.
                                input = rule.Lookahead;
                                for (int counter = 0; counter < input.Length; ++counter)
                                {
                                    if (prev == null || prev.GsubRunStart)
                                    {
                                        del = false;
                                    }
                                    else
                                    {
                                        while (!IsGlyphAllowed(prev, lookup, context))
                                        {
                                            prev = prev.NextGlyph;

                                            if (prev == null || prev.GsubRunStart)
                                            {
                                                del = false;
                                                break;
                                            }
                                        }
                                    }

                                    if (!del)
                                        break;

                                    int idx = contextTable.LookaheadClassDef.GetClass(prev.GlyphIndex);
                                    int coverageIdx2 = idx < 0 ? 0 : contextTable.LookaheadClassDef.Classes[idx];

                                    if (coverageIdx2 != input[counter])
                                    {
                                        del = false;
                                        break;
                                    }

                                    prev = prev.NextGlyph;
                                }

                                if (del)
                                {
                                    // Backtrack matching follows the same backward rules as format
                                    // 1, comparing classes instead of glyph ids.
                                    prev = dest.GsubRunStart ? null : dest.PrevGlyph;
                                    input = rule.Backtrack;
                                    for (int counter = 0; counter < input.Length; ++counter)
                                    {
                                        if (prev == null)
                                        {
                                            del = false;
                                        }
                                        else
                                        {
                                            while (!IsGlyphAllowed(prev, lookup, context))
                                            {
                                                if (prev.GsubRunStart)
                                                {
                                                    del = false;
                                                    break;
                                                }

                                                prev = prev.PrevGlyph;

                                                if (prev == null)
                                                {
                                                    del = false;
                                                    break;
                                                }
                                            }
                                        }

                                        if (!del)
                                            break;

                                        int idx = contextTable.BacktrackClassDef.GetClass(prev.GlyphIndex);
                                        int coverageIdx2 = idx < 0 ? 0 : contextTable.BacktrackClassDef.Classes[idx];

                                        if (coverageIdx2 != input[counter])
                                        {
                                            del = false;
                                            break;
                                        }

                                        prev = prev.GsubRunStart ? null : prev.PrevGlyph;
                                    }

                                    if (del)
                                    {
                                        lookahead = lookahead2;
                                        ops = rule.Lookups;
                                        break;
                                    }
                                }
                            }

                        }

                        if (!del)
                            continue;

                        break;
                    }
                // Format 3 gives coverage tables per position: the Format member holds the input
                // coverages, with the first one for dest.
                case 3:
                    {
                        OpenType.LayoutTable.ChainingSubtableFormat3 contextTable = (OpenType.LayoutTable.ChainingSubtableFormat3)table;
                        OpenType.OpenTypeTags.CoverageTable[] coverage = contextTable.Format;

                        if (coverage.Length == 0 || !coverage[0].Contains(dest.GlyphIndex))
                            continue;

                        // search through glyph sets
                        bool del = true;
                        prev = dest.NextGlyph;
                        int counter = 1;
                        for (; counter < coverage.Length; ++counter)
                        {
                            // skip skippables

                            if (prev == null || prev.GsubRunStart)
                            {
                                del = false;
                            }
                            else
                            {
                                while (!IsGlyphAllowed(prev, lookup, context))
                                {
                                    prev = prev.NextGlyph;

                                    if (prev == null || prev.GsubRunStart)
                                    {
                                        del = false;
                                        break;
                                    }
                                }
                            }

                            if (!del)
                                break;

                            if (!coverage[counter].Contains(prev.GlyphIndex))
                            {
                                del = false;
                                break;
                            }

                            prev = prev.NextGlyph;
                        }

                        if (del)
                        {
                            var lookahead2 = prev;
                            // The counter is reset and reused for the lookahead coverages.
                            coverage = contextTable.LookaheadCoverages;
                            counter = 0;
                            for (; counter < coverage.Length; ++counter)
                            {
                                if (prev == null || prev.GsubRunStart)
                                {
                                    del = false;
                                }
                                else
                                {
                                    while (!IsGlyphAllowed(prev, lookup, context))
                                    {
                                        prev = prev.NextGlyph;

                                        if (prev == null || prev.GsubRunStart)
                                        {
                                            del = false;
                                            break;
                                        }
                                    }
                                }

                                if (!del)
                                    break;

                                if (!coverage[counter].Contains(prev.GlyphIndex))
                                {
                                    del = false;
                                    break;
                                }

                                prev = prev.NextGlyph;
                            }

                            if (del)
                            {
                                // Backtrack coverages are matched backward from the node before
                                // dest, nearest first.
                                prev = dest.GsubRunStart ? null : dest.PrevGlyph;
                                coverage = contextTable.BacktrackCoverages;
                                counter = 0;
                                for (; counter < coverage.Length; ++counter)
                                {
                                    if (prev == null)
                                    {
                                        del = false;
                                    }
                                    else
                                    {
                                        while (!IsGlyphAllowed(prev, lookup, context))
                                        {
                                            if (prev.GsubRunStart)
                                            {
                                                del = false;
                                                break;
                                            }

                                            prev = prev.PrevGlyph;

                                            if (prev == null)
                                            {
                                                del = false;
                                                break;
                                            }
                                        }
                                    }

                                    if (!del)
                                        break;

                                    if (!coverage[counter].Contains(prev.GlyphIndex))
                                    {
                                        del = false;
                                        break;
                                    }

                                    prev = prev.GsubRunStart ? null : prev.PrevGlyph;
                                }

                                if (del)
                                {
                                    lookahead = lookahead2;
                                    // All three sequences are covered, so the subtable's lookup
                                    // records are taken.
                                    ops = contextTable.Lookups;
                                    break;
                                }
                            }
                        }

                        // Reached only when some part of the format 3 match failed.
                        continue;
                    }
                default:
                    continue;
            }

            break;
        }

        // Nested lookups are applied exactly as in the context lookup above.
        if (ops != null)
        {
            for (var i = 0; i < ops.Length; ++i)
            {
                var rule = ops[i];
                prev = dest;
                for (int c = 0; c < rule.SequenceIndex && prev != null; ++c)
                {
                    prev = prev.NextGlyph;

                    while (prev != null && !IsGlyphAllowed(prev, lookup, context))
                        prev = prev.NextGlyph;
                }

                if (prev == null || rule.LookupIndex < 0 || rule.LookupIndex >= features.Lookups.Length)
                    continue;

                ApplyLookupSubtable(prev, features.Lookups[rule.LookupIndex], context, features, estimate);
            }
        }

        return lookahead;
    }


    /// <summary>
    /// Replaces one glyph when its lookahead and backtrack coverages match, without changing the
    /// list's structure.
    /// </summary>
    private GlyphInfo? ApplyReverseChainingSubstitution(GlyphInfo prev, OpenType.LayoutTable.ReverseChainingLookup lookup, OpenType.GdefTable? context)
    {
        var dest = prev;
        for (int j = 0; j < lookup.Flags.Length; ++j)
        {
            if (lookup.Flags[j] is not OpenType.LayoutTable.ReverseChainingSubtableFormat1 table)
                continue;

            int glyphIdx = table.Coverage.GetCoverageIndex(dest.GlyphIndex);

            // The substitute is chosen by the same coverage index, so an index beyond Substitutes
            // skips this subtable.
            if (glyphIdx < 0 || glyphIdx >= table.Substitutes.Length)
                continue;

            // There is no input sequence beyond dest; lookahead is checked first, starting at the
            // next node.
            bool del = true;
            prev = dest.NextGlyph;
            OpenType.OpenTypeTags.CoverageTable[] coverage = table.LookaheadCoverages;

            int counter = 0;
            for (; counter < coverage.Length; ++counter)
            {
                // skip skippables

                if (prev == null || prev.GsubRunStart)
                {
                    del = false;
                }
                else
                {
                    while (!IsGlyphAllowed(prev, lookup, context))
                    {
                        prev = prev.NextGlyph;

                        if (prev == null || prev.GsubRunStart)
                        {
                            del = false;
                            break;
                        }
                    }
                }

                if (!del)
                    break;

                if (!coverage[counter].Contains(prev.GlyphIndex))
                {
                    del = false;
                    break;
                }

                prev = prev.NextGlyph;
            }

            // match context backtrack
            if (del)
            {
                // Backtrack is checked only after the lookahead matched, walking backward from the
                // node before dest and stopping at run starts.
                prev = dest.GsubRunStart ? null : dest.PrevGlyph;
                coverage = table.BacktrackCoverages;
                counter = 0;
                for (; counter < coverage.Length; ++counter)
                {
                    if (prev == null)
                    {
                        del = false;
                    }
                    else
                    {
                        while (!IsGlyphAllowed(prev, lookup, context))
                        {
                            if (prev.GsubRunStart)
                            {
                                del = false;
                                break;
                            }

                            prev = prev.PrevGlyph;

                            if (prev == null)
                            {
                                del = false;
                                break;
                            }
                        }
                    }

                    if (!del)
                        break;

                    if (!coverage[counter].Contains(prev.GlyphIndex))
                    {
                        del = false;
                        break;
                    }

                    prev = prev.GsubRunStart ? null : prev.PrevGlyph;
                }
            }

            // Both contexts matched: the glyph is replaced, its class reapplied, and no later
            // subtable is tried.
            if (del)
            {
                var glyphs = table.Substitutes;

                dest.GlyphIndex = glyphs[glyphIdx];
                ApplyGlyphClass(context?.GlyphClasses, dest);
                break;
            }
        }

        {
            // Returns the same node rather than the next one, leaving the direction of travel to
            // the caller.
            return dest;
        }
    }


    /// <summary>
    /// Lays out runs from firstChangedRun onward end to end starting at goal; earlier runs keep
    /// their offsets.
    /// </summary>
    private void AdjustRunOffsets(GlyphRun[] runs, int firstChangedRun, float goal)
    {
        var rtl = baseRightToLeft;

        for (int counter = firstChangedRun; counter < runs.Length; ++counter)
        {
            GlyphRun run = runs[counter];
            // A run in the base direction gets its leading position as offset; a run in the other
            // direction gets the position after its length. Example: goal 10, a same-direction run
            // of length 5 gets offset 10 and goal becomes 15, then an opposite run of length 4
            // gets offset 19.
            if (run.RightToLeft == rtl)
            {
                run.Offset = goal;
                goal += run.Length;
            }
            else
            {
                goal += run.Length;
                run.Offset = goal;
            }
        }
    }

    /// <summary>
    /// The line width goes into JustifyRuns by reference and the updated value is written back to
    /// the line.
    /// </summary>
    internal void JustifyLine(TextLine glyphInfos, float goal, bool drawing)
    {
        float oldWidth = glyphInfos.Width;
        JustifyRuns(glyphInfos.GlyphRuns, ref oldWidth, goal, drawing);
        glyphInfos.Width = oldWidth;
    }

    /// <summary>
    /// Same as JustifyLine, but uses the section's content length as the width.
    /// </summary>
    internal void JustifyLineSection(LineSection section, float goal, bool drawing)
    {
        float oldWidth = section.ContentLength;
        JustifyRuns(section.GlyphRuns, ref oldWidth, goal, drawing);
        section.ContentLength = oldWidth;
    }
}
