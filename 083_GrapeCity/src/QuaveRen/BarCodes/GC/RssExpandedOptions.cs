/*
 * Holds special character constants and computes a weighted mod-10 check digit over a string of
 * decimal digits.
 */
using System;
using System.Linq;

namespace GrapeCity.QuaveRen.BarCodes.GC
{
    internal struct RssExpandedOptions
    {
        public const char FUNC1 = (char)8192;
        public const char CDC = (char)8193;
        public const char LINKAGE = (char)8196;
        public const char PLANE = (char)8197;

        public static char GetCheckDigit(string val)
        {
            bool odd = true;
            int sum = 0;
            foreach (var c in val.ToCharArray().Reverse())
            {
                // Weights alternate 3 and 1 from the rightmost digit. For "12" the sum is 2×3 +
                // 1×1 = 7, so the check digit is 10 − 7 = 3, and a sum ending in 0 gives '0'.
                sum += (odd ? 3 : 1) * (c - 48);
                odd = !odd;
            }
            int checkDigit = sum % 10;
            if (checkDigit != 0)
                checkDigit = 10 - checkDigit;

            return (char)(48 + checkDigit);
        }
    }
}
