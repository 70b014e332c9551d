using System.ComponentModel;
using System.Drawing;
using GrapeCity.QuaveRen.Core.Document.Drawing.Gc;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.Documents.Text;
using Font = System.Drawing.Font;
using FontInfo = GrapeCity.QuaveRen.Drawing.FontInfo;
using FontStyle = GrapeCity.QuaveRen.Drawing.FontStyle;
using FontWeight = GrapeCity.QuaveRen.Drawing.FontWeight;
using FontDecoration = GrapeCity.QuaveRen.Drawing.FontDecoration;

namespace GrapeCity.QuaveRen.FontResolver
{
	/// <summary>
	/// Font fallback implementation.
	/// You can't use this API in your code. We reserve the right to change, remove or not provide support for the API.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public sealed class CustomDocumentFontsFactory : IDocumentFontsFactory
	{
		/// <summary>
		/// Each constructor sets only one of these two fields and leaves the other null, so every
		/// use goes through a null-conditional.
		/// </summary>
		private readonly IFontResolver _fontResolver;
		private readonly IFontsFactory _fontsFactory;

		/// <summary>
		/// Constructor for custom IFontResolver implementation.
		/// </summary>
		/// <param name="fontResolver">Custom font resolver object</param>
		public CustomDocumentFontsFactory(IFontResolver fontResolver) => _fontResolver = fontResolver;

		/// <summary>
		/// Constructor for IFontsFactory implementations.
		/// </summary>
		/// <param name="fontsFactory">Custom fonts factory object</param>
		public CustomDocumentFontsFactory(IFontsFactory fontsFactory) => _fontsFactory = fontsFactory;

		/// <inheritdoc/>
		FontCollection IDocumentFontsFactory.GetFonts(Font font)
		{
			// OriginalFontName wins when present, so the lookup uses the name the caller asked for
			// rather than the one GDI+ substituted.
			var fontName = string.IsNullOrEmpty(font.OriginalFontName) ?
				font.Name :
				font.OriginalFontName;

			// Size is fixed at 10 and decoration at None because only the face, bold and italic
			// pick the font files. When built with a resolver, _fontsFactory is null and this
			// yields null.
			var fonts = _fontsFactory?.GetFonts(new FontInfo(fontName, 10.0f, font.Italic ? FontStyle.Italic : FontStyle.Normal,
				font.Bold ? FontWeight.Bold : FontWeight.Normal, FontDecoration.None));
			// A null from the factory falls through to the resolver.
			if (fonts != null)
				return fonts;

			// This returns null when neither source produced fonts.
			return _fontResolver?.GetFonts(fontName, font.Bold, font.Italic);
		}

		/// <summary>
		/// Local is used when built with a resolver or when the factory does not implement
		/// IFontScope.
		/// </summary>
		FontFallbackScope IDocumentFontsFactory.Scope => (_fontsFactory as IFontScope)?.FontFallbackScope ??
			FontFallbackScope.Local;
	}
}
