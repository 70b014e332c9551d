using System.ComponentModel;

namespace GrapeCity.QuaveRen
{
	/// <summary>
	/// Provides set of extension methods for <see cref="PaddingEx" /> struct.
	/// </summary>
	[EditorBrowsable( EditorBrowsableState.Never )]
	public static class PaddingExtension
	{
		/// <summary>
		/// Converts to graphics padding.
		/// </summary>
		/// <param name="padding">The padding.</param>
		public static GrapeCity.QuaveRen.Drawing.Gdi.RText.PaddingEx ToGdiPadding(this PaddingEx padding)
		{
			// Sides are passed in the order Left, Top, Right, Bottom through the public getters,
			// so they come out resolved.
			return new GrapeCity.QuaveRen.Drawing.Gdi.RText.PaddingEx(padding.Left, padding.Top, padding.Right, padding.Bottom);
		}
	}
}
