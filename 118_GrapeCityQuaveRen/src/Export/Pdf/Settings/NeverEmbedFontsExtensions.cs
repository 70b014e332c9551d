/*
 * Parses a comma- or semicolon-separated list of font names into the canonical family names of the
 * fonts that can be found. It looks first in the fonts factory and then in the system fonts, and
 * drops names found in neither.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.Documents.Text;

namespace GrapeCity.QuaveRen.Export.Pdf.Settings
{
    internal static class NeverEmbedFontsExtensions
    {
        public static IEnumerable<string> ParseNeverEmbedFonts(this string neverEmbedFonts, IFontsFactory fontsFactory)
        {
            if (string.IsNullOrWhiteSpace(neverEmbedFonts))
            {
                return Enumerable.Empty<string>();
            }

            // The query is lazy, so font lookups run each time the result is enumerated. Empty
            // entries such as the one between ";;" are dropped because they resolve to null.
            return neverEmbedFonts.Split(new char[] { ',', ';' })
                .Select(font => font.Trim())
                .Select(font => NormalizeFontName(font, fontsFactory))
                .Where(font => !String.IsNullOrEmpty(font));
        }

        private static string NormalizeFontName(string fontFamilyName, IFontsFactory fontsFactory)
        {
            // Returns the family name as the font itself reports it, not the name as typed, or
            // null when neither source has a match.
            string result = fontsFactory.GetFonts(new FontInfo(fontFamilyName, 10f))
                .SelectByFamilyName(fontFamilyName).FirstOrDefault()?.FontFamilyName;
            if (result == null)
            {
                var systemFont = FontCollection.SystemFonts.SelectByFamilyName(fontFamilyName).FirstOrDefault();
                if (systemFont == null) return null;
                result = systemFont.FontFamilyName;
            }
            return result;
        }
    }
}
