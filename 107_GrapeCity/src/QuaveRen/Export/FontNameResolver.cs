/*
 * Maps a requested font family name to the name a font backend resolves it to, keeping the
 * requested name when nothing better comes back. The constructor picks the backend once, and
 * GetFontFamily hands every lookup to it.
 */
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Internal;
using GrapeCity.QuaveRen.Tools;

namespace GrapeCity.QuaveRen.Export
{
    /// <summary>
    /// Represents FontNameResolver
    /// </summary>
    public class FontNameResolver : IFontNameResolver
    {
        private IFontNameResolver fontNameResolver;
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="fontResolver">IFontResolver.</param>
        /// <param name="compatibilityMode">Compatibility mode.</param>
        public FontNameResolver(IFontResolver fontResolver, CompatibilityModes compatibilityMode)
        {
            Initialize(fontResolver, compatibilityMode);
        }

        private void Initialize(IFontResolver fontResolver, CompatibilityModes compatibilityMode)
        {
            if (ControlAttributeWriter.IsWindows)
            {
                switch (compatibilityMode)
                {
                    case CompatibilityModes.GDI:
                        // If the factory is null or its provider is not an IFontNameResolver, the
                        // field stays null. Returning here skips the fallback below, so
                        // GetFontFamily then passes names through unchanged.
                        fontNameResolver = GrapeCity.QuaveRen.Tools.WinCoreTools.GetRTextMetricsFactory()?.CreateMetricsProvider() as IFontNameResolver;
                        return;
                    default:
                    break;
                }
            }
            // A null fontResolver falls back to GlobalFonts.Fonts; otherwise the resolver is
            // wrapped as an IFontsFactory.
            fontNameResolver = new TextMetricsProvider(fontResolver == null ? GlobalFonts.Fonts : (IFontsFactory)new FontResolverFontsFactory(fontResolver), default(TextMetricsProvider.TextSettings));
        }

        /// <summary>
        /// Resolve font name.
        /// </summary>
        /// <param name="fontFamily">Family font name.</param>
        /// <returns></returns>
        public string GetFontFamily(string fontFamily)
        {
            if (fontNameResolver == null) return fontFamily;
            string result = fontNameResolver.ResolveFontName(fontFamily);
            // An empty or whitespace-only result counts as unresolved, and the original name is
            // kept.
            if (string.IsNullOrWhiteSpace(result))
                return fontFamily;
            return result;
        }
    }
}
