/*
 * Computes per-code-point Unicode properties for text layout: general categories, grapheme and
 * word boundaries, East Asian width, vertical orientation, line-break classes, break opportunities
 * and script codes. The results go into parallel arrays, each indexed by code point and read only
 * below codePointCount. ComputeCodePointFlags seeds each entry with GetCodePointFlags and clears
 * GraphemeStart or WordStart where neighbouring code points must stay together. ComputeLineBreaks
 * later ORs CanBreak or MustBreak onto the entry before each break. Order matters:
 * ResolveAmbiguousLineBreakingClasses reads width bits and general categories, ComputeLineBreaks
 * reads the InlineObject bits, and IsInvisibleBreakChar reads the break bits. Scripts come from
 * Unicode tables unless shaping is suppressed, and AssignScriptCodes then overrides them with each
 * format's explicit script.
 */
using GrapeCity.Documents.Text;
using GrapeCity.Documents.OpenType;
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Text
{
    public partial class TextLayout
    {
        const int ByteMask = 255;
        const int Mask4096 = 4096;
        const int Mask8192 = 8192;
        const int Mask12288 = 12288;
        const int Mask16384 = 16384;

        //---------------------------------------------------

        readonly short[] ShortBuffer;
        readonly List<BracketPair2> RunList;
        readonly BracketEntry[] RunArray;

        //---------------------------------------------------

        int[] codePoints;
        /// <summary>
        /// Holds one format per code point, parallel to codePoints; AssignScriptCodes reads the
        /// Script of each entry.
        /// </summary>
        TextFormat[] formats;

        //---------------------------------------------------

        BidiClass[] bidiClasses;

        //---------------------------------------------------

        byte[] bidiLevels;

        uint[] ClusterIndices;
        uint[] ClusterWidths;

        /// <summary>
        /// Filled by FillGeneralCategories; ResolveAmbiguousLineBreakingClasses reads it to turn SA
        /// code points into CM or AL.
        /// </summary>
        GeneralCategory[] generalCategories;

        /// <summary>
        /// Bit flags per code point: boundary bits from ComputeCodePointFlags, width bits completed
        /// by ResolveAmbiguousEastAsianWidths, and break bits that ComputeLineBreaks places on the
        /// code point before each break opportunity.
        /// </summary>
        CodePointFlags[] codePointFlags;

        /// <summary>
        /// Classes per code point, set by AssignLineBreakClasses, narrowed by
        /// ResolveAmbiguousLineBreakingClasses and consumed by ComputeLineBreaks.
        /// </summary>
        LineBreakingClass[] lineBreakClasses;

        /// <summary>
        /// AssignScripts fills codes and extensions from the tables, and AssignScriptCodes
        /// overrides codes where a format names a script; scriptTags is written here only in the
        /// suppressed-shaping branch of AssignScripts.
        /// </summary>
        ScriptCode[] scriptCodes;
        ScriptExtension[] scriptExtensions;
        ScriptTag[] scriptTags;

        //---------------------------------------------------

        GlyphInfo[] glyphs;
        GlyphRun[] glyphRuns;
        readonly List<TextLine> lines;

        /// <summary>
        /// Number of code points in use, and the bound of every loop here. ComputeCodePointFlags
        /// reads index 0 and ComputeLineBreaks reads indices 0 and count - 1 without a check, so
        /// both need at least one code point.
        /// </summary>
        int codePointCount;
        int ParagraphCount;
        int glyphCount;

        //---------------------------------------------------

        readonly TextFormat DefaultFormat2;

        List<TextFormat> FormatList;
        /// <summary>
        /// Inline items in text order; AssignLineBreakClasses walks the TextRun entries among them
        /// to apply per-format hyphen handling.
        /// </summary>
        readonly List<Inline> Inlines2;
        List<InlineObject> inlineObjects;
        List<AnchoredObject> anchoredObjects;

        //---------------------------------------------------

        FontCollection fontCollection;
        FontFallbackScope FallbackScope;
        /// <summary>
        /// When line breaking is not Unicode, EastAsianExcel selects which table of kept break
        /// classes AssignLineBreakClasses uses; any other value selects the alternate table.
        /// </summary>
        TextExtensionStrategy extensionStrategy;
        /// <summary>
        /// Unicode keeps the table classes as they are; any other value turns every class that the
        /// chosen table does not enable into AL.
        /// </summary>
        LineBreakingRules lineBreakingRules;
        /// <summary>
        /// Simplified switches ComputeCodePointFlags to the simplified table classes, and it then
        /// keeps only two no-break word rules.
        /// </summary>
        WordBoundaryRules wordBoundaryRules;

        //---------------------------------------------------

        float Dpi;
        float RightIndent;

        bool HasTabs;
        bool HasInlineObjects;
        bool NeedsBidi;
        bool NeedsScriptSegmentation;
        bool HasAnchoredObjects;
        bool IsFirstPass;
        bool HasTrimming;
        /// <summary>
        /// When set, AssignScripts marks every code point with an Unknown script instead of looking
        /// it up.
        /// </summary>
        bool suppressShaping;
        bool IsLayoutDirty;
        bool HasMissingGlyphs;
        bool ExtendLastRun;
        bool IsSingleLine;
        bool HasMaxLines;
        bool IsOverflowing;
        bool IsTrimmed;
        bool IsEmptyLayout;

        List<AnchorMark> SpanList;
        List<int> BreakOffsets;
        List<int> ClusterStarts;

        float? maxWidth;
        float? heightLimit;
        List<ObjectRect> objectRects;
        List<TabStop> tabStops;

        float? MinWidth;
        float? MaxWidth2;
        float? MinHeight;
        float? MaxHeight2;

        float BaselineOffset, LineSpacing, Leading, Trailing, Ascent, Descent, SpaceBefore, SpaceAfter;
        float boundsWidth, boundsHeight;

        FlowDirection flowDirection;
        ParagraphAlignment ParagraphAlign;
        TextAlignment textAlignment;

        int MaxLineCount;
        int LineLimit;
        int OverflowIndex;

        TrimmingGranularity TrimGranularity;
        TrimmingGranularity TrimGranularityFallback;
        /// <summary>
        /// IsInvisibleBreakChar treats a soft hyphen as an invisible break only under WordWrap.
        /// </summary>
        WrapMode WrapPolicy;

        //---------------------------------------------------

        float GlyphScale;
        float ClipWidth, ClipHeight;

        float OffsetX2, contentLeft, contentTop, contentWidth;
        float Margin, Spacing, Stretch, Tracking, Kerning;

        bool HasSoftHyphen, glyphsValid, IsTruncated, IsBidiResolved, IsFontFallbackUsed;
        bool baseRightToLeft;

        bool IsVertical;
        /// <summary>
        /// Read by ComputeCodePointFlags to decide whether the Sideways and UprightIfTransformed
        /// orientation bits are computed.
        /// </summary>
        bool isVertical;
        bool KeepAllWords;
        bool HasHyphenation;
        bool UseKinsoku;
        bool IsBreakingDisabled;

        //---------------------------------------------------

        void FillGeneralCategories()
        {
            // Looks up the general category of each code point into the parallel array;
            // ResolveAmbiguousLineBreakingClasses depends on it being filled first.
            int cpCount = this.codePointCount;
            int[] codePoints = this.codePoints;
            GeneralCategory[] generalCategories = this.generalCategories;

            for (int i = 0; i < cpCount; i++)
            {
                generalCategories[i] = UnicodeTables.GetGeneralCategory(codePoints[i]);
            }
        }

        /// <summary>
        /// Computes the flags of every code point in one forward pass. Each entry starts from
        /// GetCodePointFlags with GraphemeStart and WordStart set, and the pass clears those bits
        /// where the previous and current code points must stay together. Word rules use a sliding
        /// window: wordBreak0 and wordBreak1 are the classes before the current wordBreak2, and
        /// wordBreak3 looks ahead. Grapheme rules compare the previous and current IndicCategory.
        /// Entry 0 is handled before the loop and always keeps both start bits.
        /// </summary>
        void ComputeCodePointFlags()
        {
            var cpFlags = this.codePointFlags;
            var codePoints = this.codePoints;
            int cpCount = this.codePointCount;

            // Reads index 0 unconditionally, so the text must have at least one code point.
            int codePoint = codePoints[0];

            // Orientation bits are computed only for vertical layout; otherwise no code point gets
            // Sideways or UprightIfTransformed.
            bool useGlyphFlags = this.isVertical;
            bool useSimplifiedWordBreaks = wordBoundaryRules == WordBoundaryRules.Simplified;

            // True when the previous code point passes UnicodeTables.IsExtender, and stays set
            // across Extend code points; only the ZWJ grapheme rule reads it.
            bool afterPictographic = false;

            IndicCategory category1 = UnicodeTables.GetIndicCategory(codePoint);
            GraphemeBreakClass wordBreak2 = UnicodeTables.GetGraphemeBreakClass(codePoint, useSimplifiedWordBreaks);
            // Placeholder for the class before the text; it moves into wordBreak0 on the first
            // loop iteration.
            GraphemeBreakClass wordBreak1 = GraphemeBreakClass.Other;

            CodePointFlags flags = GetCodePointFlags(codePoint);

            InlineObject inlObj = null;
            // U+FFFC counts as an inline object only when GetInlineObjectAt returns one for that
            // index; a bare replacement character gets no InlineObject bit.
            if (UnicodeTables.IsObjectReplacementChar(codePoint))
            {
                inlObj = GetInlineObjectAt(0);
                if (inlObj != null)
                {
                    flags |= GrapeCity.Documents.Text.CodePointFlags.InlineObject;
                }
            }

            if (useGlyphFlags)
            {
                // An inline object takes its orientation from its SidewaysInVerticalText setting
                // instead of the table.
                if (inlObj == null)
                {
                    flags |= GetVerticalFlags(codePoint);
                }
                else if (inlObj.SidewaysInVerticalText)
                {
                    flags |= GrapeCity.Documents.Text.CodePointFlags.Sideways;
                }
            }
            cpFlags[0] = flags;

            // Counts consecutive regional indicators ending at the previous code point; an odd
            // count means the current indicator completes a pair. For RI RI RI the count is 1 at
            // the second indicator, which joins, and 2 at the third, which starts a new pair.
            int raRunLength = 0;

            for (int i = 1; i < cpCount; i++)
            {
                codePoint = codePoints[i];

                var category0 = category1;
                category1 = UnicodeTables.GetIndicCategory(codePoint);

                // Shifts the window, so wordBreak1 becomes the class of the previous code point
                // and wordBreak2 the class of the current one.
                var wordBreak0 = wordBreak1;
                wordBreak1 = wordBreak2;
                wordBreak2 = UnicodeTables.GetGraphemeBreakClass(codePoint, useSimplifiedWordBreaks);

                GraphemeBreakClass wordBreak3 = GraphemeBreakClass.Other;

                // Looks ahead to the first class that is not Extend, Format or ZWJ, for rules that
                // depend on the code point after the current one. In simplified mode wordBreak3
                // stays Other.
                if (!useSimplifiedWordBreaks)
                {
                    for (int j = i + 1; j < cpCount; j++)
                    {
                        wordBreak3 = UnicodeTables.GetGraphemeBreakClass(codePoints[j], false);

                        if (!IsInsertBreakClass(wordBreak3))
                        {
                            break;
                        }
                    }
                }

                // Fresh flags for the current code point, again with both start bits set until a
                // rule below clears them.
                flags = GetCodePointFlags(codePoint);

                inlObj = null;
                if (UnicodeTables.IsObjectReplacementChar(codePoint))
                {
                    inlObj = GetInlineObjectAt(i);
                    if (inlObj != null)
                    {
                        flags |= GrapeCity.Documents.Text.CodePointFlags.InlineObject;
                    }
                }

                if (category0 == IndicCategory.RegionalIndicator)
                {
                    raRunLength++;
                }
                else
                {
                    raRunLength = 0;
                }

                // A CR followed by LF never gets a word start between them.
                if (wordBreak1 == GraphemeBreakClass.CR && wordBreak2 == GraphemeBreakClass.LF)
                {
                    flags &= ~GrapeCity.Documents.Text.CodePointFlags.WordStart;	// Do not break between CR and LF ('\x0D' and '\x0A')
                }
                else if (!IsTransparentClass(wordBreak1) && !IsTransparentClass(wordBreak2))
                {
                    // Word rules apply only when neither neighbour is Newline, CR or LF, so a line
                    // end keeps word starts on both of its sides.
                    if (!useSimplifiedWordBreaks)
                    {
                        // A ZWJ followed by an IsExtender code point stays in one word, and so
                        // does a run of WSegSpace.
                        if ((wordBreak1 == GraphemeBreakClass.ZWJ && UnicodeTables.IsExtender(codePoint)) ||
                            (wordBreak1 == GraphemeBreakClass.WSegSpace && wordBreak2 == GraphemeBreakClass.WSegSpace))
                        {
                            flags &= ~GrapeCity.Documents.Text.CodePointFlags.WordStart;
                        }
                        else if (IsInsertBreakClass(wordBreak2))
                        {
                            // Extend, Format and ZWJ never start a word and are hidden from later
                            // rules: the window is rewound, so the next iteration compares against
                            // the class before them. For ALetter, Extend, ALetter the second
                            // letter sees ALetter as wordBreak1 and joins.
                            flags &= ~GrapeCity.Documents.Text.CodePointFlags.WordStart;
                            wordBreak2 = wordBreak1;
                            wordBreak1 = wordBreak0;
                        }
                        else if (IsIdeographicClass(wordBreak1) &&
                                 (IsIdeographicClass(wordBreak2) || wordBreak2 == GraphemeBreakClass.Numeric ||
                                  ((wordBreak2 == GraphemeBreakClass.MidLetter || IsNumericPrefixClass(wordBreak2)) && IsIdeographicClass(wordBreak3))))
                        {
                            // A letter (ALetter or HebrewLetter) joins a following letter or
                            // digit. It also joins MidLetter, MidNumLet or SingleQuote when a
                            // letter follows that punctuation.
                            flags &= ~GrapeCity.Documents.Text.CodePointFlags.WordStart;
                        }
                        else if (IsIdeographicClass(wordBreak0) &&
                                 (wordBreak1 == GraphemeBreakClass.MidLetter || IsNumericPrefixClass(wordBreak1)) &&
                                 IsIdeographicClass(wordBreak2))
                        {
                            // Completes the previous rule: the letter after the middle punctuation
                            // also joins, checked with wordBreak0 as the letter before it.
                            flags &= ~GrapeCity.Documents.Text.CodePointFlags.WordStart;
                        }
                        else if (wordBreak1 == GraphemeBreakClass.HebrewLetter &&
                                 (wordBreak2 == GraphemeBreakClass.SingleQuote ||
                                  (wordBreak2 == GraphemeBreakClass.DoubleQuote && wordBreak3 == GraphemeBreakClass.HebrewLetter)))
                        {
                            // HebrewLetter joins a following SingleQuote, and joins a DoubleQuote
                            // only when another HebrewLetter follows it.
                            flags &= ~GrapeCity.Documents.Text.CodePointFlags.WordStart;
                        }
                        else if (wordBreak0 == GraphemeBreakClass.HebrewLetter && wordBreak1 == GraphemeBreakClass.DoubleQuote && wordBreak2 == GraphemeBreakClass.HebrewLetter)
                        {
                            // The HebrewLetter after such a DoubleQuote joins as well.
                            flags &= ~GrapeCity.Documents.Text.CodePointFlags.WordStart;
                        }
                        else if (wordBreak1 == GraphemeBreakClass.Numeric &&
                                 (wordBreak2 == GraphemeBreakClass.Numeric || IsIdeographicClass(wordBreak2) ||
                                  ((wordBreak2 == GraphemeBreakClass.MidNum || IsNumericPrefixClass(wordBreak2)) && wordBreak3 == GraphemeBreakClass.Numeric)))
                        {
                            // A digit joins a following digit or letter. It also joins MidNum,
                            // MidNumLet or SingleQuote when another digit follows that
                            // punctuation.
                            flags &= ~GrapeCity.Documents.Text.CodePointFlags.WordStart;
                        }
                        else if (wordBreak0 == GraphemeBreakClass.Numeric &&
                                 (wordBreak1 == GraphemeBreakClass.MidNum || IsNumericPrefixClass(wordBreak1)) &&
                                 wordBreak2 == GraphemeBreakClass.Numeric)
                        {
                            // The digit after that middle punctuation joins too.
                            flags &= ~GrapeCity.Documents.Text.CodePointFlags.WordStart;
                        }
                        else if (wordBreak1 == GraphemeBreakClass.Katakana && wordBreak2 == GraphemeBreakClass.Katakana)
                        {
                            // Katakana runs form a single word.
                            flags &= ~GrapeCity.Documents.Text.CodePointFlags.WordStart;
                        }
                        else if (wordBreak2 == GraphemeBreakClass.ExtendNumLet &&
                                 (IsIdeographicClass(wordBreak1) || wordBreak1 == GraphemeBreakClass.Numeric ||
                                  wordBreak1 == GraphemeBreakClass.Katakana || wordBreak1 == GraphemeBreakClass.ExtendNumLet))
                        {
                            // ExtendNumLet joins a letter, digit, Katakana or another ExtendNumLet
                            // before it; the next rule joins a letter, digit or Katakana after it.
                            flags &= ~GrapeCity.Documents.Text.CodePointFlags.WordStart;
                        }
                        else if (wordBreak1 == GraphemeBreakClass.ExtendNumLet &&
                                 (IsIdeographicClass(wordBreak2) || wordBreak2 == GraphemeBreakClass.Numeric || wordBreak2 == GraphemeBreakClass.Katakana))
                        {
                            flags &= ~GrapeCity.Documents.Text.CodePointFlags.WordStart;
                        }
                        else if ((raRunLength & 1) != 0 && wordBreak2 == GraphemeBreakClass.RegionalIndicator)
                        {
                            // A regional indicator joins the previous one only when the run count
                            // is odd, so indicators pair up two by two.
                            flags &= ~GrapeCity.Documents.Text.CodePointFlags.WordStart;
                        }
                    }
                    else if (wordBreak1 == GraphemeBreakClass.ALetter && wordBreak2 == GraphemeBreakClass.ALetter ||
                        wordBreak1 == GraphemeBreakClass.WSegSpace && wordBreak2 == GraphemeBreakClass.WSegSpace)
                    {
                        // Simplified mode keeps only two rules: runs of ALetter and runs of
                        // WSegSpace stay whole, and every other pair keeps its word start.
                        flags &= ~GrapeCity.Documents.Text.CodePointFlags.WordStart;
                    }
                }

                bool joinGrapheme;
                // A CR followed by LF forms one grapheme. Any other pair touching CR, LF or
                // Control starts a new grapheme, and that check comes before the joining rules.
                if (category0 == IndicCategory.CR && category1 == IndicCategory.LF)
                {
                    joinGrapheme = true;
                }
                else if (category0 == IndicCategory.CR || category0 == IndicCategory.LF || category0 == IndicCategory.Control ||
                         category1 == IndicCategory.CR || category1 == IndicCategory.LF || category1 == IndicCategory.Control)
                {
                    joinGrapheme = false;
                }
                else if (category0 == IndicCategory.L &&
                         (category1 == IndicCategory.L || category1 == IndicCategory.V || category1 == IndicCategory.LV || category1 == IndicCategory.LVT))
                {
                    // Hangul parts join: L continues into L, V, LV or LVT; LV or V continues into
                    // V or T; LVT or T continues into T.
                    joinGrapheme = true;
                }
                else if ((category0 == IndicCategory.LV || category0 == IndicCategory.V) &&
                         (category1 == IndicCategory.V || category1 == IndicCategory.T))
                {
                    joinGrapheme = true;
                }
                else if ((category0 == IndicCategory.LVT || category0 == IndicCategory.T) && category1 == IndicCategory.T)
                {
                    joinGrapheme = true;
                }
                else
                {
                    // Extend, ZWJ and SpacingMark attach to whatever precedes them, and a Prepend
                    // attaches to what follows. An IsExtender code point after a ZWJ joins when
                    // afterPictographic was set, and regional indicators join in pairs.
                    joinGrapheme = category1 == IndicCategory.Extend || category1 == IndicCategory.ZWJ ||
                                   category1 == IndicCategory.SpacingMark || category0 == IndicCategory.Prepend ||
                                   (afterPictographic && category0 == IndicCategory.ZWJ && UnicodeTables.IsExtender(codePoint)) ||
                                   ((raRunLength & 1) != 0 && category1 == IndicCategory.RegionalIndicator);
                }

                if (joinGrapheme)
                {
                    // A joined code point is not a grapheme start and copies the orientation bits
                    // of its predecessor. A whole cluster is therefore rotated or kept upright
                    // together, instead of each code point using its own table value.
                    flags &= ~GrapeCity.Documents.Text.CodePointFlags.GraphemeStart;
                    if (useGlyphFlags)
                    {
                        flags |= cpFlags[i - 1] & (GrapeCity.Documents.Text.CodePointFlags.Sideways | GrapeCity.Documents.Text.CodePointFlags.UprightIfTransformed);
                    }
                }
                else if (useGlyphFlags)
                {
                    if (inlObj == null)
                    {
                        flags |= GetVerticalFlags(codePoint);
                    }
                    else if (inlObj.SidewaysInVerticalText)
                    {
                        flags |= GrapeCity.Documents.Text.CodePointFlags.Sideways;
                    }
                }

                // Lags one step: after iteration i it describes code point i - 1, or earlier
                // across Extend, which the ZWJ rule at i + 1 needs. For pictograph, ZWJ,
                // pictograph it becomes true at the ZWJ, and the third code point joins.
                if (UnicodeTables.IsExtender(codePoints[i - 1]))
                {
                    afterPictographic = true;
                }
                else if (category0 != IndicCategory.Extend)
                {
                    afterPictographic = false;
                }

                cpFlags[i] = flags;
            }
        }

        /// <summary>
        /// Newline, CR and LF; no word rule is evaluated when either side of a pair is one of
        /// these.
        /// </summary>
        static bool IsTransparentClass(GraphemeBreakClass value)
        {
            return value == GraphemeBreakClass.Newline || value == GraphemeBreakClass.CR || value == GraphemeBreakClass.LF;
        }

        /// <summary>
        /// Classes that attach to what precedes them; the word rules skip them when looking at
        /// neighbours.
        /// </summary>
        static bool IsInsertBreakClass(GraphemeBreakClass value)
        {
            return value == GraphemeBreakClass.Extend || value == GraphemeBreakClass.Format || value == GraphemeBreakClass.ZWJ;
        }

        /// <summary>
        /// True for ALetter and HebrewLetter; the word rules use it wherever any letter is allowed.
        /// </summary>
        static bool IsIdeographicClass(GraphemeBreakClass value)
        {
            return value == GraphemeBreakClass.ALetter || value == GraphemeBreakClass.HebrewLetter;
        }

        /// <summary>
        /// MidNumLet and SingleQuote, the classes accepted both between letters and between digits.
        /// </summary>
        static bool IsNumericPrefixClass(GraphemeBreakClass value)
        {
            return value == GraphemeBreakClass.MidNumLet || value == GraphemeBreakClass.SingleQuote;
        }

        /// <summary>
        /// Builds the base flags of one code point from table lookups alone, without neighbours.
        /// GraphemeStart and WordStart are set here, and ComputeCodePointFlags clears them where
        /// context joins code points.
        /// </summary>
        static CodePointFlags GetCodePointFlags(int codePoint)
        {
            CodePointFlags flags = GrapeCity.Documents.Text.CodePointFlags.GraphemeStart | GrapeCity.Documents.Text.CodePointFlags.WordStart;

            // Ideographic class values other than the five listed leave no width bits;
            // ResolveAmbiguousEastAsianWidths later assigns those from the neighbours.
            switch (UnicodeTables.GetIdeographicClass(codePoint))
            {
                case DashStyle2.Neutral:
                    flags |= GrapeCity.Documents.Text.CodePointFlags.NeutralWidth;
                    break;
                case DashStyle2.Fullwidth:
                case DashStyle2.Wide:
                    flags |= GrapeCity.Documents.Text.CodePointFlags.Wide;
                    break;
                case DashStyle2.Halfwidth:
                case DashStyle2.Narrow:
                    flags |= GrapeCity.Documents.Text.CodePointFlags.Narrow;
                    break;
            }

            // The remaining bits are independent checks, so one code point can carry several of
            // them.
            if (UnicodeTables.IsWhiteSpace(codePoint))
            {
                flags |= GrapeCity.Documents.Text.CodePointFlags.Whitespace;
            }
            if (UnicodeTables.IsNewlineOrSeparator(codePoint))
            {
                flags |= GrapeCity.Documents.Text.CodePointFlags.HiddenWhitespace;
            }
            if (UnicodeTables.IsTab(codePoint))
            {
                flags |= GrapeCity.Documents.Text.CodePointFlags.Tabulation;
            }
            if (UnicodeTables.IsLineSeparator(codePoint))
            {
                flags |= GrapeCity.Documents.Text.CodePointFlags.LineSeparator;
            }
            if (UnicodeTables.IsParagraphSeparator(codePoint))
            {
                flags |= GrapeCity.Documents.Text.CodePointFlags.KeepWithNext;
            }

            return flags;
        }

        /// <summary>
        /// Maps the table orientation to flags: Rotated gives Sideways, TransformedRotated gives
        /// Sideways plus UprightIfTransformed, and any other value gives no bits.
        /// </summary>
        static CodePointFlags GetVerticalFlags(int codePoint)
        {
            VerticalOrientation orientation = UnicodeTables.GetVerticalOrientation(codePoint);

            if (orientation == VerticalOrientation.Rotated)
            {
                return GrapeCity.Documents.Text.CodePointFlags.Sideways;
            }
            if (orientation == VerticalOrientation.TransformedRotated)
            {
                return GrapeCity.Documents.Text.CodePointFlags.Sideways | GrapeCity.Documents.Text.CodePointFlags.UprightIfTransformed;
            }
            return GrapeCity.Documents.Text.CodePointFlags.None;
        }

        /// <summary>
        /// Gives width bits to each code point that has none, in place and from left to right, so
        /// entries already resolved feed later ones. It first scans backwards past Wide code
        /// points: the first non-Wide predecessor supplies the width, or Wide if only Wide code
        /// points precede. Example: Wide, Wide, then an unresolved code point gives Wide. Neutral,
        /// unresolved, Narrow gives Narrow through the forward search.
        /// </summary>
        protected virtual void ResolveAmbiguousEastAsianWidths(CodePointFlags[] cpFlags, int length)
        {
            for (int i = 0; i < length; i++)
            {
                CodePointFlags width = cpFlags[i] & GrapeCity.Documents.Text.CodePointFlags.NeutralWidth;
                if (width == GrapeCity.Documents.Text.CodePointFlags.None)
                {
                    int j = i - 1;
                    width = GrapeCity.Documents.Text.CodePointFlags.NeutralWidth;
                    for (; j >= 0; j--)
                    {
                        width = cpFlags[j] & GrapeCity.Documents.Text.CodePointFlags.NeutralWidth;
                        if (width != GrapeCity.Documents.Text.CodePointFlags.Wide)
                        {
                            break;
                        }
                    }

                    // A Neutral predecessor, or no predecessor at i == 0, defers to the next code
                    // point that is neither unresolved nor Wide. If there is none, NeutralWidth
                    // stays; Neutral, unresolved, Wide, Wide ends as NeutralWidth.
                    if (width == GrapeCity.Documents.Text.CodePointFlags.NeutralWidth)
                    {
                        for (j = i + 1; j < length; j++)
                        {
                            CodePointFlags nextWidth = cpFlags[j] & GrapeCity.Documents.Text.CodePointFlags.NeutralWidth;
                            if (nextWidth == GrapeCity.Documents.Text.CodePointFlags.None || nextWidth == GrapeCity.Documents.Text.CodePointFlags.Wide)
                            {
                                continue;
                            }
                            width = nextWidth;
                            break;
                        }
                    }

                    cpFlags[i] |= width;
                }
            }
        }

        #region Line breaking

        /// <summary>
        /// Fills lineBreakClasses. Unicode rules take the table classes as they are. Other rules
        /// keep only the classes enabled in the chosen bool table and turn the rest, and every '|',
        /// into AL. Afterwards every '-' in a run whose format sets TreatHyphenMinusAsHyphen
        /// becomes BA.
        /// </summary>
        void AssignLineBreakClasses()
        {
            LineBreakingClass[] lbClasses = this.lineBreakClasses;
            int[] codePoints = this.codePoints;
            int cpCount = this.codePointCount;

            if (lineBreakingRules == LineBreakingRules.Unicode)
            {
                for (int i = 0; i < cpCount; i++)
                {
                    lbClasses[i] = UnicodeTables.GetLineBreakClass(codePoints[i]);
                }
            }
            else
            {
                bool[] resolved;
                if (extensionStrategy == TextExtensionStrategy.EastAsianExcel)
                {
                    resolved = UnicodeTables.GetEastAsianBreakClasses();
                }
                else
                {
                    resolved = UnicodeTables.GetAlternateBreakClasses();
                }

                for (int i = 0; i < cpCount; i++)
                {
                    int codePoint = codePoints[i];
                    if(codePoint == 0x7C /* '|' */)
                    {
                        lbClasses[i] = LineBreakingClass.AL;
                    }
                    else
                    {
                        var originalClass = UnicodeTables.GetLineBreakClass(codePoint);
                        // The bool table is indexed by the numeric class value; a class whose
                        // entry is false is treated as AL.
                        lbClasses[i] = resolved[(int)originalClass] ? originalClass : LineBreakingClass.AL;
                    }
                }
            }

            foreach (var inl in Inlines2)
            {
                if(inl is TextRun textRun)
                {
                    // A run without its own format uses the layout default format.
                    var textFormat = textRun.Format ?? this.DefaultFormat2;

                    int textIndex = textRun.CodePointCount;
                    // The do-while needs at least one code point, which the textIndex > 0 guard
                    // ensures. textIndex becomes the exclusive end of the run: a run at index 5
                    // with 3 code points scans indices 5, 6 and 7.
                    if (textFormat.TreatHyphenMinusAsHyphen && textIndex > 0)
                    {
                        int cpind = textRun.CodePointIndex;
                        textIndex += cpind;

                        do
                        {
                            if (codePoints[cpind] == 0x2D /* '-' */)
                            {
                                lbClasses[cpind] = LineBreakingClass.BA; // Force break after Hyphen
                            }
                            cpind ++;
                        }
                        while (cpind < textIndex);
                    }
                }
            }              
        }

        /// <summary>
        /// Replaces classes that ComputeLineBreaks has no rules for. AI becomes ID when the width
        /// bits are Wide and AL otherwise, CJ becomes NS, SA becomes CM for Mn or Mc and AL
        /// otherwise, and XX becomes AL. It must therefore run after width resolution and
        /// FillGeneralCategories.
        /// </summary>
        protected virtual void ResolveAmbiguousLineBreakingClasses(LineBreakingClass[] lbClasses, int length)
        {
            var flags = this.codePointFlags;
            for (int i = 0; i < length; i++)
            {
                LineBreakingClass originalClass = lbClasses[i];
                LineBreakingClass resolvedClass;

                switch (originalClass)
                {
                    case LineBreakingClass.AI:
                        resolvedClass = (flags[i] & GrapeCity.Documents.Text.CodePointFlags.NeutralWidth) == GrapeCity.Documents.Text.CodePointFlags.Wide ? LineBreakingClass.ID : LineBreakingClass.AL;
                        break;
                    case LineBreakingClass.CJ:
                        resolvedClass = LineBreakingClass.NS;
                        break;
                    case LineBreakingClass.SA:
                        var gc = generalCategories[i];
                        resolvedClass = (gc == GeneralCategory.Mn || gc == GeneralCategory.Mc) ? LineBreakingClass.CM : LineBreakingClass.AL;
                        break;
                    case LineBreakingClass.SG:
                        ErrorThrower.ThrowError24();
                        resolvedClass = originalClass;
                        break;
                    case LineBreakingClass.XX:
                        resolvedClass = LineBreakingClass.AL;
                        break;
                    default:
                        continue;   // resolvedClass == originalClass
                }

                lbClasses[i] = resolvedClass;
            }
        }

        /// <summary>
        /// Marks break opportunities gap by gap. lineBreak1 is the class before the gap, lineBreak2
        /// the class after it, and lineBreak0 the class before lineBreak1. A gap that passes every
        /// no-break rule sets CanBreak, or MustBreak after a hard line end, on code point i - 1;
        /// each continue leaves the gap unbreakable.
        /// </summary>
        void ComputeLineBreaks()
        {
            CodePointFlags[] cpFlags = this.codePointFlags;
            LineBreakingClass[] lbClasses = this.lineBreakClasses;
            int cpCount = this.codePointCount;

            LineBreakingClass rawClass = lbClasses[0];
            // A combining mark or ZWJ at the very start has no base to attach to and is treated as
            // AL.
            LineBreakingClass lineBreak2 = rawClass == LineBreakingClass.CM || rawClass == LineBreakingClass.ZWJ ? LineBreakingClass.AL : rawClass;
            // Stands for the class before the text; after the first shift it reaches only
            // lineBreak0, where it matches no rule.
            LineBreakingClass lineBreak1 = LineBreakingClass.BK;

            int raRunLength = 0;

            InlineObject inlObj = null;
            if ((cpFlags[0] & GrapeCity.Documents.Text.CodePointFlags.InlineObject) != 0)
            {
                inlObj = GetInlineObjectAt(0);
            }

            bool canBeAfterZW = false;
            bool mightBeAfterOP = false;
            bool mightBeAfterQU = false;
            bool mightBeAfterCLorCP = false;
            bool mightBeAfterB2 = false;

            for (int i = 1; i < cpCount; i++)
            {
                var lineBreak0 = lineBreak1;
                var prevRawClass = rawClass;
                lineBreak1 = lineBreak2;

                rawClass = lbClasses[i];
                lineBreak2 = rawClass;

                var prevInlObj = inlObj;
                inlObj = null;
                if ((cpFlags[i] & GrapeCity.Documents.Text.CodePointFlags.InlineObject) != 0)
                {
                    inlObj = GetInlineObjectAt(i);
                }

                // Combining marks and ZWJ take the class of the base they attach to, found by
                // PreviousNonMarkClass. rawClass keeps the original class for the rule about
                // breaks after ZWJ.
                if (rawClass == LineBreakingClass.CM || rawClass == LineBreakingClass.ZWJ)
                {
                    lineBreak2 = PreviousNonMarkClass(lbClasses, i);
                }

                if (lineBreak1 == LineBreakingClass.RI)
                {
                    raRunLength++;
                }
                else
                {
                    raRunLength = 0;
                }

                // These flags remember a ZW, OP, QU, CL or CP, or B2 across any following spaces,
                // so rules that span spaces apply at the first non-space. Example: with OP SP SP
                // AL, mightBeAfterOP stays true through both spaces, and no gap in the sequence
                // breaks.
                if (lineBreak1 == LineBreakingClass.ZW)
                    canBeAfterZW = true;
                else if (lineBreak1 != LineBreakingClass.SP)
                    canBeAfterZW = false;

                if (lineBreak1 == LineBreakingClass.OP)
                    mightBeAfterOP = true;
                else if (lineBreak1 != LineBreakingClass.SP)
                    mightBeAfterOP = false;

                if (lineBreak1 == LineBreakingClass.QU)
                    mightBeAfterQU = true;
                else if (lineBreak1 != LineBreakingClass.SP)
                    mightBeAfterQU = false;

                if (lineBreak1 == LineBreakingClass.CL || lineBreak1 == LineBreakingClass.CP)
                    mightBeAfterCLorCP = true;
                else if (lineBreak1 != LineBreakingClass.SP)
                    mightBeAfterCLorCP = false;

                if (lineBreak1 == LineBreakingClass.B2)
                    mightBeAfterB2 = true;
                else if (lineBreak1 != LineBreakingClass.SP)
                    mightBeAfterB2 = false;

                CodePointFlags lineBreakFlags = GrapeCity.Documents.Text.CodePointFlags.CanBreak;

                if (lineBreak1 == LineBreakingClass.CR && lineBreak2 == LineBreakingClass.LF)
                    continue;   // Do not break between CR and LF

                // After BK, CR, LF or NL, or where an inline object demands a break after or
                // before itself, the break is mandatory and every no-break rule below is skipped.
                if (lineBreak1 == LineBreakingClass.BK || lineBreak1 == LineBreakingClass.CR ||
                    lineBreak1 == LineBreakingClass.LF || lineBreak1 == LineBreakingClass.NL ||
                    (prevInlObj != null && prevInlObj.MustBreakAfter) ||
                    (inlObj != null && inlObj.MustBreakBefore))
                {
                    lineBreakFlags = GrapeCity.Documents.Text.CodePointFlags.MustBreak;
                }
                else
                {
                    // There is no break before a line end, a space or ZW, nor where an inline
                    // object forbids one; a break after spaces is taken at the next non-space
                    // instead.
                    if ((prevInlObj != null && prevInlObj.MayNotBreakAfter) ||
                        (inlObj != null && inlObj.MayNotBreakBefore) ||
                        lineBreak2 == LineBreakingClass.BK || lineBreak2 == LineBreakingClass.CR ||
                        lineBreak2 == LineBreakingClass.LF || lineBreak2 == LineBreakingClass.NL ||
                        lineBreak2 == LineBreakingClass.SP || lineBreak2 == LineBreakingClass.ZW)
                        continue;

                    // After a ZW followed only by spaces, a break is allowed whatever the
                    // remaining rules say.
                    if (!canBeAfterZW)
                    {
                        // No break after ZWJ, around WJ or after GL. No break before GL unless it
                        // follows SP, BA or HY, and none before CL, CP, EX, IS or SY. No break
                        // after OP even across spaces, and none across spaces between QU and OP,
                        // between CL or CP and NS, or between B2 and B2.
                        if (prevRawClass == LineBreakingClass.ZWJ ||
                            lineBreak1 == LineBreakingClass.WJ || lineBreak2 == LineBreakingClass.WJ ||
                            lineBreak1 == LineBreakingClass.GL ||
                            (lineBreak2 == LineBreakingClass.GL && lineBreak1 != LineBreakingClass.SP && lineBreak1 != LineBreakingClass.BA && lineBreak1 != LineBreakingClass.HY) ||
                            lineBreak2 == LineBreakingClass.CL ||
                            lineBreak2 == LineBreakingClass.CP ||
                            lineBreak2 == LineBreakingClass.EX ||
                            lineBreak2 == LineBreakingClass.IS ||
                            lineBreak2 == LineBreakingClass.SY ||
                            mightBeAfterOP ||
                            (mightBeAfterQU && lineBreak2 == LineBreakingClass.OP) ||
                            (mightBeAfterCLorCP && lineBreak2 == LineBreakingClass.NS) ||
                            (mightBeAfterB2 && lineBreak2 == LineBreakingClass.B2))
                            continue;

                        // The remaining rules apply only between two adjacent non-space code
                        // points, so a space before the gap leaves it breakable.
                        if (lineBreak1 != LineBreakingClass.SP)
                        {
                            if (lineBreak1 == LineBreakingClass.QU || lineBreak2 == LineBreakingClass.QU)
                                continue;

                            // CB on either side skips the pair table below, so the gap stays
                            // breakable.
                            if (lineBreak1 != LineBreakingClass.CB && lineBreak2 != LineBreakingClass.CB)
                            {
                                // No-break pairs: before BA, HY, NS or IN, and after BB. Letter,
                                // number, prefix and postfix sequences stay together, as do Hangul
                                // syllable sequences and regional indicator pairs. Letters or
                                // digits stay before OP, and CP stays before them, unless
                                // IsEastAsianWide holds for that bracket. EB, or an IsUnassigned
                                // code point, stays before EM.
                                if (lineBreak2 == LineBreakingClass.BA ||
                                    lineBreak2 == LineBreakingClass.HY ||
                                    lineBreak2 == LineBreakingClass.NS ||
                                    lineBreak1 == LineBreakingClass.BB ||
                                    (lineBreak0 == LineBreakingClass.HL && (lineBreak1 == LineBreakingClass.HY || lineBreak1 == LineBreakingClass.BA)) ||
                                    (lineBreak1 == LineBreakingClass.SY && lineBreak2 == LineBreakingClass.HL) ||
                                    lineBreak2 == LineBreakingClass.IN ||
                                    (lineBreak2 == LineBreakingClass.NU && (lineBreak1 == LineBreakingClass.AL || lineBreak1 == LineBreakingClass.HL)) ||
                                    (lineBreak1 == LineBreakingClass.NU && (lineBreak2 == LineBreakingClass.AL || lineBreak2 == LineBreakingClass.HL)) ||
                                    (lineBreak1 == LineBreakingClass.PR && (lineBreak2 == LineBreakingClass.ID || lineBreak2 == LineBreakingClass.EB || lineBreak2 == LineBreakingClass.EM)) ||
                                    (lineBreak2 == LineBreakingClass.PO && (lineBreak1 == LineBreakingClass.ID || lineBreak1 == LineBreakingClass.EB || lineBreak1 == LineBreakingClass.EM)) ||
                                    ((lineBreak1 == LineBreakingClass.PR || lineBreak1 == LineBreakingClass.PO) && (lineBreak2 == LineBreakingClass.AL || lineBreak2 == LineBreakingClass.HL)) ||
                                    ((lineBreak1 == LineBreakingClass.AL || lineBreak1 == LineBreakingClass.HL) && (lineBreak2 == LineBreakingClass.PR || lineBreak2 == LineBreakingClass.PO)) ||
                                    (lineBreak2 == LineBreakingClass.PO && (lineBreak1 == LineBreakingClass.CL || lineBreak1 == LineBreakingClass.CP)) ||
                                    (lineBreak2 == LineBreakingClass.PR && (lineBreak1 == LineBreakingClass.CL || lineBreak1 == LineBreakingClass.CP)) ||
                                    (lineBreak1 == LineBreakingClass.NU && (lineBreak2 == LineBreakingClass.PO || lineBreak2 == LineBreakingClass.PR || lineBreak2 == LineBreakingClass.NU)) ||
                                    (lineBreak1 == LineBreakingClass.PO && (lineBreak2 == LineBreakingClass.OP || lineBreak2 == LineBreakingClass.NU)) ||
                                    (lineBreak1 == LineBreakingClass.PR && (lineBreak2 == LineBreakingClass.OP || lineBreak2 == LineBreakingClass.NU)) ||
                                    (lineBreak2 == LineBreakingClass.NU && (lineBreak1 == LineBreakingClass.HY || lineBreak1 == LineBreakingClass.IS || lineBreak1 == LineBreakingClass.SY)) ||
                                    (lineBreak1 == LineBreakingClass.JL && (lineBreak2 == LineBreakingClass.JL || lineBreak2 == LineBreakingClass.JV || lineBreak2 == LineBreakingClass.H2 || lineBreak2 == LineBreakingClass.H3)) ||
                                    ((lineBreak1 == LineBreakingClass.JV || lineBreak1 == LineBreakingClass.H2) && (lineBreak2 == LineBreakingClass.JV || lineBreak2 == LineBreakingClass.JT)) ||
                                    (lineBreak2 == LineBreakingClass.JT && (lineBreak1 == LineBreakingClass.JT || lineBreak1 == LineBreakingClass.H3)) ||
                                    (lineBreak2 == LineBreakingClass.PO && (lineBreak1 == LineBreakingClass.JL || lineBreak1 == LineBreakingClass.JV || lineBreak1 == LineBreakingClass.JT || lineBreak1 == LineBreakingClass.H2 || lineBreak1 == LineBreakingClass.H3)) ||
                                    (lineBreak1 == LineBreakingClass.PR && (lineBreak2 == LineBreakingClass.JL || lineBreak2 == LineBreakingClass.JV || lineBreak2 == LineBreakingClass.JT || lineBreak2 == LineBreakingClass.H2 || lineBreak2 == LineBreakingClass.H3)) ||
                                    ((lineBreak1 == LineBreakingClass.AL || lineBreak1 == LineBreakingClass.HL) && (lineBreak2 == LineBreakingClass.AL || lineBreak2 == LineBreakingClass.HL)) ||
                                    (lineBreak1 == LineBreakingClass.IS && (lineBreak2 == LineBreakingClass.AL || lineBreak2 == LineBreakingClass.HL)) ||
                                    (lineBreak2 == LineBreakingClass.OP && (lineBreak1 == LineBreakingClass.AL || lineBreak1 == LineBreakingClass.HL || lineBreak1 == LineBreakingClass.NU) && !IsEastAsianWide(i)) ||
                                    (lineBreak1 == LineBreakingClass.CP && (lineBreak2 == LineBreakingClass.AL || lineBreak2 == LineBreakingClass.HL || lineBreak2 == LineBreakingClass.NU) && !IsEastAsianWide(i - 1)) ||
                                    ((raRunLength & 1) != 0 && lineBreak2 == LineBreakingClass.RI) ||
                                    ((lineBreak1 == LineBreakingClass.EB || IsUnassigned(i - 1)) && lineBreak2 == LineBreakingClass.EM)
                                    )
                                    continue;
                            }
                        }
                    }
                }

                // The opportunity belongs to the code point before the gap, so cpFlags[i - 1]
                // means the line may end after it.
                cpFlags[i - 1] |= lineBreakFlags;
            }

            // Every text can break after its last code point; this reads index cpCount - 1, so at
            // least one code point is required.
            cpFlags[cpCount - 1] |= GrapeCity.Documents.Text.CodePointFlags.CanBreak;
        }

        /// <summary>
        /// Returns true when the ideographic class of the code point is Fullwidth, Wide or
        /// Halfwidth. The OP and CP rules in ComputeLineBreaks then allow a break around that
        /// bracket.
        /// </summary>
        bool IsEastAsianWide(int index)
        {
            var w = UnicodeTables.GetIdeographicClass(codePoints[index]);

            switch (w)
            {
                case DashStyle2.Fullwidth:
                case DashStyle2.Wide:
                    return true;
            }

            return w == DashStyle2.Halfwidth;
        }

        /// <summary>
        /// True only when the code point passes IsExtender and has general category Cn;
        /// ComputeLineBreaks treats it like EB before EM.
        /// </summary>
        bool IsUnassigned(int index)
        {
            int codePoint = codePoints[index];
            return UnicodeTables.IsExtender(codePoint) && UnicodeTables.GetGeneralCategory(codePoint) == GeneralCategory.Cn;
        }

        /// <summary>
        /// Finds the class a combining mark inherits by walking back over CM and ZWJ. A base of BK,
        /// CR, LF, NL, SP or ZW gives AL, and so does reaching the start of the text, so a mark
        /// after a space breaks like a letter. Example: for AL SP CM CM both marks resolve to AL.
        /// </summary>
        static LineBreakingClass PreviousNonMarkClass(LineBreakingClass[] lbClasses, int pos)
        {
            while (pos > 0)
            {
                pos--;
                var lineBreak3 = lbClasses[pos];
                switch (lineBreak3)
                {
                    case LineBreakingClass.CM:
                    case LineBreakingClass.ZWJ:
                        continue;

                    case LineBreakingClass.BK:
                    case LineBreakingClass.CR:
                    case LineBreakingClass.LF:
                    case LineBreakingClass.NL:
                    case LineBreakingClass.SP:
                    case LineBreakingClass.ZW:
                        return LineBreakingClass.AL;

                    default:
                        return lineBreak3;
                }
            }

            return LineBreakingClass.AL;
        }

        /// <summary>
        /// Reports code points that offer a break but show nothing. U+200B always qualifies. U+00AD
        /// qualifies only when SoftHyphenGlyph &gt;= 0, wrapping is WordWrap, it is neither the
        /// first nor the last code point, and the code point before it has neither CanBreak nor
        /// MustBreak.
        /// </summary>
        bool IsInvisibleBreakChar(int index)
        {
            int codePoint = codePoints[index];

            if (codePoint == 0x200B)    // Zero Width Space
                return true;

            if (codePoint == 0xAD) //Soft Hyphen
            {
                if(SoftHyphenGlyph >= 0 && 
                    WrapPolicy == WrapMode.WordWrap &&
                   index > 0 && index < codePointCount - 1)
                {
                    var f = codePointFlags[index - 1];

                    if((f & (GrapeCity.Documents.Text.CodePointFlags.CanBreak | GrapeCity.Documents.Text.CodePointFlags.MustBreak)) == 0)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        #endregion

        #region Script segmentation

        /// <summary>
        /// Fills scriptCodes and scriptExtensions from the tables, or with Unknown and NoExtension
        /// when shaping is suppressed. Only the suppressed branch also writes scriptTags, so that
        /// array must then hold at least codePointCount entries.
        /// </summary>
        void AssignScripts()
        {
            var scriptCodes = this.scriptCodes;
            var codePoints = this.codePoints;
            var scriptExtensions = this.scriptExtensions;
            int cpCount = this.codePointCount;

            int i, codePoint;

            if (!suppressShaping)
            {
                for (i = 0; i < cpCount; i++)
                {
                    codePoint = codePoints[i];
                    scriptCodes[i] = UnicodeTables.GetScriptCode(codePoint);
                    scriptExtensions[i] = UnicodeTables.GetScriptExtension(codePoint);
                }
            }
            else
            {
                ScriptTag[] scripts = scriptTags;
                for (i = 0; i < cpCount; i++)
                {
                    scriptCodes[i] = ScriptCode.Unknown;
                    scriptExtensions[i] = ScriptExtension.NoExtension;
                    scripts[i] = ScriptTag.Unknown;
                }
            }
        }

        /// <summary>
        /// Overrides the table scripts with the script named by the format of each code point; a
        /// Script of zero leaves the table value. Consecutive code points with the same tag reuse
        /// the cached code instead of another lookup. It must run after AssignScripts, which
        /// rewrites every scriptCodes entry.
        /// </summary>
        void AssignScriptCodes()
        {
            int cpCount = this.codePointCount;
            var textFormats = this.formats;
            ScriptTag lastScript = ScriptTag.Unknown;
            ScriptCode lastScriptCode = ScriptCode.Unknown;
            ScriptCode[] scriptCodes = this.scriptCodes;

            for (int i = 0; i < cpCount; i++)
            {
                ScriptTag script = textFormats[i].Script;
                if (script != 0)
                {
                    if (script != lastScript)
                    {
                        lastScriptCode = UnicodeTables.GetScriptCodeByTag(script);
                        lastScript = script;
                    }
                    scriptCodes[i] = lastScriptCode;
                }
            }
        }

        #endregion
    }
}
