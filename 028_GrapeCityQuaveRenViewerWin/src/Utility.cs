/*
 * Converts between the touch-mode setting and booleans, falling back to whether touch is supported
 * when the setting is not explicit.
 */
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.QuaveRen.Viewer.Win
{
    internal static class Utility
    {
        public static TouchMode ToTouchMode(bool value)
        {
            return value ? TouchMode.Auto : TouchMode.None;
        }

        public static bool ToBool(TouchMode value, bool isTouchSupported)
        {
            switch (value)
            {
                case TouchMode.Auto:
                    return true;
                case TouchMode.None:
                    return false;
                default:
                    // Any TouchMode other than Auto or None follows isTouchSupported.
                    return isTouchSupported;
            }
        }

        public static bool ToBool(TouchModeButtonVisibility value, bool isTouchSupported)
        {
            // NotVisible always yields false, and any other visibility follows isTouchSupported.
            return value == TouchModeButtonVisibility.NotVisible ? false : isTouchSupported;
        }
    }
}
