using GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Text;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Document
{
	/// <summary>
	/// Provides extension methods for the Padding structure.
	/// </summary>
	public static class PaddingExtension
	{
		/// <summary>
		/// Returns Padding as rich text padding.
		/// </summary>
		public static RText.PaddingEx ToGdiPadding(this GrapeCity.QuaveRen.PaddingEx padding)
		{
			// Copies the four sides in the same order; the rich-text padding takes left, top,
			// right, bottom.
			return new RText.PaddingEx(padding.Left, padding.Top, padding.Right, padding.Bottom);
		}
	}
}
