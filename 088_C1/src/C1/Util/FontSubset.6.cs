/*
 * Positions the glyphs in two stages. Both stages work on the glyph list in cew and on the
 * per-code-point arrays. InternalGlyphPositioning goes through the code points one cluster at a
 * time. It copies the base code point's modifier flags, format and script onto the rest of the
 * cluster and sets each glyph's advance from its width or height. It also zeroes placements and
 * marks where positioning runs start, attaching their script/language data.
 * InternalGPosAdjustmentsPass then reads those run marks and GPosRunData, applies each run's GPOS
 * lookups through AdvanceUntilFirstTypeLookupApplies, or falls back to the kern subtable. Every
 * handler returns the glyph the caller resumes from, and context positioning reenters the
 * dispatcher under a depth limit.
 */
using System;
using System.Collections.Generic;

namespace C1.Util
{
    internal partial class FontSubSet
    {
        #region GPOS layout

        // Positions glyphs in the glyph array, computes advance widths
        private void InternalGlyphPositioning()
        {
            // These arrays share their index with cew, one entry per code point. The loop below
            // writes cluster-wide values back into them, so later readers such as the GPOS pass
            // see the base code point's format and script.
            TextFormat[] formats = this.cel;
            ScriptTag[] scripts = this.cev;
            CodePointFlags[] flags = this.cer;
            // These are the per-cluster properties read from the base code point and forced onto
            // every other code point of the same cluster.
            const CodePointFlags modifierBits = CodePointFlags.Sideways | CodePointFlags.UprightIfTransformed
                | CodePointFlags.Whitespace | CodePointFlags.Tabulation
                | CodePointFlags.InlineObject | CodePointFlags.SoftHyphen | CodePointFlags.Narrow | CodePointFlags.Wide;
            // The bits a non-base code point keeps of its own flags.
            const CodePointFlags nonModifierBits = (CodePointFlags)0x3F02;
            // The mask applied to every code point of a cluster except its last one.
            const CodePointFlags extraCharBits = (CodePointFlags)0xFCFF;
            // currentSideways and currentFlags hold the previous cluster's values; a difference
            // from them starts a new run.
            GlyphFlags currentFlags = GlyphFlags.None;
            bool currentSideways = false;
            int bidiLevel = 0;
            // Previous run's shaping data, so Shaper_ScriptAndLangFeatures is called again only
            // when the script or language changes or a run starts.
            GPosScriptLangExtents currentExtents = null;
            ScriptTag currentScript = ScriptTag.DFLT;
            Language currentLanguage = Language.Default;
            // With bidiLevel fixed at 0 here, vertical glyphs get level 2 when cfb is set and 0
            // otherwise.
            byte verticalBidiLevel = bidiLevel != 0 ? (byte)1 : this.cfb ? (byte)2 : (byte)0;
            // i always points at the first code point of a cluster, and the body ends by jumping
            // to nextBase, so each cluster is handled once.
            for (int i = 0; i < this.cex; )
            {
                GlyphInfo glyph = this.cew[i];
                CodePointFlags extraFlags = flags[i] & modifierBits;
                TextFormat format = formats[i];
                ScriptTag tag = scripts[i];
                // nextBase starts past the base glyph's own extra code points, then skips whole
                // glyph spans until a code point flagged GraphemeStart or the end. Example: a
                // glyph at 0 covering two code points, code point 2 without GraphemeStart, code
                // point 3 with it: nextBase goes 2, then 3, and the cluster is code points 0 to 2.
                int nextBase = i + glyph.ExtraCodePointCount + 1;
                while (nextBase < this.cex)
                {
                    if ((flags[nextBase] & CodePointFlags.GraphemeStart) != 0) break;
                    nextBase += this.cew[nextBase].ExtraCodePointCount + 1;
                }
                // end is the cluster's last code point.
                int end = nextBase - 1;
                for (int j = i; j < nextBase; j++)
                {
                    // Non-base code points take the modifier flags, format and script
                    // of the base code point.
                    CodePointFlags code = flags[j];
                    // Only code points after the base are rewritten; the base keeps all of its own
                    // flags.
                    if (j > i)
                    {
                        // The code point keeps its nonModifierBits and takes the base's modifier
                        // bits. A mixed cluster is therefore treated as sideways, wide, whitespace
                        // and so on as one unit.
                        code = (code & nonModifierBits) | extraFlags;
                        formats[j] = format;
                        scripts[j] = tag;
                    }
                    // Every code point but the last is masked, so the bits extraCharBits clears
                    // remain only on the cluster's final code point.
                    if (j < end)
                    {
                        // removing extra sub flags
                        code &= extraCharBits;
                    }
                    flags[j] = code;
                }
                // For tabs, dispMargin and nodeFlags stay zero, so tab glyphs get no extra spacing
                // and skip run detection.
                float dispMargin = 0;
                GlyphFlags nodeFlags = GlyphFlags.None;
                bool sideways = (extraFlags & CodePointFlags.Sideways) != 0;
                if (!glyph.IsTab)
                {
                    // If text direction changed, mark start of run for shaping
                    if (currentSideways != sideways || currentFlags != nodeFlags)
                    {
                        // Besides starting a run, the glyph breaks the GPOS context, so pair
                        // kerning and the kern subtable will not pair glyphs across this point.
                        currentSideways = sideways;
                        currentFlags = nodeFlags;
                        glyph.Flags |= GlyphFlags.RunStart | GlyphFlags.GPosRunStart | GlyphFlags.BreakGPosContext;
                    }
                    // mark start of a run that has different script or language to shape with
                    if (glyph.GPosRunStart || tag != currentScript
                        || format.Language != currentLanguage)
                    {
                        // The condition includes glyph.GPosRunStart, whether set just above or
                        // already on the glyph, so any run start refreshes the script/language
                        // data.
                        currentScript = tag;
                        currentLanguage = format.Language;
                        GPosScriptLangExtents extents = this.Shaper_ScriptAndLangFeatures(format, tag);
                        // A new script or language that maps to the same extents as the current
                        // run does not start a new GPOS run, so positioning continues across that
                        // change.
                        if (glyph.GPosRunStart || currentExtents != extents)
                        {
                            currentExtents = extents;
                            glyph.Flags |= GlyphFlags.GPosRunStart;
                            glyph.GPosRunData = extents;
                        }
                    }
                    // Extra spacing is the advance factor's excess over 1 times AveCharWidth.
                    // Example: a factor of 1.1 with AveCharWidth 500 gives 50 units; a factor of
                    // 0.9 gives -50.
                    dispMargin = (format.GlyphAdvanceFactor - 1) * AveCharWidth;
                    // When the format asks for bold but the font is not bold, each advance grows
                    // by a further 1.7% of cco.
                    if (format.FontBold && !FontBold)
                    {
                        dispMargin += 0.017f * this.cco;
                    }
                }
                // Visits, through the NextGlyph links from the base's glyph, every glyph whose
                // code point index lies in this cluster, so each of the cluster's glyphs gets an
                // advance.
                do
                {
                    GlyphFlags f = glyph.Flags;
                    f |= nodeFlags;
                    int advance = 0;
                    // Horizontal layout applies when cfa is off or the cluster is sideways. Only
                    // otherwise is the glyph laid out vertically, with its height as the advance.
                    if(!this.cfa || sideways)
                    {
                        if(sideways)
                        {
                            f |= GlyphFlags.Sideways;
                        }
                        if( (f & GlyphFlags.NoAdvance) == 0)
                        {
                            advance = this.GetWidth(glyph.GlyphIndex);
                        }
                    }
                    else
                    {
                      // Vertical zero-advance glyphs are flagged IdeographicBaseline, and each
                      // vertical glyph gets verticalBidiLevel.
                      f |= GlyphFlags.Vertical;
                      if( (f & GlyphFlags.NoAdvance) == 0)
                      {
                          advance = this.GetHeight(glyph.GlyphIndex);
                      }
                      else
                      {
                          f |= GlyphFlags.IdeographicBaseline;
                      }
                        glyph.BidiLevel = verticalBidiLevel;
                    }
                    // Only a positive advance gets the margin, rounded by adding 0.5 and
                    // truncating. Example: advance 1000 with margin 50 gives (int)1050.5 = 1050. A
                    // NoAdvance glyph stays at 0.
                    if(advance > 0)
                    {
                        advance = (int)(dispMargin + advance + 0.5f);
                    }
                    glyph.Flags = f;
                    glyph.GlyphAdvance = advance;
                    // Placements are reset so the GPOS pass starts every glyph from zero offsets.
                    glyph.XPlacement = 0;
                    glyph.YPlacement = 0;
                    glyph = glyph.NextGlyph;
                }
                while (glyph != null && glyph.CodePointIndex < nextBase);
                i = nextBase;
            }
        }

