using System.ComponentModel;
using GdiText = GrapeCity.QuaveRen.Drawing.Gdi.RText;

namespace GrapeCity.QuaveRen
{
	/// <exclude/>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public static class PaddingExtension
	{
		/// <summary>
		/// Converts PaddingEx instance to the GdiText.PaddingEx
		/// </summary>
		/// <param name="padding">The padding to convert</param>
		/// <returns>The converted value</returns>
		public static GdiText.PaddingEx ToGdiPadding(this PaddingEx padding)
		{
			// Copies the four sides in left, top, right, bottom order, so the GDI constructor has
			// to take them in that same order.
			return new GdiText.PaddingEx(padding.Left, padding.Top, padding.Right, padding.Bottom);
		}
	}
}
