namespace GrapeCity.QuaveRen.SectionReportModel
{
	/// <summary>
	/// Specifies the border line style.
	/// </summary>
	public enum LineStyle
	{
		/// <summary>
		/// The border is transparent.
		/// </summary>
		Transparent,
		/// <summary>
		/// Other name of Transparent that the section report's line and shape controls use: nothing is drawn.
		/// </summary>
		None = Transparent,
		/// <summary>
		/// The border is solid.
		/// </summary>
		Solid,
		/// <summary>
		/// The border is dashed.
		/// </summary>
		Dash,
		/// <summary>
		/// The border is dotted
		/// </summary>
		Dot,
		/// <summary>
		/// The border is marked by alternating dash and dot patterns.
		/// </summary>
		DashDot,
		/// <summary>
		/// The border is marked by dashed that alternates between two dots.
		/// </summary>
		DashDotDot,
		/// <summary>
		/// The border is double.
		/// </summary>
		Double,
	}
}