        // Positions glyphs in the glyph run, Adjust the advance widths to support
        // kerning
        private void GlyphRunCursiveKerningAdjustments(GlyphInfo first, GlyphInfo beyondLast)
        {
            // Only the first kern subtable in cdu is used; without one, the run keeps its
            // advances.
            if (this.cdu == null || this.cdu.Length == 0) return;
            KernSubtable table = this.cdu[0];
            GlyphInfo current = first;
            GlyphInfo next = first.NextGlyph;
            // Walks each adjacent pair inside the run. When beyondLast exists and does not break
            // the GPOS context, the pair of the run's last glyph and beyondLast is kerned too, and
            // the break below then ends the loop. With beyondLast null, the walk ends at the end
            // of the list.
            while (next != beyondLast || beyondLast != null && !beyondLast.BreakGPosContext)
            {
                int pair = table.IndexOfPair(current.GlyphIndex, next.GlyphIndex);
                // A pair is kerned only if the table lists it and neither glyph is marked
                // NoKerning.
                if (pair >= 0 && !current.NoKerning && !next.NoKerning)
                {
                    // The value is added to the first glyph's advance. Example: advance 600 with
                    // value -80 becomes 520.
                    int adjustment = table.KerningValues[pair];
                    current.GlyphAdvance += adjustment;
                    // For right-to-left glyphs the placement moves by the same amount as the
                    // advance.
                    if (current.RightToLeft)
                    {
                        current.XPlacement += adjustment;
                    }
                }
                if (next == beyondLast) break;
                current = next;
                next = next.NextGlyph;
            }
        }

