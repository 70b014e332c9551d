using System.Collections.Generic;
using System.Linq;
using System.Text;
using GrapeCity.QuaveRen.Core.Rendering.Interactivity;
using GrapeCity.QuaveRen.ReportsCore.Tools;

namespace GrapeCity.QuaveRen.Rendering.Bidi
{
    /// <summary>
    ///     Provides supporting functions for the Bidi Reordering module.
    /// </summary>
    public static class Helper
    {
        /// <summary>
        ///     Map of characters to their mirrored counterparts.
        /// </summary>
        private static IDictionary<int, int> BidiMirroring;

        /// <summary>
        ///     Determines if the character is labeled with the specified Unicode class.
        /// </summary>
        /// <param name="unicodeCharacter">Character to evaluate.</param>
        /// <param name="unicodeClass">Unicode class to evaluate.</param>
        /// <returns>True if the character is a member of the unicode class.</returns>
        public static bool DetermineUnicodeClassIs(string unicodeCharacter,
            UnicodeClass unicodeClass)
        {
            // Only the first code point of the string is classified; a surrogate pair there is
            // read as one supplementary character, and any further characters are ignored.
            return DetermineUnicodeClassIs(char.ConvertToUtf32(unicodeCharacter, 0), unicodeClass);
        }

        /// <summary>
        ///     Determines if the character is labeled with the specified Unicode class.
        /// </summary>
        /// <param name="unicodeValue">Character to evaluate.</param>
        /// <param name="unicodeClass">Unicode class to evaluate.</param>
        /// <returns>True if the character is a member of the unicode class.</returns>
        public static bool DetermineUnicodeClassIs(int unicodeValue, UnicodeClass unicodeClass)
        {
            // Exact match only: a character whose class differs is not counted, even when both
            // classes share a category such as Strong or Weak.
            return UnicodeClassifier.Classify(unicodeValue) == unicodeClass;
        }

        /// <summary>
        ///     Determines the <see cref="UnicodeClass" /> of the specified character.
        /// </summary>
        /// <param name="unicodeCharacter">Character to evaluate.</param>
        /// <returns>The character's <see cref="UnicodeClass" />.</returns>
        public static UnicodeClass DetermineUnicodeClass(string unicodeCharacter)
        {
            // As with the string overload above, only the code point at index zero decides the
            // result; an empty string makes the conversion throw.
            return UnicodeClassifier.Classify(char.ConvertToUtf32(unicodeCharacter, 0));
        }

        /// <summary>
        ///     Determines the directionality <see cref="UnicodeCharacterCategory" /> of the specified
        ///     <see cref="UnicodeClass" />.
        /// </summary>
        /// <param name="unicodeClass"><see cref="UnicodeClass" /> to check.</param>
        /// <returns>The <see cref="UnicodeCharacterCategory" /> of the specified <see cref="UnicodeClass" />.</returns>
        public static UnicodeCharacterCategory DetermineCategory(UnicodeClass unicodeClass)
        {
            // Explicit embedding and override codes count as Strong here, and Pop counts as Weak;
            // every class not listed, including separators and whitespace, falls through to
            // Neutral.
            switch (unicodeClass)
            {
                case UnicodeClass.LeftToRight:
                case UnicodeClass.EmbedLtr:
                case UnicodeClass.OverrideLtr:
                case UnicodeClass.RightToLeft:
                case UnicodeClass.ArabicLetter:
                case UnicodeClass.EmbedRtl:
                case UnicodeClass.OverrideRtl:
                    return UnicodeCharacterCategory.Strong;
                case UnicodeClass.Pop:
                case UnicodeClass.EuropeanNumber:
                case UnicodeClass.EuropeanSeparator:
                case UnicodeClass.EuropeanTerminator:
                case UnicodeClass.ArabicNumber:
                case UnicodeClass.CommonSeparator:
                case UnicodeClass.NonSpacingMark:
                case UnicodeClass.BoundaryNeutral:
                    return UnicodeCharacterCategory.Weak;
                default:
                    return UnicodeCharacterCategory.Neutral;
            }
        }

