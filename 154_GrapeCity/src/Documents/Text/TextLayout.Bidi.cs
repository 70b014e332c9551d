/*
 * Resolves script and bidirectional data for a layout's code points, held in parallel arrays
 * indexed by code point up to codePointCount. Common, Inherited and Unknown script codes are
 * filled in per grapheme from their neighbours, then mapped to script tags, which per-code-point
 * format scripts may override. Bidi classes are looked up, and each paragraph gets explicit
 * levels. Embedding controls are then removed by compacting the arrays, and each isolating run
 * sequence gets weak, bracket, neutral and implicit resolution. ResolveBidiSegments reads the
 * levels and compacted arrays that ResolveParagraphs leaves, and the bidi steps share the scratch
 * buffers made in the constructor.
 */
using GrapeCity.Documents.OpenType;
using System;
using System.Collections.Generic;
using CP = GrapeCity.Documents.Text.CodePointFlags;

namespace GrapeCity.Documents.Text
{
    public partial class TextLayout
    {
        /// <summary>
        /// Replaces Common, Inherited and Unknown codes at grapheme starts with a concrete guess,
        /// and gives every later code point of a grapheme the script of its start. A fallback
        /// script is found first. Graphemes are then resolved left to right, so the resolver can
        /// read already resolved codes on its left while codes on its right are still raw.
        /// </summary>
        protected virtual void ResolveAmbiguousScriptCodes(ScriptCode[] scCodes, int length)
        {
            var cpFlags = codePointFlags;
            var scExts = scriptExtensions;
            var fmts = formats;
            int i = 0;
            ScriptCode defaultScCode = ScriptCode.Unknown;

            // Only in vertical layout do code points flagged Sideways count as sideways; they are
            // skipped when picking the fallback, and ResolveScriptCode gives them Latn as its last
            // resort.
            bool sideways = isVertical;

            // First pass: the fallback is the first specific script in the text, passing over
            // Common and Inherited and, in vertical layout, sideways code points.
            for (; i < length; i++)
            {
                var sc = scCodes[i];
                if (sideways && (cpFlags[i] & CP.Sideways) != 0)
                    continue;
                switch (sc)
                {
                    case ScriptCode.Inherited:
                    case ScriptCode.Common:
                        continue;
                }
                if (sc != ScriptCode.Unknown)
                {
                    defaultScCode = sc;
                    break;
                }
            }

            // No specific script anywhere: take it from the first non-sideways code point whose
            // script extensions map to a list, preferring Hani, then Deva, then the list's first
            // entry, with Latn if no such code point exists.
            if (defaultScCode == ScriptCode.Unknown)
            {
                i = 0;
                for (; i < length; i++)
                {
                    var scCodes1 = UnicodeTables.GetScriptCodes(scExts[i]);
                    if (scCodes1 != null)
                    {
                        if (sideways && (cpFlags[i] & CP.Sideways) != 0)
                            continue;
                        if (ContainsScript(ScriptCode.Hani, scCodes1))
                        {
                            defaultScCode = ScriptCode.Hani;
                            break;
                        }
                        if (ContainsScript(ScriptCode.Deva, scCodes1))
                        {
                            defaultScCode = ScriptCode.Deva;
                            break;
                        }
                        defaultScCode = scCodes1[0];
                        break;
                    }
                }

                if (defaultScCode == ScriptCode.Unknown)
                    defaultScCode = ScriptCode.Latn;
            }

            // Second pass, grapheme by grapheme: i sits at a grapheme start when the switch runs,
            // and the inner loop copies that start's script to each following code point without
            // the GraphemeStart flag. For example, a base letter of script X followed by two marks
            // gives all three the code X.
            i = 0;
            while (i < length)
            {
                var scCode = scCodes[i];
                var lang = fmts[i].Language;

                switch (scCode)
                {
                    case ScriptCode.Inherited:
                    case ScriptCode.Common:
                    case ScriptCode.Unknown:
                        scCode = ResolveScriptCode(i, lang);
                        scCodes[i] = scCode;
                        break;
                }

                i++;

                for (; i < length && (cpFlags[i] & CP.GraphemeStart) == 0; i++)
                {
                    scCodes[i] = scCode;
                }
            }

            // Picks a script for an ambiguous code point with ever wider searches, returning at
            // the first hit. It tries the rest of its grapheme, the left neighbour if no break
            // flag separates them, text to the right up to a break, those two again without the
            // break limit, its own script extensions, and finally a fallback. Every neighbour step
            // also stops at a change of Language and, in vertical layout, of sideways state, so a
            // script never crosses those boundaries.
            ScriptCode ResolveScriptCode(int index, Language lang)
            {
                bool emSideways = sideways && (cpFlags[index] & CP.Sideways) != 0;

                // A specific script later in the same grapheme wins, e.g. a Common code point
                // whose grapheme also holds a Greek code point takes Greek.
                for (int j = index + 1; j < length; j++)
                {
                    if ((cpFlags[j] & CP.GraphemeStart) != 0)
                        break;
                    var sc = scCodes[j];
                    switch (sc)
                    {
                        case ScriptCode.Inherited:
                        case ScriptCode.Common:
                            continue;
                    }
                    if (sc != ScriptCode.Unknown)
                        return sc;
                }

                // The left neighbour was resolved earlier in the main loop, so its entry already
                // holds a concrete code. It is used only when no CanBreak or MustBreak flag sits
                // on it and both Language and sideways state match.
                if (index > 0 &&
                    (cpFlags[index - 1] & (CP.CanBreak | CP.MustBreak)) == 0 &&
                    fmts[index - 1].Language == lang
                )
                {
                    bool sideways1 = sideways && (cpFlags[index - 1] & CP.Sideways) != 0;

                    if (sideways1 == emSideways)
                        return scCodes[index - 1];
                }

                // Scans right while the code point before each step carries no break flag and
                // Language matches. Common and Inherited entries are passed over, and Unknown ones
                // neither end the scan nor count.
                for (int j = index + 1; j < length &&
                    (cpFlags[j - 1] & (CP.CanBreak | CP.MustBreak)) == 0 &&
                    fmts[j].Language == lang;
                    j++)
                {
                    // In vertical layout the scan ends at the first code point whose sideways
                    // state differs from the one being resolved.
                    if (sideways)
                    {
                        bool sideways1 = (cpFlags[j] & CP.Sideways) != 0;
                        if (sideways1 != emSideways)
                            break;
                    }
                    var sc = scCodes[j];
                    switch (sc)
                    {
                        case ScriptCode.Inherited:
                        case ScriptCode.Common:
                            continue;
                    }
                    if (sc != ScriptCode.Unknown)
                        return sc;
                }

                // From here on break flags are ignored: same-language neighbours on either side
                // are tried again.
                if (index > 0 && fmts[index - 1].Language == lang)
                {
                    bool sideways1 = sideways && (cpFlags[index - 1] & CP.Sideways) != 0;

                    if (sideways1 == emSideways)
                        return scCodes[index - 1];
                }

                for (int j = index + 1; j < length && fmts[j].Language == lang; j++)
                {
                    if (sideways)
                    {
                        bool sideways1 = (cpFlags[j] & CP.Sideways) != 0;
                        if (sideways1 != emSideways)
                            break;
                    }
                    var sc = scCodes[j];
                    switch (sc)
                    {
                        case ScriptCode.Inherited:
                        case ScriptCode.Common:
                            continue;
                    }
                    if (sc != ScriptCode.Unknown)
                        return sc;
                }

                // Nothing nearby decided it: use the code point's own script extensions, with the
                // same Hani, Deva, first-entry preference as the fallback search.
                var scCodes2 = UnicodeTables.GetScriptCodes(scExts[index]);
                if (scCodes2 != null)
                {
                    if (ContainsScript(ScriptCode.Hani, scCodes2))
                        return ScriptCode.Hani;
                    if (ContainsScript(ScriptCode.Deva, scCodes2))
                        return ScriptCode.Deva;
                    return scCodes2[0];
                }

                // Last resort: sideways code points in vertical layout get Latn, all others the
                // fallback from the first pass.
                return emSideways ? ScriptCode.Latn : defaultScCode;
            }
        }

