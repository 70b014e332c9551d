/*
 * Finds and replaces substrings using ordinal comparison, optionally ignoring case. When matchByte
 * is false and formats.cb is set, full-width and half-width forms are folded together before
 * comparing. IndexOfMatch converts both strings to half width through WidthConverter, keeps a map
 * from each converted character back to its source index, moves the start and count into converted
 * positions, and maps any hit back. ReplaceAll calls IndexOfMatch in a loop and probes with
 * different counts to learn how many source characters each match covered before resuming.
 * Per-thread fields cache the last conversions and StringBuilders, so repeated calls on the same
 * string instances skip reconversion.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using GrapeCity.Documents.Excel.Resources;

namespace GrapeCity.Documents.Excel
{
    internal static class TextSearch
    {
        /// <summary>
        /// Last source string given to GetHalfWidthText. It is compared by reference, so only the
        /// very same instance hits. ThreadStatic fields start null on every thread, so each thread
        /// keeps its own cache without locking.
        /// </summary>
        [ThreadStatic]
        private static string cachedText;
        /// <summary>
        /// Last search value given to GetHalfWidthValue, paired with cachedHalfValue and also
        /// compared by reference.
        /// </summary>
        [ThreadStatic]
        private static string cachedValue;
        [ThreadStatic]
        private static string cachedHalfText;
        [ThreadStatic]
        private static string cachedHalfValue;
        /// <summary>
        /// Map for cachedHalfText, where entry k is the index in cachedText that produced converted
        /// character k. It is null when the text was pure ASCII.
        /// </summary>
        [ThreadStatic]
        private static List<int> cachedIndexMap;
        /// <summary>
        /// Reused by ReplaceAll through GetBuilder. It is kept apart from WidthConverter's own
        /// builder, because ReplaceAll keeps appending to it while the IndexOfMatch and
        /// ConvertWidth calls inside its loop clear and refill the converter's builder.
        /// </summary>
        [ThreadStatic]
        private static StringBuilder cachedBuilder;

        /// <summary>
        /// Returns the match position as an index into the original str, not into the folded text.
        /// A count of -1 searches to the end. Otherwise count is measured in source characters and
        /// is turned into a converted length by AdjustCount.
        /// </summary>
        public static int IndexOfMatch(string str, string value, int startIndex, bool matchCase, bool matchByte, InvariantFormats formats, int count = -1)
        {
            int result;
            // For an empty or null str, the result is 0 only when value is also empty. Any
            // non-empty value gives -1.
            if ((str == null ? 0 : str.Length) <= 0)
            {
                if (value != null && value.Length != 0)
                {
                    result = -1;
                }
                else
                {
                    result = 0;
                }
                return result;
            }
            // An empty value matches at 0 whatever startIndex is, because this check runs before
            // the range check below.
            if (value == null || value.Length == 0)
            {
                result = 0;
                return result;
            }
            // The range check uses the source length, before any folding could change the length.
            if (str != null && startIndex >= str.Length)
            {
                return -1;
            }
            int start = startIndex;
            string searchText = str;
            string searchValue = value;
            int searchCount = count;
            List<int> indexMap;
            // Width folding runs only when matchByte is off and formats.cb is set. Otherwise
            // indexMap stays null and the raw strings are compared.
            if (!matchByte && formats.cb)
            {
                bool isJapanese = formats.ce == InvariantFormats.LanguageCodeId.ja_JP;
                GetHalfWidthText(str, isJapanese, out indexMap, ref searchText);
                GetHalfWidthValue(value, isJapanese, ref searchValue);
                // startIndex is a source position and must become a position in the half-width
                // text, which can be longer when one source character expands to two.
                start = AdjustStartIndex(startIndex, indexMap);
                if (searchCount >= 0)
                {
                    searchCount = AdjustCount(count, start, indexMap);
                }
            }
            else
            {
                indexMap = null;
            }
            // Ordinal comparison, with case folding only when matchCase is false.
            StringComparison comparison = matchCase ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            int index = -1;
            if (searchText != null)
            {
                if (searchCount == -1)
                {
                    index = searchText.IndexOf(searchValue, start, comparison);
                }
                else
                {
                    index = searchText.IndexOf(searchValue, start, searchCount, comparison);
                }
            }
            if (index >= 0 && indexMap != null)
            {
                // Translates the hit back through the map. For example, with map [0,1,1,2] a hit
                // at converted index 3 becomes source index 2. A null map means the text was
                // ASCII, so positions already agree.
                index = indexMap[index];
            }
            return index;
        }

        /// <summary>
        /// Widens count by one for every converted character that repeats the previous map entry.
        /// start is already a converted index. For example, with map [0,1,1,2], start 1 and count
        /// 1, the first loop sees only entry 1, and the second loop takes entry 2 (also 1), giving
        /// 2.
        /// </summary>
        private static int AdjustCount(int count, int start, List<int> indexMap)
        {
            if (indexMap == null) return count;
            int extra = 0;
            int previous = -1;
            int end = start + count;
            int position = start;
            for (; position < end; position++)
            {
                // Running past the map ends the scan with what has been counted so far.
                if (position >= indexMap.Count)
                    return extra + count;
                int current = indexMap[position];
                if (previous == current) { end++; extra++; }
                previous = current;
            }
            // Keeps the last source character whole: trailing converted characters that share its
            // map entry are added, so its expansion is never cut in half.
            for (; position < indexMap.Count; position++)
            {
                int current = indexMap[position];
                if (previous != current) break;
                extra++; previous = current;
            }
            return extra + count;
        }

        /// <summary>
        /// Adds one for every repeated map entry up to the position. For example, with map
        /// [0,1,1,2] and startIndex 2, i=2 finds a repeat, startIndex becomes 3, and i=3 finds
        /// none, so the result is 3.
        /// </summary>
        private static int AdjustStartIndex(int startIndex, List<int> indexMap)
        {
            if (indexMap == null) return startIndex;
            // Clamped to the map length before scanning.
            startIndex = Math.Min(startIndex, indexMap.Count);
            for (int i = 1; i <= startIndex; i++)
            {
                int previous = indexMap[i - 1];
                int current = indexMap[i];
                if (current == previous)
                    startIndex++;
            }
            return startIndex;
        }

        /// <summary>
        /// Reuses the cached half-width text and map when text is the same instance as the last
        /// call on this thread. Otherwise it converts and replaces all three cached fields.
        /// </summary>
        private static void GetHalfWidthText(string text, bool isJapanese, out List<int> indexMap, ref string halfText)
        {
            if (ReferenceEquals(text, cachedText))
            {
                halfText = cachedHalfText;
                indexMap = cachedIndexMap;
            }
            else
            {
                halfText = WidthConverter.ToHalfWidthWithMap(text, isJapanese, out indexMap);
                cachedText = text;
                cachedHalfText = halfText;
                cachedIndexMap = indexMap;
            }
        }

        /// <summary>
        /// Same per-thread reuse as GetHalfWidthText, but for the search value and without a map.
        /// </summary>
        private static void GetHalfWidthValue(string value, bool isJapanese, ref string halfValue)
        {
            if (ReferenceEquals(value, cachedValue))
            {
                halfValue = cachedHalfValue;
            }
            else
            {
                halfValue = WidthConverter.ToHalfWidth(value, isJapanese);
                cachedValue = value;
                cachedHalfValue = halfValue;
            }
        }

        /// <summary>
        /// Null or empty text is returned as it is, and an empty find turns any non-empty text into
        /// replacement. With partialMatch every occurrence is replaced. Without it, the whole text
        /// becomes replacement only when PlainSearch.a returns 0, and is otherwise left untouched.
        /// </summary>
        public static string ReplaceMatches(string text, string find, string replacement, bool matchCase, bool matchByte, bool partialMatch, InvariantFormats formats)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            if (string.IsNullOrEmpty(find))
                return replacement;
            if (partialMatch)
            {
                return ReplaceAll(text, find, replacement, matchCase, matchByte, formats);
            }
            if (PlainSearch.a(text, find, matchCase, matchByte, formats) == 0)
                return replacement;
            return text;
        }

        /// <summary>
        /// Copies text into builder, putting replacement in place of each match, and resumes each
        /// search after the source span the match covered. With folding, that span may differ in
        /// length from find, so its length is found by probing with counts.
        /// </summary>
        private static string ReplaceAll(string text, string find, string replacement, bool matchCase, bool matchByte, InvariantFormats formats)
        {
            int position = 0;
            int index = 0;
            StringBuilder builder = GetBuilder(text.Length);
            // Lengths of find converted to full and half width. They are computed at most once per
            // call, on first need, because find does not change.
            int wideLength = -1;
            int narrowLength = -1;
            while (true)
            {
                index = TextSearch.IndexOfMatch(text, find, position, matchCase, matchByte, formats, -1);
                if (index < 0)
                {
                    if (position < text.Length)
                    {
                        builder.Append(text, position, text.Length - position);
                    }
                    break;
                }
                // Copies the unmatched text between the previous resume point and this match.
                builder.Append(text, position, index - position);
                builder.Append(replacement);
                // Without folding, a match always spans exactly find.Length source characters.
                if (matchByte)
                {
                    position = index + find.Length;
                    continue;
                }
                bool found = false;
                // Checks whether the match at index still fits within find.Length source
                // characters, capped at what remains of text.
                int first = TextSearch.IndexOfMatch(text, find, index, matchCase, matchByte, formats, Math.Min(find.Length, text.Length - index));
                if (first < 0)
                {
                    if (narrowLength == -1)
                    {
                        narrowLength = ConvertWidth(find, MatchWidth.Narrow, formats).Length;
                    }
                    // The match does not fit in find.Length characters, so longer spans are tried
                    // up to the narrow length, and the first one that matches sets the resume
                    // position. If none matches, the narrow length is used.
                    for (int length = first + 1; length < narrowLength; length++)
                    {
                        if (TextSearch.IndexOfMatch(text, find, index, matchCase, matchByte, formats, length) >= 0)
                        {
                            position = index + length;
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                    {
                        position = index + narrowLength;
                    }
                    continue;
                }
                // The match fits, so the loop looks for the shortest source span that still
                // matches, from find.Length-1 down to the full-width length of find.
                if (wideLength == -1)
                {
                    wideLength = ConvertWidth(find, MatchWidth.Wide, formats).Length;
                }
                int length2 = find.Length - 1;
                // If find.Length-1 is already below wideLength, no shorter span is tried and the
                // match is taken as find.Length characters.
                if (length2 < wideLength)
                {
                    position = index + find.Length;
                    continue;
                }
                while (true)
                {
                    if (length2 < wideLength)
                    {
                        break;
                    }
                    // The first count that no longer matches means one more character was the
                    // shortest match. For example, failing at length2 3 resumes at index+4.
                    if (TextSearch.IndexOfMatch(text, find, index, matchCase, matchByte, formats, length2) < 0)
                    {
                        position = index + length2 + 1;
                        found = true;
                        break;
                    }
                    length2--;
                }
                if (!found)
                {
                    // Every count down to wideLength matched, so the match is taken as wideLength
                    // characters.
                    position = index + wideLength;
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// Strings longer than 360 characters get a fresh builder. Shorter ones reuse this thread's
        /// builder after clearing it, so its contents are only valid until the next call on the
        /// thread. The value only picks between the two paths and is not passed to the builder.
        /// </summary>
        private static StringBuilder GetBuilder(int capacity)
        {
            if (capacity > 360)
            {
                return new StringBuilder();
            }
            if (cachedBuilder == null)
            {
                cachedBuilder = new StringBuilder();
            }
            else
            {
                cachedBuilder.Clear();
            }
            return cachedBuilder;
        }

        /// <summary>
        /// Converts the whole string to half width (Narrow) or full width (Wide). Null throws,
        /// empty returns empty, and a missing formats.cb throws NotSupportedException.
        /// </summary>
        public static string ConvertWidth(string str, MatchWidth width, InvariantFormats formats)
        {
            if (str == null)
            {
                throw new ArgumentNullException("str");
            }
            if (str.Length == 0)
            {
                return string.Empty;
            }
            // Narrow is tested first, so a value carrying both flags converts to half width.
            if (width.HasFlag(MatchWidth.Narrow))
            {
                if (formats.cb)
                {
                    bool isJapanese = formats.ce == InvariantFormats.LanguageCodeId.ja_JP;
                    return WidthConverter.ToHalfWidth(str, isJapanese);
                }
                throw new NotSupportedException("The current culture does not support MatchByte.");
            }
            if (width.HasFlag(MatchWidth.Wide))
            {
                if (formats.cb)
                {
                    bool isJapanese = formats.ce == InvariantFormats.LanguageCodeId.ja_JP;
                    return WidthConverter.ToFullWidth(str, isJapanese);
                }
                throw new NotSupportedException("The current culture does not support MatchByte.");
            }
            // Reached only when neither flag is set.
            throw new NotImplementedException(width.ToString());
        }

        /// <summary>
        /// 检查字符串pattern中是否包含通配符。
        /// </summary>
        public static bool HasWildcards(string pattern)
        {
            if (string.IsNullOrEmpty(pattern))
                return false;
            for (int i = 0; i < pattern.Length; ++i)
            {
                char c = pattern[i];
                switch (c)
                {
                    case '?':
                    case '*':
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 检查字符串pattern中是否包含通配符（或“~”）。
        /// </summary>
        public static bool HasWildcardOrEscape(string pattern)
        {
            if (string.IsNullOrEmpty(pattern))
                return false;
            for (int i = 0; i < pattern.Length; ++i)
            {
                char c = pattern[i];
                switch (c)
                {
                    case '?':
                    case '*':
                    case '~':
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Rejects any find that contains '?', '*' or '~', then replaces find as literal text.
        /// </summary>
        public static string ReplaceLiteral(string text, string find, string replacement, bool matchCase, bool matchByte, bool partialMatch, InvariantFormats formats)
        {
            if (HasWildcardOrEscape(find))
            {
                throw new NotSupportedException(ResourceStrings.ExceptionShellWildcardNotSupported2);
            }
            return ReplaceMatches(text, find, replacement, matchCase, matchByte, partialMatch, formats);
        }

        /// <summary>
        /// Converts single characters and whole strings between full-width and half-width forms.
        /// Half-width conversion can expand one character to two, and full-width conversion can
        /// merge two into one. The return counts of the per-character methods report this.
        /// </summary>
        private static class WidthConverter
        {
            /// <summary>
            /// This thread's builder for the conversions. It is separate from the outer class's
            /// field of the same name.
            /// </summary>
            [ThreadStatic]
            private static StringBuilder cachedBuilder;
            /// <summary>
            /// Indexed by the character minus U+3099, and read only by ToHalfWidthKatakana, where
            /// an entry of 0, above 96 or otherwise picks a different branch.
            /// </summary>
            private static readonly byte[] KatakanaHalfWidthMap = new byte[]
            {
                0x9e, 0x9f, 0x9e, 0x9f, 0x00, 0x00, 0x00, 0x00, 0x67, 0x71, 0x68, 0x72,
                0x69, 0x73, 0x6a, 0x74, 0x6b, 0x75, 0x76, 0x01, 0x77, 0x01, 0x78, 0x01,
                0x79, 0x01, 0x7a, 0x01, 0x7b, 0x01, 0x7c, 0x01, 0x7d, 0x01, 0x7e, 0x01,
                0x7f, 0x01, 0x80, 0x01, 0x81, 0x01, 0x6f, 0x82, 0x01, 0x83, 0x01, 0x84,
                0x01, 0x85, 0x86, 0x87, 0x88, 0x89, 0x8a, 0x01, 0x02, 0x8b, 0x01, 0x02,
                0x8c, 0x01, 0x02, 0x8d, 0x01, 0x02, 0x8e, 0x01, 0x02, 0x8f, 0x90, 0x91,
                0x92, 0x93, 0x6c, 0x94, 0x6d, 0x95, 0x6e, 0x96, 0x97, 0x98, 0x99, 0x9a,
                0x9b, 0x00, 0x9c, 0x00, 0x00, 0x66, 0x9d, 0x4e, 0x00, 0x00, 0x08, 0x58,
                0x58, 0x08, 0x65, 0x70, 0x00, 0x51
            };
            /// <summary>
            /// Indexed by the character minus U+FFE0 for U+FFE0 through U+FFE6, one entry for each
            /// of those seven code points.
            /// </summary>
            private static readonly char[] HalfWidthSymbols = new char[]
            {
                '\u00a2',
                '\u00a3',
                '\u00ac',
                '\u00af',
                '\u00a6',
                '\u00a5',
                '\u20a9'
            };
            /// <summary>
            /// Indexed by the character minus U+FF61. Each entry is OR'd with 0x3000 to give the
            /// full-width character.
            /// </summary>
            private static readonly byte[] HalfKanaFullWidthMap = new byte[]
            {
                2, 12, 13, 1, 251, 242, 161, 163, 165, 167, 169, 227, 229, 231, 195, 252, 162, 164, 166,
                168, 170, 171, 173, 175, 177, 179, 181, 183, 185, 187, 189, 191, 193, 196, 198, 200, 202, 203,
                204, 205, 206, 207, 210, 213, 216, 219, 222, 223, 224, 225, 226, 228, 230, 232, 233, 234, 235, 236,
                237, 239, 243, 153, 154
            };
            /// <summary>
            /// Covers U+00A2 through U+00AF, 14 entries indexed by the character minus 162. A zero
            /// entry keeps the character, and any other entry is OR'd with 0xFF00.
            /// </summary>
            private static readonly byte[] FullWidthSymbolMap = new byte[]
            {
                224, 225, 0, 229, 228, 0, 0, 0, 0, 0, 226, 0, 0, 227
            };
            /// <summary>
            /// Covers U+FFA0 through U+FFDC, 61 entries indexed by the character minus U+FFA0. A
            /// zero keeps the character, and any other entry is OR'd with 0x3100.
            /// </summary>
            private static readonly byte[] HangulFullWidthMap = new byte[]
            {
                100, 49, 50, 51, 52, 53, 54, 55, 56, 57, 58, 59, 60, 61, 62, 63, 64, 65,
                66, 67, 68, 69, 70, 71, 72, 73, 74, 75, 76, 77, 78, 0, 0, 0, 79, 80,
                81, 82, 83, 84, 0, 0, 85, 86, 87, 88, 89, 90, 0, 0, 91, 92, 93, 94,
                95, 96, 0, 0, 97, 98, 99
            };
            /// <summary>
            /// Code points that ComposeVoicedKana raises by 1 or 2 when a voicing mark follows.
            /// </summary>
            private static readonly HashSet<int> VoiceableKana = new HashSet<int>()
            {
                0x304b, 0x304d, 0x304f, 0x3051, 0x3053, 0x3055, 0x3057, 0x3059, 0x305b, 0x305d, 0x305f, 0x3061,
                0x3064, 0x3066, 0x3068, 0x306f, 0x3072, 0x3075, 0x3078, 0x307b, 0x30ab, 0x30ad, 0x30af, 0x30b1,
                0x30b3, 0x30b5, 0x30b7, 0x30b9, 0x30bb, 0x30bd, 0x30bf, 0x30c1, 0x30c4, 0x30c6, 0x30c8, 0x30cf,
                0x30d2, 0x30d5, 0x30d8, 0x30db
            };

            /// <summary>
            /// A pure ASCII string comes back as the same instance. Otherwise each character is
            /// converted in turn, with no map kept.
            /// </summary>
            public static string ToHalfWidth(string str, bool isJapanese)
            {
                if (IsAscii(str))
                {
                    return str;
                }
                StringBuilder sb = GetBuilder(str.Length);
                for (int i = 0; i < str.Length; i++)
                {
                    ToHalfWidthChar(str[i], sb, isJapanese);
                }
                return sb.ToString();
            }

            public static string ToHalfWidthWithMap(string str, bool isJapanese, out List<int> indexMap)
            {
                if (str == null)
                {
                    throw new ArgumentNullException("str");
                }
                if (IsAscii(str))
                {
                    // A null map tells IndexOfMatch and the adjust helpers that no position
                    // translation is needed.
                    indexMap = null;
                    return str;
                }
                StringBuilder sb = GetBuilder(str.Length);
                // The map gets one entry for each output character. For example, if the middle
                // character of a three-character string expands to two, the map is [0,1,1,2].
                indexMap = new List<int>(str.Length + 10);
                for (int i = 0; i < str.Length; i++)
                {
                    int count = ToHalfWidthChar(str[i], sb, isJapanese);
                    for (int j = 0; j < count; j++)
                    {
                        indexMap.Add(i);
                    }
                }
                return sb.ToString();
            }

            /// <summary>
            /// Walks the string through an OffsetString view so the per-character methods can look
            /// one character ahead.
            /// </summary>
            public static string ToFullWidth(string str, bool isJapanese)
            {
                StringBuilder sb = GetBuilder(str.Length);
                for (int i = 0; i < str.Length; i++)
                {
                    int consumed = ToFullWidthChar(new OffsetString(str, i), sb, isJapanese);
                    if (consumed > 1)
                    {
                        // When two source characters merge into one output character, the second
                        // is skipped.
                        i += consumed - 1;
                    }
                }
                return sb.ToString();
            }

            /// <summary>
            /// Same reuse rule as the outer GetBuilder, but with this class's own per-thread
            /// builder.
            /// </summary>
            private static StringBuilder GetBuilder(int capacity)
            {
                if (capacity > 360)
                {
                    return new StringBuilder();
                }
                if (cachedBuilder == null)
                {
                    cachedBuilder = new StringBuilder();
                }
                else
                {
                    cachedBuilder.Clear();
                }
                return cachedBuilder;
            }

            private static bool IsAscii(string str)
            {
                string text = str;
                for (int i = 0; i < text.Length; i++)
                {
                    // A shift by 7 is non-zero for any char at or above 128.
                    if (text[i] >> 7 != 0)
                    {
                        return false;
                    }
                }
                return true;
            }

            private static int ToHalfWidthKatakana(char ch, StringBuilder builder)
            {
                // Characters outside the table's range return 0, so ToHalfWidthChar handles them
                // instead.
                int index = (int)(ch - '\u3099');
                if (index < 0 || index >= KatakanaHalfWidthMap.Length)
                {
                    return 0;
                }
                int code = KatakanaHalfWidthMap[index];
                int count = 0;
                // A zero entry keeps the character unchanged.
                if (code == 0)
                {
                    builder.Append(ch);
                    count++;
                }
                else if (code > 96)
                {
                    // An entry above 96 is a low byte placed in the U+FF00 block.
                    builder.Append((char)(code | 0xFF00));
                    count++;
                }
                else if (ch != '\u30fe')
                {
                    // Any other non-zero entry yields two characters. The first is the character
                    // minus the entry's low four bits when the entry is above 80, or else the
                    // table entry that many positions back OR'd with 0xFF00. The second is U+FF9F
                    // when the entry is 2, otherwise U+FF9E. U+30FE skips this branch and appends
                    // nothing.
                    char value = (char)((code > 80) ? (ch - (code & 0xF)) : (KatakanaHalfWidthMap[index - code] | 0xFF00));
                    builder.Append(value);
                    builder.Append((char)((code == 2) ? 65439 : 65438));
                    count = 2;
                }
                return count;
            }

            /// <summary>
            /// Always returns the number of characters appended: the katakana count when non-zero,
            /// otherwise 1.
            /// </summary>
            private static int ToHalfWidthChar(char ch, StringBuilder builder, bool isJapanese)
            {
                int count = ToHalfWidthKatakana(ch, builder);
                if (count > 0)
                {
                    return count;
                }
                switch (ch)
                {
                    case '\u3000':
                        builder.Append(' ');
                        break;
                    case '、':
                        builder.Append('､');
                        break;
                    case '。':
                        builder.Append('｡');
                        break;
                    case '「':
                    case '」':
                        // Shifts the corner brackets U+300C and U+300D to U+FF62 and U+FF63.
                        builder.Append((char)(ch - 12300 + 65378));
                        break;
                    case '\u3164':
                        builder.Append('\uffa0');
                        break;
                    case '\u2018':
                    case '\u2019':
                        builder.Append('\'');
                        break;
                    case '\u201d':
                        builder.Append('"');
                        break;
                    default:
                        if (ch >= '\u3131' && ch <= '\u3163')
                        {
                            // Shifts U+3131..U+3163 into the U+FF00 block, then steps the result
                            // up at each listed threshold. For example, U+3131 becomes U+FFA1, and
                            // U+314F becomes U+FFBF, which is bumped by 3 to U+FFC2.
                            char half = (char)(ch + 52848);
                            if (half >= '\uffbf')
                            {
                                half = (char)(half + 3);
                            }
                            if (half >= '\uffc8')
                            {
                                half = (char)(half + 2);
                            }
                            if (half >= '\uffd0')
                            {
                                half = (char)(half + 2);
                            }
                            if (half >= '\uffd8')
                            {
                                half = (char)(half + 2);
                            }
                            builder.Append(half);
                        }
                        else if (ch > '\uff00' && ch < '\uff5f')
                        {
                            // For Japanese, U+FF3C is left as it is, unlike the rest of
                            // U+FF01..U+FF5E.
                            if (isJapanese && ch == '\uff3c')
                            {
                                builder.Append(ch);
                            }
                            else
                            {
                                // Maps U+FF01..U+FF5E down to U+0021..U+007E.
                                builder.Append((char)(ch - 65280 + 32));
                            }
                        }
                        else if (ch >= '\uffe0' && ch <= '\uffe6')
                        {
                            // For Japanese, U+FFE5 becomes a backslash, and the other characters
                            // in U+FFE0..U+FFE6 go through HalfWidthSymbols.
                            if (isJapanese && ch == '\uffe5')
                            {
                                builder.Append('\\');
                            }
                            else
                            {
                                builder.Append(HalfWidthSymbols[ch - 65504]);
                            }
                        }
                        else
                        {
                            builder.Append(ch);
                        }
                        break;
                }
                return 1;
            }

            /// <summary>
            /// Returns how many source characters were consumed: 0 when the character is not
            /// handled here, 2 when a following mark was merged, otherwise 1.
            /// </summary>
            private static int ToFullWidthKatakana(OffsetString source, StringBuilder dst)
            {
                int remaining = source.RemainingLength;

                if (dst == null)
                {
                    throw new ArgumentNullException("dst");
                }
                char c;
                switch (source[0])
                {
                    // U+309B and U+309C become U+3099 and U+309A and consume only themselves.
                    case '゛':
                    case '゜':
                        c = (char)(source[0] - 2);
                        dst.Append(c);
                        return 1;
                    case 'ヰ':
                    case 'ヱ':
                    case 'ヽ':
                        c = source[0];
                        break;
                    default:
                        // Characters before U+FF61 or past the table's end return 0 so the caller
                        // can try other conversions.
                        int index = source[0] - 65377;
                        if (index < 0 || index >= HalfKanaFullWidthMap.Length)
                        {
                            return 0;
                        }
                        c = (char)(HalfKanaFullWidthMap[index] | 0x3000);
                        break;
                }
                // With no following character there is nothing to merge.
                if (remaining == 1)
                {
                    dst.Append(c);
                    return 1;
                }
                // U+FF9E after a base in U+FF76..U+FF84 or U+FF8A..U+FF8E adds 1 to the converted
                // base. The listed special bases map to fixed characters instead.
                if (source[1] == 65438)
                {
                    if ((source[0] >= 65398 && source[0] <= 65412) || (source[0] >= 65418 && source[0] <= 65422))
                    {
                        c += '\u0001';
                        dst.Append(c);
                        return 2;
                    }
                    switch (source[0])
                    {
                        case 'ヽ':
                            c = 'ヾ';
                            dst.Append(c);
                            return 2;
                        case 'ｳ':
                            c = '\u30f4';
                            dst.Append(c);
                            return 2;
                        case 'ﾜ':
                            c = '\u30f7';
                            dst.Append(c);
                            return 2;
                        case 'ヰ':
                            c = '\u30f8';
                            dst.Append(c);
                            return 2;
                        case 'ヱ':
                            c = '\u30f9';
                            dst.Append(c);
                            return 2;
                        case 'ｦ':
                            c = '\u30fa';
                            dst.Append(c);
                            return 2;
                    }
                }
                // U+FF9F merges only after U+FF8A..U+FF8E and adds 2 to the converted base.
                if (source[1] == 65439 && source[0] >= 65418 && source[0] <= 65422)
                {
                    c = (char)(c + 2);
                    dst.Append(c);
                    return 2;
                }
                // Any other following character is left for the next iteration of ToFullWidth.
                dst.Append(c);
                return 1;
            }

            /// <summary>
            /// Tries the plain mappings first, then katakana, then half-width Hangul, then
            /// voiced-kana composition. Only the katakana and composition steps can consume 2.
            /// </summary>
            private static int ToFullWidthChar(OffsetString source, StringBuilder builder, bool isJapanese)
            {
                char full;
                // Printable ASCII '!'..'~' moves into U+FF01..U+FF5E, except that a Japanese
                // backslash becomes U+FFE5.
                if (source[0] <= '~' && source[0] > ' ')
                {
                    if (isJapanese && source[0] == '\\')
                    {
                        full = '￥';
                    }
                    else
                    {
                        full = (char)(source[0] - 32 + 65280);
                    }
                }
                else if (source[0] == ' ')
                {
                    full = '\u3000';
                }
                else if (source[0] == '₩')
                {
                    full = '￦';
                }
                else if (source[0] <= '¯' && source[0] >= '¢')
                {
                    // Zero entries in FullWidthSymbolMap keep the symbol unchanged.
                    full = ((FullWidthSymbolMap[source[0] - 162] != 0) ? ((char)((ushort)(FullWidthSymbolMap[source[0] - 162] | 0xFF00))) : source[0]);
                }
                else
                {
                    int consumed;
                    if ((consumed = ToFullWidthKatakana(source, builder)) > 0)
                    {
                        return consumed;
                    }
                    if (source[0] >= '\uffa0' && source[0] <= '\uffdc')
                    {
                        // Half-width Hangul in U+FFA0..U+FFDC is looked up in HangulFullWidthMap.
                        // Zero entries keep the character.
                        full = ((HangulFullWidthMap[source[0] - 65440] != 0) ? ((char)((ushort)(HangulFullWidthMap[source[0] - 65440] | 0x3100))) : source[0]);
                    }
                    else
                    {
                        if ((consumed = ComposeVoicedKana(source, builder)) > 0)
                        {
                            return consumed;
                        }
                        full = source[0];
                    }
                }
                builder.Append(full);
                return 1;
            }

            /// <summary>
            /// A base in VoiceableKana followed by U+309B or U+FF9E becomes base+1, and followed by
            /// U+309C or U+FF9F becomes base+2. For example, U+304B with U+FF9E becomes U+304C.
            /// Both characters are consumed.
            /// </summary>
            private static int ComposeVoicedKana(OffsetString source, StringBuilder builder)
            {
                // A voiced form needs a following mark, so a lone last character is never
                // composed.
                if (source.RemainingLength < 2)
                {
                    return 0;
                }
                int kana = source[0];
                if (VoiceableKana.Contains(kana))
                {
                    switch (source[1])
                    {
                        case '゛':
                        case 'ﾞ':
                            {
                                char voiced = (char)(kana + 1);
                                builder.Append(voiced);
                                return 2;
                            }
                        case '゜':
                        case 'ﾟ':
                            {
                                char semiVoiced = (char)(kana + 2);
                                builder.Append(semiVoiced);
                                return 2;
                            }
                    }
                }
                return 0;
            }
        }

        /// <summary>
        /// Read-only view of a string from a given offset, so lookahead reads need no substring
        /// copy. Index 0 is the character at the offset.
        /// </summary>
        private struct OffsetString
        {
            private readonly string text;
            private readonly int offset;

            public OffsetString(string text, int offset)
            {
                this.text = text;
                this.offset = offset;
            }

            /// <summary>
            /// Bounds come only from the underlying string, so reading past RemainingLength throws
            /// there.
            /// </summary>
            public char this[int index] => this.text[index + this.offset];
            public int RemainingLength => this.text.Length - this.offset;

            public override string ToString()
            {
                // Unlike the indexer, this allocates a copy of the remaining text.
                return this.text.Substring(this.offset);
            }
        }
    }
}