        // gets a language group filtered collection of used features from a GPOS lookup table subtable
        private HashSet<int> SubstituteFeatures(TextFormat format, GPosScriptLangExtents tables,
            bool vertical, out bool paltOnRun)
        {
            // ids lists the feature indices of the run's script/language and indexes featureTables
            // (cdz). Ids outside that array are ignored below.
            ushort[] ids = tables.featureTableIndices;
            FeatureTable[] featureTables = this.cdz;
            paltOnRun = false;
            // Mark positioning features are requested for every run, in either direction.
            HashSet<FeatureTag> featureTags = new HashSet<FeatureTag>
            {
                FeatureTag.abvm, FeatureTag.blwm, FeatureTag.mark, FeatureTag.mkmk
            };

            // This branch is taken when cfa is off or the vertical argument is true (the caller
            // passes the glyph's Sideways flag). It adds curs and kern, leaving out kern for a
            // GdiVerticalFont when LangIndex is 0. The other branch adds valt and vkrn.
            if (!this.cfa || vertical)
            {
                featureTags.Add(FeatureTag.curs);
                if (!format.Font.GdiVerticalFont || tables.LangIndex != 0)
                    featureTags.Add(FeatureTag.kern);
            }
            else
            {
                featureTags.Add(FeatureTag.valt);
                featureTags.Add(FeatureTag.vkrn);
            }
            // The feature at DflLangIndex is added when that index lies within featureTables.
            if (tables.DflLangIndex >= 0 && tables.DflLangIndex < featureTables.Length)
            {
                featureTags.Add(featureTables[tables.DflLangIndex].Tag);
            }

            // Format features apply in array order, so a later entry for the same tag overrides an
            // earlier one. A disabled entry can also remove a default such as kern or mark.
            FontFeature[] features = format.FontFeatures;
            if (features != null)
            {
                // add or remove the enabled features
                for (int i = 0; i < features.Length; i++)
                {
                    FontFeature af = features[i];
                    if (af != null)
                    {
                        if (af.Enabled)
                        {
                            featureTags.Add(af.FeatureTag);
                        }
                        else
                        {
                            featureTags.Remove(af.FeatureTag);
                        }
                    }
                }
            }

            // palt on horizontal kerning and vpal on vertical kerning
            bool hasHorizontalKern = featureTags.Contains(FeatureTag.kern);
            bool hasVerticalKern = featureTags.Contains(FeatureTag.vkrn);
            // palt and vpal are settled after the format's features. The choice depends on whether
            // kern and vkrn are still requested and whether this script/language has a kern or
            // vkrn feature with lookups.
            if (hasHorizontalKern || hasVerticalKern)
            {
                bool hasHorizontalKernTable = false;
                bool hasVerticalKernTable = false;
                for (int i = 0; i < ids.Length; i++)
                {
                    ushort id = ids[i];
                    if (id < featureTables.Length)
                    {
                        FeatureTable feature = featureTables[id];
                        if (feature.Tag == FeatureTag.kern && feature.LookupIndices.Length != 0)
                            hasHorizontalKernTable = true;
                        else if (feature.Tag == FeatureTag.vkrn && feature.LookupIndices.Length != 0)
                            hasVerticalKernTable = true;
                    }
                }
                if (hasVerticalKernTable && hasVerticalKern)
                    featureTags.Add(FeatureTag.vpal);
                if (hasHorizontalKern)
                {
                    // Without a GPOS kern feature that has lookups, paltOnRun is set instead, and
                    // the caller then applies the kern subtable to the run.
                    if (hasHorizontalKernTable)
                        featureTags.Add(FeatureTag.palt);
                    else
                        paltOnRun = true;
                }
            }
            // The result is the union of the lookup indices of every listed feature table whose
            // tag is requested; duplicates collapse in the set.
            HashSet<int> ret = new HashSet<int>();
            bool hasFeature = false;
            for (int i = 0; i < ids.Length; i++)
            {
                ushort id = ids[i];
                if (id < featureTables.Length)
                {
                    FeatureTable featureTable = featureTables[id];
                    if (featureTags.Contains(featureTable.Tag))
                    {
                        ushort[] features2 = featureTable.LookupIndices;
                        for (int j = 0; j < features2.Length; j++)
                        {
                            ret.Add(features2[j]);
                            hasFeature = true;
                        }
                    }
                }
            }
            // null tells the caller there is nothing to apply, even when matching feature tables
            // existed but had empty lookup lists.
            if (!hasFeature)
            {
                return null;
            }
            return ret;
        }

        // Performs GPOS for each glyph run, or plain kerning for runs of
        // horizontal text without GPOS data.
        private void InternalGPosAdjustmentsPass()
        {
            // Runs are bounded by GPosRunStart flags. The walk starts at cew[0], so the first
            // glyph opens the first run whether or not it is flagged.
            GlyphInfo current = this.cew[0];
            while (current != null)
            {
                GlyphInfo next = current.NextGlyph;
                // next becomes the first glyph of the following run, or null at the end, and
                // bounds every lookup applied below.
                while (next != null && !next.GPosRunStart)
                {
                    next = next.NextGlyph;
                }
                GPosScriptLangExtents tables = current.GPosRunData;
                // The run's format is taken from its first glyph's code point.
                TextFormat textFormat = this.cel[current.CodePointIndex];
                if (tables != null)
                {
                    bool isPalt;
                    HashSet<int> lookups = this.SubstituteFeatures(
                        textFormat, 
                        tables, 
                        current.Sideways,
                        out isPalt
                    );
                    // The kern subtable is applied before any GPOS lookup when kern was requested
                    // but the run has no GPOS kern lookups.
                    if (isPalt)
                    {
                        this.GlyphRunCursiveKerningAdjustments(current, next);
                    }
                    if (lookups != null)
                    {
                        List<GPosLookupSubtable> gpos = this.cea;
                        // Lookups run in ascending lookup-list index, each over the whole run
                        // before the next starts, so later lookups see earlier adjustments.
                        for (int i = 0; i < gpos.Count; i++)
                        {
                            if (!lookups.Contains(i))
                                continue;
                            GPosLookupSubtable lookup = gpos[i];
                            GlyphInfo g = current;
                            // Each call returns the glyph to continue from, possibly several
                            // glyphs ahead. The loop ends when that glyph is the next run's start.
                            do
                            {
                                g = this.AdvanceUntilFirstTypeLookupApplies(g, lookup);
                            } while (g != next);
                        }
                    }
                }
                else if (!current.Vertical)
                {
                    // positioning loose glyphs of horizontal text
                    bool keepKerning = true;
                    // Without GPOS data, kerning stays on unless the format's last kern entry
                    // disables it. The backward scan makes that last entry win.
                    FontFeature[] list = textFormat.FontFeatures;
                    if (list != null)
                    {
                        for (int i = list.Length - 1; i >= 0; i--)
                        {
                            if (list[i] != null && list[i].FeatureTag == FeatureTag.kern)
                            {
                                keepKerning = list[i].Enabled;
                                break;
                            }
                        }
                    }
                    if (keepKerning)
                    {
                        this.GlyphRunCursiveKerningAdjustments(current, next);
                    }
                }
                current = next;
            }
        }

