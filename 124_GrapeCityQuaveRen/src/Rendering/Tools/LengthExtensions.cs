/*
 * Conversions of Length values to integer twips, with fallbacks used when a length is undefined or
 * not positive.
 */
using System;

namespace GrapeCity.QuaveRen.Rendering.Tools
{
    using PageReportModel;

    internal static class LengthExtensions
    {
        public static Length MakeValid(this Length length, Length def) => length.IsUndefined ? def : length;

        /// <summary>
        /// Rounds up, so 10.2 twips becomes 11 and -0.5 becomes 0.
        /// </summary>
        public static int ToTwipsInt(this Length length) => (int)Math.Ceiling(length.ToTwips());

        public static int ToTwipsInt(this Length length, int defaultValue) => length.IsUndefined ? defaultValue : length.ToTwipsInt();

        public static int ToTwipsInt(this Length length, Length defaultValue) => length.IsUndefined ? defaultValue.ToTwipsInt() : length.ToTwipsInt();

        // Returns length as twips integer. If result is 0, tries to use default length after same conversion 
        public static int ReplaceZeroWith(this Length length, Length defaultValue)
        {
            // Negative and invalid lengths also fall back to the default.
            return length.IsValid && length > Length.Zero ? length.ToTwipsInt() : defaultValue.ToTwipsInt();
        }
    }
}
