using System.ComponentModel;
using GrapeCity.QuaveRen.Document.Drawing;
using GrapeCity.Documents.Text;
using Font = GrapeCity.QuaveRen.Document.Drawing.Font;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gc
{
	/// <summary>
	/// This provides FontCollection objects by AR font.
	/// </summary>
	[EditorBrowsable( EditorBrowsableState.Never )]
	public interface IDocumentFontsFactory
	{
		/// <summary>
		/// Looks up one font; fonts to fall back on for the whole document come from Scope.
		/// </summary>
		FontCollection GetFonts(Font font);

		// fallback fonts for document
		FontFallbackScope Scope { get; }
	}
}