        /// <summary>
        /// Applies one lookup at node and returns where to continue. A glyph that GlyphTest rejects
        /// for this lookup is stepped over. Otherwise the handler for the lookup type decides how
        /// far to move, for example past a second pair glyph or a matched context sequence. Types
        /// without a handler step one glyph.
        /// </summary>
        private GlyphInfo AdvanceUntilFirstTypeLookupApplies(GlyphInfo node, GPosLookupSubtable lookup)
        {
            if (!this.GlyphTest(node, lookup))
            {
                return node.NextGlyph;
            }
            switch (lookup.type)
            {
                case GPosLookupSubtableType.SingleAdjustment:
                    node = this.GPos1_Adjustment(node, lookup);
                    break;
                case GPosLookupSubtableType.PairAdjustment:
                    node = this.GPos2_Kerning(node, lookup);
                    break;
                case GPosLookupSubtableType.CursiveAttachment:
                    node = this.GPos3_Cursive(node, lookup);
                    break;
                case GPosLookupSubtableType.MarkToBase_MarkAttachment:
                    node = this.GPos4_MarkAnchorBase(node, lookup);
                    break;
                case GPosLookupSubtableType.MarkToLigature_MarkAttachment:
                    node = this.GPos5_MarkAnchorLigature(node, lookup);
                    break;
                case GPosLookupSubtableType.MarkToMark_MarkAttachment:
                    node = this.GPos6_MarkAnchorMark(node, lookup);
                    break;
                case GPosLookupSubtableType.ContextPositioning:
                    node = this.GPos7_ContextPosition(node, lookup);
                    break;
                case GPosLookupSubtableType.ChainedContextPositioning:
                    node = this.GPos8_ChainedContextPosition(node, lookup);
                    break;
                default:
                    node = node.NextGlyph;
                    break;
            }
            return node;
        }

        /// <summary>
        /// Single adjustment. The first subtable that covers the glyph supplies the value record:
        /// the shared record for format 1, or the record at the coverage index for format 2. Later
        /// subtables are not tried. Always moves one glyph on.
        /// </summary>
        private GlyphInfo GPos1_Adjustment(GlyphInfo node, GPosLookupSubtable lookup)
        {
            ushort glyphIndex = node.GlyphIndex;
            for (int i = 0; i < lookup.Subtables.Count; i++)
            {
                GPosSubtable subtable1 = lookup.Subtables[i];
                if (subtable1.type == 1)
                {
                    SinglePosFormat1 subtable = (SinglePosFormat1)subtable1;
                    if (!subtable.coverage.Covers(glyphIndex))
                    {
                        continue;
                    }
                    node.AdjustNodeWithValueRecord(subtable.valueRecord);
                    break;
                }
                if (subtable1.type == 2)
                {
                    SinglePosFormat2 format2 = (SinglePosFormat2)subtable1;
                    int index = format2.coverage.GetCoverageIndex(glyphIndex);
                    if (index >= 0)
                    {
                        node.AdjustNodeWithValueRecord(format2.valueRecords[index]);
                        break;
                    }
                }
            }
            return node.NextGlyph;
        }