        /// <summary>
        ///     Determines the directionality <see cref="UnicodeCharacterCategory" /> for determining the strong type of a run of text.
        /// </summary>
        /// <param name="unicodeClass"><see cref="UnicodeClass" /> to check.</param>
        /// <returns> The <see cref="UnicodeCharacterCategory" /> determined from a strong text directionality perspective.</returns>
        /// <remarks>
        ///     Unlike the <see cref="DetermineCategory" />
        ///     function, the categories are not always mapped directly. For example, ES(+/-) is considered Neutral
        ///     by the function used in the explicit levels resolution procedure, as defined in [UAX9].
        ///     In this case, however, for stronger text direction purposes, +/- is considered Weak.
        /// </remarks>
        public static UnicodeCharacterCategory DetermineStrongTextCategory(UnicodeClass unicodeClass)
        {
            // Identical to DetermineCategory except that EuropeanNumber and ArabicNumber are
            // promoted to Strong, so a run of digits alone can fix a run's strong direction.
            switch (unicodeClass)
            {
                case UnicodeClass.LeftToRight:
                case UnicodeClass.EmbedLtr:
                case UnicodeClass.OverrideLtr:
                case UnicodeClass.RightToLeft:
                case UnicodeClass.ArabicLetter:
                case UnicodeClass.EmbedRtl:
                case UnicodeClass.OverrideRtl:
                case UnicodeClass.EuropeanNumber:
                case UnicodeClass.ArabicNumber:
                    return UnicodeCharacterCategory.Strong;
                case UnicodeClass.Pop:
                case UnicodeClass.EuropeanSeparator:
                case UnicodeClass.EuropeanTerminator:
                case UnicodeClass.CommonSeparator:
                case UnicodeClass.NonSpacingMark:
                case UnicodeClass.BoundaryNeutral:
                    return UnicodeCharacterCategory.Weak;
                // Any class not listed above, including whitespace and paragraph separators, is
                // Neutral for this purpose.
                default:
                    return UnicodeCharacterCategory.Neutral;
            }
        }

        /// <summary>
        ///     Converts the <see cref="UnicodeClass" /> values of a sequence of <see cref="CharType" />s to a string.
        /// </summary>
        /// <param name="types">
        ///     The <see cref="CharType" />s from which the <see cref="UnicodeClass" /> values will be
        ///     retrieved.
        /// </param>
        /// <param name="start">The index at which to start copying the values.</param>
        /// <param name="length">The number of values to copy.</param>
        /// <returns>
        ///     A string compatible with syntax used in the reference implementation of the Bidi Re-ordering algorithm at
        ///     http://source.icu-project.org/repos/icu/icu/trunk/tools/impTestUtility.cxx
        /// </returns>
        public static string StringFromCharType(CharType[] types, int start, int length)
        {
            // Concatenation copies the whole string on each step, so cost grows with the square of
            // the length; this is acceptable only for short diagnostic strings.
            var sb = string.Empty;
            // The caller must keep start + length within types.Length, or the indexer throws.
            for (var i = start; i < start + length; i++)
            {
                sb += types[i].Value;
            }

            return sb;
        }

        /// <summary>
        ///     Converts all of the <see cref="UnicodeClass" /> values of a sequence of <see cref="CharType" />s to a string.
        /// </summary>
        /// <param name="types">
        ///     The <see cref="CharType" />s from which the <see cref="UnicodeClass" /> values will be
        ///     retrieved.
        /// </param>
        /// <returns>
        ///     A string compatible with syntax used in the reference implementation of the Bidi Re-ordering algorithm at
        ///     http://source.icu-project.org/repos/icu/icu/trunk/tools/impTestUtility.cxx
        /// </returns>
        public static string StringFromCharType(CharType[] types)
        {
            // Same repeated concatenation as the ranged overload, covering the whole array.
            var sb = string.Empty;

            foreach (var type in types)
            {
                sb += type.Value;
            }

            return sb;
        }

