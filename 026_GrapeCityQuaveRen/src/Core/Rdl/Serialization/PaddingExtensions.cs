namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal static class PaddingExtensions
	{
		/// <summary>
		/// Writes each side as a whole number of points with a "pt" suffix, so 4 becomes "4pt";
		/// fractional or other-unit paddings cannot be expressed here.
		/// </summary>
		public static void SetPaddings(this GrapeCity.QuaveRen.PageReportModel.Style style, int left, int right, int top, int bottom)
		{
			style.PaddingLeft = $"{left}pt";
			style.PaddingRight = $"{right}pt";
			style.PaddingTop = $"{top}pt";
			style.PaddingBottom = $"{bottom}pt";
		}
		/// <summary>
		/// Applies one value to all four sides.
		/// </summary>
		public static void SetPaddings(this GrapeCity.QuaveRen.PageReportModel.Style style, int padding)
		{
			SetPaddings(style, padding, padding, padding, padding);
		}
	}
}