        // Pair adjustment: the first glyph is adjusted by the first value record;
        // when a second value record exists, the second glyph is adjusted too
        // and skipped.
        private GlyphInfo GPos2_Kerning(GlyphInfo node, GPosLookupSubtable lookup)
        {
            // Searches for the pair's second glyph, skipping glyphs that GlyphTest rejects.
            // Reaching the end, or a glyph that breaks the GPOS context, means there is no pair.
            GlyphInfo next_node = node.NextGlyph;
            GlyphInfo dflt = null;
            bool found = true;
            while (true)
            {
                if (next_node == null || next_node.BreakGPosContext)
                {
                    found = false; // BreakingContext
                    break;
                }
                // dflt remembers the first run start passed, and the caller resumes there even if
                // the second glyph lies beyond it.
                if (next_node.GPosRunStart && dflt == null)
                {
                    dflt = next_node;
                }
                if (this.GlyphTest(next_node, lookup)) break;
                next_node = next_node.NextGlyph;
            }
            // NoKerning on either glyph suppresses the pair.
            if (found && !node.NoKerning && !next_node.NoKerning)
            {
                ushort index = node.GlyphIndex;
                bool done = false;
                for (int i = 0; i < lookup.Subtables.Count && !done; i++)
                {
                    GPosSubtable subtable = lookup.Subtables[i];
                    int lx;
                    if (subtable.type == 1)
                    {
                        PairPosFormat1 format1 = (PairPosFormat1)subtable;
                        lx = format1.coverage.GetCoverageIndex(index);
                        if (lx >= 0)
                        {
                            GlyphValuePair[] secondGlyphArray = format1.pairSets[lx];
                            ushort secondIndex = next_node.GlyphIndex; // second glyph
                            // Binary search over the pair set, which relies on it being sorted by
                            // SecondGlyph. Example: second glyphs 3, 7, 9 searched for 7: lo 0, hi
                            // 2, q 1 matches.
                            int lo = 0;
                            int hi = secondGlyphArray.Length - 1;
                            while (hi >= lo)
                            {
                                // + binds tighter than >>, so q is (lo + hi) / 2.
                                int q = lo + hi >> 1;
                                ushort iq = secondGlyphArray[q].SecondGlyph;
                                if (iq < secondIndex)
                                {
                                    lo = q + 1;
                                }
                                else if (iq > secondIndex)
                                {
                                    hi = q - 1;
                                }
                                else
                                {
                                    GlyphValuePair vp = secondGlyphArray[q];
                                    node.AdjustNodeWithValueRecord(vp.Value1);
                                    // When the pair also adjusts the second glyph, that glyph is
                                    // stepped over, so it does not start its own pair in this
                                    // lookup.
                                    if (vp.Value2 != null)
                                    {
                                        next_node.AdjustNodeWithValueRecord(vp.Value2);
                                        next_node = next_node.NextGlyph;
                                    }
                                    // done stops later subtables. A covered first glyph with no
                                    // matching second glyph lets the next subtable try.
                                    done = true;
                                    break;
                                }
                            }
                        }
                    }
                    else if (subtable.type == 2)
                    {
                        PairPosFormat2 format2 = (PairPosFormat2)subtable;
                        if (format2.coverage.Covers(index))
                        {
                            // A missing class, or one beyond the valuePairs bounds, falls back to
                            // class 0. Example: first-glyph class 5 with only 3 rows uses row 0.
                            lx = format2.classFromFirstGlyph.GetClass(index);
                            int scx0 = lx < 0 ? 0 : format2.classFromFirstGlyph.GetValue(lx);
                            if (scx0 >= format2.valuePairs.Length) scx0 = 0;
                            lx = format2.classFromSecondGlyph.GetClass(next_node.GlyphIndex);
                            int scx1 = lx < 0 ? 0 : format2.classFromSecondGlyph.GetValue(lx);
                            if (scx1 >= format2.valuePairs[scx0].Length) scx1 = 0;
                            ValuePair pair = format2.valuePairs[scx0][scx1];
                            node.AdjustNodeWithValueRecord(pair.Value1);
                            if (pair.Value2 != null)
                            {
                                next_node.AdjustNodeWithValueRecord(pair.Value2);
                                next_node = next_node.NextGlyph;
                            }
                            // A covered first glyph ends the subtable search, even if its class
                            // pair holds zero values.
                            break;
                        }
                    }
                }
            }
            // Returns the run start found on the way if there is one; otherwise the glyph after
            // the pair, or after the adjusted second glyph.
            return dflt ?? next_node;
        }

