/*
 * Maps characters to glyph indices and advance widths through several lookup tables, measures
 * plain strings line by line with tab, space and surrogate-pair handling, and runs the first
 * stages of text shaping. Shaping or RecalculateGlyphs store the direction and format, decode the
 * text into parallel per-code-point arrays, and then fill them in order: bidi classes and explicit
 * embedding levels are resolved, explicit formatting characters are squeezed out, and categories,
 * grapheme/word break flags and widths are set before later stages build a linked glyph list.
 * After a full run, cew and cej hold the glyphs in list order with their code points, and cex
 * holds their count; CodePointCount, CodePoints and ClusterMap expose these. The arrays are reused
 * between calls and only ever grown, so only the first cex entries are current.
 */
using System;
using System.Collections.Generic;

namespace C1.Util
{
    internal partial class FontSubSet
    {
        /// <summary>
        /// Looks up a supplementary-plane character by its combined UTF-32 value, and only in cdt,
        /// because cds and cdr take ushort keys. Returns GlyphMetrics.Empty when cdt is null or has
        /// no entry, so callers test IsEmpty rather than null.
        /// </summary>
        public GlyphMetrics GetMetrics(char highSurrogate, char lowSurrogate)
        {
            if (cdt != null)
            {
                ushort index;
                int charCode = CodeRange.ToUtf32(highSurrogate, lowSurrogate);
                if (cdt.TryGetValue(charCode, out index))
                {
                    return new GlyphMetrics()
                    {
                        CharCode = charCode,
                        Index = (char)index,
                        Width = GetGlyphWidth(index)
                    };
                }
            }

            return GlyphMetrics.Empty;
        }

        /// <summary>
        /// Tries the tables in a fixed order and keeps the first hit: cdt by the char value, then
        /// cds (only when cdq is false or cdr is null), then cdr, then cdr again with a remapped
        /// key when cdq is true. A hit carries Char, the glyph Index and the width from
        /// GetGlyphWidth. No hit leaves GlyphMetrics.Empty.
        /// </summary>
        public GlyphMetrics GetMetrics(char ch, bool vertical)
        {
            ushort index;
            GlyphMetrics result = GlyphMetrics.Empty;

            if (cdt != null && cdt.TryGetValue(ch, out index))
            {
                result = new GlyphMetrics()
                {
                    Char = ch,
                    Index = (char)index,
                    Width = GetGlyphWidth(index) // get width to use
                };
            }

            if (result.IsEmpty)
            {
                // cds is consulted only when cdq is false or cdr is missing, so when cdq and cdr
                // are both set, a miss in cdt goes straight to cdr.
                if (!cdq || cdr == null)
                {
                    if (cds != null && cds.TryGetValue((ushort)ch, out index))
                    {
                        result = new GlyphMetrics()
                        {
                            Char = ch,
                            Index = (char)index,
                            Width = GetGlyphWidth(index)
                        };
                    }
                }
            }

            if (result.IsEmpty && cdr != null)
            {
                if (cdr.TryGetValue((ushort)ch, out index))
                {
                    result = new GlyphMetrics()
                    {
                        Char = ch,
                        Index = (char)index,
                        Width = GetGlyphWidth(index)
                    };
                }
                else if (cdq)
                {
                    // Remaps the key before the second cdr lookup: a char up to 255 gets 0xF000
                    // ORed in, and anything higher keeps only its low 12 bits. Example: 'A' (0x41)
                    // is looked up as 0xF041, while 0xF041 becomes 0x041.
                    ushort c = ch <= 255 ? (ushort)(ch | 0xF000) : (ushort)(ch & 0xFFF);
                    if (cdr.TryGetValue(c, out index))
                    {
                        result = new GlyphMetrics()
                        {
                            Char = ch,
                            Index = (char)index,
                            Width = GetGlyphWidth(index)
                        };
                    }
                }
            }

            return result;
        }

