/*
 * Supplies a design-time fonts factory that forwards every font lookup and font-scope setting to
 * the shared GlobalFonts.Fonts object.
 */
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.Documents.Text;

namespace GrapeCity.QuaveRen.Design
{
    internal sealed class DesignTimeFontFactory
    {
        /// <summary>
        /// Each read returns a new wrapper with no fields, so all state lives in GlobalFonts.Fonts.
        /// </summary>
        internal static IFontsFactory Instance { get => new DesignFontsFactory(); }

        private sealed class DesignFontsFactory : IFontsFactory, IFontScope, IGlobalFontsProvider 
        {
            FontCollection IFontsFactory.GetFonts(FontInfo fontInfo) => GlobalFonts.Fonts.GetFonts(fontInfo);

            /// <summary>
            /// If GlobalFonts.Fonts does not implement IFontScope, the as-cast yields null and
            /// these fall back to per-document fallback and EUDC enabled.
            /// </summary>
            FontFallbackScope IFontScope.FontFallbackScope => (GlobalFonts.Fonts as IFontScope)?.FontFallbackScope ?? FontFallbackScope.PerDocumentFallback;

            bool IFontScope.WithEudc => (GlobalFonts.Fonts as IFontScope)?.WithEudc ?? true;

            /// <summary>
            /// Returns null, with no default, when GlobalFonts.Fonts does not implement
            /// IGlobalFontsProvider.
            /// </summary>
            FontCollection IGlobalFontsProvider.GetFonts() => (GlobalFonts.Fonts as IGlobalFontsProvider)?.GetFonts();
        }
    }
}