        // Cursive attachment: the entry anchor of the current glyph is attached
        // to the exit anchor of the previous glyph the lookup applies to.
        private GlyphInfo GPos3_Cursive(GlyphInfo node, GPosLookupSubtable lookup)
        {
            // nodeb is the glyph being attached, and node walks back to the glyph it attaches to.
            // next is returned on every path, so processing moves one glyph on.
            GlyphInfo nodeb = node;
            GlyphInfo next = node.NextGlyph;

            // Only the first CursivePos subtable that covers the glyph with an entry anchor is
            // used; the break at the loop's end stops further subtables.
            for (int i = 0; i < lookup.Subtables.Count; i++)
            {
                CursivePos subtable = lookup.Subtables[i] as CursivePos;
                if (subtable == null)
                {
                    continue;
                }
                int index = subtable.coverage.GetCoverageIndex(nodeb.GlyphIndex);
                if (index < 0)
                {
                    continue;
                }
                AnchorTable entry2 = subtable.entryAnchors[index];
                if (entry2 == null)
                {
                    continue;
                }
                AnchorTable exit1 = null;
                // look for the previous glyph
                do
                {
                    // The walk gives up without attaching at a glyph that breaks the GPOS context,
                    // including the current glyph itself, or at the start of the list.
                    if (node.BreakGPosContext)
                    {
                        return next;
                    }
                    node = node.PrevGlyph;
                    if (node == null)
                    {
                        return next;
                    }
                } while (!this.GlyphTest(node, lookup));
                index = subtable.coverage.GetCoverageIndex(node.GlyphIndex);
                if (index >= 0)
                {
                    exit1 = subtable.exitAnchors[index];
                }
                // If the subtable that held the entry anchor has no exit anchor for the previous
                // glyph, every CursivePos subtable is searched for one.
                if (exit1 == null)
                {
                    // the exit anchor may be held by another subtable
                    for (int i2 = 0; i2 < lookup.Subtables.Count; i2++)
                    {
                        CursivePos subtable2 = lookup.Subtables[i2] as CursivePos;
                        if (subtable2 != null)
                        {
                            index = subtable2.coverage.GetCoverageIndex(node.GlyphIndex);
                            if (index >= 0)
                            {
                                exit1 = subtable2.exitAnchors[index];
                                if (exit1 != null) break;
                            }
                        }
                    }
                    if (exit1 == null)
                    {
                        return next;
                    }
                }
                // k is the head of the cursive chain: the previous glyph's RefGlyph, or the
                // previous glyph itself when it starts a chain. The current glyph is pointed at
                // the same head.
                GlyphInfo c = node;
                GlyphInfo k = c.RefGlyph;
                if (k == null)
                {
                    c.RefGlyph = c;
                    k = c;
                }
                nodeb.RefGlyph = k;

                // adjust second for attaching..
                if (!c.Vertical)
                {
                    if (!c.RightToLeft)
                    {
                        // Left to right, dt is the gap between the previous glyph's exit anchor
                        // and where the entry anchor now sits after that glyph's advance. The
                        // current glyph's advance and placement both move by dt. Example: exit X
                        // 500, entry X 50, previous advance 600, zero placements: dt = 500 - 650 =
                        // -150.
                        int newXPlacement2 = c.XPlacement + exit1.XCoordinate;
                        int oldXPlacement2 = nodeb.XPlacement + entry2.XCoordinate + c.GlyphAdvance;
                        int dt = newXPlacement2 - oldXPlacement2;
                        nodeb.GlyphAdvance += dt;
                        nodeb.XPlacement += dt;
                    }
                    else
                    {
                        // Right to left, only the current glyph's advance changes, so that its
                        // entry anchor meets the exit anchor.
                        int newXP2 = c.XPlacement + exit1.XCoordinate;
                        int oldXP2 = nodeb.XPlacement + entry2.XCoordinate - nodeb.GlyphAdvance;
                        nodeb.GlyphAdvance -= newXP2 - oldXP2;
                    }
                    // The vertical offset moves so the entry anchor's Y meets the exit anchor's Y.
                    int newYP1 = c.YPlacement + exit1.YCoordinate;
                    int oldYP1 = nodeb.YPlacement + entry2.YCoordinate;
                    nodeb.YPlacement += newYP1 - oldYP1;
                    // move the vertical offset of rtl cursives onto the preceding glyphs
                    if (lookup.FixRightToLeftJustification && nodeb.RightToLeft && nodeb.YPlacement != 0)
                    {
                        // With FixRightToLeftJustification, the offset is cleared on this glyph
                        // and its negation is added to each earlier glyph back to the chain head.
                        // Example: YPlacement 40 becomes 0, and each glyph back to k gets -40.
                        int dt = -nodeb.YPlacement;
                        nodeb.YPlacement = 0;
                        do
                        {
                            nodeb = nodeb.PrevGlyph;
                            nodeb.YPlacement += dt;
                        }  while (nodeb != k);
                    }
                }
                else
                {
                    // everything switched for vertical text run.
                    int newYP2 = c.YPlacement + exit1.YCoordinate;
                    // Vertical runs swap the axes: Y follows the advance rule, and X gets the
                    // offset alignment.
                    int oldYP2 = nodeb.YPlacement + entry2.YCoordinate - nodeb.GlyphAdvance;
                    nodeb.GlyphAdvance -= newYP2 - oldYP2;
                    int newXP1 = c.XPlacement + exit1.XCoordinate;
                    int oldXP1 = nodeb.XPlacement + entry2.XCoordinate;
                    nodeb.XPlacement += newXP1 - oldXP1;
                }
                break;
            }
            return next;
        }

        // Mark to base attachment: the mark is attached to the previous base glyph.
        private GlyphInfo GPos4_MarkAnchorBase(GlyphInfo node, GPosLookupSubtable lookup)
        {
            // nodem is the mark, and node walks back to its base. next is returned on every path.
            GlyphInfo nodem = node;
            GlyphInfo next = node.NextGlyph;
            bool found = false;

            for (int i = 0; i < lookup.Subtables.Count; i++)
            {
                MarkBasePos subtable = lookup.Subtables[i] as MarkBasePos;
                if (subtable == null)
                {
                    continue;
                }
                int markIndex = subtable.markCoverage.GetCoverageIndex(nodem.GlyphIndex);
                if (markIndex < 0)
                {
                    continue;
                }
                // The base is searched for once and reused, so later subtables can only try that
                // same base.
                if (!found)
                {
                    // find base glyph
                    do
                    {
                        // GPosRunStart is checked before each step back, so a mark at a run start
                        // stays unplaced and the search never leaves the run. Glyphs skipped as
                        // bases are those GlyphTest rejects, marks, glyphs already tied to a base,
                        // and glyphs with a nonzero MarkRefBaseComponent.
                        if (node.GPosRunStart)
                        {
                            return next;
                        }
                        node = node.PrevGlyph;
                        if (node == null)
                        {
                            return next;
                        }
                    } while (!this.GlyphTest(node, lookup) || node.MarkClass || node.MarkBase != null || node.MarkRefBaseComponent != 0);
                    found = true;
                }
                int baseIndex = subtable.baseCoverage.GetCoverageIndex(node.GlyphIndex);
                // The first subtable whose base coverage holds the glyph and whose
                // TryGlyphPlacement succeeds ends the search.
                if (baseIndex >= 0 && this.TryGlyphPlacement(node, nodem, subtable.baseRecords,
                    subtable.markRecords, baseIndex, markIndex))
                {
                    break;
                }
            }
            return next;
        }

