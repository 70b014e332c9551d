/*
 * Picks the first font family in a comma-separated list that the text metrics provider resolves.
 * It returns null when none resolves or there is no provider.
 */
using System;
using System.Linq;
using GrapeCity.QuaveRen.Drawing;

namespace GrapeCity.QuaveRen.Rendering.Text
{
    internal static class TextMetricsProviderExtension
    {
        public static string ResolveFontFamily(this ITextMetricsProvider tm, string fontFamilies, string defaultFont = null)
        {
            if (tm == null)
                return null;

            // Quotes are removed and each name is trimmed, so "'A', B" yields A and B.
            fontFamilies = fontFamilies.Replace("\"", "");
            fontFamilies = fontFamilies.Replace("'", "");

            var fontFamilyNames = fontFamilies.Split(',').Select(x => x.Trim());

            foreach (var fontFamilyName in fontFamilyNames)
            {
                if (string.IsNullOrEmpty(fontFamilyName)) continue;

                var tstValue = tm.GetFontFamily(fontFamilyName);

                // A family that resolves to a different name equal to defaultFont counts as
                // substituted and is skipped. With defaultFont B, if A resolves to B the loop
                // moves on; B then resolves to B and is returned.
                if (string.IsNullOrEmpty(tstValue)
                    || (tstValue != fontFamilyName && tstValue == defaultFont)) continue;   // if required font is not found / substituted, search for next font family

                if (!string.IsNullOrEmpty(tstValue))
                    return tstValue;
            }

            return null;
        }
    }
}
