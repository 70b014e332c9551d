/*
 * Runs a simplified bidirectional text pass for the layout engine. CreateCharTypes flattens a
 * block's text boxes into one string, marking CSS embed and override scopes with explicit control
 * code points. It also records in a map where each text box's code points sit.
 * ResolveEmbeddingLevels strips those codes, assigns levels, resolves weak, neutral and implicit
 * types per level run, and mirrors paired characters that end up right-to-left.
 * ProcessChildBoxesForBidi then consumes the map in the same box order to rewrite or split each
 * TextBox by level, and DetermineHighestLevel with ReorderBoxes reverses the boxes of a LineBox
 * from the highest level down.
 */
namespace GrapeCity.QuaveRen.FormattedText.Layout.Utils
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Globalization;
    using System.Text;
    using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;
    using GrapeCity.QuaveRen.ReportsCore.Tools;

    /// <summary>
    /// All state is static: the range tables are read-only, and only BidiMirroring is written, when
    /// a mirror method first finds it null.
    /// </summary>
    internal static class BiDiHelper
    {
        /// <summary>
        /// Maps a code point to its mirrored counterpart. It stays null until MirrorUnicodeChar or
        /// MirrorUnicodeString first runs and fills it through LoadMirrorCharacters under syncRoot.
        /// </summary>
        private static IDictionary<int, int> BidiMirroring;

        /// <summary>
        /// Lock object for the lazy creation of BidiMirroring; both mirror methods test for null
        /// before and after taking it.
        /// </summary>
        private static readonly object syncRoot = new object();

        /// <summary>
        /// Each Lower table pairs by index with the Upper table of the same class to give inclusive
        /// code point ranges. DetermineUnicodeClass walks Lower by index and reads Upper at that
        /// same index, so both arrays of a pair must keep the same length and order. A single code
        /// point is written as a range whose two bounds are equal.
        /// </summary>
        private static readonly int[] BiDiClassRightToLeftLower =
        {
            0x0590, 0x05BA, 0x05BE, 0x05C0, 0x05C3, 0x05C6, 0x05C8, 0x07C0, 0x200F, 0xFB1D, 0xFB2A, 0x10800, 0x10A04,
            0x10A07, 0x10A10, 0x10A3B, 0x10A40
        };

        /// <summary>
        /// Upper bounds for the right-to-left ranges. These are tested only after the ArabicLetter
        /// ranges, so a code point covered by both tables is classed as ArabicLetter.
        /// </summary>
        private static readonly int[] BiDiClassRightToLeftUpper =
        {
            0x0590, 0x05BA, 0x05BE, 0x05C0, 0x05C3, 0x05C6, 0x05FF, 0x08FF, 0x200F, 0xFB28, 0xFB4F, 0x10A00,
            0x10A04, 0x10A0B, 0x10A37, 0x10A3E, 0x10FFF
        };

        /// <summary>
        /// ArabicLetter ranges, the first table DetermineUnicodeClass checks. Classifying a code
        /// point here also makes ResolveWeakTypes turn a following EuropeanNumber into
        /// ArabicNumber.
        /// </summary>
        private static readonly int[] BiDiClassArabicLetterLower =
        {
            0x0600, 0x060D, 0x0616, 0x065F, 0x066D, 0x066F, 0x0671, 0x06DD, 0x06E5, 0x06EE, 0x06FA, 0x0710,
            0x0712, 0x074B, 0x07B1, 0xFB50, 0xFD40, 0xFD50, 0xFDF0, 0xFDFE, 0xFE70
        };

        /// <summary>
        /// Upper bounds matching BiDiClassArabicLetterLower index for index.
        /// </summary>
        private static readonly int[] BiDiClassArabicLetterUpper =
        {
            0x060B, 0x060D, 0x064A, 0x065F, 0x066D, 0x066F, 0x06D5, 0x06DD, 0x06E6, 0x06EF, 0x070E, 0x0710,
            0x072F, 0x07A5, 0x07BF, 0xFD3D, 0xFD4F, 0xFDCF, 0xFDFC, 0xFDFF, 0xFEFE
        };

        /// <summary>
        /// ArabicNumber ranges; they are checked after the European separator and terminator
        /// tables, so only code points those tables miss reach them.
        /// </summary>
        private static readonly int[] BiDiClassArabicNumberLower = { 0x0660, 0x066B };

        private static readonly int[] BiDiClassArabicNumberUpper = { 0x0669, 0x066C };

        /// <summary>
        /// EuropeanNumber ranges. For example, 0x35 falls into the first pair, from 0x30 to 0x39,
        /// and is classed EuropeanNumber before any later table is tried.
        /// </summary>
        private static readonly int[] BiDiClassEuropeanNumberLower =
            { 0x30, 0xB2, 0x06F0, 0x2070, 0x2074, 0x2080, 0x2488, 0xFF10, 0x1D7CE };

        /// <summary>
        /// Upper bounds matching BiDiClassEuropeanNumberLower by index.
        /// </summary>
        private static readonly int[] BiDiClassEuropeanNumberUpper =
        {
            0x39, 0xB9, 0x06F9, 0x2070, 0x2079, 0x2089, 0x249B, 0xFF19, 0x1D7FF
        };

        /// <summary>
        /// EuropeanSeparator ranges; ResolveWeakTypes keeps such a character as a number only when
        /// it sits between two EuropeanNumbers, otherwise it ends as OtherNeutral.
        /// </summary>
        private static readonly int[] BiDiClassEuropeanSeparatorLower = { 0x2B, 0x2D, 0x207A, 0x208A, 0x2212, 0xFB29, 0xFE62, 0xFF0B, 0xFF0D };

        /// <summary>
        /// Upper bounds matching BiDiClassEuropeanSeparatorLower by index.
        /// </summary>
        private static readonly int[] BiDiClassEuropeanSeparatorUpper = { 0x2B, 0x2D, 0x207B, 0x208B, 0x2212, 0xFB29, 0xFE63, 0xFF0B, 0xFF0D };

        /// <summary>
        /// EuropeanTerminator ranges; ResolveWeakTypes turns a terminator into a number when it
        /// touches a number, and into OtherNeutral otherwise.
        /// </summary>
        private static readonly int[] BiDiClassEuropeanTerminatorLower =
        {
            0x23, 0xA2, 0xB0, 0x066A, 0x09F2, 0x0AF1, 0x0BF9, 0x0E3F, 0x17DB, 0x2030, 0x20A0, 0x212E, 0x2213,
            0xFE5F, 0xFE69, 0xFF03, 0xFFE0, 0xFFE5
        };

        /// <summary>
        /// Upper bounds matching BiDiClassEuropeanTerminatorLower by index.
        /// </summary>
        private static readonly int[] BiDiClassEuropeanTerminatorUpper =
        {
            0x25, 0xA5, 0xB1, 0x066A, 0x09F3, 0x0AF1, 0x0BF9, 0x0E3F, 0x17DB, 0x2034, 0x20B5, 0x212E, 0x2213,
            0xFE5F, 0xFE6A, 0xFF05, 0xFFE1, 0xFFE6
        };

        /// <summary>
        /// CommonSeparator ranges; such a character takes the class of its neighbours when both
        /// neighbours share one class.
        /// </summary>
        private static readonly int[] BiDiClassCommonSeparatorLower =
        {
            0x2C, 0x2E, 0x3A, 0xA0, 0x060C, 0x202F, 0x2044, 0xFE50, 0xFE52, 0xFE55, 0xFF0C, 0xFF0E, 0xFF1A
        };

        /// <summary>
        /// Upper bounds matching BiDiClassCommonSeparatorLower by index.
        /// </summary>
        private static readonly int[] BiDiClassCommonSeparatorUpper =
        {
            0x2C, 0x2F, 0x3A, 0xA0, 0x060C, 0x202F, 0x2044, 0xFE50, 0xFE52, 0xFE55, 0xFF0C, 0xFF0F, 0xFF1A
        };

        /// <summary>
        /// ParagraphSeparator ranges; DetermineCategory treats this class as Neutral.
        /// </summary>
        private static readonly int[] BiDiClassParagraphSeparatorLower = { 0x0A, 0x0D, 0x1C, 0x85, 0x2029 };

        private static readonly int[] BiDiClassParagraphSeparatorUpper = { 0x0A, 0x0D, 0x1E, 0x85, 0x2029 };

        /// <summary>
        /// SegmentSeparator ranges, also Neutral for DetermineCategory.
        /// </summary>
        private static readonly int[] BiDiClassSegmentSeparatorLower = { 0x09, 0x0B, 0x1F };

        private static readonly int[] BiDiClassSegmentSeparatorUpper = { 0x09, 0x0B, 0x1F };

        /// <summary>
        /// WhiteSpace ranges; whitespace is resolved from its neighbours in ResolveNeutralTypes.
        /// </summary>
        private static readonly int[] BiDiClassWhiteSpaceLower =
            { 0x0C, 0x20, 0x1680, 0x180E, 0x2000, 0x2028, 0x205F, 0x3000 };

        private static readonly int[] BiDiClassWhiteSpaceUpper = {0x0C, 0x20, 0x1680, 0x180E, 0x200A, 0x2028, 0x205F, 0x3000};

        /// <summary>
        /// NonSpacingMark ranges; a mark takes the class of the character before it, or the run's
        /// sor when it opens the run.
        /// </summary>
        private static readonly int[] BiDiClassNonSpacingMarkLower =
        {
            0x0300, 0x0483, 0x0488, 0x0591, 0x05BB, 0x05BF, 0x05C1, 0x05C4, 0x05C7, 0x0610, 0x064B, 0x0670,
            0x06D6, 0x06DE, 0x06E7, 0x06EA, 0x0711, 0x0730, 0x07A6, 0x0901, 0x093C, 0x0941, 0x094D, 0x0951,
            0x0962, 0x0981, 0x09BC, 0x09C1, 0x09CD, 0x09E2, 0x0A01, 0x0A3C, 0x0A41, 0x0A47, 0x0A4B, 0x0A70,
            0x0A81, 0x0ABC, 0x0AC1, 0x0AC7, 0x0ACD, 0x0AE2, 0x0B01, 0x0B3C, 0x0B3F, 0x0B41, 0x0B4D, 0x0B56,
            0x0B82, 0x0BC0, 0x0BCD, 0x0C3E, 0x0C46, 0x0C4A, 0x0C55, 0x0CBC, 0x0CCC, 0x0D41, 0x0D4D, 0x0DCA,
            0x0DD2, 0x0DD6, 0x0E31, 0x0E34, 0x0E47, 0x0EB1, 0x0EB4, 0x0EBB, 0x0EC8, 0x0F18, 0x0F35, 0x0F37,
            0x0F39, 0x0F71, 0x0F80, 0x0F86, 0x0F90, 0x0F99, 0x0FC6, 0x102D, 0x1032, 0x1036, 0x1039, 0x1058,
            0x135F, 0x1712, 0x1732, 0x1752, 0x1772, 0x17B7, 0x17C6, 0x17C9, 0x17DD, 0x180B, 0x18A9, 0x1920,
            0x1927, 0x1932, 0x1939, 0x1A17, 0x1DC0, 0x20D0, 0x302A, 0x3099, 0xA802, 0xA806, 0xA80B, 0xA825,
            0xFB1E, 0xFE00, 0xFE20, 0x10A01, 0x10A05, 0x10A0C, 0x10A38, 0x10A3F, 0x1D167, 0x1D17B, 0x1D185, 0x1D1AA,
            0x1D242, 0xE0100
        };

        /// <summary>
        /// Upper bounds matching BiDiClassNonSpacingMarkLower by index; the two arrays must stay
        /// equal in length.
        /// </summary>
        private static readonly int[] BiDiClassNonSpacingMarkUpper =
        {
            0x036F, 0x0486, 0x0489, 0x05B9, 0x05BD, 0x05BF, 0x05C2, 0x05C5, 0x05C7, 0x0615, 0x065E, 0x0670,
            0x06DC, 0x06E4, 0x06E8, 0x06ED, 0x0711, 0x074A, 0x07B0, 0x0902, 0x093C, 0x0948, 0x094D, 0x0954,
            0x0963, 0x0981, 0x09BC, 0x09C4, 0x09CD, 0x09E3, 0x0A02, 0x0A3C, 0x0A42, 0x0A48, 0x0A4D, 0x0A71,
            0x0A82, 0x0ABC, 0x0AC5, 0x0AC8, 0x0ACD, 0x0AE3, 0x0B01, 0x0B3C, 0x0B3F, 0x0B43, 0x0B4D, 0x0B56,
            0x0B82, 0x0BC0, 0x0BCD, 0x0C40, 0x0C48, 0x0C4D, 0x0C56, 0x0CBC, 0x0CCD, 0x0D43, 0x0D4D, 0x0DCA,
            0x0DD4, 0x0DD6, 0x0E31, 0x0E3A, 0x0E4E, 0x0EB1, 0x0EB9, 0x0EBC, 0x0ECD, 0x0F19, 0x0F35, 0x0F37,
            0x0F39, 0x0F7E, 0x0F84, 0x0F87, 0x0F97, 0x0FBC, 0x0FC6, 0x1030, 0x1032, 0x1037, 0x1039, 0x1059,
            0x135F, 0x1714, 0x1734, 0x1753, 0x1773, 0x17BD, 0x17C6, 0x17D3, 0x17DD, 0x180D, 0x18A9, 0x1922,
            0x192B, 0x1932, 0x193B, 0x1A18, 0x1DC3, 0x20EB, 0x302F, 0x309A, 0xA802, 0xA806, 0xA80B, 0xA826,
            0xFB1E, 0xFE0F, 0xFE23, 0x10A03, 0x10A06, 0x10A0F, 0x10A3A, 0x10A3F, 0x1D169, 0x1D182, 0x1D18B, 0x1D1AD,
            0x1D244, 0xE01EF
        };

        /// <summary>
        /// BoundaryNeutral ranges; characters in this class are removed from the character list by
        /// ResolveEmbeddingLevels and never reach a text box.
        /// </summary>
        private static readonly int[] BiDiClassBoundaryNeutralLower =
        {
            0x00, 0x0E, 0x7F, 0x86, 0xAD, 0x070F, 0x200B, 0x2060, 0xFDD0, 0xFEFF, 0xFFF0, 0xFFFE, 0x1D173,
            0x1FFFE, 0x2FFFE, 0x3FFFE, 0x4FFFE, 0x5FFFE, 0x6FFFE, 0x7FFFE, 0x8FFFE, 0x9FFFE, 0xAFFFE, 0xBFFFE,
            0xCFFFE, 0xDFFFE, 0xE01F0, 0xEFFFE, 0xFFFFE, 0x10FFFE
        };

        /// <summary>
        /// Upper bounds matching BiDiClassBoundaryNeutralLower by index.
        /// </summary>
        private static readonly int[] BiDiClassBoundaryNeutralUpper =
        {
            0x08, 0x1B, 0x84, 0x9F, 0xAD, 0x070F, 0x200D, 0x206F, 0xFDEF, 0xFEFF, 0xFFF8, 0xFFFF, 0x1D17A,
            0x1FFFF, 0x2FFFF, 0x3FFFF, 0x4FFFF, 0x5FFFF, 0x6FFFF, 0x7FFFF, 0x8FFFF, 0x9FFFF, 0xAFFFF, 0xBFFFF,
            0xCFFFF, 0xE00FF, 0xE0FFF, 0xEFFFF, 0xFFFFF, 0x10FFFF
        };

        /// <summary>
        /// OtherNeutral ranges, the last table checked before the explicit code points and the
        /// LeftToRight default.
        /// </summary>
        private static readonly int[] BiDiClassOtherNeutralLower =
        {
            0x21, 0x26, 0x3B, 0x5B, 0x7B, 0xA1, 0xA6, 0xAE, 0xB4, 0xB6, 0xBB, 0xD7, 0xF7,
            0x02B9, 0x02C2, 0x02D2, 0x02E5, 0x0374, 0x037E, 0x0384, 0x0387, 0x03F6, 0x058A, 0x060E, 0x06E9, 0x0BF3,
            0x0BFA, 0x0F3A, 0x0F3B, 0x1390, 0x169B, 0x17F0, 0x1800, 0x1940, 0x1944, 0x19DE, 0x1FBD, 0x1FBF, 0x1FCD,
            0x1FDD, 0x1FED, 0x1FFD, 0x2010, 0x2035, 0x2045, 0x207C, 0x208C, 0x2100, 0x2103, 0x2108, 0x2114, 0x2116,
            0x211E, 0x2125, 0x2127, 0x2129, 0x2132, 0x213A, 0x2140, 0x214A, 0x2153, 0x2190, 0x21A0, 0x2214, 0x237B,
            0x2396, 0x2400, 0x2440, 0x2460, 0x24EA, 0x26A0, 0x26AD, 0x2701, 0x2706, 0x270C, 0x2729, 0x274D, 0x2756,
            0x2758, 0x2761, 0x27B1, 0x27C0, 0x27D0, 0x27F0, 0x2900, 0x2CE5, 0x2CF9, 0x2E00, 0x2E1C, 0x2E80, 0x2E9B,
            0x2F00, 0x2FF0, 0x3001, 0x3008, 0x3030, 0x3036, 0x303D, 0x309B, 0x30A0, 0x30FB, 0x31C0, 0x321D, 0x3250,
            0x327C, 0x32B1, 0x32CC, 0x3377, 0x33DE, 0x33FF, 0x4DC0, 0xA490, 0xA700, 0xA828, 0xFD3E, 0xFDFD, 0xFE10,
            0xFE30, 0xFE54, 0xFE56, 0xFE60, 0xFE64, 0xFE68, 0xFE6B, 0xFF01, 0xFF06, 0xFF1B, 0xFF3B, 0xFF5B, 0xFFE2,
            0xFFE8, 0xFFF9, 0x10101, 0x10140, 0x103D1, 0x1D200, 0x1D245, 0x1D300
        };

        /// <summary>
        /// Upper bounds matching BiDiClassOtherNeutralLower by index.
        /// </summary>
        private static readonly int[] BiDiClassOtherNeutralUpper =
        {
            0x22, 0x2A, 0x40, 0x60, 0x7E, 0xA1, 0xAC, 0xAF, 0xB4, 0xB8, 0xBF, 0xD7, 0xF7,
            0x02BA, 0x02CF, 0x02DF, 0x02FF, 0x0375, 0x037E, 0x0385, 0x0387, 0x03F6, 0x058A, 0x060F, 0x06E9, 0x0BF8,
            0x0BFA, 0x0F3A, 0x0F3D, 0x1399, 0x169C, 0x17F9, 0x180A, 0x1940, 0x1945, 0x19FF, 0x1FBD, 0x1FC1, 0x1FCF,
            0x1FDF, 0x1FEF, 0x1FFE, 0x2027, 0x2043, 0x205E, 0x207E, 0x208E, 0x2101, 0x2106, 0x2109, 0x2114, 0x2118,
            0x2123, 0x2125, 0x2127, 0x2129, 0x2132, 0x213B, 0x2144, 0x214C, 0x215F, 0x219F, 0x2211, 0x2335, 0x2394,
            0x23DB, 0x2426, 0x244A, 0x2487, 0x269C, 0x26AB, 0x26B1, 0x2704, 0x2709, 0x2727, 0x274B, 0x2752, 0x2756,
            0x275E, 0x27AF, 0x27BE, 0x27C6, 0x27EB, 0x27FF, 0x2B13, 0x2CEA, 0x2CFF, 0x2E17, 0x2E1D, 0x2E99, 0x2EF3,
            0x2FD5, 0x2FFB, 0x3004, 0x3020, 0x3030, 0x3037, 0x303F, 0x309C, 0x30A0, 0x30FB, 0x31CF, 0x321E, 0x325F,
            0x327E, 0x32BF, 0x32CF, 0x337A, 0x33DF, 0x33FF, 0x4DFF, 0xA4C6, 0xA716, 0xA82B, 0xFD3F, 0xFDFD, 0xFE19,
            0xFE51, 0xFE54, 0xFE5E, 0xFE61, 0xFE66, 0xFE68, 0xFE6B, 0xFF02, 0xFF0A, 0xFF20, 0xFF40, 0xFF65, 0xFFE4,
            0xFFEE, 0xFFFD, 0x10101, 0x1018A, 0x103D5, 0x1D241, 0x1D245, 0x1D356
        };

        /// <summary>
        /// Builds the resolved character types for every text box under block. The map should come
        /// in empty: GetChildText appends one entry per TextBox in traversal order, and
        /// ResolveEmbeddingLevels shifts and shrinks those entries as it removes explicit codes. On
        /// return each entry indexes into the returned array, which is what
        /// ProcessChildBoxesForBidi later relies on.
        /// </summary>
        internal static CharType[] CreateCharTypes(ContainingBlock block, IList<MapEntry> map)
        {
            // The text starts empty and is extended through the ref parameter. Each map start is
            // therefore counted against everything appended before that text box, control code
            // points included.
            string text = string.Empty;
            GetChildText(block, map, ref text);
            // The block's own level and override status form the paragraph level, which seeds the
            // directional stack and the first level run.
            LevelOverride initialLevel = new LevelOverride(block.EmbeddingLevel, block.DirectionalOverrideStatus);
            // The array is copied into a List because ResolveEmbeddingLevels removes explicit and
            // boundary-neutral entries in place.
            List<CharType> charTypes = new List<CharType>(CreateCharTypesFromText(text, initialLevel));
            return ResolveEmbeddingLevels(charTypes, initialLevel, map);
        }

        /// <summary>
        /// Returns the largest EmbeddingLevel among the line's boxes. A line with no boxes, or only
        /// boxes at level 0 or below, gives 0, and ReorderBoxes then does nothing.
        /// </summary>
        internal static int DetermineHighestLevel(LineBox lineBox)
        {
            int level = 0;
            foreach (Box box in lineBox.Boxes)
            {
                if (box.EmbeddingLevel > level)
                {
                    level = box.EmbeddingLevel;
                }
            }

            return level;
        }

        /// <summary>
        /// Reverses every maximal run of adjacent boxes whose EmbeddingLevel is at least level,
        /// then recurses with level - 1 until level reaches 0. Example with levels [0,1,1,2,0] and
        /// level 2: the pass at 2 reverses only box 3, and the pass at 1 reverses boxes 1 to 3,
        /// giving order 0,3,2,1,4. Box 3 has its LeftToRight flag toggled twice and ends with its
        /// original value, while boxes 1 and 2 are toggled once.
        /// </summary>
        internal static void ReorderBoxes(LineBox lineBox, int level)
        {
            if (level <= 0)
            {
                return;
            }

            // start and length describe the open run of boxes at or above level; start is -1 while
            // no run is open.
            int start = -1;
            int length = 0;
            for (int i = 0; i < lineBox.Boxes.Count; i++)
            {
                int lvlOverride = lineBox.Boxes[i].EmbeddingLevel;
                // This inner loop runs once, with j equal to level.
                for (int j = level; j >= level; j--)
                {
                    if (lvlOverride >= j)
                    {
                        if (length == 0)
                        {
                            start = i;
                        }

                        length++;
                        continue;
                    }

                    // A box below level closes the open run. ReorderLine only moves boxes between
                    // start and i - 1, so the scan index i still points at the same box
                    // afterwards.
                    if (length > 0)
                    {
                        ReorderLine(lineBox, start, length);
                        start = -1;
                        length = 0;
                    }
                }
            }

            // A run still open at the end of the line is reversed here, as no lower box followed
            // to close it.
            if (length > 0)
            {
                ReorderLine(lineBox, start, length);
            }

            // Lower levels are handled after higher ones, so a deeper run is reversed once at its
            // own level and again inside each enclosing run.
            ReorderBoxes(lineBox, level - 1);
        }

        /// <summary>
        /// Reverses the boxes from start to start + length - 1 in place by repeatedly taking the
        /// last box of the range and inserting it at position i. For A,B,C this gives C,A,B, then
        /// C,B,A, and the last step reinserts A where it already is. Each moved box has LeftToRight
        /// toggled and gets a running x that starts at the first box's old X and grows by each
        /// width. The range is thus packed edge to edge from its old left edge, and each box keeps
        /// its Y.
        /// </summary>
        private static void ReorderLine(LineBox lineBox, int start, int length)
        {
            var position = lineBox.Boxes[start].Location;
            var x = position.X;
            for (int i = start; i < start + length; i++)
            {
                var box = lineBox.Boxes[(start + length) - 1];
                // Meeting a box of type Line stops the reversal; boxes already moved keep their
                // new places and flags.
                if (box.Type == BoxType.Line)
                {
                    return;
                }

                box.LeftToRight = !box.LeftToRight;
                lineBox.Boxes.RemoveAt((start + length) - 1);
                lineBox.Boxes.Insert(i, box);
                box.Location = new PointF(x, box.Location.Y);
                x += box.Size.Width;
            }
        }

        /// <summary>
        /// Reorders a plain string by runs rather than by levels. Neutral, and any status the
        /// switch does not list, return the text unchanged. LeftToRight reverses each run of
        /// RightToLeft or ArabicLetter code points and keeps the other runs in order; RightToLeft
        /// does the opposite.
        /// </summary>
        internal static string ProcessBiDirectional(string text, DirectionalOverrideStatus overrideStatus)
        {
            switch (overrideStatus)
            {
                case DirectionalOverrideStatus.Neutral:
                    return text;
                case DirectionalOverrideStatus.LeftToRight:
                    return ReverseRtlText(text);
                case DirectionalOverrideStatus.RightToLeft:
                    return ReverseLtrText(text);
            }

            return text;
        }

        /// <summary>
        /// Keeps each run of RightToLeft or ArabicLetter code points in order and reverses each run
        /// of all other code points, leaving the runs in their original sequence. rtlString and
        /// ltrString are the insertion points of the open run, and starting one run resets the
        /// other to -1. Example: a, b, then two right-to-left code points R1 R2, then c, d gives b
        /// a R1 R2 d c.
        /// </summary>
        private static string ReverseLtrText(string text)
        {
            StringBuilder builder = new StringBuilder(text.Length);
            int rtlString = -1;
            int ltrString = -1;
            for (int i = 0; i < text.Length; i++)
            {
                string cur = text.GetUnicodeChar(ref i);
                UnicodeClass unicodeClass = DetermineUnicodeClass(cur);
                if (unicodeClass == UnicodeClass.RightToLeft
                    || unicodeClass == UnicodeClass.ArabicLetter)
                {
                    if (rtlString == -1)
                    {
                        rtlString = builder.Length;
                        ltrString = -1;
                    }

                    // Inserting at rtlString and then advancing it appends to the run, so
                    // right-to-left code points keep their order.
                    builder.Insert(rtlString, cur);
                    rtlString++;
                    continue;
                }

                if (ltrString == -1)
                {
                    ltrString = builder.Length;
                    rtlString = -1;
                }

                // ltrString is not advanced, so each new code point goes in front of the earlier
                // ones of its run, reversing that run.
                builder.Insert(ltrString, cur);
            }

            return builder.ToString();
        }

        /// <summary>
        /// Same walk as ReverseLtrText with the roles swapped. Right-to-left runs are reversed
        /// because rtlString never advances, while other runs keep their order because ltrString
        /// advances after each insert. Example: a, b, R1, R2, c gives a b R2 R1 c.
        /// </summary>
        private static string ReverseRtlText(string text)
        {
            StringBuilder builder = new StringBuilder(text.Length);
            int rtlString = -1;
            int ltrString = -1;
            for (int i = 0; i < text.Length; i++)
            {
                string cur = text.GetUnicodeChar(ref i);
                UnicodeClass unicodeClass = DetermineUnicodeClass(cur);
                if (unicodeClass == UnicodeClass.RightToLeft
                    || unicodeClass == UnicodeClass.ArabicLetter)
                {
                    if (rtlString == -1)
                    {
                        rtlString = builder.Length;
                        ltrString = -1;
                    }

                    // rtlString stays fixed, so each later right-to-left code point is placed
                    // before the earlier ones of the same run.
                    builder.Insert(rtlString, cur);
                    continue;
                }

                if (ltrString == -1)
                {
                    ltrString = builder.Length;
                    rtlString = -1;
                }

                builder.Insert(ltrString, cur);
                // Advancing after the insert appends, which keeps the other runs in reading order.
                ltrString++;
            }

            return builder.ToString();
        }

        /// <summary>
        /// Sorts a class into Strong, Weak or Neutral. The explicit embed and override classes
        /// count as Strong and Pop as Weak. Every class not listed, such as WhiteSpace,
        /// OtherNeutral and the paragraph and segment separators, is Neutral. ResolveWeakTypes and
        /// ResolveNeutralTypes use this to find strong context and the characters to resolve.
        /// </summary>
        internal static UnicodeCharacterCategory DetermineCategory(UnicodeClass unicodeClass)
        {
            switch (unicodeClass)
            {
                case UnicodeClass.LeftToRight:
                case UnicodeClass.RightToLeft:
                case UnicodeClass.ArabicLetter:
                case UnicodeClass.EmbedRtl:
                case UnicodeClass.EmbedLtr:
                case UnicodeClass.OverrideRtl:
                case UnicodeClass.OverrideLtr:
                    return UnicodeCharacterCategory.Strong;
                case UnicodeClass.EuropeanNumber:
                case UnicodeClass.EuropeanSeparator:
                case UnicodeClass.EuropeanTerminator:
                case UnicodeClass.ArabicNumber:
                case UnicodeClass.CommonSeparator:
                case UnicodeClass.BoundaryNeutral:
                case UnicodeClass.NonSpacingMark:
                case UnicodeClass.Pop:
                    return UnicodeCharacterCategory.Weak;
                default:
                    return UnicodeCharacterCategory.Neutral;
            }
        }

        /// <summary>
        /// Differs from DetermineCategory only in counting EuropeanNumber and ArabicNumber as
        /// Strong. ResolveNeutralTypes uses it when it looks past a sequence of neutrals, so a
        /// number found there counts as the right-hand context instead of falling back to eor.
        /// </summary>
        internal static UnicodeCharacterCategory DetermineStrongTextCategory(UnicodeClass unicodeClass)
        {
            switch (unicodeClass)
            {
                case UnicodeClass.LeftToRight:
                case UnicodeClass.RightToLeft:
                case UnicodeClass.EuropeanNumber:
                case UnicodeClass.ArabicNumber:
                case UnicodeClass.ArabicLetter:
                case UnicodeClass.EmbedRtl:
                case UnicodeClass.EmbedLtr:
                case UnicodeClass.OverrideRtl:
                case UnicodeClass.OverrideLtr:
                    return UnicodeCharacterCategory.Strong;
                case UnicodeClass.EuropeanSeparator:
                case UnicodeClass.EuropeanTerminator:
                case UnicodeClass.CommonSeparator:
                case UnicodeClass.BoundaryNeutral:
                case UnicodeClass.NonSpacingMark:
                case UnicodeClass.Pop:
                    return UnicodeCharacterCategory.Weak;
                default:
                    return UnicodeCharacterCategory.Neutral;
            }
        }

        /// <summary>
        /// Concatenates each CharType's Value, which after ResolveImplicitLevels may hold a
        /// mirrored character. UpdateBoxes compares this string with the box's text and feeds it to
        /// new boxes.
        /// </summary>
        private static string StringFromCharType(CharType[] types)
        {
            string result = string.Empty;
            foreach (CharType type in types)
            {
                result += type.Value;
            }

            return result;
        }

        /// <summary>
        /// Same concatenation over types[start] to types[start + length - 1]; the range must lie
        /// inside the array.
        /// </summary>
        private static string StringFromCharType(CharType[] types, int start, int length)
        {
            string result = string.Empty;
            for (int i = start; i < start + length; i++)
            {
                result += types[i].Value;
            }

            return result;
        }

        /// <summary>
        /// Returns true at the first code point classed ArabicLetter or RightToLeft. The explicit
        /// right-to-left embed and override code points do not count, and an empty string returns
        /// false.
        /// </summary>
        internal static bool ContainsRtlCharacters(string text)
        {
            // The index is passed by reference to GetUnicodeChar and then advanced by one, the
            // same stepping that CountCodePoints and CreateCharTypesFromText use.
            for (int i = 0; i < text.Length;)
            {
                string current = text.GetUnicodeChar(ref i);
                UnicodeClass unicodeClass = DetermineUnicodeClass(current);
                if (unicodeClass == UnicodeClass.ArabicLetter || unicodeClass == UnicodeClass.RightToLeft)
                {
                    return true;
                }

                i++;
            }

            return false;
        }

        /// <summary>
        /// Returns the mirror of the first code point in unicodeChar as a string, or an empty
        /// string when the table has no entry. ResolveImplicitLevels treats the empty result as
        /// keeping the character.
        /// </summary>
        private static string MirrorUnicodeChar(string unicodeChar)
        {
            // The first test skips the lock once the table exists. The second, inside the lock,
            // stops a thread that waited from loading the table again.
            if (BidiMirroring == null)
            {
                lock (syncRoot)
                {
                    if (BidiMirroring == null)
                    {
                        LoadMirrorCharacters();
                    }
                }
            }

            // Only the code point at index 0 is looked up; callers pass one character or surrogate
            // pair per call.
            int mirrorKey = char.ConvertToUtf32(unicodeChar, 0);
            if (BidiMirroring.TryGetValue(mirrorKey, out var mirroredValue))
            {
                return char.ConvertFromUtf32(mirroredValue);
            }

            return string.Empty;
        }

        /// <summary>
        /// Maps every code point of s that the table lists to its mirror and copies the rest
        /// unchanged. For example, (a) becomes )a(. Unlike ResolveImplicitLevels, this mirrors
        /// regardless of direction.
        /// </summary>
        internal static string MirrorUnicodeString(string s)
        {
            if (BidiMirroring == null)
            {
                lock (syncRoot)
                {
                    if (BidiMirroring == null)
                    {
                        LoadMirrorCharacters();
                    }
                }
            }

            StringBuilder mirrored = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                int mirrorKey = s[i];

                // A high surrogate with another char after it is combined into one code point so
                // supplementary keys can match. The extra i++ skips the low half that was
                // consumed.
                if (Char.IsHighSurrogate(s[i]) && (i < s.Length - 1))
                {
                    mirrorKey = Char.ConvertToUtf32(s[i], s[i + 1]);
                    i++;
                }

                if (BidiMirroring.TryGetValue(mirrorKey, out var mirroredValue))
                {
                    mirrorKey = mirroredValue;
                }

                mirrored.Append(Char.ConvertFromUtf32(mirrorKey));
            }

            return mirrored.ToString();
        }

        /// <summary>
        /// The IDictionary has code points of left and right paranthesii as key and replacement value.
        /// These values are mentioned from the below the link.
        /// https://www.unicode.org/reports/tr44/tr44-4.html#BidiMirroring.txt
        /// It has chars, whose value has chars, bidi mirroring properies.
        /// </summary>
        private static void LoadMirrorCharacters()
        {
            // The capacity of 333 only presizes the dictionary. Pairs are written in both
            // directions, for example 0x2208 to 0x220B and 0x220B back to 0x2208, so mirroring a
            // listed code point twice gives it back. Dictionary.Add throws on a key already
            // present, so any added key must be new.
            BidiMirroring = new Dictionary<int, int>(333);
            BidiMirroring.Add((int) '(', (int) ')');
            BidiMirroring.Add((int) ')', (int) '(');
            BidiMirroring.Add((int) '<', (int) '>');
            BidiMirroring.Add((int) '>', (int) '<');
            BidiMirroring.Add((int) '[', (int) ']');
            BidiMirroring.Add((int) ']', (int) '[');
            BidiMirroring.Add((int) '{', (int) '}');
            BidiMirroring.Add((int) '}', (int) '{');
            BidiMirroring.Add(0x00AB, 0x00BB);
            BidiMirroring.Add(0x00BB, 0x00AB);
            BidiMirroring.Add(0x2039, 0x203A);
            BidiMirroring.Add(0x203A, 0x2039);
            BidiMirroring.Add(0x2045, 0x2046);
            BidiMirroring.Add(0x2046, 0x2045);
            BidiMirroring.Add(0x207D, 0x207E);
            BidiMirroring.Add(0x207E, 0x207D);
            BidiMirroring.Add(0x208D, 0x208E);
            BidiMirroring.Add(0x208E, 0x208D);
            BidiMirroring.Add(0x2208, 0x220B);
            BidiMirroring.Add(0x2209, 0x220C);
            BidiMirroring.Add(0x220A, 0x220D);
            BidiMirroring.Add(0x220B, 0x2208);
            BidiMirroring.Add(0x220C, 0x2209);
            BidiMirroring.Add(0x220D, 0x220A);
            BidiMirroring.Add(0x2215, 0x29F5);
            BidiMirroring.Add(0x223C, 0x223D);
            BidiMirroring.Add(0x223D, 0x223C);
            BidiMirroring.Add(0x2243, 0x22CD);
            BidiMirroring.Add(0x2252, 0x2253);
            BidiMirroring.Add(0x2253, 0x2252);
            BidiMirroring.Add(0x2254, 0x2255);
            BidiMirroring.Add(0x2255, 0x2254);
            BidiMirroring.Add(0x2264, 0x2265);
            BidiMirroring.Add(0x2265, 0x2264);
            BidiMirroring.Add(0x2266, 0x2267);
            BidiMirroring.Add(0x2267, 0x2266);
            BidiMirroring.Add(0x2268, 0x2269);
            BidiMirroring.Add(0x2269, 0x2268);
            BidiMirroring.Add(0x226A, 0x226B);
            BidiMirroring.Add(0x226B, 0x226A);
            BidiMirroring.Add(0x226E, 0x226F);
            BidiMirroring.Add(0x226F, 0x226E);
            BidiMirroring.Add(0x2270, 0x2271);
            BidiMirroring.Add(0x2271, 0x2270);
            BidiMirroring.Add(0x2272, 0x2273);
            BidiMirroring.Add(0x2273, 0x2272);
            BidiMirroring.Add(0x2274, 0x2275);
            BidiMirroring.Add(0x2275, 0x2274);
            BidiMirroring.Add(0x2276, 0x2277);
            BidiMirroring.Add(0x2277, 0x2276);
            BidiMirroring.Add(0x2278, 0x2279);
            BidiMirroring.Add(0x2279, 0x2278);
            BidiMirroring.Add(0x227A, 0x227B);
            BidiMirroring.Add(0x227B, 0x227A);
            BidiMirroring.Add(0x227C, 0x227D);
            BidiMirroring.Add(0x227D, 0x227C);
            BidiMirroring.Add(0x227E, 0x227F);
            BidiMirroring.Add(0x227F, 0x227E);
            BidiMirroring.Add(0x2280, 0x2281);
            BidiMirroring.Add(0x2281, 0x2280);
            BidiMirroring.Add(0x2282, 0x2283);
            BidiMirroring.Add(0x2283, 0x2282);
            BidiMirroring.Add(0x2284, 0x2285);
            BidiMirroring.Add(0x2285, 0x2284);
            BidiMirroring.Add(0x2286, 0x2287);
            BidiMirroring.Add(0x2287, 0x2286);
            BidiMirroring.Add(0x2288, 0x2289);
            BidiMirroring.Add(0x2289, 0x2288);
            BidiMirroring.Add(0x228A, 0x228B);
            BidiMirroring.Add(0x228B, 0x228A);
            BidiMirroring.Add(0x228F, 0x2290);
            BidiMirroring.Add(0x2290, 0x228F);
            BidiMirroring.Add(0x2291, 0x2292);
            BidiMirroring.Add(0x2292, 0x2291);
            BidiMirroring.Add(0x2298, 0x29B8);
            BidiMirroring.Add(0x22A3, 0x22A2);
            BidiMirroring.Add(0x22A2, 0x22A3);
            BidiMirroring.Add(0x22A6, 0x2ADE);
            BidiMirroring.Add(0x22A8, 0x2AE4);
            BidiMirroring.Add(0x22A9, 0x2AE3);
            BidiMirroring.Add(0x22AB, 0x2AE5);
            BidiMirroring.Add(0x22B0, 0x22B1);
            BidiMirroring.Add(0x22B1, 0x22B0);
            BidiMirroring.Add(0x22B2, 0x22B3);
            BidiMirroring.Add(0x22B3, 0x22B2);
            BidiMirroring.Add(0x22B4, 0x22B5);
            BidiMirroring.Add(0x22B5, 0x22B4);
            BidiMirroring.Add(0x22B6, 0x22B7);
            BidiMirroring.Add(0x22B7, 0x22B6);
            BidiMirroring.Add(0x22C9, 0x22CA);
            BidiMirroring.Add(0x22CA, 0x22C9);
            BidiMirroring.Add(0x22CB, 0x22CC);
            BidiMirroring.Add(0x22CC, 0x22CB);
            BidiMirroring.Add(0x22CD, 0x2243);
            BidiMirroring.Add(0x22D0, 0x22D1);
            BidiMirroring.Add(0x22D1, 0x22D0);
            BidiMirroring.Add(0x22D6, 0x22D7);
            BidiMirroring.Add(0x22D7, 0x22D6);
            BidiMirroring.Add(0x22D8, 0x22D9);
            BidiMirroring.Add(0x22D9, 0x22D8);
            BidiMirroring.Add(0x22DA, 0x22DB);
            BidiMirroring.Add(0x22DB, 0x22DA);
            BidiMirroring.Add(0x22DC, 0x22DD);
            BidiMirroring.Add(0x22DD, 0x22DC);
            BidiMirroring.Add(0x22DE, 0x22DF);
            BidiMirroring.Add(0x22DF, 0x22DE);
            BidiMirroring.Add(0x22E0, 0x22E1);
            BidiMirroring.Add(0x22E1, 0x22E0);
            BidiMirroring.Add(0x22E2, 0x22E3);
            BidiMirroring.Add(0x22E3, 0x22E2);
            BidiMirroring.Add(0x22E4, 0x22E5);
            BidiMirroring.Add(0x22E5, 0x22E4);
            BidiMirroring.Add(0x22E6, 0x22E7);
            BidiMirroring.Add(0x22E7, 0x22E6);
            BidiMirroring.Add(0x22E8, 0x22E9);
            BidiMirroring.Add(0x22E9, 0x22E8);
            BidiMirroring.Add(0x22EA, 0x22EB);
            BidiMirroring.Add(0x22EB, 0x22EA);
            BidiMirroring.Add(0x22EC, 0x22ED);
            BidiMirroring.Add(0x22ED, 0x22EC);
            BidiMirroring.Add(0x22F0, 0x22F1);
            BidiMirroring.Add(0x22F1, 0x22F0);
            BidiMirroring.Add(0x22F2, 0x22FA);
            BidiMirroring.Add(0x22F3, 0x22FB);
            BidiMirroring.Add(0x22F4, 0x22FC);
            BidiMirroring.Add(0x22F6, 0x22FD);
            BidiMirroring.Add(0x22F7, 0x22FE);
            BidiMirroring.Add(0x22FA, 0x22F2);
            BidiMirroring.Add(0x22FB, 0x22F3);
            BidiMirroring.Add(0x22FC, 0x22F4);
            BidiMirroring.Add(0x22FD, 0x22F6);
            BidiMirroring.Add(0x22FE, 0x22F7);
            BidiMirroring.Add(0x2308, 0x2309);
            BidiMirroring.Add(0x2309, 0x2308);
            BidiMirroring.Add(0x230A, 0x230B);
            BidiMirroring.Add(0x230B, 0x230A);
            BidiMirroring.Add(0x2329, 0x232A);
            BidiMirroring.Add(0x232A, 0x2329);
            BidiMirroring.Add(0x2768, 0x2769);
            BidiMirroring.Add(0x2769, 0x2768);
            BidiMirroring.Add(0x276A, 0x276B);
            BidiMirroring.Add(0x276B, 0x276A);
            BidiMirroring.Add(0x276C, 0x276D);
            BidiMirroring.Add(0x276D, 0x276C);
            BidiMirroring.Add(0x276E, 0x276F);
            BidiMirroring.Add(0x276F, 0x276E);
            BidiMirroring.Add(0x2770, 0x2771);
            BidiMirroring.Add(0x2771, 0x2770);
            BidiMirroring.Add(0x2772, 0x2773);
            BidiMirroring.Add(0x2773, 0x2772);
            BidiMirroring.Add(0x2774, 0x2775);
            BidiMirroring.Add(0x2775, 0x2774);
            BidiMirroring.Add(0x27C3, 0x27C4);
            BidiMirroring.Add(0x27C4, 0x27C3);
            BidiMirroring.Add(0x27C5, 0x27C6);
            BidiMirroring.Add(0x27C6, 0x27C5);
            BidiMirroring.Add(0x27D5, 0x27D6);
            BidiMirroring.Add(0x27D6, 0x27D5);
            BidiMirroring.Add(0x27DD, 0x27DE);
            BidiMirroring.Add(0x27DE, 0x27DD);
            BidiMirroring.Add(0x27E2, 0x27E3);
            BidiMirroring.Add(0x27E3, 0x27E2);
            BidiMirroring.Add(0x27E4, 0x27E5);
            BidiMirroring.Add(0x27E5, 0x27E4);
            BidiMirroring.Add(0x27E6, 0x27E7);
            BidiMirroring.Add(0x27E7, 0x27E6);
            BidiMirroring.Add(0x27E8, 0x27E9);
            BidiMirroring.Add(0x27E9, 0x27E8);
            BidiMirroring.Add(0x27EA, 0x27EB);
            BidiMirroring.Add(0x27EB, 0x27EA);
            BidiMirroring.Add(0x2983, 0x2984);
            BidiMirroring.Add(0x2984, 0x2983);
            BidiMirroring.Add(0x2985, 0x2986);
            BidiMirroring.Add(0x2986, 0x2985);
            BidiMirroring.Add(0x2987, 0x2988);
            BidiMirroring.Add(0x2988, 0x2987);
            BidiMirroring.Add(0x2989, 0x298A);
            BidiMirroring.Add(0x298A, 0x2989);
            BidiMirroring.Add(0x298B, 0x298C);
            BidiMirroring.Add(0x298C, 0x298B);
            BidiMirroring.Add(0x298D, 0x2990);
            BidiMirroring.Add(0x298E, 0x298F);
            BidiMirroring.Add(0x298F, 0x298E);
            BidiMirroring.Add(0x2990, 0x298D);
            BidiMirroring.Add(0x2991, 0x2992);
            BidiMirroring.Add(0x2992, 0x2991);
            BidiMirroring.Add(0x2993, 0x2994);
            BidiMirroring.Add(0x2994, 0x2993);
            BidiMirroring.Add(0x2995, 0x2996);
            BidiMirroring.Add(0x2996, 0x2995);
            BidiMirroring.Add(0x2997, 0x2998);
            BidiMirroring.Add(0x2998, 0x2997);
            BidiMirroring.Add(0x29B8, 0x2298);
            BidiMirroring.Add(0x29C0, 0x29C1);
            BidiMirroring.Add(0x29C1, 0x29C0);
            BidiMirroring.Add(0x29C4, 0x29C5);
            BidiMirroring.Add(0x29C5, 0x29C4);
            BidiMirroring.Add(0x29CF, 0x29D0);
            BidiMirroring.Add(0x29D0, 0x29CF);
            BidiMirroring.Add(0x29D1, 0x29D2);
            BidiMirroring.Add(0x29D2, 0x29D1);
            BidiMirroring.Add(0x29D4, 0x29D5);
            BidiMirroring.Add(0x29D5, 0x29D4);
            BidiMirroring.Add(0x29D8, 0x29D9);
            BidiMirroring.Add(0x29D9, 0x29D8);
            BidiMirroring.Add(0x29DA, 0x29DB);
            BidiMirroring.Add(0x29DB, 0x29DA);
            BidiMirroring.Add(0x29F5, 0x2215);
            BidiMirroring.Add(0x29F8, 0x29F9);
            BidiMirroring.Add(0x29F9, 0x29F8);
            BidiMirroring.Add(0x29FC, 0x29FD);
            BidiMirroring.Add(0x29FD, 0x29FC);
            BidiMirroring.Add(0x2A2B, 0x2A2C);
            BidiMirroring.Add(0x2A2C, 0x2A2B);
            BidiMirroring.Add(0x2A2D, 0x2A2E);
            BidiMirroring.Add(0x2A2E, 0x2A2D);
            BidiMirroring.Add(0x2A34, 0x2A35);
            BidiMirroring.Add(0x2A35, 0x2A34);
            BidiMirroring.Add(0x2A3C, 0x2A3D);
            BidiMirroring.Add(0x2A3D, 0x2A3C);
            BidiMirroring.Add(0x2A64, 0x2A65);
            BidiMirroring.Add(0x2A65, 0x2A64);
            BidiMirroring.Add(0x2A79, 0x2A7A);
            BidiMirroring.Add(0x2A7A, 0x2A79);
            BidiMirroring.Add(0x2A7D, 0x2A7E);
            BidiMirroring.Add(0x2A7E, 0x2A7D);
            BidiMirroring.Add(0x2A7F, 0x2A80);
            BidiMirroring.Add(0x2A80, 0x2A7F);
            BidiMirroring.Add(0x2A81, 0x2A82);
            BidiMirroring.Add(0x2A82, 0x2A81);
            BidiMirroring.Add(0x2A83, 0x2A84);
            BidiMirroring.Add(0x2A84, 0x2A83);
            BidiMirroring.Add(0x2A8B, 0x2A8C);
            BidiMirroring.Add(0x2A8C, 0x2A8B);
            BidiMirroring.Add(0x2A91, 0x2A92);
            BidiMirroring.Add(0x2A92, 0x2A91);
            BidiMirroring.Add(0x2A93, 0x2A94);
            BidiMirroring.Add(0x2A94, 0x2A93);
            BidiMirroring.Add(0x2A95, 0x2A96);
            BidiMirroring.Add(0x2A96, 0x2A95);
            BidiMirroring.Add(0x2A97, 0x2A98);
            BidiMirroring.Add(0x2A98, 0x2A97);
            BidiMirroring.Add(0x2A99, 0x2A9A);
            BidiMirroring.Add(0x2A9A, 0x2A99);
            BidiMirroring.Add(0x2A9B, 0x2A9C);
            BidiMirroring.Add(0x2A9C, 0x2A9B);
            BidiMirroring.Add(0x2AA1, 0x2AA2);
            BidiMirroring.Add(0x2AA2, 0x2AA1);
            BidiMirroring.Add(0x2AA6, 0x2AA7);
            BidiMirroring.Add(0x2AA7, 0x2AA6);
            BidiMirroring.Add(0x2AA8, 0x2AA9);
            BidiMirroring.Add(0x2AA9, 0x2AA8);
            BidiMirroring.Add(0x2AAA, 0x2AAB);
            BidiMirroring.Add(0x2AAB, 0x2AAA);
            BidiMirroring.Add(0x2AAC, 0x2AAD);
            BidiMirroring.Add(0x2AAD, 0x2AAC);
            BidiMirroring.Add(0x2AAF, 0x2AB0);
            BidiMirroring.Add(0x2AB0, 0x2AAF);
            BidiMirroring.Add(0x2AB3, 0x2AB4);
            BidiMirroring.Add(0x2AB4, 0x2AB3);
            BidiMirroring.Add(0x2ABB, 0x2ABC);
            BidiMirroring.Add(0x2ABC, 0x2ABB);
            BidiMirroring.Add(0x2ABD, 0x2ABE);
            BidiMirroring.Add(0x2ABE, 0x2ABD);
            BidiMirroring.Add(0x2ABF, 0x2AC0);
            BidiMirroring.Add(0x2AC0, 0x2ABF);
            BidiMirroring.Add(0x2AC1, 0x2AC2);
            BidiMirroring.Add(0x2AC2, 0x2AC1);
            BidiMirroring.Add(0x2AC3, 0x2AC4);
            BidiMirroring.Add(0x2AC4, 0x2AC3);
            BidiMirroring.Add(0x2AC5, 0x2AC6);
            BidiMirroring.Add(0x2AC6, 0x2AC5);
            BidiMirroring.Add(0x2ACD, 0x2ACE);
            BidiMirroring.Add(0x2ACE, 0x2ACD);
            BidiMirroring.Add(0x2ACF, 0x2AD0);
            BidiMirroring.Add(0x2AD0, 0x2ACF);
            BidiMirroring.Add(0x2AD1, 0x2AD2);
            BidiMirroring.Add(0x2AD2, 0x2AD1);
            BidiMirroring.Add(0x2AD3, 0x2AD4);
            BidiMirroring.Add(0x2AD4, 0x2AD3);
            BidiMirroring.Add(0x2AD5, 0x2AD6);
            BidiMirroring.Add(0x2AD6, 0x2AD5);
            BidiMirroring.Add(0x2ADE, 0x22A6);
            BidiMirroring.Add(0x2AE3, 0x22A9);
            BidiMirroring.Add(0x2AE4, 0x22A8);
            BidiMirroring.Add(0x2AE5, 0x22AB);
            BidiMirroring.Add(0x2AEC, 0x2AED);
            BidiMirroring.Add(0x2AED, 0x2AEC);
            BidiMirroring.Add(0x2AF7, 0x2AF8);
            BidiMirroring.Add(0x2AF8, 0x2AF7);
            BidiMirroring.Add(0x2AF9, 0x2AFA);
            BidiMirroring.Add(0x2AFA, 0x2AF9);
            BidiMirroring.Add(0x2E02, 0x2E03);
            BidiMirroring.Add(0x2E03, 0x2E02);
            BidiMirroring.Add(0x2E04, 0x2E05);
            BidiMirroring.Add(0x2E05, 0x2E04);
            BidiMirroring.Add(0x2E09, 0x2E0A);
            BidiMirroring.Add(0x2E0A, 0x2E09);
            BidiMirroring.Add(0x2E0C, 0x2E0D);
            BidiMirroring.Add(0x2E0D, 0x2E0C);
            BidiMirroring.Add(0x2E1C, 0x2E1D);
            BidiMirroring.Add(0x2E1D, 0x2E1C);
            BidiMirroring.Add(0x3008, 0x3009);
            BidiMirroring.Add(0x3009, 0x3008);
            BidiMirroring.Add(0x300A, 0x300B);
            BidiMirroring.Add(0x300B, 0x300A);
            BidiMirroring.Add(0x300C, 0x300D);
            BidiMirroring.Add(0x300D, 0x300C);
            BidiMirroring.Add(0x300E, 0x300F);
            BidiMirroring.Add(0x300F, 0x300E);
            BidiMirroring.Add(0x3010, 0x3011);
            BidiMirroring.Add(0x3011, 0x3010);
            BidiMirroring.Add(0x3014, 0x3015);
            BidiMirroring.Add(0x3015, 0x3014);
            BidiMirroring.Add(0x3016, 0x3017);
            BidiMirroring.Add(0x3017, 0x3016);
            BidiMirroring.Add(0x3018, 0x3019);
            BidiMirroring.Add(0x3019, 0x3018);
            BidiMirroring.Add(0x301A, 0x301B);
            BidiMirroring.Add(0x301B, 0x301A);
            BidiMirroring.Add(0xff08, 0xff09);
            BidiMirroring.Add(0xff09, 0xff08);
            BidiMirroring.Add(0xff1c, 0xff1e);
            BidiMirroring.Add(0xff1e, 0xff1c);
            BidiMirroring.Add(0xff3b, 0xff3d);
            BidiMirroring.Add(0xff3d, 0xff3b);
            BidiMirroring.Add(0xff5b, 0xff5d);
            BidiMirroring.Add(0xff5d, 0xff5b);
            BidiMirroring.Add(0xff5f, 0xff60);
            BidiMirroring.Add(0xff60, 0xff5f);
            BidiMirroring.Add(0xff62, 0xff63);
            BidiMirroring.Add(0xff63, 0xff62);
        }

        /// <summary>
        /// Classes the first code point of unicodeCharacter by testing the range tables in a fixed
        /// order and returning the first match, so that order decides overlaps. The explicit code
        /// points are tested after every table, and anything left is LeftToRight. Example: 0x2B
        /// misses the ArabicLetter, RightToLeft and EuropeanNumber tables and then matches the
        /// single-point pair 0x2B to 0x2B in EuropeanSeparator.
        /// </summary>
        internal static UnicodeClass DetermineUnicodeClass(string unicodeCharacter)
        {
            // The whole string is not examined; only its first code point decides the class.
            int utf32 = char.ConvertToUtf32(unicodeCharacter, 0);
            for (int i = 0; i < BiDiClassArabicLetterLower.Length; i++)
            {
                if (utf32 >= BiDiClassArabicLetterLower[i] && utf32 <= BiDiClassArabicLetterUpper[i])
                {
                    return UnicodeClass.ArabicLetter;
                }
            }

            // RightToLeft is tested second so ArabicLetter wins for any code point in both tables.
            for (int i = 0; i < BiDiClassRightToLeftLower.Length; i++)
            {
                if (utf32 >= BiDiClassRightToLeftLower[i] && utf32 <= BiDiClassRightToLeftUpper[i])
                {
                    return UnicodeClass.RightToLeft;
                }
            }

            for (int i = 0; i < BiDiClassEuropeanNumberLower.Length; i++)
            {
                if (utf32 >= BiDiClassEuropeanNumberLower[i] && utf32 <= BiDiClassEuropeanNumberUpper[i])
                {
                    return UnicodeClass.EuropeanNumber;
                }
            }

            for (int i = 0; i < BiDiClassEuropeanSeparatorLower.Length; i++)
            {
                if (utf32 >= BiDiClassEuropeanSeparatorLower[i] && utf32 <= BiDiClassEuropeanSeparatorUpper[i])
                {
                    return UnicodeClass.EuropeanSeparator;
                }
            }

            for (int i = 0; i < BiDiClassEuropeanTerminatorLower.Length; i++)
            {
                if (utf32 >= BiDiClassEuropeanTerminatorLower[i] && utf32 <= BiDiClassEuropeanTerminatorUpper[i])
                {
                    return UnicodeClass.EuropeanTerminator;
                }
            }

            for (int i = 0; i < BiDiClassArabicNumberLower.Length; i++)
            {
                if (utf32 >= BiDiClassArabicNumberLower[i] && utf32 <= BiDiClassArabicNumberUpper[i])
                {
                    return UnicodeClass.ArabicNumber;
                }
            }

            for (int i = 0; i < BiDiClassCommonSeparatorLower.Length; i++)
            {
                if (utf32 >= BiDiClassCommonSeparatorLower[i] && utf32 <= BiDiClassCommonSeparatorUpper[i])
                {
                    return UnicodeClass.CommonSeparator;
                }
            }

            for (int i = 0; i < BiDiClassParagraphSeparatorLower.Length; i++)
            {
                if (utf32 >= BiDiClassParagraphSeparatorLower[i] && utf32 <= BiDiClassParagraphSeparatorUpper[i])
                {
                    return UnicodeClass.ParagraphSeparator;
                }
            }

            for (int i = 0; i < BiDiClassSegmentSeparatorLower.Length; i++)
            {
                if (utf32 >= BiDiClassSegmentSeparatorLower[i] && utf32 <= BiDiClassSegmentSeparatorUpper[i])
                {
                    return UnicodeClass.SegmentSeparator;
                }
            }

            for (int i = 0; i < BiDiClassWhiteSpaceLower.Length; i++)
            {
                if (utf32 >= BiDiClassWhiteSpaceLower[i] && utf32 <= BiDiClassWhiteSpaceUpper[i])
                {
                    return UnicodeClass.WhiteSpace;
                }
            }

            for (int i = 0; i < BiDiClassNonSpacingMarkLower.Length; i++)
            {
                if (utf32 >= BiDiClassNonSpacingMarkLower[i] && utf32 <= BiDiClassNonSpacingMarkUpper[i])
                {
                    return UnicodeClass.NonSpacingMark;
                }
            }

            for (int i = 0; i < BiDiClassBoundaryNeutralLower.Length; i++)
            {
                if (utf32 >= BiDiClassBoundaryNeutralLower[i] && utf32 <= BiDiClassBoundaryNeutralUpper[i])
                {
                    return UnicodeClass.BoundaryNeutral;
                }
            }

            for (int i = 0; i < BiDiClassOtherNeutralLower.Length; i++)
            {
                if (utf32 >= BiDiClassOtherNeutralLower[i] && utf32 <= BiDiClassOtherNeutralUpper[i])
                {
                    return UnicodeClass.OtherNeutral;
                }
            }

            // These five values are the ones GetChildText writes to open embeds and overrides and
            // to close them. ResolveEmbeddingLevels reacts to each class and then removes the code
            // point.
            if (utf32 == 0x202A)
            {
                return UnicodeClass.EmbedLtr;
            }

            if (utf32 == 0x202B)
            {
                return UnicodeClass.EmbedRtl;
            }

            if (utf32 == 0x202C)
            {
                return UnicodeClass.Pop;
            }

            if (utf32 == 0x202D)
            {
                return UnicodeClass.OverrideLtr;
            }

            if (utf32 == 0x202E)
            {
                return UnicodeClass.OverrideRtl;
            }

            // A code point found in no table and matching none of the explicit values defaults to
            // LeftToRight, a Strong class.
            return UnicodeClass.LeftToRight;
        }

        /// <summary>
        /// Creates one CharType per step of GetUnicodeChar, each starting at the paragraph
        /// LevelOverride until ResolveEmbeddingLevels assigns real levels. The step count equals
        /// what CountCodePoints reports, which keeps the map entries aligned with this array.
        /// </summary>
        private static CharType[] CreateCharTypesFromText(string text, LevelOverride paragraphLevel)
        {
            List<CharType> list = new List<CharType>(text.Length);
            for (int i = 0; i < text.Length;)
            {
                string current = text.GetUnicodeChar(ref i);
                list.Add(new CharType(current, paragraphLevel));
                i++;
            }

            return list.ToArray();
        }

        /// <summary>
        /// Appends the text of box and its descendants in depth-first order. A container with
        /// unicode-bidi set to embed or bidi-override gets an opening code point chosen by its
        /// direction: rtl, compared without case, picks the right-to-left one, and any other value
        /// picks the left-to-right one. A pop follows its children, so scopes nest like the boxes.
        /// Each TextBox leaf adds a map entry, while leaves of other types add no text and no
        /// entry.
        /// </summary>
        private static void GetChildText(Box box, IList<MapEntry> map, ref string text)
        {
            if (box.HasChildren)
            {
                string override1 = box.ComputedStyle().GetPropertyValue("unicode-bidi");
                bool embed = "embed".Equals(override1, StringComparison.InvariantCultureIgnoreCase);
                bool bidiOverride = "bidi-override".Equals(override1, StringComparison.InvariantCultureIgnoreCase);
                bool isRtl = "rtl".Equals(box.ComputedStyle().GetPropertyValue("direction"), StringComparison.InvariantCultureIgnoreCase);
                if (embed)
                {
                    if (!isRtl)
                    {
                        // Written before the children, so everything they contribute sits inside
                        // this scope until the pop appended after them.
                        text += char.ConvertFromUtf32(0x202A);
                    }
                    else
                    {
                        text += char.ConvertFromUtf32(0x202B);
                    }
                }
                else if (bidiOverride)
                {
                    if (!isRtl)
                    {
                        text += char.ConvertFromUtf32(0x202D);
                    }
                    else
                    {
                        text += char.ConvertFromUtf32(0x202E);
                    }
                }

                // Boxes that report HasChildren are cast to IContainer, so any such box type must
                // implement it.
                foreach (Box child in ((IContainer)box).Children)
                {
                    GetChildText(child, map, ref text);
                }

                // The pop is written only when an opening code point was, keeping openings and
                // pops balanced for every container.
                if (embed || bidiOverride)
                {
                    text += char.ConvertFromUtf32(0x202C);
                }
            }
            else if (box is TextBox)
            {
                string boxText = ((TextBox)box).PrepareText(null);
                // Start is the code point count of all text before this box and Length the count
                // of its own text. Example: a TextBox of 3 code points inside an embed box that
                // follows 2 code points of earlier text gets Start 3 (two characters plus the
                // embed code point) and Length 3.
                map.Add(new MapEntry(CountCodePoints(text), CountCodePoints(boxText)));
                text += boxText;
            }
        }

        /// <summary>
        /// Counts code points the same way CreateCharTypesFromText steps through the text.
        /// </summary>
        private static int CountCodePoints(string text)
        {
            int count = 0;
            for (int i = 0; i < text.Length;)
            {
                text.GetUnicodeChar(ref i);
                count++;
                i++;
            }

            return count;
        }

        /// <summary>
        /// Keeps map entries pointing at the same characters after the code point at indexRemoved
        /// has been deleted from the list. An entry containing that index loses one from Length, an
        /// entry lying wholly after it moves Start back by one, and entries ending at or before it
        /// stay as they are. Example: with entries (0,3) and (4,2), removing index 3 leaves (0,3)
        /// and makes the second (3,2).
        /// </summary>
        private static void UpdateMap(int indexRemoved, IList<MapEntry> map)
        {
            for (int i = 0; i < map.Count; i++)
            {
                var entry = map[i];
                if (indexRemoved < entry.Start + entry.Length)
                {
                    if (indexRemoved >= entry.Start)
                    {
                        entry.Length--;
                    }
                    else
                    {
                        entry.Start--;
                    }

                    map[i] = entry;
                }
            }
        }

        /// <summary>
        /// Walks boxes in the same depth-first order GetChildText used, so map[0] always belongs to
        /// the TextBox being visited. Each visit slices that entry's characters out of types, lets
        /// UpdateBoxes rewrite or split the box, and drops the front entry. map and types must be
        /// the pair CreateCharTypes produced for these same boxes.
        /// </summary>
        internal static void ProcessChildBoxesForBidi(IList<Box> boxes, IList<MapEntry> map, CharType[] types, CreateBoxContext context)
        {
            for (int index = 0; index < boxes.Count; index++)
            {
                var box = boxes[index];
                if (box.HasChildren)
                {
                    ProcessChildBoxesForBidi(((IContainer)box).Children, map, types, context);
                }
                else if (box is TextBox)
                {
                    // Start and Length index the resolved array, which keeps the order of the
                    // character list after explicit codes were removed, because
                    // ResolveEmbeddingLevels concatenates its level runs in sequence.
                    var entry = map[0];
                    var tMap = new CharType[entry.Length];
                    for (int i = 0; i < entry.Length; i++)
                    {
                        tMap[i] = types[i + entry.Start];
                    }

                    var newBoxes = UpdateBoxes(tMap, (TextBox)box, context);
                    if (newBoxes != null)
                    {
                        // Replacement boxes go where the old one stood. index is advanced past
                        // each one and stepped back once so the loop's increment lands on the next
                        // original box, and new boxes are never revisited. Example: three boxes
                        // replacing index 2 occupy 2 to 4, index ends at 4, and the loop continues
                        // at 5.
                        boxes.RemoveAt(index);
                        foreach (var newBox in newBoxes)
                        {
                            boxes.Insert(index++, newBox);
                        }

                        index--;
                    }

                    // Removed after every text box, replaced or not, so the next TextBox finds its
                    // own entry at index 0.
                    map.RemoveAt(0);
                }
            }
        }

        /// <summary>
        /// Returns null when the original box is kept, with only its level and override status
        /// updated, or a list of boxes to put in its place. The box is rebuilt from the resolved
        /// text when that text differs from PrepareText(null), for instance after mirroring. When
        /// the types span more than one level, one box per same-level range is built instead and
        /// the rebuilt single box is not used.
        /// </summary>
        private static IList<Box> UpdateBoxes(CharType[] types, TextBox box, CreateBoxContext context)
        {
            TextBox box2 = null;
            string encoded = StringFromCharType(types);
            // A case-sensitive comparison under the invariant culture; a nonzero result means the
            // resolved characters differ from the box's own text.
            if (string.Compare(box.PrepareText(null), encoded, false, CultureInfo.InvariantCulture) != 0)
            {
                // The rebuilt box covers the whole resolved string, uses the same content element
                // and container, and copies the original box's properties.
                box2 = Box.Create(new UnboundTextContentRange(encoded, 0, encoded.Length, box.Content.Element), box.Container, context) as TextBox;
                TextHelper.CopyProperties(box2, box);
            }

            // Splitting takes priority, so boxes with mixed levels always come back as one new box
            // per range.
            if (NeedsSplit(types))
            {
                var boxes = new List<Box>();
                var ranges = GetSplitRanges(types);
                foreach (var range in ranges)
                {
                    // Each range becomes its own TextBox holding only that range's characters,
                    // with level and override status taken from its first character.
                    encoded = StringFromCharType(types, range.Start, range.Length);
                    var splitBox = Box.Create(new UnboundTextContentRange(encoded, 0, encoded.Length, box.Content.Element), box.Container, context) as TextBox;
                    TextHelper.CopyProperties(splitBox, box);
                    splitBox.EmbeddingLevel = types[range.Start].LevelOverride.Level;
                    splitBox.DirectionalOverrideStatus =
                        types[range.Start].LevelOverride.OverrideStatus;
                    boxes.Add(splitBox);
                }

                return boxes;
            }

            if (box2 != null)
            {
                // An empty slice has no first character, so the box keeps whatever level and
                // status it already had.
                if (types.Length > 0)
                {
                    box2.EmbeddingLevel = types[0].LevelOverride.Level;
                    box2.DirectionalOverrideStatus = types[0].LevelOverride.OverrideStatus;
                }

                return new List<Box> { box2 };
            }

            if (types.Length > 0)
            {
                box.EmbeddingLevel = types[0].LevelOverride.Level;
                box.DirectionalOverrideStatus = types[0].LevelOverride.OverrideStatus;
            }

            return null;
        }

        /// <summary>
        /// True when any character's level differs from the first one's. An empty or single-element
        /// array never needs a split.
        /// </summary>
        private static bool NeedsSplit(CharType[] types)
        {
            if (types.Length == 0)
            {
                return false;
            }

            int lvlOverride = types[0].LevelOverride.Level;
            for (int i = 1; i < types.Length; i++)
            {
                if (types[i].LevelOverride.Level != lvlOverride)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Cuts types into maximal ranges of equal level, reusing MapEntry as a start-and-length
        /// pair. Example: levels [0,0,1,0] give (0,2), (2,1) and (3,1). It reads types[0], so the
        /// array must not be empty; UpdateBoxes calls it only after NeedsSplit returned true.
        /// </summary>
        private static IList<MapEntry> GetSplitRanges(CharType[] types)
        {
            var result = new List<MapEntry>();
            int level = types[0].LevelOverride.Level;
            int start = -1;
            int length = 0;
            for (int j = 0; j < types.Length; j++)
            {
                if (types[j].LevelOverride.Level == level)
                {
                    if (start == -1)
                    {
                        start = j;
                    }

                    length++;
                }
                else
                {
                    // A level change closes the current range and opens a new one of length 1 at
                    // j; since level starts from types[0], the first element always opens a range.
                    if (length > 0)
                    {
                        result.Add(new MapEntry(start, length));
                    }

                    level = types[j].LevelOverride.Level;
                    length = 1;
                    start = j;
                }
            }

            if (length > 0)
            {
                result.Add(new MapEntry(start, length));
            }

            return result;
        }

        /// <summary>
        /// Works in two phases. First it walks charTypes with a stack of LevelOverride values
        /// seeded with the paragraph level. Explicit embed and override code points push a level,
        /// pop code points drop one, and these and every BoundaryNeutral entry are removed, with
        /// UpdateMap keeping the map in step. Every other character takes the stack's top. Then
        /// adjacent characters of equal level are grouped into runs, each run is resolved, and the
        /// runs are concatenated in their original order.
        /// </summary>
        private static CharType[] ResolveEmbeddingLevels(List<CharType> charTypes, LevelOverride paragraphLevel, IList<MapEntry> map)
        {
            var directionalStatusStack = new Stack<LevelOverride>();
            directionalStatusStack.Push(paragraphLevel);
            for (var i = 0; i < charTypes.Count; i++)
            {
                var current = charTypes[i];
                switch (current.UnicodeClass)
                {
                    case UnicodeClass.EmbedRtl:
                    {
                        // A right-to-left embedding goes to the next odd level above the current
                        // top: from 0 it is 1, and from 1 it is 2, raised to 3.
                        var newLevel = directionalStatusStack.Peek().Level + 1;
                        if (newLevel % 2 == 0)
                        {
                            newLevel++;
                        }

                        directionalStatusStack.Push(new LevelOverride(newLevel, DirectionalOverrideStatus.Neutral));
                        // Removing the code point shifts later entries down one place, so
                        // UpdateMap adjusts the map and i-- makes the loop look at the same index
                        // again.
                        charTypes.RemoveAt(i);
                        UpdateMap(i, map);
                        i--;
                        break;
                    }

                    case UnicodeClass.EmbedLtr:
                    {
                        // A left-to-right embedding goes to the next even level above the top:
                        // from 0 it is 1, raised to 2, and from 1 it is 2.
                        var newLevel = directionalStatusStack.Peek().Level + 1;
                        if (newLevel % 2 != 0)
                        {
                            newLevel++;
                        }

                        directionalStatusStack.Push(new LevelOverride(newLevel, DirectionalOverrideStatus.Neutral));
                        charTypes.RemoveAt(i);
                        UpdateMap(i, map);
                        i--;
                        break;
                    }

                    case UnicodeClass.OverrideRtl:
                    {
                        // Same odd-level rule as EmbedRtl, but the pushed status forces
                        // RightToLeft on the characters inside the scope.
                        var newLevel = directionalStatusStack.Peek().Level + 1;
                        if (newLevel % 2 == 0)
                        {
                            newLevel++;
                        }

                        directionalStatusStack.Push(new LevelOverride(newLevel, DirectionalOverrideStatus.RightToLeft));
                        charTypes.RemoveAt(i);
                        UpdateMap(i, map);
                        i--;
                        break;
                    }

                    case UnicodeClass.OverrideLtr:
                    {
                        // Same even-level rule as EmbedLtr, with a status that forces LeftToRight
                        // on the characters inside the scope.
                        var newLevel = directionalStatusStack.Peek().Level + 1;
                        if (newLevel % 2 != 0)
                        {
                            newLevel++;
                        }

                        directionalStatusStack.Push(new LevelOverride(newLevel, DirectionalOverrideStatus.LeftToRight));
                        charTypes.RemoveAt(i);
                        UpdateMap(i, map);
                        i--;
                        break;
                    }

                    case UnicodeClass.Pop:
                    {
                        // Each embed or override that GetChildText writes is followed by a pop
                        // after the box's children, so in generated text each pop here matches the
                        // push for that box; an unmatched pop leaves the paragraph level in place.
                        if (directionalStatusStack.Count > 1)
                            directionalStatusStack.Pop();
                        charTypes.RemoveAt(i);
                        UpdateMap(i, map);
                        i--;
                        break;
                    }

                    // BoundaryNeutral characters are dropped without touching the stack, and their
                    // positions leave the map as well.
                    case UnicodeClass.BoundaryNeutral:
                    {
                        charTypes.RemoveAt(i);
                        UpdateMap(i, map);
                        i--;
                        break;
                    }

                    default:
                    {
                        // A forced status replaces the character's class, so inside an override
                        // digits and neutrals also resolve as a strong type of that direction.
                        current.LevelOverride = directionalStatusStack.Peek();
                        if (current.LevelOverride.OverrideStatus == DirectionalOverrideStatus.RightToLeft)
                        {
                            current.UnicodeClass = UnicodeClass.RightToLeft;
                        }
                        else if (current.LevelOverride.OverrideStatus == DirectionalOverrideStatus.LeftToRight)
                        {
                            current.UnicodeClass = UnicodeClass.LeftToRight;
                        }

                        charTypes[i] = current;
                        break;
                    }
                }
            }

            // The second phase splits the list into level runs. currentLevel starts at the
            // paragraph level, so if the first character sits at a different level no empty run is
            // emitted. An empty list skips the loop and the method returns an empty array.
            var currRun = charTypes.Count > 0;
            int num = 0;
            var levelRuns = new List<LevelRun>();
            int currentLevel = paragraphLevel.Level;
            int start = -1;
            int
                length = 0,
                totalRunLength = 0;
            while (currRun)
            {
                var current = charTypes[num];
                if (current.LevelOverride.Level == currentLevel)
                {
                    if (start == -1)
                    {
                        start = num;
                    }

                    length++;
                }
                else
                {
                    // A level change closes the open run. Its sor is its own OrderingType if it is
                    // the first run or is higher than the run before it, and in that case the
                    // previous run's stored eor is also set to that OrderingType. Otherwise sor
                    // comes from the previous run's eor. Its eor is LeftToRight when the higher of
                    // its level and the next character's level is even, and RightToLeft when odd.
                    if (length > 0)
                    {
                        var levelRun = default(LevelRun);
                        levelRun.Level = currentLevel;
                        var characters = new CharType[length];
                        // CopyTo gives the run its own array, so later resolution writes into the
                        // run, not into charTypes.
                        charTypes.CopyTo(start, characters, 0, length);
                        levelRun.Characters = characters;
                        if (levelRuns.Count > 0)
                        {
                            var previousRun = levelRuns[levelRuns.Count - 1];
                            if (levelRun.Level > previousRun.Level)
                            {
                                levelRun.Sor = levelRun.OrderingType;
                                previousRun.Eor = levelRun.OrderingType;
                                levelRuns[levelRuns.Count - 1] = previousRun;
                            }
                            else
                            {
                                levelRun.Sor = previousRun.Eor;
                            }
                        }
                        else
                        {
                            levelRun.Sor = levelRun.OrderingType;
                        }

                        levelRun.Eor = Math.Max(current.LevelOverride.Level, currentLevel) % 2 == 0 ? UnicodeClass.LeftToRight : UnicodeClass.RightToLeft;
                        // Each run is resolved right after it closes, in the order weak types,
                        // neutral types, implicit levels. LevelRun is passed by value, but its
                        // Characters array is shared, so the changes made inside these calls stay
                        // in the run added to levelRuns.
                        ResolveWeakTypes(levelRun);
                        ResolveNeutralTypes(levelRun);
                        ResolveImplicitLevels(levelRun);
                        levelRuns.Add(levelRun);
                        totalRunLength += levelRun.Characters.Length;
                    }

                    // The character that broke the run starts the next one, at its own level.
                    start = num;
                    length = 1;
                    currentLevel = current.LevelOverride.Level;
                }

                num++;
                if (num >= charTypes.Count)
                {
                    currRun = false;
                }
            }

            // The last run is closed after the loop, and its eor compares its level with the
            // paragraph level. Example at paragraph level 0 with levels [0,0,1,1,0]: the first run
            // gets eor RightToLeft from max(1,0). The middle run is higher, so it takes its own
            // OrderingType as sor and writes it as the first run's eor. The last run takes sor
            // from the middle run's eor and eor LeftToRight from max(0,0).
            if (length > 0)
            {
                var levelRun = default(LevelRun);
                levelRun.Level = currentLevel;
                var characters = new CharType[length];
                charTypes.CopyTo(start, characters, 0, length);
                levelRun.Characters = characters;
                if (levelRuns.Count > 0)
                {
                    var previousRun = levelRuns[levelRuns.Count - 1];
                    if (levelRun.Level > previousRun.Level)
                    {
                        levelRun.Sor = levelRun.OrderingType;
                        previousRun.Eor = levelRun.OrderingType;
                        levelRuns[levelRuns.Count - 1] = previousRun;
                    }
                    else
                    {
                        levelRun.Sor = previousRun.Eor;
                    }
                }
                else
                {
                    levelRun.Sor = levelRun.OrderingType;
                }

                levelRun.Eor = Math.Max(paragraphLevel.Level, levelRun.Level) % 2 == 0 ? UnicodeClass.LeftToRight : UnicodeClass.RightToLeft;
                ResolveWeakTypes(levelRun);
                ResolveNeutralTypes(levelRun);
                ResolveImplicitLevels(levelRun);
                levelRuns.Add(levelRun);
                totalRunLength += levelRun.Characters.Length;
            }

            // Runs are concatenated in the order found, so the result matches charTypes after
            // removals in length and order, which is what the adjusted map indexes.
            var totalRange = new CharType[totalRunLength];
            num = 0;
            foreach (var levelRun in levelRuns)
            {
                levelRun.Characters.CopyTo(totalRange, num);
                num += levelRun.Characters.Length;
            }

            return totalRange;
        }

        /// <summary>
        /// Rewrites weak classes within one run through a fixed sequence of passes, each seeing the
        /// changes of the passes before it. The passes handle non-spacing marks, European numbers
        /// after Arabic letters, Arabic letters, single separators between numbers, terminators
        /// touching numbers, leftover separators and terminators, and European numbers in
        /// left-to-right context.
        /// </summary>
        private static void ResolveWeakTypes(LevelRun levelRun)
        {
            CharType check;
            for (int i = 0; i < levelRun.Characters.Length; i++)
            {
                var current = levelRun.Characters[i];
                // Each non-spacing mark takes the class of the character before it, or sor at
                // index 0. Earlier marks are already rewritten, so a chain of marks all take the
                // class of the character before the chain.
                if (current.UnicodeClass != UnicodeClass.NonSpacingMark)
                {
                    continue;
                }

                if (i == 0)
                {
                    levelRun.Characters[i].UnicodeClass = levelRun.Sor;
                }
                else
                {
                    levelRun.Characters[i].UnicodeClass = levelRun.Characters[i - 1].UnicodeClass;
                }
            }

            for (int i = 0; i < levelRun.Characters.Length; i++)
            {
                check = levelRun.Characters[i];
                if (check.UnicodeClass != UnicodeClass.EuropeanNumber)
                {
                    continue;
                }

                // The search goes back to the nearest Strong character; if that is an ArabicLetter
                // the number becomes ArabicNumber. With no strong character before it the number
                // stays EuropeanNumber, since this pass does not consult sor.
                for (int j = i - 1; j >= 0; j--)
                {
                    if (DetermineCategory(levelRun.Characters[j].UnicodeClass) != UnicodeCharacterCategory.Strong)
                    {
                        continue;
                    }

                    if (levelRun.Characters[j].UnicodeClass == UnicodeClass.ArabicLetter)
                    {
                        levelRun.Characters[i].UnicodeClass = UnicodeClass.ArabicNumber;
                    }

                    break;
                }
            }

            // Arabic letters become RightToLeft only after the number pass above, which needs to
            // see them as ArabicLetter.
            for (int i = 0; i < levelRun.Characters.Length; i++)
            {
                check = levelRun.Characters[i];
                if (check.UnicodeClass != UnicodeClass.ArabicLetter)
                {
                    continue;
                }

                levelRun.Characters[i].UnicodeClass = UnicodeClass.RightToLeft;
            }

            // A separator counts only with a neighbour on both sides. A EuropeanSeparator between
            // two EuropeanNumbers becomes one, so a sign between two digits reads as three
            // numbers. A CommonSeparator between two characters of the same class takes that
            // class, whatever it is.
            for (int i = 0; i < levelRun.Characters.Length; i++)
            {
                check = levelRun.Characters[i];
                if (check.UnicodeClass == UnicodeClass.EuropeanSeparator)
                {
                    if (i == 0 || i >= levelRun.Characters.Length - 1)
                    {
                        continue;
                    }

                    if (levelRun.Characters[i + 1].UnicodeClass == UnicodeClass.EuropeanNumber
                        && levelRun.Characters[i - 1].UnicodeClass == UnicodeClass.EuropeanNumber)
                    {
                        levelRun.Characters[i].UnicodeClass = UnicodeClass.EuropeanNumber;
                    }
                }
                else if (check.UnicodeClass == UnicodeClass.CommonSeparator && i != 0 && i < levelRun.Characters.Length - 1 && levelRun.Characters[i + 1].UnicodeClass == levelRun.Characters[i - 1].UnicodeClass)
                {
                    levelRun.Characters[i].UnicodeClass = levelRun.Characters[i - 1].UnicodeClass;
                }
            }

            // A terminator becomes EuropeanNumber when the character before it is one, which
            // includes a terminator converted just before. It also does when the first
            // non-terminator after a sequence of terminators is a number. Example: in terminator,
            // terminator, number, the first converts by look-ahead and the second because its left
            // neighbour is now a number.
            for (int i = 0; i < levelRun.Characters.Length; i++)
            {
                check = levelRun.Characters[i];
                if (check.UnicodeClass != UnicodeClass.EuropeanTerminator)
                {
                    continue;
                }

                if (i > 0 && levelRun.Characters[i - 1].UnicodeClass == UnicodeClass.EuropeanNumber)
                {
                    levelRun.Characters[i].UnicodeClass = UnicodeClass.EuropeanNumber;
                }
                else
                {
                    for (int j = i + 1; j < levelRun.Characters.Length; j++)
                    {
                        if (levelRun.Characters[j].UnicodeClass == UnicodeClass.EuropeanTerminator)
                        {
                            continue;
                        }

                        if (levelRun.Characters[j].UnicodeClass == UnicodeClass.EuropeanNumber)
                        {
                            levelRun.Characters[i].UnicodeClass = UnicodeClass.EuropeanNumber;
                        }

                        break;
                    }
                }
            }

            // Any separator or terminator still unresolved becomes OtherNeutral, so
            // ResolveNeutralTypes handles it next.
            for (int i = 0; i < levelRun.Characters.Length; i++)
            {
                check = levelRun.Characters[i];
                if (check.UnicodeClass == UnicodeClass.EuropeanTerminator || check.UnicodeClass == UnicodeClass.EuropeanSeparator || check.UnicodeClass == UnicodeClass.CommonSeparator)
                {
                    levelRun.Characters[i].UnicodeClass = UnicodeClass.OtherNeutral;
                }
            }

            // A European number whose nearest preceding strong character, or sor if there is none,
            // is LeftToRight becomes LeftToRight. Arabic letters were already turned into
            // RightToLeft, so that context is LeftToRight or RightToLeft.
            for (int i = 0; i < levelRun.Characters.Length; i++)
            {
                check = levelRun.Characters[i];
                if (check.UnicodeClass != UnicodeClass.EuropeanNumber)
                {
                    continue;
                }

                UnicodeClass strongType = levelRun.Sor;
                for (int j = i - 1; j >= 0; j--)
                {
                    if (DetermineCategory(levelRun.Characters[j].UnicodeClass) == UnicodeCharacterCategory.Strong)
                    {
                        strongType = levelRun.Characters[j].UnicodeClass;
                        break;
                    }
                }

                if (strongType == UnicodeClass.LeftToRight)
                {
                    levelRun.Characters[i].UnicodeClass = UnicodeClass.LeftToRight;
                }
            }
        }

        /// <summary>
        /// Gives each Neutral character a direction from its surroundings. left is the class just
        /// before it, already resolved if it was neutral too, or sor at index 0. right is the next
        /// character, or eor at the end. If right is also neutral, the scan skips to the first
        /// non-neutral character: its class if DetermineStrongTextCategory calls it Strong, else
        /// eor, and eor if none is found.
        /// </summary>
        private static void ResolveNeutralTypes(LevelRun levelRun)
        {
            for (int i = 0; i < levelRun.Characters.Length; i++)
            {
                var current = levelRun.Characters[i];
                if (DetermineCategory(current.UnicodeClass) != UnicodeCharacterCategory.Neutral)
                {
                    continue;
                }

                UnicodeClass left = levelRun.Sor,
                    right = levelRun.Eor;
                if (i > 0)
                {
                    left = levelRun.Characters[i - 1].UnicodeClass;
                }

                if (i < levelRun.Characters.Length - 1)
                {
                    right = levelRun.Characters[i + 1].UnicodeClass;
                }

                if (DetermineCategory(right) == UnicodeCharacterCategory.Neutral)
                {
                    right = levelRun.Eor;
                    // The scan starts at i + 2 because the character at i + 1 is already known to
                    // be neutral.
                    for (int j = i + 2; j < levelRun.Characters.Length; j++)
                    {
                        if (DetermineCategory(levelRun.Characters[j].UnicodeClass) != UnicodeCharacterCategory.Neutral)
                        {
                            if (DetermineStrongTextCategory(levelRun.Characters[j].UnicodeClass) == UnicodeCharacterCategory.Strong)
                            {
                                right = levelRun.Characters[j].UnicodeClass;
                            }
                            else
                            {
                                right = levelRun.Eor;
                            }

                            break;
                        }
                    }
                }

                // Both sides LeftToRight gives LeftToRight. Both sides among RightToLeft,
                // EuropeanNumber or ArabicNumber gives RightToLeft, so in RightToLeft, space,
                // EuropeanNumber the space becomes RightToLeft. Any other pairing, such as
                // LeftToRight against RightToLeft, falls back to the run's OrderingType.
                if (left == UnicodeClass.LeftToRight && right == UnicodeClass.LeftToRight)
                {
                    levelRun.Characters[i].UnicodeClass = UnicodeClass.LeftToRight;
                    continue;
                }

                if ((left == UnicodeClass.RightToLeft || left == UnicodeClass.EuropeanNumber || left == UnicodeClass.ArabicNumber)
                    && (right == UnicodeClass.RightToLeft || right == UnicodeClass.EuropeanNumber || right == UnicodeClass.ArabicNumber))
                {
                    levelRun.Characters[i].UnicodeClass = UnicodeClass.RightToLeft;
                }
                else
                {
                    levelRun.Characters[i].UnicodeClass = levelRun.OrderingType;
                }
            }
        }

        /// <summary>
        /// Raises levels from the resolved class and the run's OrderingType. In a LeftToRight run,
        /// RightToLeft goes up 1 and numbers up 2; in a RightToLeft run, LeftToRight and numbers go
        /// up 1. Other combinations keep the run level. Example: a EuropeanNumber at level 0 in a
        /// LeftToRight run ends at level 2. Each character that ends as RightToLeft is then
        /// replaced by its mirror when the table has one, so StringFromCharType emits the swapped
        /// character.
        /// </summary>
        private static void ResolveImplicitLevels(LevelRun run)
        {
            for (int i = 0; i < run.Characters.Length; i++)
            {
                var current = run.Characters[i];
                switch (current.UnicodeClass)
                {
                    case UnicodeClass.RightToLeft:
                        if (run.OrderingType == UnicodeClass.LeftToRight)
                        {
                            // The override status is carried into the new LevelOverride unchanged;
                            // only the level moves.
                            run.Characters[i].LevelOverride = new LevelOverride(current.LevelOverride.Level + 1, current.LevelOverride.OverrideStatus);
                        }

                        break;
                    case UnicodeClass.EuropeanNumber:
                    case UnicodeClass.ArabicNumber:
                        if (run.OrderingType == UnicodeClass.LeftToRight)
                        {
                            run.Characters[i].LevelOverride = new LevelOverride(current.LevelOverride.Level + 2, current.LevelOverride.OverrideStatus);
                        }
                        else
                        {
                            run.Characters[i].LevelOverride = new LevelOverride(current.LevelOverride.Level + 1, current.LevelOverride.OverrideStatus);
                        }

                        break;
                    case UnicodeClass.LeftToRight:
                        if (run.OrderingType == UnicodeClass.RightToLeft)
                        {
                            run.Characters[i].LevelOverride = new LevelOverride(current.LevelOverride.Level + 1, current.LevelOverride.OverrideStatus);
                        }

                        break;
                }

                // current was read before the switch, and the switch changes only levels, so this
                // tests the resolved class.
                if (current.UnicodeClass != UnicodeClass.RightToLeft)
                {
                    continue;
                }

                var mirrorValue = MirrorUnicodeChar(current.Value);
                // An empty result means the table has no mirror, and the character keeps its
                // value.
                if (!string.IsNullOrEmpty(mirrorValue))
                {
                    run.Characters[i].Value = mirrorValue;
                }
            }
        }
    }
}