        // Mark to ligature attachment: the mark is attached to a component of the
        // previous ligature glyph.
        private GlyphInfo GPos5_MarkAnchorLigature(GlyphInfo node, GPosLookupSubtable lookup)
        {
            GlyphInfo nodem = node;
            GlyphInfo next = node.NextGlyph;
            // offset holds the ligature's glyph index once found.
            ushort offset = 0;
            bool found = false;

            for (int i = 0; i < lookup.Subtables.Count; i++)
            {
                MarkLigaturePos subtable = lookup.Subtables[i] as MarkLigaturePos;
                if (subtable == null)
                {
                    continue;
                }
                int markIndex = subtable.markCoverage.GetCoverageIndex(nodem.GlyphIndex);
                if (markIndex < 0)
                {
                    continue;
                }
                // Unlike the base search, a nonzero MarkRefBaseComponent does not disqualify a
                // glyph here.
                if (!found)
                {
                    // find ligature glyph
                    do
                    {
                        if (node.GPosRunStart)
                        {
                            return next;
                        }
                        node = node.PrevGlyph;
                        if (node == null)
                        {
                            return next;
                        }
                    } while (!this.GlyphTest(node, lookup) || node.MarkClass || node.MarkBase != null);
                    offset = node.GlyphIndex;
                    found = true;
                }
                int idx = subtable.ligatureCoverage.GetCoverageIndex(offset);
                if (idx >= 0)
                {
                    LigatureAttach la = subtable.ligatureAttaches[idx];
                    int max = la.ComponentCount;
                    if (max > 0)
                    {
                        // By default the mark goes on the last component. When the mark refers to
                        // this ligature's nonzero glyph index, it goes on the referenced
                        // component, capped at the last. Example: with 3 components, reference 1
                        // gives component 1 and reference 5 gives 2.
                        --max;
                        if ((offset == nodem.MarkRefBaseGlyphIndex) && ((offset != 0)))
                        {
                            // attach the mark to the referenced component,
                            // or the last one if the index is too large.
                            max = Math.Min(max, (int)nodem.MarkRefBaseComponent);
                        }
                        if (this.TryGlyphPlacement(node, nodem, la.ComponentAnchors,
                            subtable.markRecords, max, markIndex))
                        {
                            break;
                        }
                    }
                }
            }
            return next;
        }

        // Mark to mark attachment: the mark is attached to the previous mark,
        // when both belong to the same base.
        private GlyphInfo GPos6_MarkAnchorMark(GlyphInfo node, GPosLookupSubtable lookup)
        {
            GlyphInfo nodem = node;
            GlyphInfo next_node = node.NextGlyph;
            // m1 and m1_mark_ref describe the base this mark was tied to earlier, and the previous
            // mark must share them.
            GlyphInfo m1 = node.MarkBase;
            ushort m1_mark_ref = node.MarkRefBaseGlyphIndex;
            bool found = false;

            for (int i = 0; i < lookup.Subtables.Count; i++)
            {
                MarkMarkPos subtable = lookup.Subtables[i] as MarkMarkPos;
                if (subtable == null)
                {
                    continue;
                }
                int markIndex = subtable.mark1Coverage.GetCoverageIndex(nodem.GlyphIndex);
                if (markIndex < 0)
                {
                    continue;
                }
                if (!found)
                {
                    do
                    {
                        if (node.GPosRunStart)
                        {
                            return next_node;
                        }
                        node = node.PrevGlyph;
                        if (node == null)
                        {
                            return next_node;
                        }
                    } while (!this.GlyphTest(node, lookup));
                    // Marks on different bases, or on different components when the mark has a
                    // base reference, are not stacked. The method returns at once, trying no other
                    // subtable.
                    if (node.MarkBase != m1 || (m1_mark_ref != 0 && nodem.MarkRefBaseComponent != node.MarkRefBaseComponent))
                    {
                        // marks of different bases or components
                        return next_node;
                    }
                    found = true;
                }
                // The first subtable whose mark2 coverage holds the previous mark and whose
                // TryMarkPlacement succeeds ends the search.
                int mark2Index = subtable.mark2Coverage.GetCoverageIndex(node.GlyphIndex);
                if (mark2Index >= 0 && this.TryMarkPlacement(node, nodem, subtable.mark2Records,
                    subtable.mark1Records, mark2Index, markIndex))
                {
                    break;
                }
            }
            return next_node;
        }

        // Number of nested lookups currently being applied by context positioning.
        private int contextLookupDepth;

