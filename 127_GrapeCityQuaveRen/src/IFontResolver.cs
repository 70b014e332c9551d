using GrapeCity.Documents.Text;

namespace GrapeCity.QuaveRen
{
	/// <summary>
	/// Defines the methods for converting a font specified by style and font properties to an actual font run.
	/// </summary>
	public interface IFontResolver
	{
		/// <summary>
		/// Gets the text objects that constitute the specified font properties.
		/// </summary>
		/// <param name="familyName">The font family name.</param>
		/// <param name="isBold">A value that indicates whether the text is bold.</param>
		/// <param name="isItalic">A value that indicates whether the text is italic.</param>
		FontCollection GetFonts(string familyName, bool isBold, bool isItalic);
	}
}
