using System;
using System.Linq;

namespace GrapeCity.QuaveRen.BarCodes.GC
{
    /// <summary>
    /// FUNC1, CDC, LINKAGE and PLANE are marker values taken from the 0x2000 range, kept apart from
    /// the data characters.
    /// </summary>
    internal struct RssExpandedOptions
    {
        #region Any character constants
        //
        //ISO/IEC 24724:2011(E) 7.2.8.1
        //
        //The encodable character set for GS1 DataBar Expanded symbols excludes the FNC1 character.
        //Accordingly, when encoding AIs that do not have a fixed length, GS1 DataBar Expanded
        //symbols do not incorporate a Field Separator character to delimit fields; the FNC1
        //character as the first character after the first group of 5 digits, normally a reserved starting sequence
        //for AIs with 2-digit identifiers, serves to identify a GS1 DataBar Expanded symbol carrying GS1
        //application identifiers to applications and also signifies that the data following it is variable length.
        /// <summary>
        /// FNC1 character
        /// </summary>
        public const char FUNC1 = (char)0x2000;
        /// <summary>
        /// CDC numeric character
        /// </summary>
        public const char CDC = (char)0x2001;
        /// <summary>
        /// Linkage flag character
        /// </summary>
        public const char LINKAGE = (char)0x2004;
        /// <summary>
        /// Plane character
        /// </summary>
        public const char PLANE = (char)0x2005;
        #endregion Any character constants

        /// <summary>
        /// A modulo-10 check digit: starting from the rightmost character, digits are weighted 3,
        /// 1, 3, and so on. For "12" the sum is 2*3 + 1*1 = 7, so the check digit is 10 - 7 = 3.
        /// </summary>
        public static char GetCheckDigit(string val)
        {
            var isOdd = true;
            var result = 0;
            // Input is expected to contain only the digits 0 to 9.
            foreach (var c in val.ToCharArray().Reverse())
            {
                result += (isOdd ? 3 : 1) * (c - '0');
                isOdd = isOdd == false;
            }
            var rmd = result % 10;
            // When the remainder is 0 the check digit is 0 and not 10.
            if (rmd != 0)
                rmd = 10 - rmd;
            return (char)('0' + rmd);
        }
    }
}
