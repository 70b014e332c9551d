using GrapeCity.Documents.Text;

namespace GrapeCity.QuaveRen.Drawing.Core
{
	/// <summary>
	/// Provides the methods to manage the fonts.
	/// </summary>
	public interface IFontsFactory
	{
		/// <summary>
		/// Gets the font collection need for the possible FontStyle in the names list
		/// GdipFonts class stores only1 full collection of installed fonts in the system.
		/// FontCollection is the virtual collection and contain only required styles of fonts.
		/// </summary>
		/// <returns>Font collection with needed font styles</returns>
		FontCollection GetFonts(FontInfo fontInfo);
	}
}
