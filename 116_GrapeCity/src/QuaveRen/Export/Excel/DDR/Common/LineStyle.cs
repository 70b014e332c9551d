namespace GrapeCity.QuaveRen.Export.Excel.DDR.Common
{
	/// <summary>
	/// Line Styles for borders
	/// </summary>
	internal enum LineStyle
	{
		/// <summary>
		/// Solid is pinned to zero so that a default-initialised value means a solid line.
		/// </summary>
		Solid = 0,
		Dashed,
		Dotted,
		DashDot,
		DashDotDot,
		Double,
		Transparent
	}
}