        // Context positioning: when the input sequence matches, the nested lookups
        // are applied at the positions given by the lookup records.
        private GlyphInfo GPos7_ContextPosition(GlyphInfo node, GPosLookupSubtable lookup)
        {
            GlyphInfo next_node;
            // end_node is the resume point. After a match it is the glyph past the matched input;
            // otherwise it stays the next glyph.
            GlyphInfo end_node = node.NextGlyph; // node just beyond the matched input glyphs
            PosLookupRecord[] records = null;

            for (int i = 0; i < lookup.Subtables.Count; i++)
            {
                GPosSubtable st0 = lookup.Subtables[i];

                // Format 1 matches literal glyph sequences. The coverage index picks the rule set,
                // input[0] is node itself, and each later input must be the next glyph GlyphTest
                // accepts.
                if (st0.type == 1)
                {
                    ContextPosFormat1 subtable = (ContextPosFormat1)st0;
                    int idx = subtable.coverage.GetCoverageIndex(node.GlyphIndex);
                    if (idx < 0) continue;
                    ContextPosRule[] ruleSet = subtable.ruleSets[idx];
                    bool isrc = false;
                    for (int j = 0; j < ruleSet.Length; ++j)
                    {
                        next_node = node.NextGlyph;
                        ContextPosRule rule = ruleSet[j];
                        ushort[] input = rule.inputGlyphs;
                        isrc = true;
                        for (int k = 1; k < input.Length; ++k)
                        {
                            // Glyphs that GlyphTest rejects between inputs are skipped, but a run
                            // start or the end of the list fails the rule.
                            while (next_node != null && !next_node.GPosRunStart && !this.GlyphTest(next_node, lookup))
                            {
                                next_node = next_node.NextGlyph;
                            }
                            if (next_node == null || next_node.GPosRunStart)
                            {
                                isrc = false; // because we reached run boundary
                                break;
                            }
                            if (next_node.GlyphIndex != input[k])
                            {
                                isrc = false; // because we found a wrong glyph
                                break;
                            }
                            next_node = next_node.NextGlyph;
                        }
                        // The first matching rule wins. If none of this subtable's rules match,
                        // the next subtable is tried.
                        if (isrc)
                        {
                            end_node = next_node;
                            records = rule.records;
                            break;
                        }
                    }
                    if (!isrc) continue;
                    break;
                }
                // Format 2 compares classes from one classDef instead of glyph ids, with a glyph
                // that GetClass doesn't find counting as class 0. The first glyph's class picks
                // the rule set.
                if (st0.type == 2)
                {
                    ushort v = node.GlyphIndex;
                    ContextPosFormat2 subtable = (ContextPosFormat2)st0;
                    if (!subtable.coverage.Covers(v)) continue;
                    ClassDef classDef = subtable.classDef;
                    int cls = classDef.GetClass(v);
                    cls = cls < 0 ? 0 : classDef.GetValue(cls);
                    ContextPosClassRule[] ruleSet = subtable.classSets[cls];
                    bool isrc = false;
                    for (int j = 0; j < ruleSet.Length; ++j)
                    {
                        next_node = node.NextGlyph;
                        ContextPosClassRule rule = ruleSet[j];
                        ushort[] classes = rule.inputClasses;
                        isrc = true;
                        for (int k = 1; k < classes.Length; ++k)
                        {
                            while (next_node != null && !next_node.GPosRunStart && !this.GlyphTest(next_node, lookup))
                            {
                                next_node = next_node.NextGlyph;
                            }
                            if (next_node == null || next_node.GPosRunStart)
                            {
                                isrc = false;
                                break;
                            }
                            int val = classDef.GetClass(next_node.GlyphIndex);
                            val = val < 0 ? 0 : classDef.GetValue(val);
                            if (val != classes[k])
                            {
                                isrc = false;
                                break;
                            }
                            next_node = next_node.NextGlyph;
                        }
                        if (isrc)
                        {
                            end_node = next_node;
                            records = rule.records;
                            break;
                        }
                    }
                    if (!isrc) continue;
                    break;
                }
                // Format 3 has one coverage per input position, and the first one is checked
                // against node.
                if (st0.type == 3)
                {
                    ContextPosFormat3 subtable = (ContextPosFormat3)st0;
                    Coverage[] coverages = subtable.coverages;
                    if (coverages.Length != 0 && coverages[0].Covers(node.GlyphIndex))
                    {
                        next_node = node.NextGlyph;
                        bool isrc = true;
                        for (int k = 1; k < coverages.Length; ++k)
                        {
                            while (next_node != null && !next_node.GPosRunStart && !this.GlyphTest(next_node, lookup))
                            {
                                next_node = next_node.NextGlyph;
                            }
                            if (next_node == null || next_node.GPosRunStart)
                            {
                                isrc = false;
                                break;
                            }
                            if (!coverages[k].Covers(next_node.GlyphIndex))
                            {
                                isrc = false;
                                break;
                            }
                            next_node = next_node.NextGlyph;
                        }
                        if (isrc)
                        {
                            end_node = next_node;
                            records = subtable.records;
                            break;
                        }
                    }
                }
            }
            // Each record applies a nested lookup at a position in the matched input, counted only
            // over glyphs GlyphTest accepts. Example: input A, rejected mark, B, C: SequenceIndex
            // 0 is A, 1 is B, 2 is C.
            if (records != null)
            {
                for (int i = 0; i < records.Length; ++i)
                {
                    PosLookupRecord record = records[i];
                    int lookupIndex = record.LookupListIndex;
                    // A record naming a lookup outside cea is ignored, as is a position past the
                    // matched input.
                    if (lookupIndex < 0 || lookupIndex >= this.cea.Count)
                    {
                        continue;
                    }
                    next_node = node;
                    for (int j = 0; j < record.SequenceIndex && next_node != end_node; ++j)
                    {
                        next_node = next_node.NextGlyph;
                        while (next_node != end_node && !this.GlyphTest(next_node, lookup))
                        {
                            next_node = next_node.NextGlyph;
                        }
                    }
                    if (next_node == null || next_node == end_node)
                    {
                        continue;
                    }
                    // contextLookupDepth caps nesting at the number of lookups, so lookups that
                    // reach each other through records cannot recurse endlessly. The finally block
                    // restores the count even if the nested call throws.
                    if (this.contextLookupDepth >= this.cea.Count)
                    {
                        continue;
                    }
                    this.contextLookupDepth++;
                    try
                    {
                        // The nested lookup runs at that single glyph, and its return value is
                        // ignored because the outer lookup resumes at end_node.
                        this.AdvanceUntilFirstTypeLookupApplies(next_node, this.cea[lookupIndex]);
                    }
                    finally
                    {
                        this.contextLookupDepth--;
                    }
                }
            }
            return end_node;
        }

        #endregion GPOS layout
    }
}
