/*
 * Declares an internal provider that returns a FontCollection for a family name and style flags,
 * plus a fallback scope.
 */
using GrapeCity.QuaveRen.Document.Drawing;
using GrapeCity.Documents.Text;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gc.Gdi
{
	internal interface FontProviderBase
	{
		/// <summary>
		/// Style is passed as separate bold and italic flags instead of a Font object.
		/// </summary>
		FontCollection GetFonts(string familyName, bool isBold, bool isItalic);

		// fallback fonts for document
		FontFallbackScope Scope { get; }

	}
}
