/*
 * Maps ASCII digits and '%', ',' and '.' one character at a time to the code points a digit
 * culture specifies. A null culture, which ResolveDigitCulture returns for ASCII-digit cultures,
 * leaves every input unchanged. The surrogate helpers let digits above the 16-bit range come back
 * as whole code points.
 */
using System.Globalization;

namespace GrapeCity.QuaveRen.Core.Drawing.Gdi.Canvases
{
    internal struct NativeDigitMapper
    {
        private NumberFormatInfo _numberFormat;
        private string[] _nativeDigits;

        internal NativeDigitMapper(CultureInfo digitCulture)
        {
            if (digitCulture == null)
            {
                _numberFormat = null;
                _nativeDigits = null;
                return;
            }
            _numberFormat = digitCulture.NumberFormat;
            _nativeDigits = _numberFormat.NativeDigits;
        }

        internal int this[int ch]
        {
            get
            {
                // Characters outside the mapped set pass through as they are, and so does every
                // character when no culture was given.
                if (_numberFormat == null || !IsMappedChar(ch))
                    return ch;
                int digit = ch - '0';
                if (digit >= 0 && digit < 10)
                    return CodePointOf(_nativeDigits[digit], ch);
                if (ch == '%')
                    return CodePointOf(_numberFormat.PercentSymbol, ch);
                if (ch == ',')
                    return CodePointOf(_numberFormat.NumberGroupSeparator, ch);
                // Only '.' can reach this line, since IsMappedChar admits nothing else.
                return CodePointOf(_numberFormat.NumberDecimalSeparator, ch);
            }
        }

        /// <summary>
        /// Fixed lookup for three inputs; any other value returns 0 rather than the input.
        /// </summary>
        internal static int NormalizeArabicChar(int ch)
        {
            if (ch == 1643)
                return 44;
            if (ch == 1644)
                return 1548;
            if (ch == 3046)
                return 48;
            return 0;
        }

        /// <summary>
        /// A symbol that is neither one char nor a valid surrogate pair is not a single code point,
        /// so the original character is kept.
        /// </summary>
        private static int CodePointOf(string s, int defaultValue)
        {
            if (s.Length == 1)
                return s[0];
            if (s.Length == 2 && IsHighSurrogate(s[0]) && IsLowSurrogate(s[1]))
                return ToCodePoint(s[0], s[1]);
            return defaultValue;
        }

        internal static bool IsHighSurrogate(int ch) => ch >= 55296 && ch < 56320;

        internal static bool IsLowSurrogate(int ch) => ch >= 56320 && ch < 57344;

        internal static bool IsSurrogate(int ch) => IsHighSurrogate(ch) || IsLowSurrogate(ch);

        /// <summary>
        /// Example: hi 55297 and lo 56320 give (1 &lt;&lt; 10 | 0) + 65536 = 66560, reversing the
        /// split in CreateDigitCulture.
        /// </summary>
        internal static int ToCodePoint(int hi, int lo) => ((hi & 1023) << 10 | lo & 1023) + 65536;

        private static bool IsMappedChar(int ch) => ch == '%' || ch == ',' || ch == '.' || (ch >= '0' && ch <= '9');
    }
}