        /// <summary>
        /// Linear membership test over an extension list; an empty list gives false.
        /// </summary>
        private static bool ContainsScript(ScriptCode a, ScriptCode[] b)
        {
            for (int i = 0; i < b.Length; i++)
            {
                if (b[i] == a)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Overwrites every entry below codePointCount with the tag for its script code; the flag
        /// passed along is the UseOldScriptTags setting, whose backing field is NeedsBidi.
        /// </summary>
        private void ResolveScriptTags()
        {
            var scTags = scriptTags;
            var scCodes = scriptCodes;
            int count = codePointCount;
            bool useOldST = NeedsBidi;

            for (int i = 0; i < count; i++)
            {
                scTags[i] = UnicodeTables.GetScriptTag(scCodes[i], useOldST);
            }
        }

        /// <summary>
        /// Lays per-code-point script choices from the formats over the tags from
        /// ResolveScriptTags: a format Script other than Unknown replaces the tag, and running
        /// ResolveScriptTags afterwards would overwrite every such choice. Any code point whose
        /// final tag is arab, whether resolved or taken from its format, gets the Arabic flag;
        /// flags are only added here, never cleared.
        /// </summary>
        private void ApplyFormatScripts()
        {
            int count = codePointCount;
            var fmts = formats;
            var scTags = scriptTags;
            var codePointFlags = this.codePointFlags;
            for (int i = 0; i < count; i++)
            {
                var scTag = fmts[i].Script;
                if (scTag != ScriptTag.Unknown)
                {
                    scTags[i] = scTag;
                }
                if (scTags[i] == ScriptTag.arab)
                {
                    codePointFlags[i] |= CP.Arabic;
                }
            }
        }

        /// <summary>
        /// Looks up the Unicode bidi class of each code point; the later bidi steps overwrite these
        /// classes in place.
        /// </summary>
        private void ComputeBidiClasses()
        {
            var bidiClasses = this.bidiClasses;
            var codePoints = this.codePoints;
            for (int count = codePointCount, i = 0; i < count; i++)
            {
                bidiClasses[i] = UnicodeTables.GetBidiClass(codePoints[i]);
            }
        }

        /// <summary>
        /// Splits the text at paragraph separators (class B) and computes explicit levels for each
        /// paragraph on its own. The last paragraph has no trailing separator, is handled after the
        /// loop and may be empty. Embedding controls are removed only after all paragraphs, because
        /// removal shifts every later index.
        /// </summary>
        private void ResolveParagraphs()
        {
            var bidiClasses = this.bidiClasses;
            int start = 0;
            int i = 0;

            byte rtl = baseRightToLeft ? (byte)1 : (byte)0;

            for (int count = codePointCount; i < count; i++)
            {
                if (bidiClasses[i] == BidiClass.B)
                {
                    // A false result means the fast path already gave final classes and levels, so
                    // explicit processing is skipped.
                    if (ResolveDirectionalRun(start, i))
                        ComputeExplicitLevels(start, i);
                    // The separator keeps the base level, 0 or 1; ComputeExplicitLevels never sees
                    // it because each range ends just before it.
                    bidiLevels[i] = rtl;

                    start = i + 1;
                }
            }
            if (ResolveDirectionalRun(start, i))
                ComputeExplicitLevels(start, i);

            RemoveEmbeddingControls();
        }
        /// <summary>
        /// Fast path for paragraphs whose direction cannot change: it returns true, leaving the
        /// data untouched, when any class that could start an opposite-direction or explicit run is
        /// present. Otherwise each code point except the listed controls becomes the base class, L
        /// or R, at base level 0 or 1, and false is returned. Example: with a left-to-right base,
        /// 'abc 123' holds none of the listed classes, so all seven code points become L at level
        /// 0.
        /// </summary>
        private bool ResolveDirectionalRun(int start, int limit)
        {
            var bidiClasses = this.bidiClasses;
            var levels = bidiLevels;

            if (!baseRightToLeft)
            {
                for (int i = start; i < limit; i++)
                {
                    switch (bidiClasses[i])
                    {
                        case BidiClass.AL:
                        case BidiClass.FSI:
                        case BidiClass.LRI:
                        case BidiClass.R:
                        case BidiClass.RLE:
                        case BidiClass.RLI:
                        case BidiClass.RLO:
                            return true;
                    }
                }

                for (int i = start; i < limit; i++)
                {
                    switch (bidiClasses[i])
                    {
                        case BidiClass.BN:
                        case BidiClass.LRE:
                        case BidiClass.LRO:
                        case BidiClass.PDF:
                            continue;
                    }
                    bidiClasses[i] = BidiClass.L;
                    levels[i] = 0;
                }
            }
            else
            {
                // Right-to-left base: L, EN, AN and the LRE, LRO, LRI, RLI and FSI controls force
                // full processing; otherwise everything but the skipped controls becomes R at
                // level 1.
                for (int i = start; i < limit; i++)
                {
                    switch (bidiClasses[i])
                    {
                        case BidiClass.AN:
                        case BidiClass.EN:
                        case BidiClass.FSI:
                        case BidiClass.L:
                        case BidiClass.LRE:
                        case BidiClass.LRI:
                        case BidiClass.LRO:
                        case BidiClass.RLI:
                            return true;
                    }
                }

                for (int i = start; i < limit; i++)
                {
                    switch (bidiClasses[i])
                    {
                        case BidiClass.BN:
                        case BidiClass.PDF:
                        case BidiClass.RLE:
                        case BidiClass.RLO:
                            continue;
                    }
                    bidiClasses[i] = BidiClass.R;
                    levels[i] = 1;
                }
            }
            return false;
        }

        /// <summary>
        /// Computes explicit levels over [start, limit) with a directional status stack in
        /// ShortBuffer. Each entry packs a level in its low 8 bits, 4096 for a left-to-right
        /// override, 8192 for a right-to-left override and 16384 (0x4000) for an entry pushed by an
        /// isolate initiator. nOverflow counts isolates that could not be pushed, nNeutralOver
        /// embeddings that could not be pushed, and nV2 pushed isolates still open. Levels above
        /// 125 are never pushed, and each push raises the level, so the stack holds at most 126 of
        /// its 127 entries.
        /// </summary>
        private void ComputeExplicitLevels(int start, int limit)
        {
            var bidiClasses = this.bidiClasses;
            var levels = bidiLevels;
            var dirStack = ShortBuffer;
            int nOverflow = 0;
            int nNeutralOver = 0;
            int nV2 = 0;
            int nTop = 1;

            // The bottom entry is the paragraph level with no override and no isolate flag; the
            // nTop >= 2 test keeps a PDF from popping it.
            dirStack[0] = (short)(baseRightToLeft ? 1 : 0);

            for (int i = start; i < limit; i++)
            {
                switch (bidiClasses[i])
                {
                    case BidiClass.RLE:
                    case BidiClass.LRE:
                    case BidiClass.RLO:
                    case BidiClass.LRO:
                        {
                            // Embeddings inside an overflowed isolate are ignored outright,
                            // without touching the embedding overflow count.
                            if (nOverflow != 0)
                                break;
                            // The next odd level is (l + 1 & 254) + 1 and the next even one (l &
                            // 254) + 2: from 0, RLE gives 1 and LRE 2; from 1, RLE gives 3 and LRE
                            // 2; from 2, RLE gives 3 and LRE 4.
                            int lastLevel = dirStack[nTop - 1] & 255;
                            int overrideFlag;
                            switch (bidiClasses[i])
                            {
                                case BidiClass.RLE:
                                    lastLevel = (lastLevel + 1 & 254) + 1;
                                    overrideFlag = 0;
                                    break;
                                case BidiClass.LRE:
                                    lastLevel = (lastLevel & 254) + 2;
                                    overrideFlag = 0;
                                    break;
                                case BidiClass.RLO:
                                    lastLevel = (lastLevel + 1 & 254) + 1;
                                    overrideFlag = 8192;
                                    break;
                                default:
                                    lastLevel = (lastLevel & 254) + 2;
                                    overrideFlag = 4096;
                                    break;
                            }
                            // Once an embedding has overflowed, every later one overflows too, so
                            // PDFs cancel overflows before they pop real entries.
                            if ((lastLevel <= 125 && nNeutralOver == 0))
                            {
                                dirStack[nTop] = (short)(lastLevel | overrideFlag);
                                nTop++;
                            }
                            else
                            {
                                nNeutralOver++;
                            }
                            break;
                        }
                    // A PDF first cancels an overflowed embedding; otherwise it pops only an
                    // embedding entry, never an isolate entry or the bottom entry.
                    case BidiClass.PDF:
                        {
                            if (nOverflow != 0)
                                break;
                            if (nNeutralOver > 0)
                                nNeutralOver--;
                            else if (nTop >= 2 && (dirStack[nTop - 1] & 0x4000) == 0)
                                nTop--;
                            break;
                        }
                    // The isolate initiator itself takes the enclosing level and, under an active
                    // override, that override's class; only then is the next odd level pushed with
                    // the 16384 flag.
                    case BidiClass.RLI:
                        {
                            int lastLevel = dirStack[nTop - 1];
                            int lastDir = lastLevel & 12288;
                            switch (lastDir)
                            {
                                case 4096:
                                    bidiClasses[i] = BidiClass.L;
                                    break;
                                case 8192:
                                    bidiClasses[i] = BidiClass.R;
                                    break;
                            }
                            lastLevel &= 255;
                            levels[i] = (byte)lastLevel;
                            lastLevel = (lastLevel + 1 & 254) + 1;
                            // An isolate that cannot be pushed is counted in nOverflow, which
                            // makes later embeddings and PDFs be ignored until its PDI.
                            if ((lastLevel <= 125 && nOverflow == 0 && nNeutralOver == 0))
                            {
                                nV2++;
                                dirStack[nTop] = (short)(16384 | lastLevel);
                                nTop++;
                            }
                            else
                                nOverflow++;
                            break;
                        }
                    // Same as RLI, except that the pushed level is the next even one.
                    case BidiClass.LRI:
                        {
                            int lastLevel = dirStack[nTop - 1];
                            int lastDir = lastLevel & 12288;
                            switch (lastDir)
                            {
                                case 4096:
                                    bidiClasses[i] = BidiClass.L;
                                    break;
                                case 8192:
                                    bidiClasses[i] = BidiClass.R;
                                    break;
                            }
                            lastLevel &= 255;
                            levels[i] = (byte)lastLevel;
                            lastLevel = (lastLevel & 254) + 2;
                            if ((lastLevel <= 125 && nOverflow == 0 && nNeutralOver == 0))
                            {
                                nV2++;
                                dirStack[nTop] = (short)(16384 | lastLevel);
                                nTop++;
                            }
                            else
                                nOverflow++;
                            break;
                        }
                    case BidiClass.FSI:
                        {
                            int lastLevel = dirStack[nTop - 1];
                            int lastDir = lastLevel & 12288;
                            switch (lastDir)
                            {
                                case 4096:
                                    bidiClasses[i] = BidiClass.L;
                                    break;
                                case 8192:
                                    bidiClasses[i] = BidiClass.R;
                                    break;
                            }
                            lastLevel &= 255;
                            levels[i] = (byte)lastLevel;

                            // FSI takes its direction from the first strong class after it up to
                            // the paragraph end, skipping nested isolates; with no strong class it
                            // gets the even, left-to-right level.
                            if (FirstStrongIsRtl(i + 1, limit))
                                lastLevel = (lastLevel + 1 & 254) + 1;
                            else
                                lastLevel = (lastLevel & 254) + 2;
                            if ((lastLevel <= 125 && nOverflow == 0 && nNeutralOver == 0))
                            {
                                nV2++;
                                dirStack[nTop] = (short)(16384 | lastLevel);
                                nTop++;
                            }
                            else
                                nOverflow++;
                            break;
                        }
                    // A PDI first closes an overflowed isolate if there is one. Otherwise, if a
                    // pushed isolate is open, it cancels embedding overflow and pops down to and
                    // including the nearest isolate entry; an unmatched PDI leaves the stack
                    // alone. Either way the PDI then takes the level and override of the new top.
                    case BidiClass.PDI:
                        {
                            if (nOverflow > 0)
                                nOverflow--;
                            else if (nV2 > 0)
                            {
                                nNeutralOver = 0;
                                // nTop now indexes the top entry, and the loop stops on the
                                // isolate entry with nTop equal to its index, so that entry is
                                // dropped too. Example: stack [0, 2 isolate, 3] with nTop 3 goes
                                // back to [0] with nTop 1.
                                nTop--;
                                while ((dirStack[nTop] & 0x4000) == 0)
                                    nTop--;
                                nV2--;
                            }
                            int lastLevel = dirStack[nTop - 1];
                            levels[i] = (byte)(lastLevel & 255);
                            int lastDir = lastLevel & 12288;
                            switch (lastDir)
                            {
                                case 4096:
                                    bidiClasses[i] = BidiClass.L;
                                    break;
                                case 8192:
                                    bidiClasses[i] = BidiClass.R;
                                    break;
                            }
                            break;
                        }
                    // All other classes take the top entry's level and override class. BN gets
                    // neither, and the embedding controls above get no level either;
                    // RemoveEmbeddingControls later drops those controls.
                    default:
                        if (bidiClasses[i] != BidiClass.BN)
                        {
                            int lastLevel = dirStack[nTop - 1];
                            levels[i] = (byte)(lastLevel & 255);
                            switch (lastLevel & 12288)
                            {
                                case 4096:
                                    bidiClasses[i] = BidiClass.L;
                                    break;
                                case 8192:
                                    bidiClasses[i] = BidiClass.R;
                                    break;
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Returns true when the first strong class in [start, limit) outside nested isolates is
        /// AL, R or RLO. It returns false for L or LRO, for a PDI at the outer level, which ends
        /// the FSI's own isolate, or when none is found. nestingLevel counts isolate initiators
        /// minus PDIs, so anything inside a nested isolate is passed over. Example: the classes LRI
        /// L PDI R give true, since the L sits inside the nested isolate.
        /// </summary>
        private bool FirstStrongIsRtl(int start, int limit)
        {
            var bidiClasses = this.bidiClasses;

            int nestingLevel = 0;
            for (int i = start; i < limit; i++)
            {
                var bidiClass = bidiClasses[i];
                if (nestingLevel == 0)
                {
                    switch (bidiClass)
                    {
                        case BidiClass.LRE:
                        case BidiClass.NSM:
                        case BidiClass.ON:
                        case BidiClass.PDF:
                        case BidiClass.RLE:
                            continue;
                        case BidiClass.L:
                        case BidiClass.LRO:
                        case BidiClass.PDI:
                            return false;
                        case BidiClass.AL:
                        case BidiClass.R:
                        case BidiClass.RLO:
                            return true;
                        case BidiClass.FSI:
                        case BidiClass.LRI:
                        case BidiClass.RLI:
                            nestingLevel++;
                            continue;
                    }
                }
                // Classes not handled at the outer level, such as EN or WS, fall through here and
                // are passed over.
                switch (bidiClass)
                {
                    case BidiClass.PDI:
                        nestingLevel--;
                        continue;
                    case BidiClass.FSI:
                    case BidiClass.LRI:
                    case BidiClass.RLI:
                        nestingLevel++;
                        continue;
                }
            }
            return false;
        }

        /// <summary>
        /// Compacts the per-code-point arrays in one forward pass, dropping LRE, LRO, PDF, RLE and
        /// RLO, and each BN for which IsInvisibleBreakChar is false. Because dst never passes src,
        /// each read at src, the IsInvisibleBreakChar check included, still sees original data.
        /// codePointCount ends as the number kept; e.g. 'a RLE b PDF' leaves 'a b' and a count of
        /// 2.
        /// </summary>
        private void RemoveEmbeddingControls()
        {
            var bidiClasses = this.bidiClasses;
            var levels = bidiLevels;
            var codePoints = this.codePoints;
            var generalCategories = this.generalCategories;
            var codePointFlags = this.codePointFlags;
            var formats = this.formats;
            var inlines = Inlines2;

            int src = 0;
            int dst = 0;
            while (src < codePointCount)
            {
                var bidiClass = bidiClasses[src];
                bool remove;
                switch (bidiClass)
                {
                    case BidiClass.BN:
                        remove = !IsInvisibleBreakChar(src);
                        break;
                    case BidiClass.LRE:
                    case BidiClass.LRO:
                    case BidiClass.PDF:
                    case BidiClass.RLE:
                    case BidiClass.RLO:
                        remove = true;
                        break;
                    default:
                        remove = false;
                        break;
                }

                if (remove)
                {
                    src++;
                    // Inlines are visited from last to first: those after dst move back one place,
                    // and the first one at or before dst gets OnCodePointShift(dst) and ends the
                    // walk. The walk is therefore correct only if Inlines is ordered by
                    // CodePointIndex.
                    for (int i = inlines.Count - 1; i >= 0; i--)
                    {
                        var inln = inlines[i];
                        int cpIndex = inln.CodePointIndex;
                        if (cpIndex > dst)
                        {
                            inln.CodePointIndex = cpIndex - 1;
                        }
                        else
                        {
                            inln.OnCodePointShift(dst);
                            break;
                        }
                    }
                }
                else
                {
                    // Copying is needed only once something has been removed; until then src
                    // equals dst and the data is already in place.
                    if (src != dst)
                    {
                        codePoints[dst] = codePoints[src];
                        generalCategories[dst] = generalCategories[src];
                        codePointFlags[dst] = codePointFlags[src];
                        formats[dst] = formats[src];
                        bidiClasses[dst] = bidiClasses[src];
                        levels[dst] = levels[src];
                    }

                    src++;
                    dst++;
                }
            }

            codePointCount = dst;
        }

        /// <summary>
        /// Resolves every isolating run sequence of every paragraph, with the bit array in
        /// ClusterIndices marking code points already covered. ResolveLevelRun sets those bits for
        /// the sequence it handles. The first call therefore covers the sequence from the paragraph
        /// start, and later calls begin only at uncovered positions, such as the content of an
        /// isolate or the next level run. Paragraph separators are never part of a sequence and
        /// keep their level from ResolveParagraphs; empty paragraphs are skipped.
        /// </summary>
        private void ResolveBidiSegments()
        {
            var bidiClasses = this.bidiClasses;
            var bis = ClusterIndices;

            CoreUtilities.ClearBits(bis, codePointCount);

            int start = 0;

            int blim = 0;
            for (; blim < codePointCount; blim++)
            {
                if (bidiClasses[blim] == BidiClass.B)
                {
                    if (start < blim)
                    {
                        ResolveLevelRun(start, blim);

                        for (int i = start + 1; i < blim; i++)
                        {
                            if (!CoreUtilities.GetBit(bis, i))
                            {
                                ResolveLevelRun(i, blim);
                            }
                        }
                    }
                    start = blim + 1;
                }
            }

            // The last paragraph has no trailing separator and is handled after the loop in the
            // same way.
            if (start < blim)
            {
                ResolveLevelRun(start, blim);
                for (int i = start + 1; i < blim; i++)
                {
                    if (!CoreUtilities.GetBit(bis, i))
                    {
                        ResolveLevelRun(i, blim);
                    }
                }
            }
        }

        /// <summary>
        /// Resolves one isolating run sequence starting at start within a paragraph ending at
        /// limit. Members are marked as bits in ClusterWidths (bis0) and also in ClusterIndices
        /// (bis1) for the caller. Every later pass visits only member positions, so isolate content
        /// inside the range is skipped, and length ends as one past the last member. sor and eor
        /// use the higher of the run level and the neighbouring level, or the base level at a text
        /// edge: R when that is odd, L when even.
        /// </summary>
        private void ResolveLevelRun(int start, int limit)
        {
            var bidiClasses = this.bidiClasses;
            var levels = bidiLevels;
            var bis1 = ClusterIndices;
            int length = limit;
            var bis0 = ClusterWidths;

            CoreUtilities.ClearBitRange(bis0, start, length);

            BidiClass sor, t, eor;
            int level = levels[start];
            // Example: a run at level 2 after text at level 1 gives max 2, so sor is L; after text
            // at level 3 it gives 3, so sor is R.
            int prevLevel = (start > 0) ? levels[start - 1] : (baseRightToLeft ? 1 : 0);
            if (((byte)System.Math.Max(prevLevel, level) & 1) != 0)
                sor = BidiClass.R;
            else
                sor = BidiClass.L;

            int lim2 = length - 1;
            {
                int i;
                // Collects members: code points at the run level from start until the level
                // changes. An isolate initiator followed by higher-level content jumps to the
                // first PDI at the run level and carries on after it; without such a PDI the
                // sequence ends at the initiator.
                for (i = start; i <= lim2; i++)
                {
                    if (levels[i] != level)
                    {
                        length = i;
                        break;
                    }
                    else
                    {
                        // bis0 scopes the passes of this call, while bis1 tells
                        // ResolveBidiSegments that the position is done.
                        CoreUtilities.SetBit(bis0, i);
                        CoreUtilities.SetBit(bis1, i);
                        switch (bidiClasses[i])
                        {
                            case BidiClass.RLI:
                            case BidiClass.LRI:
                            case BidiClass.FSI:
                                if (i < lim2)
                                {
                                    if (levels[i + 1] > level)
                                    {
                                        length = i + 1;
                                        do
                                        {
                                            i++;
                                            if (bidiClasses[i] == BidiClass.PDI && levels[i] == level)
                                            {
                                                CoreUtilities.SetBit(bis0, i);
                                                CoreUtilities.SetBit(bis1, i);
                                                length = limit;
                                                break;
                                            }
                                        } while (i < lim2);
                                    }
                                }
                                break;
                        }
                    }
                }
            }

            {
                BidiClass t2 = BidiClass.L;
                // eor looks at the code point just after the sequence, or at the base level when
                // the sequence reaches the end of the text.
                prevLevel = (length < codePointCount) ? levels[length] : (baseRightToLeft ? 1 : 0);
                if (((byte)System.Math.Max(prevLevel, level) & 1) != 0)
                    t2 = BidiClass.R;

                eor = t2;
            }

            t = sor;

            // First weak pass: NSM takes the class of the previous member, sor at the start, or ON
            // after an isolate initiator or PDI. An EN whose nearest preceding strong member is
            // AL, with no R or L in between, becomes AN; e.g. AL EN gives AL AN.
            for (int i = start; i < length; i++)
            {
                if (CoreUtilities.GetBit(bis0, i))
                {
                    var cb = bidiClasses[i];
                    switch (cb)
                    {
                        case BidiClass.NSM:
                            switch (t)
                            {
                                case BidiClass.FSI:
                                case BidiClass.LRI:
                                case BidiClass.PDI:
                                case BidiClass.RLI:
                                    cb = BidiClass.ON;
                                    break;
                                default:
                                    cb = t;
                                    break;
                            }
                            bidiClasses[i] = cb;
                            break;
                    }
                    t = cb;

                    if (cb == BidiClass.EN)
                    {
                        for (int j = i - 1; j >= start; j--)
                        {
                            if (CoreUtilities.GetBit(bis0, j))
                            {
                                cb = bidiClasses[j];
                                if (cb == BidiClass.R || cb == BidiClass.L)
                                    break;
                                if (cb == BidiClass.AL)
                                {
                                    bidiClasses[i] = BidiClass.AN;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            // Second weak pass, where t is the previous member's class after its own change. AL
            // becomes R. ES between two ENs becomes EN, and CS between two ENs or two ANs takes
            // that class. ET next to a run of ENs becomes EN, and leftover ES, CS and ET become
            // ON. Example: '1,2' gives EN EN EN, while '1,,2' gives EN ON ON EN.
            t = sor;
            for (int i = start; i < length; i++)
            {
                if (CoreUtilities.GetBit(bis0, i))
                {
                    var cb = bidiClasses[i];
                    bool changed = false;
                    switch (cb)
                    {
                        case BidiClass.AL:
                            cb = BidiClass.R;
                            changed = true;
                            break;
                        case BidiClass.ES:
                            if (t == BidiClass.EN)
                            {
                                for (int j = i + 1; j < length; j++)
                                {
                                    if (CoreUtilities.GetBit(bis0, j))
                                    {
                                        if (bidiClasses[j] != BidiClass.EN)
                                            break;

                                        cb = BidiClass.EN;
                                        changed = true;
                                        break;
                                    }
                                }
                            }
                            if (!changed)
                            {
                                cb = BidiClass.ON;
                                changed = true;
                            }
                            break;
                        case BidiClass.CS:
                            if (t == BidiClass.EN || t == BidiClass.AN)
                            {
                                for (int j = i + 1; j < length; j++)
                                {
                                    if (CoreUtilities.GetBit(bis0, j))
                                    {
                                        if (bidiClasses[j] != t)
                                            break;

                                        cb = t;
                                        changed = true;
                                        break;
                                    }
                                }
                            }
                            if (!changed)
                            {
                                cb = BidiClass.ON;
                                changed = true;
                            }
                            break;
                        // An ET after EN becomes EN, and t then stays EN, so a whole run of ETs
                        // after a number follows it. Before a number, each ET looks ahead through
                        // further ETs to an EN, so '$$1' gives EN EN EN.
                        case BidiClass.ET:
                            if (t == BidiClass.EN)
                            {
                                cb = BidiClass.EN;
                                changed = true;
                                break;
                            }
                            else
                            {
                                for (int j = i + 1; j < length; j++)
                                {
                                    if (CoreUtilities.GetBit(bis0, j))
                                    {
                                        var t2 = bidiClasses[j];
                                        if (t2 == BidiClass.EN)
                                        {
                                            cb = BidiClass.EN;
                                            changed = true;
                                        }
                                        if (t2 != BidiClass.ET)
                                            break;
                                    }
                                }
                            }
                            if (!changed)
                            {
                                cb = BidiClass.ON;
                                changed = true;
                            }
                            break;
                        case BidiClass.EN:
                            break;
                    }
                    if (changed)
                    {
                        bidiClasses[i] = cb;
                    }
                    t = cb;
                }
            }

            // Third weak pass: an EN whose nearest preceding strong member, or sor, is L becomes
            // L. t follows only R and L here, so numbers do not reset it.
            t = sor;
            for (int i = start; i < length; i++)
            {
                if (CoreUtilities.GetBit(bis0, i))
                {
                    var cb = bidiClasses[i];
                    if (cb == BidiClass.R || cb == BidiClass.L)
                        t = cb;
                    else if (cb == BidiClass.EN && t == BidiClass.L)
                        bidiClasses[i] = BidiClass.L;
                }
            }

            // Pairs brackets among the members, then resolves each pair's class. E is the run's
            // embedding direction and O the opposite one, with EN and AN counting as R. A strong E
            // inside the pair makes both brackets E. Otherwise, if an O is inside, the brackets
            // take the first strong class found before the opening bracket, back to start, or sor
            // if there is none. With no strong class inside, the brackets stay as they are.
            BuildBracketPairs(start, length);

            var E = ((level & 1) != 0) ? BidiClass.R : BidiClass.L;
            var O = ((level & 1) == 0) ? BidiClass.R : BidiClass.L;

            for (int si = 0; si < RunList.Count; si++)
            {
                var bp = RunList[si];

                int p1 = bp.First;
                int p2 = bp.Second;
                bool foundBracketPair = false;
                bool int1 = false;

                // The inside scan keeps going after an O, since a later E still wins.
                for (int i = p1 + 1; i < p2; i++)
                {
                    if (CoreUtilities.GetBit(bis0, i))
                    {
                        var cb = bidiClasses[i];
                        if (cb == BidiClass.EN || cb == BidiClass.AN)
                            cb = BidiClass.R;
                        if (cb == E)
                        {
                            SetRunDirection(p1, length, E);
                            SetRunDirection(p2, length, E);
                            foundBracketPair = true;
                            break;
                        }
                        if (cb == O)
                        {
                            int1 = true;
                        }
                    }
                }

                if (!foundBracketPair && int1)
                {
                    // Pairs are handled in order of opening bracket, so an enclosing pair resolved
                    // earlier already reads as strong here. Example at an even level: R ( R )
                    // gives R brackets, L ( R ) gives L brackets.
                    for (int i = p1 - 1; i >= start; i--)
                    {
                        if (CoreUtilities.GetBit(bis0, i))
                        {
                            var cb = bidiClasses[i];
                            if (cb == BidiClass.EN || cb == BidiClass.AN)
                                cb = BidiClass.R;
                            if (cb == O || cb == E)
                            {
                                SetRunDirection(p1, length, cb);
                                SetRunDirection(p2, length, cb);
                                foundBracketPair = true;
                                break;
                            }
                        }
                    }
                    if (!foundBracketPair)
                    {
                        SetRunDirection(p1, length, sor);
                        SetRunDirection(p2, length, sor);
                    }
                }
            }

            // Neutral pass: each span of non-strong members, with EN and AN again counting as R,
            // takes the direction shared by the strong classes on both sides, or E when they
            // differ; sor and eor stand in at the ends. Example at level 1: L WS L gives L for the
            // space, while L WS R gives R.
            t = sor;
            for (int i = start; i < length; i++)
            {
                if (CoreUtilities.GetBit(bis0, i))
                {
                    var cb = bidiClasses[i];
                    if (cb == BidiClass.EN || cb == BidiClass.AN)
                        cb = BidiClass.R;
                    if (cb == BidiClass.R || cb == BidiClass.L)
                    {
                        t = cb;
                        continue;
                    }
                    bool foundValidDir = false;
                    for (int j = i + 1; j < length; j++)
                    {
                        if (CoreUtilities.GetBit(bis0, j))
                        {
                            var ct = bidiClasses[j];
                            if (ct == BidiClass.EN || ct == BidiClass.AN)
                                ct = BidiClass.R;
                            if (ct == BidiClass.R || ct == BidiClass.L)
                            {
                                // t becomes E on a mismatch before the fill; afterwards it holds
                                // the new strong class and i jumps to j.
                                if (ct != t)
                                    t = E;
                                for (int k = i; k < j; k++)
                                {
                                    if (CoreUtilities.GetBit(bis0, k))
                                    {
                                        bidiClasses[k] = t;
                                    }
                                }
                                t = ct;
                                foundValidDir = true;
                                i = j;
                                break;
                            }
                        }
                    }
                    // No strong member follows: the trailing neutrals are compared against eor,
                    // and the pass ends.
                    if (!foundValidDir)
                    {
                        if (eor != t)
                            t = E;
                        for (int j = i; j < length; j++)
                        {
                            if (CoreUtilities.GetBit(bis0, j))
                            {
                                bidiClasses[j] = t;
                            }
                        }
                        break;
                    }
                }
            }

            // Implicit levels: at an even level R rises by one and EN or AN by two; at an odd
            // level L, EN and AN rise by one. Example: an EN at level 0 ends at 2, and an L at
            // level 1 ends at 2.
            var isEvenLevel = (level & 1) == 0;
            for (int i = start; i < length; i++)
            {
                if (CoreUtilities.GetBit(bis0, i))
                {
                    var cb = bidiClasses[i];
                    if (isEvenLevel)
                    {
                        if (cb == BidiClass.R)
                            levels[i]++;
                        else if (cb == BidiClass.EN || cb == BidiClass.AN)
                            levels[i] += 2;
                    }
                    else
                    {
                        if (cb == BidiClass.L || cb == BidiClass.EN || cb == BidiClass.AN)
                            levels[i]++;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the bracket at start to newClass and gives the same class to the members right
        /// after it for as long as UnicodeTables.IsStrongBidiMark holds for their code points. The
        /// first member for which it fails ends the walk, and non-members in between are skipped.
        /// </summary>
        private void SetRunDirection(int start, int limit, BidiClass newClass)
        {
            var codePoints = this.codePoints;
            var bis0 = ClusterWidths;
            var bidiClasses = this.bidiClasses;
            bidiClasses[start] = newClass;
            for (int i = start + 1; i < limit; i++)
            {
                if (CoreUtilities.GetBit(bis0, i))
                {
                    var gc = codePoints[i];
                    if (!UnicodeTables.IsStrongBidiMark(gc))
                        break;
                    bidiClasses[i] = newClass;
                }
            }
        }

        /// <summary>
        /// Finds bracket pairs among the members in [start, limit) with a stack in RunArray and
        /// writes them to RunList. GetBracketPair is positive for an opening bracket and negative
        /// for a closing one. For an opener, Start stores that value, which is matched against a
        /// closing code point or its canonical bracket, and End stores the opener's position.
        /// </summary>
        private void BuildBracketPairs(int start, int limit)
        {
            var stack = RunArray;
            var ope = RunList;
            uint[] bis0 = ClusterWidths;
            int[] codePoints = this.codePoints;

            int count = 0;
            // RunList is cleared on each call, so it holds only this sequence's pairs.
            ope.Clear();
            for (int i = start; i < limit; i++)
            {
                if (CoreUtilities.GetBit(bis0, i))
                {
                    var gc = codePoints[i];
                    int pairValue = UnicodeTables.GetBracketPair(gc);
                    if (pairValue > 0) //open
                    {
                        // The stack holds 63 entries, the size of RunArray; a 64th open opener
                        // stops the search, and only the pairs found so far are kept.
                        if (count >= 63)
                            break;

                        stack[count] = new BracketEntry() { Start = pairValue, End = i };
                        count++;
                        continue;
                    }
                    if (pairValue < 0) //close
                    {
                        // The search runs from the top, so the nearest matching opener pairs, and
                        // the openers above it are dropped; e.g. '( [ )' pairs the parentheses and
                        // drops '['. A closer with no match is ignored.
                        for (int j = count - 1; j >= 0; j--)
                        {
                            var cookie = stack[j];

                            if (cookie.Start == gc || cookie.Start == UnicodeTables.GetCanonicalBracket(gc))
                            {
                                ope.Add(new BracketPair2() { First = cookie.End, Second = i });
                                count = j;
                                break;
                            }
                        }
                    }
                }
            }

            // Pairs are recorded in order of their closing brackets; sorting by opener lets
            // ResolveLevelRun handle enclosing pairs before the ones inside them.
            ope.Sort(CompareByStart);
        }

        /// <summary>
        /// Ascending by opening position; positions are array indices, so the subtraction cannot
        /// overflow.
        /// </summary>
        private static int CompareByStart(BracketPair2 a, BracketPair2 b)
        {
            return a.First - b.First;
        }

        /// <summary>
        /// Uses a resolution of 72.
        /// </summary>
        [Obsolete("Instead, use the constructor with explicit 'resolution' parameter, or the GcGraphics.CreateTextLayout() method.")]
        public TextLayout() : this(72) { }

        /// <summary>
        /// Sets of int values, each created empty with the layout; readonly keeps the same set
        /// instances for its whole lifetime.
        /// </summary>
        private readonly HashSet<int> openingPunctuation = new HashSet<int>();
        private readonly HashSet<int> closingPunctuation = new HashSet<int>();
        private readonly HashSet<int> finalGlyphs = new HashSet<int>();
        private readonly HashSet<int> initialGlyphs = new HashSet<int>();
        private readonly HashSet<int> hangingChars = new HashSet<int>();

        /// <summary>
        /// Character codes stored as ints, starting as the ellipsis and the hyphen-minus.
        /// </summary>
        private int alignOffset = '…';
        private int SoftHyphenGlyph = '-';
        private float baselineFactor = 1f;
        private float FontScale = 1f;
        private float justifiedShrinkValue = .2f;
        private float expansionLimit = 2.5f;
        private float compressionLimit = 0.3f;
        private bool startsParagraph = true;
        private bool endsParagraph = true;
        private bool autoBreak = true;

        /// <summary>
        /// Allocates the scratch buffers of the bidi steps: ShortBuffer is the 127-entry level
        /// stack of ComputeExplicitLevels, RunArray the 63-entry bracket stack of
        /// BuildBracketPairs, and RunList its pair list. GlyphScale and Resolution both start from
        /// resolution, and the Resolution setter clamps the value and derives the tolerance.
        /// </summary>
        public TextLayout(float resolution)
        {
            DefaultFormat2 = new TextFormat();
            Inlines2 = new List<Inline>();
            inlineObjects = new List<InlineObject>();
            anchoredObjects = new List<AnchoredObject>();
            ShortBuffer = new short[127];
            RunArray = new BracketEntry[63];
            RunList = new List<BracketPair2>();
            lines = new List<TextLine>();
            GlyphScale = resolution;
            Resolution = resolution;
        }
        /// <summary>
        /// Returns the layout's own list, so inlines added by callers are the same objects
        /// RemoveEmbeddingControls reindexes.
        /// </summary>
        public List<Inline> Inlines => Inlines2;
        /// <summary>
        /// Values below 2.5e-05 are raised to it. Only a real change updates Dpi and RightIndent,
        /// which is 0.0001 of the resolution; e.g. 72 gives 0.0072, and ResolutionTolerance returns
        /// it.
        /// </summary>
        public float Resolution
        {
            get => Dpi;
            set
            {
                value = System.Math.Max(2.5e-05f, value);
                if (Dpi != value)
                {
                    Dpi = value;
                    RightIndent = value * 0.0001f;
                }
            }
        }

        internal float ResolutionTolerance => RightIndent;

        /// <summary>
        /// baseRightToLeft is the base direction read by the bidi steps: it sets the paragraph
        /// level, the level of separators and sor or eor at the text edges.
        /// </summary>
        public bool RightToLeft { get => baseRightToLeft; set => baseRightToLeft = value; }
        public bool RotateSidewaysCounterclockwise { get => IsVertical; set => IsVertical = value; }
        public FlowDirection FlowDirection { get => flowDirection; set => flowDirection = value; }
        public ParagraphAlignment ParagraphAlignment { get => ParagraphAlign; set => ParagraphAlign = value; }
        public TextAlignment TextAlignment { get => textAlignment; set => textAlignment = value; }
        /// <summary>
        /// The getter always returns true, and the setter discards its value.
        /// </summary>
        [Obsolete("This property is not used anymore. It is always equal to true.")]
        public bool AlignmentDelayToSplit { get => true; set { } }
        public TextFormat DefaultFormat => DefaultFormat2;
        public FontCollection FontCollection { get => fontCollection; set => fontCollection = value; }
        /// <summary>
        /// RestrictedFontLookup, UseEmbeddableFonts and UseOldScriptTags store into HasTabs,
        /// HasInlineObjects and NeedsBidi; ResolveScriptTags reads NeedsBidi as its old-tags
        /// switch.
        /// </summary>
        public bool RestrictedFontLookup { get => HasTabs; set => HasTabs = value; }
        public FontFallbackScope FontFallbackScope { get => FallbackScope; set => FallbackScope = value; }
        public bool UseEmbeddableFonts { get => HasInlineObjects; set => HasInlineObjects = value; }
        public bool SuppressShaping { get => suppressShaping; set => suppressShaping = value; }
        public bool UseOldScriptTags { get => NeedsBidi; set => NeedsBidi = value; }
        /// <summary>
        /// Clamped to [0.001, 1000]; e.g. 0 becomes 0.001 and 5000 becomes 1000.
        /// </summary>
        public float FontScaleFactor
        {
            get => FontScale;
            set => FontScale = System.Math.Max(0.001f, System.Math.Min(1000.0f, value));
        }
        /// <summary>
        /// Clamped to [0, 1] and stored in OffsetX2; e.g. -0.5 becomes 0 and 1.5 becomes 1.
        /// </summary>
        public float MaxLastLineOverflowFactor
        {
            get => OffsetX2;
            set => OffsetX2 = System.Math.Max(0f, System.Math.Min(1.0f, value));
        }

        public float? MaxWidth { get => maxWidth; set => maxWidth = value; }
    }
}
