/*
 * Supplies font collections by passing a font's family, boldness and italic flag to an
 * IFontResolver.
 */
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Core;

namespace GrapeCity.QuaveRen.Document
{
	internal sealed class CustomFontsFactory : IFontsFactory
	{
		private readonly IFontResolver _fontResolver;
		public CustomFontsFactory(IFontResolver fontResolver)
		{
			_fontResolver = fontResolver;
		}

		public Documents.Text.FontCollection GetFonts(FontInfo fontInfo)
		{
			// A weight of 600 or more counts as bold, so 600 is bold and 500 is not.
			return _fontResolver.GetFonts(fontInfo.Family, (int)fontInfo.Weight >= 600, fontInfo.Style == FontStyle.Italic);
		}
	}
}