        /// <summary>
        ///     Determines whether or not the types array needs to be split based on the <see cref="CharType.LevelOverride" />
        ///     values of the <see cref="CharType" />s in the array.
        /// </summary>
        /// <param name="types">The <see cref="CharType" /> array.</param>
        /// <returns>True if the array needs to be split; otherwise, false.</returns>
        public static bool NeedsSplit(CharType[] types)
        {
            // An empty array has no levels to compare, so it never needs splitting.
            if (types.Length == 0)
            {
                return false;
            }

            // Every level is compared with the first one, so any single difference, for example
            // levels 0,0,1, is enough to report a split.
            var prevLevel = types[0].LevelOverride.Level;

            for (var i = 1; i < types.Length; i++)
            {
                if (types[i].LevelOverride.Level != prevLevel)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        ///     Gets a <see cref="List{T}" /> of <see cref="MapEntry" /> objects whose <see cref="MapEntry.Start" /> and
        ///     <see cref="MapEntry.Length" /> values define uniform ranges. Values are determined by the
        ///     <see cref="CharType.LevelOverride" /> values of the <see cref="CharType" />s in
        ///     the supplied array.
        /// </summary>
        /// <param name="types">The <see cref="CharType" /> array.</param>
        /// <returns>The calculated <see cref="MapEntry" /> ranges.</returns>
        public static List<MapEntry> GetSplitRanges(CharType[] types)
        {
            // Produces consecutive ranges of equal level that together cover the whole array;
            // levels 0,0,1,1,0 give (0,2), (2,2), (4,1).
            var entries = new List<MapEntry>();

            // Reading element zero means an empty array throws here, so callers should check the
            // length first, for example through NeedsSplit.
            var currLevel = types[0].LevelOverride.Level;
            var length = 0;
            // A start of -1 marks that no range has begun; only the first matching element sets
            // it, and later ranges set start directly.
            var start = -1;

            var i = 0;
            for (; i < types.Length; i++)
            {
                if (types[i].LevelOverride.Level == currLevel)
                {
                    if (start == -1)
                    {
                        start = i;
                    }
                    length++;
                }
                else
                {
                    // A level change always ends a non-empty range, because the first element
                    // always matches currLevel; the guard just avoids adding a zero-length entry.
                    if (length > 0)
                    {
                        entries.Add(new MapEntry(start, length));
                    }

                    currLevel = types[i].LevelOverride.Level;
                    // The element that changed the level opens the next range with a length of
                    // one.
                    length = 1;
                    start = i;
                }
            }

            // The final range is not closed inside the loop, so it is added here.
            if (length > 0)
            {
                entries.Add(new MapEntry(start, length));
            }

            return entries;
        }

        /// <summary>
        ///     Gets integer codes representing the <see cref="UnicodeClass" /> of the characters
        ///     found at corresponding indices of a string.
        /// </summary>
        /// <param name="text">The string containing characters for which character codes are to be acquired.</param>
        /// <returns>A byte array containing the character codes.</returns>
        public static byte[] GetCodes(string text)
        {
            // One slot is kept per UTF-16 unit. For a surrogate pair, GetUnicodeChar advances i,
            // so the class lands in the low-surrogate slot and the high-surrogate slot stays zero.
            var codes = new byte[text.Length];

            for (var i = 0; i < text.Length; i++)
            {
                var unicodeChar = text.GetUnicodeChar(ref i);
                // The cast keeps the codes in byte range, so UnicodeClass values must stay below
                // 256.
                codes[i] = (byte)DetermineUnicodeClass(unicodeChar);
            }

            return codes;
        }

        /// <summary>
        ///     Returns a value specifying whether or not a character's <see cref="UnicodeClass" /> is also a
        ///     "Strong Text" <see cref="UnicodeClass" />.
        /// </summary>
        /// <param name="unicodeClass">The <see cref="UnicodeClass" /> to evaluate.</param>
        /// <returns>True if the <see cref="UnicodeClass" /> is also a Strong Text <see cref="UnicodeClass" />; otherwise false.</returns>
        public static bool IsFirstStrongCharacterType(UnicodeClass unicodeClass)
        {
            // Only L, R and AL count; embeddings, overrides and numbers are excluded, unlike in
            // DetermineStrongTextCategory.
            switch (unicodeClass)
            {
                case UnicodeClass.LeftToRight:
                case UnicodeClass.RightToLeft:
                case UnicodeClass.ArabicLetter:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        ///     Returns a <see cref="CharType" /> array for a given string of characters.
        /// </summary>
        /// <param name="text">The text for which to generate <see cref="CharType" />s.</param>
        /// <param name="paragraphLevel">
        ///     A <see cref="LevelOverride" /> containing the paragraph level to set for all text in
        ///     the first level.
        /// </param>
        /// <returns>A <see cref="CharType" /> array containing the <see cref="CharType" />s generated.</returns>
        public static CharType[] CreateCharTypesFromText(string text, LevelOverride paragraphLevel)
        {
            // One CharType is made per code point rather than per UTF-16 unit, so a surrogate pair
            // becomes a single entry and the array can be shorter than text.Length.
            var types = new List<CharType>();

            for (var i = 0; i < text.Length; i++)
            {
                var unicodeChar = text.GetUnicodeChar(ref i);
                // Every entry starts at the same paragraph level and override status;
                // explicit-level resolution changes them later.
                types.Add(new CharType(unicodeChar, paragraphLevel));
            }

            return types.ToArray();
        }

        /// <summary>
        ///     This is used to simulate list deletion. When an element is deleted from a list,
        ///     all subsequent elements after it need their positions recalculated.
        ///     This simulates that inside the types array.
        /// </summary>
        /// <param name="indexRemoved">
        ///     The index of the element to be deleted, should it exist in one of the
        ///     supplied <see cref="MapEntry" /> objects.
        /// </param>
        /// <param name="map">
        ///     An <see cref="T:Collections.IList`1" /> of <see cref="MapEntry" />s covering a range of
        ///     characters in the input array.
        /// </param>
        public static void UpdateMap(int indexRemoved, IList<MapEntry> map)
        {
            // Ranges must be expressed in indices from before the removal; each entry is rewritten
            // in place because MapEntry is a value type.
            for (var i = 0; i < map.Count; i++)
            {
                var item = map[i];

                // If the removed index lies inside the range, the range shrinks by one. A range
                // that shrinks to zero stays in the map.
                if (indexRemoved >= item.Start && indexRemoved < item.Start + item.Length)
                {
                    item.Length--;
                }
                else if (indexRemoved < item.Start)
                {
                    // If the removed index lies before the range, the whole range shifts left.
                    // Ranges that end before it are left unchanged.
                    item.Start--;
                }

                // The modified copy has to be written back, or the change to the struct would be
                // lost.
                map[i] = item;
            }
        }

        /// <summary>
        ///     Mirrors the characters of the specified string.
        /// </summary>
        /// <param name="s">The string value to mirror.</param>
        /// <returns>The mirrored form of the value.</returns>
        public static string MirrorUnicodeString(string s)
        {
            // Double-checked lazy load: the map is built only once, even when several threads call
            // this at the same time.
            if (!mirrorLoaded)
            {
                lock (syncRoot)
                {
                    // Checked again under the lock so a second thread that was waiting does not
                    // rebuild the map.
                    if (BidiMirroring == null)
                    {
                        LoadMirrorCharacters();
                    }

                    mirrorLoaded = true;
                }
            }

            // If any character is RightToLeft, the string is returned unmirrored. ArabicLetter is
            // a different class, so it does not trigger this return.
            if (GetCodes(s).Any(x => x.Equals((byte)UnicodeClass.RightToLeft)))
            {
                return s;
            }


            var mirrored = new StringBuilder(s.Length);

            for (var i = 0; i < s.Length; i++)
            {
                var toAppend = (int)s[i];
                // A valid surrogate pair is looked up as one code point, and the loop skips its
                // low half. A lone surrogate is looked up by its own value.
                if (char.IsHighSurrogate(s[i]) && i < s.Length - 1 && char.IsLowSurrogate(s[i + 1]))
                {
                    toAppend = char.ConvertToUtf32(s[i], s[i + 1]);
                    i++;
                }
                
                if (BidiMirroring.TryGetValue(toAppend, out var mirroredChar))
                {
                    toAppend = mirroredChar;
                }


                // ConvertFromUtf32 throws for a lone surrogate value, so an unpaired surrogate in
                // s makes this method throw.
                mirrored.Append(char.ConvertFromUtf32(toAppend));
            }

            return mirrored.ToString();
        }

        private static void LoadMirrorCharacters()
        {
            // The initial capacity is only a sizing hint; it does not limit the number of entries.
            BidiMirroring = new Dictionary<int, int>(0x014D);
            BidiMirroring.Add(0x0028, 0x0029);
            BidiMirroring.Add(0x0029, 0x0028);
            BidiMirroring.Add(0x003C, 0x003E);
            BidiMirroring.Add(0x003E, 0x003C);
            BidiMirroring.Add(0x005B, 0x005D);
            BidiMirroring.Add(0x005D, 0x005B);
            BidiMirroring.Add(0x007B, 0x007D);
            BidiMirroring.Add(0x007D, 0x007B);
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
            // A few entries map only one way in this block; the reverse entry, where there is one,
            // appears later in the table.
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
            BidiMirroring.Add(0x22A2, 0x22A3);
            BidiMirroring.Add(0x22A3, 0x22A2);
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
            BidiMirroring.Add(0xFF08, 0xFF09);
            BidiMirroring.Add(0xFF09, 0xFF08);
            BidiMirroring.Add(0xFF1C, 0xFF1E);
            BidiMirroring.Add(0xFF1E, 0xFF1C);
            BidiMirroring.Add(0xFF3B, 0xFF3D);
            BidiMirroring.Add(0xFF3D, 0xFF3B);
            BidiMirroring.Add(0xFF5B, 0xFF5D);
            BidiMirroring.Add(0xFF5D, 0xFF5B);
            BidiMirroring.Add(0xFF5F, 0xFF60);
            BidiMirroring.Add(0xFF60, 0xFF5F);
            BidiMirroring.Add(0xFF62, 0xFF63);
            BidiMirroring.Add(0xFF63, 0xFF62);
        }

        /// <summary>
        ///     Sync object (to create only one mirror map).
        /// </summary>
        private static readonly object syncRoot = new object();

        /// <summary>
        ///     Set once the mirror map has been completely filled.
        /// </summary>
        private static volatile bool mirrorLoaded;
    }
}
