namespace GrapeCity.Win.Text.Filters
{
    using System;
    using System.Collections.Generic;

    internal static partial class IVSCharHelper
    {
        #region private static fields

        /// <summary>
        /// Maps a base character's code point to how many variation selectors it accepts; selectors
        /// are taken as consecutive code points starting at IVS_DECORATION_MIN.
        /// </summary>
        static readonly Dictionary<int, int> IVD_Table = new IVSTable().IVDTable;

        /// <summary>
        /// First code point of the ideographic variation selector block; every selector lies
        /// outside the BMP and so takes two UTF-16 chars.
        /// </summary>
        const int IVS_DECORATION_MIN = 917760;

        #endregion

        /// <summary>
        /// Determines if the character at the given index in the given string is the start of an Ideographic Variation Sequence (IVS).
        /// If so, it will also output the total length of the IVS.
        /// Note that a string of length 0 will not be considered an IVS element, even if contained within an IVS.
        /// </summary>
        /// <param name="testStr">String to test for an IVS element at the index.</param>
        /// <param name="index">The index to check for an IVS start.</param>
        /// <param name="ivsElementLength">If the given index is the start of an IVS, this output parameter will contain the length of the IVS.Will be 0 if not an IVS.</param>
        /// <returns>True if at the given index there is the start of an IVS; false if not.</returns>
        public static bool IsIVSElement(string testStr, int index, out int ivsElementLength)
        {
            ivsElementLength = 0;

            // Any exception from the conversions, such as an index out of range or an unpaired
            // surrogate, is reported as "not an IVS" rather than thrown.
            try
            {
                int utf32Value = char.ConvertToUtf32(testStr, index);
                bool isElement = IVD_Table.ContainsKey(utf32Value);
                if (isElement)
                {
                    int numberOfVS = IVD_Table[utf32Value];

                    string baseChar = char.ConvertFromUtf32(utf32Value);
                    // Needs at least one char after the base character; a base character at the
                    // end of the string is never an IVS.
                    if ((index + baseChar.Length) < testStr.Length)
                    {
                        int utf32VSValue = char.ConvertToUtf32(testStr, index + baseChar.Length);
                        // Accepts only the first numberOfVS selectors; a count of 3 allows
                        // IVS_DECORATION_MIN to IVS_DECORATION_MIN + 2.
                        if ((utf32VSValue >= IVS_DECORATION_MIN) && (utf32VSValue < (IVS_DECORATION_MIN + numberOfVS)))
                        {
                            ivsElementLength = ivsElementLength + baseChar.Length;
                            // Adds 2 because every selector is a surrogate pair.
                            ivsElementLength = ivsElementLength + 2;
                            return true;
                        }
                    }

                    return false;
                }
                else
                    return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Determines if the character at the given index in the givens string can be converted to a IVS version.
        /// If it can be converted, converts to the IVS string.
        /// </summary>
        /// <returns>If the character at the index can be converted to a IVS character,returns IVS string.Otherwise empty string.</returns>
        public static string ConvertFromNormalChar(string text, int index, ref int convertedCharacterNumber)
        {
            convertedCharacterNumber = 0;
            string convertedStr = string.Empty;
            try
            {
                if (index < text.Length)
                {
                    int utf32 = char.ConvertToUtf32(text, index);
                    // Set before the table lookup, so the caller learns how many chars to skip (1,
                    // or 2 for a surrogate pair) even when nothing is converted.
                    convertedCharacterNumber = char.ConvertFromUtf32(utf32).Length;
                    var isConvertable = IVD_Table.ContainsKey(utf32);
                    if (isConvertable)
                    {
                        // Always appends the first selector, whatever count the table holds for
                        // this base character.
                        convertedStr = char.ConvertFromUtf32(utf32) + char.ConvertFromUtf32(IVS_DECORATION_MIN);
                    }
                }
            }
            catch { }
            return convertedStr;
        }

    }
}
