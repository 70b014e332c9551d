/*
 * Picks the first name in a comma-separated font family list that the text metrics provider
 * resolves, after removing quotes and trimming spaces.
 */
using GrapeCity.QuaveRen.Drawing;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.Rendering.Text
{
    internal static class ITextMetricsProviderExtension
    {
        public static string ResolveFontFamily(this ITextMetricsProvider tm, string fontFamilies)
        {
            // With no provider the result is null rather than an exception; a null fontFamilies
            // still throws at Replace.
            if (tm == null)
                return (string)null;
            // Quotes are removed anywhere in the string, so "'My Font', serif" is tried as My
            // Font, then serif.
            fontFamilies = fontFamilies.Replace("\"", "");
            fontFamilies = fontFamilies.Replace("'", "");
            foreach (string str in ((IEnumerable<string>)fontFamilies.Split(',')).Select<string, string>((Func<string, string>)(x => x.Trim())))
            {
                if (!string.IsNullOrEmpty(str))
                {
                    string fontFamily = tm.GetFontFamily(str);
                    if (!string.IsNullOrEmpty(fontFamily))
                        return fontFamily;
                }
            }
            // Null when no candidate resolves, including when the list is empty or holds only
            // blanks.
            return (string)null;
        }
    }
}
