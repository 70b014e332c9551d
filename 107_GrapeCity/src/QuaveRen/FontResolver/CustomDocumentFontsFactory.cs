/*
 * Adapts either a fonts factory or a font resolver to the document engine's font lookup
 * interfaces. Each constructor sets only one source, so the other field stays null. Per-font and
 * global lookups try the factory first and then the resolver, returning null when neither yields
 * fonts. The fallback scope comes from the factory alone.
 */
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Core;

namespace GrapeCity.QuaveRen.FontResolver
{
    /// <summary>
    /// Serves undocumented purposes only.
    /// Used to resolve fonts for rendering.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public sealed class CustomDocumentFontsFactory :
        Core.Document.Drawing.Gc.IDocumentFontsFactory,
        Core.Document.Drawing.Gc.IDocumentGlobalFontsProvider
    {
        private readonly IFontResolver _fontResolver;
        private readonly IFontsFactory _fontsFactory;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="fontResolver">IFontResolver.</param>
        public CustomDocumentFontsFactory(IFontResolver fontResolver)
        {
            _fontResolver = fontResolver;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="fontsFactory">IFontsFactory.</param>
        public CustomDocumentFontsFactory(IFontsFactory fontsFactory)
        {
            _fontsFactory = fontsFactory;
        }

        Documents.Text.FontCollection Core.Document.Drawing.Gc.IDocumentFontsFactory.GetFonts(Document.Drawing.Font font)
        {
            // Only the name, italic and bold carry over: the size is fixed at 10 and the
            // decoration is set to None.
            var fonts = _fontsFactory?.GetFonts(new FontInfo(font.Name, 10, font.Italic ? FontStyle.Italic : FontStyle.Regular, font.Bold ? FontWeight.Bold : FontWeight.Regular, FontDecoration.None));
            // The resolver is asked only when the factory is absent or returns null.
            if (fonts == null && _fontResolver != null)
            {
                fonts = _fontResolver.GetFonts(font.Name, font.Bold, font.Italic);
            }
            return fonts;
        }

        /// <summary>
        /// PerDocument applies when the factory is absent or is not an IFontScope.
        /// </summary>
        Documents.Text.FontFallbackScope Core.Document.Drawing.Gc.IDocumentFontsFactory.Scope =>
            (_fontsFactory as IFontScope)?.FontFallbackScope ?? Documents.Text.FontFallbackScope.PerDocument;

        Documents.Text.FontCollection Core.Document.Drawing.Gc.IDocumentGlobalFontsProvider.GetFonts()
        {
            var globalFontsProvider = _fontsFactory as IGlobalFontsProvider;
            if (globalFontsProvider != null)
            {
                return globalFontsProvider.GetFonts();
            }

            // This is reached when the factory is absent or is not a global provider; the resolver
            // gets the same check.
            globalFontsProvider = _fontResolver as IGlobalFontsProvider;
            if (globalFontsProvider != null)
            {
                return globalFontsProvider.GetFonts();
            }

            return null;
        }
    }
}
