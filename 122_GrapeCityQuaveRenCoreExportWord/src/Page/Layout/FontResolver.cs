/*
 * Builds a RunFonts element that puts one font name into all four script slots (ASCII, high ANSI,
 * complex script, East Asian) and sets the given type hint.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Drawing;

namespace GrapeCity.QuaveRen.Core.Export.Word.Page.Layout
{
    internal static class FontResolver
    {
        internal static RunFonts CreateRunFonts(string fontFamily, EnumValue<FontTypeHintValues> fontTypeHint, IFontNameResolver fontNameResolver)
        {
            var fontResolvedName = fontFamily;
            // A null or empty family skips the resolver and goes unchanged into every slot.
            if (!string.IsNullOrEmpty(fontFamily))
            {
                fontResolvedName = fontNameResolver.ResolveFontName(fontFamily);
            }

            return new RunFonts
            {
                Ascii = fontResolvedName,
                HighAnsi = fontResolvedName,
                ComplexScript = fontResolvedName,
                EastAsia = fontResolvedName,
                Hint = fontTypeHint,
            };
        }
    }
}