        // returns count of chars, not count of codepoints
        public int GetCountMetrics(string text)
        {
            // Counts whitespace chars plus the chars that IsCharSupported accepts. Each UTF-16
            // unit is tested on its own, so the two halves of a surrogate pair are judged and
            // counted separately. Empty text gives 0.
            int result = 0;

            for (int i = 0; i < text.Length; i++)
            {
                if (char.IsWhiteSpace(text, i) || IsCharSupported(text[i]))
                {
                    result++;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns false at the first char that is neither a control character nor supported. An
        /// empty string returns true.
        /// </summary>
        public bool IsSupportAllSymbols(string text)
        {
            // control characters are always supported
            for (int i = 0; i < text.Length; i++)
            {
                if (!char.IsControl(text[i]) && !IsCharSupported(text[i]))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Reverse lookup from glyph index to character. For a font that can be embedded and
        /// subset, it scans cds (unless IsFontSpecific is set and cdr exists), or else cdr, key by
        /// key. It returns the first key that maps to the glyph, or '\0' if none does. Each call
        /// costs a full scan in the worst case.
        /// </summary>
        public char GetCharForGlyph(int glyphIndex)
        {
            if (CanEmbed && CanSubset)
            {
                System.Collections.Generic.Dictionary<ushort, ushort> subTable = null;
                if (!IsFontSpecific || cdr == null)
                {
                    if (cds != null)
                        subTable = cds;
                }
                if (subTable == null && cdr != null) subTable = cdr;
                
                if (subTable != null)
                {
                   
                    // When several characters share one glyph, the key returned depends on the
                    // dictionary's enumeration order.
                    foreach (ushort key in subTable.Keys)
                    {
                        if (subTable[key] == glyphIndex)
                            return (char)key;
                    }

                    return '\0';
                }
            }

            // Reached when the font cannot be embedded or subset, or when neither cds nor cdr
            // exists; the glyph index itself is returned as a char.
            return (char)glyphIndex;
        }


        /// <summary>
        /// Convenience overload that discards the per-character widths.
        /// </summary>
        public int MeasureText(string text, bool vertical, out int width, out int height, int defaultWidth = 1000)
        {
            int[] gg;
            return MeasureText(text, vertical, out width, out height, out gg, defaultWidth);
        }

        /// <summary>
        /// Measures text in font units and returns, through out parameters, the width of the widest
        /// line and the total height. charWidths has one slot per UTF-16 unit: line breaks hold 0,
        /// tabs and spaces hold their expanded width, and a surrogate pair's width lands in the
        /// low-surrogate slot while the high slot stays 0. The return value counts line breaks,
        /// tabs, spaces and characters that found a glyph. Characters without a glyph still add
        /// defaultWidth but are not counted.
        /// </summary>
        public int MeasureText(string text, bool vertical, out int width, out int height, out int[] charWidths, int defaultWidth = 1000)
        {
            int tabCount = 0; // number of characters measured
            // carry counts character cells since the last line break, so tab stops every eight
            // cells can be found.
            int carry = 0;

            charWidths = new int[text.Length];

            int maxWidth = 0, lineHeight = 0;
            width = 0;

            int glyphHeight;
            int glyphSpacing = 0;
            // With no external leading and an internal leading larger than the x-height, a line is
            // Height minus InternalLeading, and a fifth of that is added between lines. Otherwise
            // a line is Height plus ExternalLeading with no extra gap. Example: Height 1000,
            // InternalLeading 300, XHeight 200 and ExternalLeading 0 give glyphHeight 700 and
            // spacing 140, so two lines measure 700 + 140 + 700 = 1540.
            if (this.ExternalLeading == 0 && this.InternalLeading > this.XHeight)
            {
                glyphHeight = this.Height - this.InternalLeading;
                glyphSpacing = glyphHeight / 5;
            }
            else
                glyphHeight = this.ExternalLeading + this.Height;
            // Height starts at one full line, even for empty text.
            height = glyphHeight;

            GlyphMetrics glyphMetrics = GetMetrics(' ', vertical);
            // Falls back to half of defaultWidth (500 with the default of 1000) when the font has
            // no glyph for a space.
            int spaceCharWidth = glyphMetrics.IsEmpty ? defaultWidth / 2 : (int)glyphMetrics.Width;

            for (int i = 0; i < text.Length; i++)
            {
                int ch = text[i];

                if (ch == '\n' || ch == '\r')
                {
                    // Each break closes the current line: its width is folded into maxWidth and
                    // the next line starts at zero width.
                    height += (glyphSpacing + glyphHeight);

                    maxWidth = System.Math.Max(width, maxWidth);
                    width = 0;

                    charWidths[i] = width;

                    // CR LF counts as a single break. The LF slot in charWidths is skipped and
                    // keeps its default of 0.
                    if (ch == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
                    {
                        i++; // skip next char because we already handle it
                    }

                    carry = 0;
                    tabCount++;
                }
                else if (ch == '\t')
                {
                    // Advances to the next tab stop, with stops every eight cells. With carry 3
                    // the tab spans 5 cells (5 × spaceCharWidth) and carry becomes 8. At carry 8
                    // the tab spans a full 8 cells.
                    int tabSpace = Math.Min(8 - carry % 8, 8);
                    int w = tabSpace * spaceCharWidth;
                    width += charWidths[i] = w;
                    carry += tabSpace;

                    tabCount++;
                }
                else if (ch == ' ' || ch == 0xA0)
                {
                    // A non-breaking space (0xA0) is measured exactly like a space and also
                    // advances carry by one cell.
                    width += charWidths[i] = spaceCharWidth;
                    carry++;

                    tabCount++;
                }
                else
                {
                    // for font with supplemetary plane codepoint foreach (var ch in text) becomes 2 chars
                    // GetMetrics(int, bool) only uses first char and returns wrong glyph unless codepoint is less than one char.
                    // We have to pair surrogate chars to get original codepoint.
                    if (CodeRange.IsSurrogatePair(text, i))
                    {
                        // The pair is measured through cdt by its UTF-32 value. i then moves to
                        // the low surrogate, so the width is stored in that slot and carry
                        // advances only once for the whole pair.
                        glyphMetrics = GetMetrics(Convert.ToChar(ch), text[i + 1]);

                        // because we are looking at 2 chars
                        i++;
                    }
                    else
                    {
                        // BMP characters go through the table-by-table lookup of the other
                        // GetMetrics overload.
                        glyphMetrics = GetMetrics(Convert.ToChar(ch), vertical);
                    }
                    int w = defaultWidth;
                    // A missing glyph still advances by defaultWidth so the line width stays
                    // usable, but it is left out of the returned count.
                    if (!glyphMetrics.IsEmpty)
                    {
                        w = glyphMetrics.Width;
                        tabCount++;
                    }

                    width += charWidths[i] = w;
                    carry++;
                }
            }

            // The last line has no trailing break, so it is compared with maxWidth here. Empty
            // text yields width 0.
            width = System.Math.Max(width, maxWidth);

            return tabCount;
        }

        /// <summary>
        /// After RecalculateGlyphs runs through, cex holds the glyph count, so this matches the
        /// used length of ClusterMap rather than the number of code points in the input.
        /// </summary>
        public int CodePointCount { get { return cex; } }

        /// <summary>
        /// Returns the reused buffer itself, which can be longer than CodePointCount. Only the
        /// first CodePointCount entries are current, and after shaping they follow glyph order.
        /// </summary>
        public int[] CodePoints { get { return cej; } }

        public int UnitsPerEm { get { return cco; } }

        /// <summary>
        /// Also a reused, capacity-sized buffer. After a recalculation, entries past CodePointCount
        /// are null because the array is cleared before the glyphs are copied back.
        /// </summary>
        public GlyphInfo[] ClusterMap { get { return cew; } }

        /// <summary>
        /// Stores vertical, format and right-to-left in cfa, cek and cfb, which the later stages
        /// read, then reshapes. cfb sets the paragraph base level, cfa switches on the vertical
        /// orientation flags, and cek becomes every code point's format.
        /// </summary>
        public void Shaping(string text, bool vertical, bool rightToLeft, FontSubSet.TextFormat format)
        {
            cfa = vertical;
            cek = format;
            cfb = rightToLeft;
            RecalculateGlyphs(text);
        }

        /// <summary>
        /// Rebuilds the glyph data for text from scratch. Per-run scratch state is recreated (cey,
        /// the 127-entry level stack cfj, cfl, cfk), and the previous format and glyph entries are
        /// cleared. The stages below must run in this order, because each reads arrays the earlier
        /// ones filled and ResolveParagraphLevels can shorten cex. Null or empty text, or text with
        /// an unpaired surrogate, gives cex 0 and returns with nothing shaped.
        /// </summary>
        public void RecalculateGlyphs(string text)
        {
            cey = 0;
            cfj = new short[127];
            cfl = new FontSubSet.bga[63];
            cfk = new System.Collections.Generic.List<FontSubSet.bgb>();
            System.Collections.Generic.List<int> codePoints;
            System.Collections.Generic.List<GlyphInfo> glyphs;
            // cel and cew are allocated together in EnsureCapacity, so clearing both with cew's
            // length stays within bounds.
            if (cew != null)
            {
                int length = cew.Length;
                Array.Clear(cel, 0, length);
                Array.Clear(cew, 0, length);
            }
            cex = CountCodePoints(text);
            if (cex == 0)
            {
                return;
            }
            // CopyCodePoints depends on cex being nonzero and on every high surrogate having a
            // partner, which the CountCodePoints check above guarantees.
            EnsureCapacity();
            CopyCodePoints(text, cej, 0);
            // Every code point starts with the same format cek. RemoveExplicitFormatting keeps cel
            // aligned as code points are dropped.
            for (int i = 0; i < cex; i++)
            {
                cel[i] = cek;
            }
            InitBidiClasses();
            ResolveParagraphLevels();
            // Dropping embedding and override controls can leave nothing, for example when the
            // text consists only of such controls. Later stages read index 0 unconditionally.
            if (cex == 0)
            {
                return;
            }
            ResolveIsolatingRuns();
            InitGeneralCategories();
            InitBreakFlags();
            // Widths are resolved after InitBreakFlags because that is where each code point's
            // width bits are first set.
            ResolveAmbiguousEastAsianWidths(cer, cex);
            bu();
            bv();
            bw(cet, cex);
            by();
            bz();
            ca();
            cg();
            cq();
            ct();
            codePoints = new System.Collections.Generic.List<int>();
            glyphs = new System.Collections.Generic.List<GlyphInfo>();
            // Walks the glyph list built by the stages above, starting at cew[0] and following
            // NextGlyph. Each glyph is finalized with b(), and the code point its CodePointIndex
            // points to is collected; indexes outside cej are skipped.
            for (GlyphInfo glyphInfo = cew[0]; glyphInfo != null; glyphInfo = glyphInfo.NextGlyph)
            {
                glyphInfo.b();
                glyphs.Add(glyphInfo);
                int codePointIndex = glyphInfo.CodePointIndex;
                if (codePointIndex >= 0 && codePointIndex < cej.Length)
                {
                    codePoints.Add(cej[codePointIndex]);
                }
            }
            // cex changes meaning here, from code-point count to glyph count. cew and cej are
            // cleared and refilled in list order.
            cex = glyphs.Count;
            Array.Clear(cew, 0, cew.Length);
            Array.Copy(glyphs.ToArray(), cew, cex);
            Array.Clear(cej, 0, cej.Length);
            Array.Copy(codePoints.ToArray(), cej, codePoints.Count);
        }

        internal static int CountCodePoints(string text)
        {
            int length = 0;
            if (text != null)
            {
                length = text.Length;
            }
            if (length == 0)
            {
                return 0;
            }
            int count = 0;
            for (int i = 0; i < length; i++)
            {
                char c = text[i];
                if (c >= '\ud800')
                {
                    if (c <= '\udbff')
                    {
                        i++;
                        if (i >= length || text[i] < '\udc00' || text[i] > '\udfff')
                        {
                            return 0;
                        }
                        count++;
                        continue;
                    }
                    if (c > '\udfff')
                    {
                        count++;
                        continue;
                    }
                    return 0;
                }
                count++;
            }
            return count;
        }

        /// <summary>
        /// Writes one int per code point into codePoints, starting at index and combining surrogate
        /// pairs. It needs an array large enough for the count and a partner after every high
        /// surrogate, as CountCodePoints has checked.
        /// </summary>
        internal static void CopyCodePoints(string text, int[] codePoints, int index)
        {
            int length = text.Length;
            int i = 0;
            while (i < length)
            {
                char c = text[i];
                if (c < '\ud800' || c > '\udbff')
                {
                    codePoints[index] = c;
                }
                else
                {
                    // UTF-16 pair decoding in one expression: shift the high surrogate left by 10,
                    // add the low one, subtract the constant. Example: 0xD83D, 0xDE00 gives
                    // 0x360F400 + 0xDE00 − 56613888 = 0x1F600.
                    codePoints[index] = (c << 10) + (int)text[i + 1] - 56613888;
                    i++;
                }
                i++;
                index++;
            }
        }

        /// <summary>
        /// True for code points in 0x180B–0x180D, 0xFE00–0xFE0F and 0xE0100–0xE01EF. Every other
        /// value, including values between those ranges, gives false.
        /// </summary>
        internal static bool IsVariationSelector(int codePoint)
        {
            if (codePoint >= 0xFE00)
            {
                if (codePoint >= 0xE0100)
                {
                    return codePoint <= 0xE01EF;
                }
                return codePoint <= 0xFE0F;
            }
            return codePoint >= 0x180B && codePoint <= 0x180D;
        }

        /// <summary>
        /// Grows all per-code-point buffers together whenever cej is missing or shorter than cex.
        /// Every array therefore shares one capacity, and index i means the same code point in
        /// each. Buffers never shrink, and when they are large enough nothing is reset, so entries
        /// past cex can still hold data from an earlier text.
        /// </summary>
        private void EnsureCapacity()
        {
            int[] codePoints = cej;
            int size = cex;
            if (codePoints == null || codePoints.Length < size)
            {
                size = RoundUpCapacity(size);
                cej = new int[size];
                cel = new FontSubSet.TextFormat[size];
                cem = new BidiClass[size];
                cen = new byte[size];
                // ceo and cep hold one bit per code point, packed into 32-bit words.
                int wordCount = GetBitWordCount(size);
                ceo = new uint[wordCount];
                cep = new uint[wordCount];
                ceq = new GeneralCategory[size];
                cer = new FontSubSet.CodePointFlags[size];
                ces = new byte[size];
                cet = new ScriptCode[size];
                ceu = new ScriptExtension[size];
                cev = new FontSubSet.ScriptTag[size];
                cew = new GlyphInfo[size];
            }
        }

        /// <summary>
        /// Rounds a capacity up. Below 32 becomes 32; from 32 up to 16383 becomes the next power of
        /// two (an exact power stays as it is); 16384 or more is returned unchanged. Example: 33
        /// becomes 64, 64 stays 64, and 20000 stays 20000.
        /// </summary>
        internal static int RoundUpCapacity(int size)
        {
            if (size < 32)
            {
                size = 32;
            }
            else if (size < 16384)
            {
                // Decrementing first keeps exact powers of two unchanged. The shifts copy the
                // highest set bit into every lower bit, and the increment carries into the next
                // power. Example: 33 → 32 (100000b) → 63 (111111b) → 64.
                size--;
                size |= size >> 1;
                size |= size >> 2;
                size |= size >> 4;
                size |= size >> 8;
                size++;
            }
            return size;
        }

        /// <summary>
        /// Number of 32-bit words needed for bitCount bits, rounding up; zero or negative gives 0.
        /// Example: 32 bits need 1 word, and 33 bits need (32 &gt;&gt; 5) + 1 = 2.
        /// </summary>
        internal static int GetBitWordCount(int bitCount)
        {
            if (bitCount <= 0)
            {
                return 0;
            }
            return ((bitCount - 1) >> 5) + 1;
        }

        /// <summary>
        /// Fills ceq from bg1.l for each of the first cex code points. It runs after
        /// RemoveExplicitFormatting, so the categories line up with the compacted code points.
        /// </summary>
        private void InitGeneralCategories()
        {
            int count = cex;
            int[] codePoints = cej;
            GeneralCategory[] categories = ceq;
            for (int i = 0; i < count; i++)
            {
                categories[i] = bg1.l(codePoints[i]);
            }
        }

        /// <summary>
        /// Builds cer, one flag set per code point, marking where graphemes and words may start.
        /// Every code point begins with GraphemeStart and WordStart from GetBaseFlags, and the
        /// rules below clear one of them when the code point must stay joined to the one before it.
        /// Code point 0 is read unconditionally, so cex must be at least 1. In vertical layout,
        /// cluster starts also get orientation flags: from GetVerticalFlags when the format's
        /// Font.GdiVerticalFont is set, otherwise Sideways.
        /// </summary>
        private void InitBreakFlags()
        {
            FontSubSet.CodePointFlags[] flags = cer;
            int[] codePoints = cej;
            FontSubSet.TextFormat[] formats = cel;
            int count = cex;
            int codePoint = codePoints[0];
            // regionalCount is the number of consecutive preceding code points with grapheme class
            // ba1.m. Its parity lets such code points be grouped in twos.
            int regionalCount = 0;
            ba1 graphemeClass = bg1.m(codePoint);
            bb1 wordClass = bg1.n(codePoint);
            // Word classes are tracked two back and one ahead, so rules that span three characters
            // (letter, middle character, letter) can be checked at both the middle and the last
            // position.
            bb1 prevWordClass = bb1.u;
            bool vertical = cfa;
            bool afterPictographic = false;
            FontSubSet.CodePointFlags codePointFlags = FontSubSet.GetBaseFlags(codePoint);
            bg1.u(codePoint);
            if (vertical)
            {
                if (formats[0].Font.GdiVerticalFont)
                {
                    codePointFlags |= FontSubSet.GetVerticalFlags(codePoint);
                }
                else
                {
                    codePointFlags |= FontSubSet.CodePointFlags.Sideways;
                }
            }
            // The first code point always keeps both start flags.
            flags[0] = codePointFlags;
            for (int i = 1; i < count; i++)
            {
                codePoint = codePoints[i];
                ba1 prevGraphemeClass = graphemeClass;
                graphemeClass = bg1.m(codePoint);
                bb1 prevPrevWordClass = prevWordClass;
                prevWordClass = wordClass;
                wordClass = bg1.n(codePoint);
                // Looks ahead past code points whose word class is an extend or format class, to
                // find the class that really follows. At the end of the text it stays bb1.u.
                bb1 nextWordClass = bb1.u;
                for (int j = i + 1; j < count; j++)
                {
                    nextWordClass = bg1.n(codePoints[j]);
                    if (!FontSubSet.IsExtendOrFormat(nextWordClass))
                    {
                        break;
                    }
                }
                codePointFlags = FontSubSet.GetBaseFlags(codePoint);
                if (prevGraphemeClass == ba1.m)
                {
                    regionalCount++;
                }
                else
                {
                    regionalCount = 0;
                }
                // The word rules are tried in order, and at most one applies; a match clears
                // WordStart. Code points next to a newline class always start a word, except the
                // pair bb1.a followed by bb1.m, which is kept together.
                if (prevWordClass == bb1.a && wordClass == bb1.m)
                {
                    codePointFlags &= ~FontSubSet.CodePointFlags.WordStart;
                }
                else if (!FontSubSet.IsNewline(prevWordClass) && !FontSubSet.IsNewline(wordClass))
                {
                    if (prevWordClass == bb1.v && (wordClass == bb1.i || wordClass == bb1.d))
                    {
                        codePointFlags &= ~FontSubSet.CodePointFlags.WordStart;
                    }
                    else if (FontSubSet.IsExtendOrFormat(wordClass))
                    {
                        codePointFlags &= ~FontSubSet.CodePointFlags.WordStart;
                        // Adopting the previous classes makes the extend or format code point
                        // transparent: the next code point is compared with the character before
                        // it rather than with this one.
                        wordClass = prevWordClass;
                        prevWordClass = prevPrevWordClass;
                    }
                    else if (FontSubSet.IsLetter(prevWordClass) && (FontSubSet.IsLetter(wordClass) || wordClass == bb1.r || (wordClass == bb1.o || FontSubSet.IsMidLetterOrQuote(wordClass)) && FontSubSet.IsLetter(nextWordClass)))
                    {
                        // A letter followed by a letter or bb1.r stays in one word. So does a
                        // letter followed by bb1.o or a mid-letter/quote class when a letter comes
                        // next; the following rule then joins that next letter as well.
                        codePointFlags &= ~FontSubSet.CodePointFlags.WordStart;
                    }
                    else if (FontSubSet.IsLetter(prevPrevWordClass) && (prevWordClass == bb1.o || FontSubSet.IsMidLetterOrQuote(prevWordClass)) && FontSubSet.IsLetter(wordClass))
                    {
                        codePointFlags &= ~FontSubSet.CodePointFlags.WordStart;
                    }
                    else if (prevWordClass == bb1.j && (wordClass == bb1.t || (wordClass == bb1.b && nextWordClass == bb1.j)))
                    {
                        codePointFlags &= ~FontSubSet.CodePointFlags.WordStart;
                    }
                    else if (prevPrevWordClass == bb1.j && prevWordClass == bb1.b && wordClass == bb1.j)
                    {
                        codePointFlags &= ~FontSubSet.CodePointFlags.WordStart;
                    }
                    else if (prevWordClass == bb1.r && (wordClass == bb1.r || FontSubSet.IsLetter(wordClass) || (wordClass == bb1.p || FontSubSet.IsMidLetterOrQuote(wordClass)) && nextWordClass == bb1.r))
                    {
                        // The same pattern for bb1.r runs: bb1.r joins bb1.r and letters, and
                        // joins a bb1.p or mid-letter/quote character when another bb1.r follows
                        // it.
                        codePointFlags &= ~FontSubSet.CodePointFlags.WordStart;
                    }
                    else if (prevPrevWordClass == bb1.r && (prevWordClass == bb1.p || FontSubSet.IsMidLetterOrQuote(prevWordClass)) && wordClass == bb1.r)
                    {
                        codePointFlags &= ~FontSubSet.CodePointFlags.WordStart;
                    }
                    else if (prevWordClass == bb1.k && wordClass == bb1.k)
                    {
                        codePointFlags &= ~FontSubSet.CodePointFlags.WordStart;
                    }
                    else if (wordClass == bb1.f && (FontSubSet.IsLetter(prevWordClass) || prevWordClass == bb1.r || prevWordClass == bb1.k || prevWordClass == bb1.f))
                    {
                        codePointFlags &= ~FontSubSet.CodePointFlags.WordStart;
                    }
                    else if (prevWordClass == bb1.f && (FontSubSet.IsLetter(wordClass) || wordClass == bb1.r || wordClass == bb1.k))
                    {
                        codePointFlags &= ~FontSubSet.CodePointFlags.WordStart;
                    }
                    else if (wordClass == bb1.e && (prevWordClass == bb1.c || prevWordClass == bb1.d))
                    {
                        codePointFlags &= ~FontSubSet.CodePointFlags.WordStart;
                    }
                    else if ((regionalCount & 1) != 0 && wordClass == bb1.s)
                    {
                        // When an odd number of preceding code points had grapheme class ba1.m, a
                        // bb1.s code point joins them. With an even count it starts a new word, so
                        // these characters pair up.
                        codePointFlags &= ~FontSubSet.CodePointFlags.WordStart;
                    }
                }
                // afterPictographic is set after a ba1.c or ba1.d code point, kept across ba1.f
                // code points and cleared by anything else. This lets a later ba1.e join a
                // sequence that began with ba1.c or ba1.d.
                if (prevGraphemeClass == ba1.c || prevGraphemeClass == ba1.d)
                {
                    afterPictographic = true;
                }
                else if (prevGraphemeClass != ba1.f)
                {
                    afterPictographic = false;
                }
                // GraphemeStart is cleared when this code point continues the previous cluster.
                // That holds for ba1.b followed by ba1.i. Otherwise it needs neither side to be
                // ba1.b, ba1.i or ba1.a, and one of the pairing rules below to hold.
                if ((prevGraphemeClass == ba1.b && graphemeClass == ba1.i)
                    || (prevGraphemeClass != ba1.b && prevGraphemeClass != ba1.i && prevGraphemeClass != ba1.a
                        && graphemeClass != ba1.b && graphemeClass != ba1.i && graphemeClass != ba1.a
                        && ((prevGraphemeClass == ba1.h && (graphemeClass == ba1.h || graphemeClass == ba1.p || graphemeClass == ba1.j || graphemeClass == ba1.k))
                            || ((prevGraphemeClass == ba1.j || prevGraphemeClass == ba1.p) && (graphemeClass == ba1.p || graphemeClass == ba1.o))
                            || ((prevGraphemeClass == ba1.k || prevGraphemeClass == ba1.o) && graphemeClass == ba1.o)
                            || graphemeClass == ba1.f || graphemeClass == ba1.r || graphemeClass == ba1.n
                            || prevGraphemeClass == ba1.l
                            || (afterPictographic && graphemeClass == ba1.e)
                            || (prevGraphemeClass == ba1.r && (graphemeClass == ba1.g || graphemeClass == ba1.d))
                            || ((regionalCount & 1) != 0 && graphemeClass == ba1.m))))
                {
                    codePointFlags &= ~FontSubSet.CodePointFlags.GraphemeStart;
                    if (vertical)
                    {
                        // A continuing code point takes only the previous code point's
                        // SidewaysIfNotTransformed bit, so the cluster keeps one orientation
                        // instead of getting fresh vertical flags.
                        codePointFlags |= flags[i - 1] & FontSubSet.CodePointFlags.SidewaysIfNotTransformed;
                    }
                }
                else
                {
                    // Only cluster starts get orientation flags derived from their own code point
                    // and their format's font.
                    if (vertical)
                    {
                        if (formats[i].Font.GdiVerticalFont)
                        {
                            codePointFlags |= FontSubSet.GetVerticalFlags(codePoint);
                        }
                        else
                        {
                            codePointFlags |= FontSubSet.CodePointFlags.Sideways;
                        }
                    }
                }
                flags[i] = codePointFlags;
            }
        }

        /// <summary>
        /// The three word classes treated as line breaks. A word start before or after any of them
        /// is never suppressed, except in the bb1.a–bb1.m pair.
        /// </summary>
        private static bool IsNewline(bb1 wordClass)
        {
            return wordClass == bb1.q || wordClass == bb1.a || wordClass == bb1.m;
        }

        /// <summary>
        /// Classes that attach to the preceding character for word breaking.
        /// </summary>
        private static bool IsExtendOrFormat(bb1 wordClass)
        {
            return wordClass == bb1.g || wordClass == bb1.h || wordClass == bb1.v;
        }

        /// <summary>
        /// Letter-like classes used by the word rules.
        /// </summary>
        private static bool IsLetter(bb1 wordClass)
        {
            return wordClass == bb1.l || wordClass == bb1.j;
        }

        /// <summary>
        /// Classes that may sit between two letters, or between two bb1.r code points, without
        /// splitting the word.
        /// </summary>
        private static bool IsMidLetterOrQuote(bb1 wordClass)
        {
            return wordClass == bb1.n || wordClass == bb1.t;
        }

        /// <summary>
        /// Starts with both start flags, which InitBreakFlags clears where needed. A width bit
        /// comes from bg1.k: az1.d gives NeutralWidth, az1.b and az1.f give Wide, az1.c and az1.e
        /// give Narrow, and any other value gives none; ResolveAmbiguousEastAsianWidths fills those
        /// in later. Whitespace, Tabulation and SoftHyphen are added independently, so one code
        /// point can carry several of them.
        /// </summary>
        private static FontSubSet.CodePointFlags GetBaseFlags(int codePoint)
        {
            FontSubSet.CodePointFlags codePointFlags = FontSubSet.CodePointFlags.GraphemeStart | FontSubSet.CodePointFlags.WordStart;
            switch (bg1.k(codePoint))
            {
                case az1.d:
                    codePointFlags |= FontSubSet.CodePointFlags.NeutralWidth;
                    break;
                case az1.b:
                case az1.f:
                    codePointFlags |= FontSubSet.CodePointFlags.Wide;
                    break;
                case az1.c:
                case az1.e:
                    codePointFlags |= FontSubSet.CodePointFlags.Narrow;
                    break;
            }
            if (bg1.t(codePoint))
            {
                codePointFlags |= FontSubSet.CodePointFlags.Whitespace;
            }
            if (bg1.v(codePoint))
            {
                codePointFlags |= FontSubSet.CodePointFlags.Tabulation;
            }
            if (bg1.w(codePoint))
            {
                codePointFlags |= FontSubSet.CodePointFlags.SoftHyphen;
            }
            return codePointFlags;
        }

        /// <summary>
        /// Maps a code point's vertical orientation to flags: R gives Sideways, Tr gives
        /// SidewaysIfNotTransformed, and every other value gives None.
        /// </summary>
        private static FontSubSet.CodePointFlags GetVerticalFlags(int codePoint)
        {
            VerticalOrientation verticalOrientation = bg1.s(codePoint);
            if (verticalOrientation == VerticalOrientation.R)
            {
                return FontSubSet.CodePointFlags.Sideways;
            }
            if (verticalOrientation == VerticalOrientation.Tr)
            {
                return FontSubSet.CodePointFlags.SidewaysIfNotTransformed;
            }
            return FontSubSet.CodePointFlags.None;
        }

        /// <summary>
        /// Gives every code point without width bits the bits of a neighbour, working left to right
        /// so earlier results feed later ones. It takes the nearest preceding code point that is
        /// not Wide, or ends on Wide when every preceding one is Wide. At index 0, or when the
        /// value found is NeutralWidth, it scans forward past unresolved and Wide code points
        /// instead. Examples: Narrow, unresolved gives Narrow; Wide, unresolved gives Wide;
        /// unresolved, Narrow gives Narrow. It is virtual so a subclass can resolve these
        /// differently.
        /// </summary>
        protected virtual void ResolveAmbiguousEastAsianWidths(FontSubSet.CodePointFlags[] cpFlags, int length)
        {
            for (int i = 0; i < length; i++)
            {
                FontSubSet.CodePointFlags codePointFlags = cpFlags[i] & FontSubSet.CodePointFlags.NeutralWidth;
                if (codePointFlags == FontSubSet.CodePointFlags.None)
                {
                    int j = i - 1;
                    codePointFlags = FontSubSet.CodePointFlags.NeutralWidth;
                    while (j >= 0)
                    {
                        codePointFlags = (cpFlags[j] & FontSubSet.CodePointFlags.NeutralWidth);
                        if (codePointFlags != FontSubSet.CodePointFlags.Wide)
                        {
                            break;
                        }
                        j--;
                    }
                    // Falls back to NeutralWidth when the forward scan finds nothing but
                    // unresolved or Wide code points up to the end.
                    if (codePointFlags == FontSubSet.CodePointFlags.NeutralWidth)
                    {
                        j = i + 1;
                        while (j < length)
                        {
                            FontSubSet.CodePointFlags codePointFlags2 = cpFlags[j] & FontSubSet.CodePointFlags.NeutralWidth;
                            if (codePointFlags2 == FontSubSet.CodePointFlags.None || codePointFlags2 == FontSubSet.CodePointFlags.Wide)
                            {
                                j++;
                                continue;
                            }
                            codePointFlags = codePointFlags2;
                            break;
                        }
                    }
                    ref FontSubSet.CodePointFlags ptr = ref cpFlags[i];
                    ptr |= codePointFlags;
                }
            }
        }

        /// <summary>
        /// Fills cem from bg1.g for every decoded code point before any compaction, because
        /// paragraph resolution needs the classes of the embedding controls it later removes.
        /// </summary>
        private void InitBidiClasses()
        {
            BidiClass[] classes = cem;
            int[] codePoints = cej;
            int count = cex;
            int i = 0;
            while (i < count)
            {
                classes[i] = bg1.g(codePoints[i]);
                i++;
            }
        }

        /// <summary>
        /// Splits the text at BidiClass.B separators and resolves each paragraph with a base level
        /// of 0 or 1 taken from cfb, not detected from the text. Each separator itself gets the
        /// base level. RemoveExplicitFormatting then drops embedding and override characters, so
        /// cex can shrink.
        /// </summary>
        private void ResolveParagraphLevels()
        {
            BidiClass[] classes = cem;
            int i = 0;
            int start = 0;
            byte paragraphLevel = ((byte)(cfb ? 1 : 0));
            while (i < cex)
            {
                if (classes[i] == BidiClass.B)
                {
                    // NeedsEmbeddingResolution has a side effect: when it returns false, it has
                    // already written the classes and levels for the whole range.
                    if (NeedsEmbeddingResolution(start, i))
                    {
                        ResolveExplicitLevels(start, i);
                    }
                    cen[i] = paragraphLevel;
                    start = i + 1;
                }
                i++;
            }
            // Handles the text after the last separator, which is all of it when there is no
            // separator.
            if (NeedsEmbeddingResolution(start, i))
            {
                ResolveExplicitLevels(start, i);
            }
            RemoveExplicitFormatting();
        }

        /// <summary>
        /// Checks whether start..end-1 contains anything that could leave the base direction. With
        /// a left-to-right base that means any AL, R, RLE, RLO or isolate initiator; with
        /// right-to-left, any L, EN, AN, LRE, LRO or isolate initiator. Otherwise it flattens the
        /// range at once to L at level 0 (or R at level 1), skipping only the controls that
        /// RemoveExplicitFormatting later drops, and returns false. Example: "abc" with a
        /// left-to-right base becomes three L entries at level 0 without using the stack.
        /// </summary>
        private bool NeedsEmbeddingResolution(int start, int end)
        {
            BidiClass[] classes = cem;
            byte[] levels = cen;
            int i;
            BidiClass bidiClass;
            if (!cfb)
            {
                for (i = start; i < end; i++)
                {
                    bidiClass = classes[i];
                    switch (bidiClass)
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
                for (int j = start; j < end; j++)
                {
                    bidiClass = classes[j];
                    if (bidiClass == BidiClass.BN || bidiClass == BidiClass.LRE || bidiClass == BidiClass.LRO || bidiClass == BidiClass.PDF)
                    {
                        continue;
                    }
                    classes[j] = BidiClass.L;
                    levels[j] = 0;
                }
            }
            else
            {
                for (i = start; i < end; i++)
                {
                    switch (classes[i])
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
                for (int k = start; k < end; k++)
                {
                    bidiClass = classes[k];
                    if (bidiClass == BidiClass.BN || bidiClass == BidiClass.PDF || bidiClass == BidiClass.RLE || bidiClass == BidiClass.RLO)
                    {
                        continue;
                    }
                    classes[k] = BidiClass.R;
                    levels[k] = 1;
                }
            }
            return false;
        }

        /// <summary>
        /// Resolves explicit levels for one paragraph with a directional status stack in cfj. Each
        /// entry packs a level in its low byte, plus 0x1000 for a left-to-right override, 0x2000
        /// for a right-to-left override and 0x4000 for an isolate; entry 0 holds the base level.
        /// Ordinary characters take the top entry's level, and under an override their class is
        /// forced to L or R. Each push raises the level by at least one and levels stop at 125, so
        /// at most 125 pushes fit in the 127 slots. Pushes that would exceed 125 are counted as
        /// overflow instead.
        /// </summary>
        private void ResolveExplicitLevels(int start, int end)
        {
            BidiClass[] classes = cem;
            byte[] levels = cen;
            short[] stack = cfj;
            int overflowIsolates = 0;
            int overflowEmbeddings = 0;
            int validIsolates = 0;
            int depth = 1;
            stack[0] = (short)(cfb ? 1 : 0);
            for (int i = start; i < end; i++)
            {
                switch (classes[i])
                {
                    default:
                        // BN characters get no level here; they are removed afterwards.
                        if (classes[i] == BidiClass.BN)
                        {
                            continue;
                        }
                        int entry = stack[depth - 1];
                        levels[i] = (byte)(entry & 0xFF);
                        // Under an override flag on the top entry the character's class is forced;
                        // with no flag it keeps its class.
                        switch (entry & 0x3000)
                        {
                            case 4096:
                                classes[i] = BidiClass.L;
                                continue;
                            case 8192:
                                break;
                            default:
                                continue;
                        }
                        classes[i] = BidiClass.R;
                        break;
                    case BidiClass.RLE:
                        // While an isolate has overflowed, embedding and override initiators are
                        // ignored entirely.
                        if (overflowIsolates != 0)
                        {
                            break;
                        }
                        int rleLevel = stack[depth - 1] & 0xFF;
                        // Next odd level above the current one: 0 → 1, 1 → 3, 2 → 3. Once one push
                        // overflows, later embeddings also count as overflow until PDFs balance
                        // them.
                        rleLevel = ((rleLevel + 1) & 0xFE) + 1;
                        if (rleLevel <= 125 && overflowEmbeddings == 0)
                        {
                            stack[depth] = (short)rleLevel;
                            depth++;
                        }
                        else
                        {
                            overflowEmbeddings++;
                        }
                        break;
                    case BidiClass.LRE:
                        if (overflowIsolates != 0)
                        {
                            break;
                        }
                        int lreLevel = stack[depth - 1] & 0xFF;
                        // Next even level above the current one: 0 → 2, 1 → 2, 2 → 4.
                        lreLevel = (lreLevel & 0xFE) + 2;
                        if (lreLevel <= 125 && overflowEmbeddings == 0)
                        {
                            stack[depth] = (short)lreLevel;
                            depth++;
                        }
                        else
                        {
                            overflowEmbeddings++;
                        }
                        break;
                    case BidiClass.RLO:
                        if (overflowIsolates != 0)
                        {
                            break;
                        }
                        int rloLevel = stack[depth - 1] & 0xFF;
                        rloLevel = ((rloLevel + 1) & 0xFE) + 1;
                        if (rloLevel <= 125 && overflowEmbeddings == 0)
                        {
                            stack[depth] = (short)(rloLevel | 0x2000);
                            depth++;
                        }
                        else
                        {
                            overflowEmbeddings++;
                        }
                        break;
                    case BidiClass.LRO:
                        if (overflowIsolates != 0)
                        {
                            break;
                        }
                        int lroLevel = stack[depth - 1] & 0xFF;
                        lroLevel = (lroLevel & 0xFE) + 2;
                        if (lroLevel <= 125 && overflowEmbeddings == 0)
                        {
                            stack[depth] = (short)(lroLevel | 0x1000);
                            depth++;
                        }
                        else
                        {
                            overflowEmbeddings++;
                        }
                        break;
                    case BidiClass.RLI:
                        // An isolate initiator takes the enclosing level and override class before
                        // pushing, so it belongs to the outer run. Its push fails when the level
                        // would exceed 125 or any overflow is pending, and it then counts as an
                        // overflowed isolate.
                        int rliLevel = stack[depth - 1];
                        switch (rliLevel & 0x3000)
                        {
                            case 4096:
                                classes[i] = BidiClass.L;
                                break;
                            case 8192:
                                classes[i] = BidiClass.R;
                                break;
                        }
                        rliLevel &= 0xFF;
                        levels[i] = (byte)rliLevel;
                        rliLevel = ((rliLevel + 1) & 0xFE) + 1;
                        if (rliLevel <= 125 && overflowIsolates == 0 && overflowEmbeddings == 0)
                        {
                            validIsolates++;
                            stack[depth] = (short)(rliLevel | 0x4000);
                            depth++;
                        }
                        else
                        {
                            overflowIsolates++;
                        }
                        break;
                    case BidiClass.LRI:
                        int lriLevel = stack[depth - 1];
                        switch (lriLevel & 0x3000)
                        {
                            case 4096:
                                classes[i] = BidiClass.L;
                                break;
                            case 8192:
                                classes[i] = BidiClass.R;
                                break;
                        }
                        lriLevel &= 0xFF;
                        levels[i] = (byte)lriLevel;
                        lriLevel = (lriLevel & 0xFE) + 2;
                        if (lriLevel <= 125 && overflowIsolates == 0 && overflowEmbeddings == 0)
                        {
                            validIsolates++;
                            stack[depth] = (short)(lriLevel | 0x4000);
                            depth++;
                        }
                        else
                        {
                            overflowIsolates++;
                        }
                        break;
                    case BidiClass.FSI:
                        int fsiLevel = stack[depth - 1];
                        switch (fsiLevel & 0x3000)
                        {
                            case 4096:
                                classes[i] = BidiClass.L;
                                break;
                            case 8192:
                                classes[i] = BidiClass.R;
                                break;
                        }
                        fsiLevel &= 0xFF;
                        levels[i] = (byte)fsiLevel;
                        // FSI takes its direction from the first strong character before its
                        // matching PDI: right-to-left gives the next odd level, anything else the
                        // next even level.
                        fsiLevel = ((!IsFirstStrongRightToLeft(i + 1, end)) ? ((fsiLevel & 0xFE) + 2) : ((fsiLevel + 1) & 0xFE) + 1);
                        if (fsiLevel <= 125 && overflowIsolates == 0 && overflowEmbeddings == 0)
                        {
                            validIsolates++;
                            stack[depth] = (short)(fsiLevel | 0x4000);
                            depth++;
                        }
                        else
                        {
                            overflowIsolates++;
                        }
                        break;
                    case BidiClass.PDI:
                        // A PDI that closes an overflowed isolate only decrements that counter.
                        // One that closes a valid isolate discards embedding overflow and pops
                        // every entry down to and including the nearest isolate entry, which also
                        // closes embeddings left open inside it. An unmatched PDI changes no
                        // state. In every case the PDI then takes the level and override of the
                        // entry now on top.
                        if (overflowIsolates > 0)
                        {
                            overflowIsolates--;
                        }
                        else if (validIsolates > 0)
                        {
                            overflowEmbeddings = 0;
                            // When the loop ends, depth indexes the isolate entry, so that entry
                            // is removed as well.
                            for (depth--; (stack[depth] & 0x4000) == 0; depth--)
                            {
                            }
                            validIsolates--;
                        }
                        int pdiEntry = stack[depth - 1];
                        levels[i] = (byte)(pdiEntry & 0xFF);
                        switch (pdiEntry & 0x3000)
                        {
                            case 4096:
                                classes[i] = BidiClass.L;
                                break;
                            case 8192:
                                classes[i] = BidiClass.R;
                                break;
                        }
                        break;
                    case BidiClass.PDF:
                        {
                            if (overflowIsolates != 0)
                            {
                                break;
                            }
                            // A PDF first cancels an overflowed embedding. Otherwise it pops one
                            // entry, but never the base entry and never an isolate entry, so a PDF
                            // cannot close an isolate.
                            if (overflowEmbeddings > 0)
                            {
                                overflowEmbeddings--;
                            }
                            else if (depth >= 2 && (stack[depth - 1] & 0x4000) == 0)
                            {
                                depth--;
                            }
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Returns true when the first strong character at the outer isolate depth in start..end-1
        /// is AL, R or RLO. Returns false when it is L or LRO, when a PDI at that depth ends the
        /// search, or when nothing strong is found. Characters inside nested isolates are skipped
        /// by counting initiators against PDIs.
        /// </summary>
        private bool IsFirstStrongRightToLeft(int start, int end)
        {
            BidiClass[] classes = cem;
            int isolateDepth = 0;
            while (start < end)
            {
                BidiClass bidiClass = classes[start];
                if (isolateDepth == 0)
                {
                    switch (bidiClass)
                    {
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
                            isolateDepth++;
                            break;
                    }
                }
                else
                {
                    switch (bidiClass)
                    {
                        case BidiClass.FSI:
                        case BidiClass.LRI:
                        case BidiClass.RLI:
                            isolateDepth++;
                            break;
                        case BidiClass.PDI:
                            isolateDepth--;
                            break;
                    }
                }
                start++;
            }
            return false;
        }

        /// <summary>
        /// Compacts cej, cel, cem and cen in place, dropping BN and the embedding and override
        /// controls while keeping order, and sets cex to the number kept. Isolate initiators and
        /// PDI stay. This runs before categories, break flags and the other arrays are filled, so
        /// those never need compacting. Example: "a", RLE, "b", PDF becomes "a", "b" with cex 2.
        /// </summary>
        private void RemoveExplicitFormatting()
        {
            BidiClass[] classes = cem;
            byte[] levels = cen;
            int[] codePoints = cej;
            FontSubSet.TextFormat[] formats = cel;
            int i = 0;
            int kept = 0;
            while (i < cex)
            {
                switch (classes[i])
                {
                    case BidiClass.BN:
                    case BidiClass.LRE:
                    case BidiClass.LRO:
                    case BidiClass.PDF:
                    case BidiClass.RLE:
                    case BidiClass.RLO:
                        i++;
                        continue;
                }
                // Nothing moves until the first dropped element; after that, each kept element
                // shifts down to index kept.
                if (i != kept)
                {
                    codePoints[kept] = codePoints[i];
                    formats[kept] = formats[i];
                    classes[kept] = classes[i];
                    levels[kept] = levels[i];
                }
                i++;
                kept++;
            }
            cex = kept;
        }

        /// <summary>
        /// For each paragraph between BidiClass.B separators, calls bq with the paragraph's start
        /// and end. It then calls bq again for each later index in the paragraph for which
        /// ay1.d(visited, j) is false, with the ceo bits first passed to ay1.b for cex entries. The
        /// separator itself is never passed to bq. The last paragraph, which has no separator after
        /// it, is handled after the loop.
        /// </summary>
        private void ResolveIsolatingRuns()
        {
            BidiClass[] classes = cem;
            uint[] visited = ceo;
            ay1.b(visited, cex);
            int i = 0;
            int start = 0;
            while (i < cex)
            {
                if (classes[i] != BidiClass.B)
                {
                    i++;
                    continue;
                }
                if (start < i)
                {
                    bq(start, i);
                    for (int j = start + 1; j < i; j++)
                    {
                        if (!ay1.d(visited, j))
                        {
                            bq(j, i);
                        }
                    }
                }
                start = i + 1;
                i++;
            }
            // Nothing remains when the text ends with a separator.
            if (start >= i)
            {
                return;
            }
            bq(start, i);
            for (int k = start + 1; k < i; k++)
            {
                if (!ay1.d(visited, k))
                {
                    bq(k, i);
                }
            }
        }
    }
}
