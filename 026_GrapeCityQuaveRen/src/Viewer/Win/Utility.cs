/*
 * Helpers that map bools to TouchMode values and back, resolving any undecided setting from
 * whether touch is supported.
 */
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.QuaveRen.Viewer.Win
{
    internal static class Utility
    {
        public static TouchMode ToTouchMode(bool value)
        {
            return value ? TouchMode.True : TouchMode.False;
        }

        /// <summary>
        /// True gives true and False gives false. Any other TouchMode value falls back to
        /// isTouchSupported.
        /// </summary>
        public static bool ToBool(this TouchMode value, bool isTouchSupported)
        {
            return value == TouchMode.True
                       ? true
                       : (value == TouchMode.False
                              ? false
                              : isTouchSupported);
        }

        public static bool ToBool(this TouchModeButtonVisibility value, bool isTouchSupported)
        {
            // Auto gives true only when touch is supported. Every other value gives false.
            return value == TouchModeButtonVisibility.Auto ? isTouchSupported : false;
        }
    }
}
