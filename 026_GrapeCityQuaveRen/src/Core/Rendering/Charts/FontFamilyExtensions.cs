/*
 * Returns the first family in a comma-separated list that the text metrics provider resolves, as
 * the provider names it, or null when none resolves.
 */
using System;
using System.Linq;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal static class FontFamilyExtensions
    {
        public static string ResolveFontFamily(
          this GrapeCity.QuaveRen.Drawing.ITextMetricsProvider tm,
          string fontFamilies)
        {
            if (tm == null)
                return null;
            // Quotes are stripped before splitting, so "Times New Roman", 'Arial' yields the names
            // Times New Roman and Arial.
            fontFamilies = fontFamilies.Replace("\"", "");
            fontFamilies = fontFamilies.Replace("'", "");
            foreach (string family in fontFamilies.Split(new char[1]
            {
                ','
            }).Select(x => x.Trim()))
            {
                if (!string.IsNullOrEmpty(family))
                {
                    string fontFamily = tm.GetFontFamily(family);
                    // An empty result means the provider did not match this name, so the next one
                    // is tried.
                    if (!string.IsNullOrEmpty(fontFamily))
                        return fontFamily;
                }
            }
            return null;
        }
    }
}
