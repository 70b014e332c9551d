namespace GrapeCity.QuaveRen.SectionReportModel
{
	/// <summary>
	/// Specifies how the background fills the report item.
	/// </summary>
	public enum BackgroundStyle
	{
		/// <summary>
		/// Fill with solid color using <see cref="BackgroundColor"/>
		/// </summary>
		Solid,

		/// <summary>
		/// Fill with color gradient using <see cref="BackgroundColor"/>, <see cref="BackgroundGradientColor"/> and <see cref="BackgroundGradientStyle"/>
		/// </summary>
		Gradient,

		/// <summary>
		/// Fill with a pattern using <see cref="BackgroundColor"/> and <see cref="CrossHatchStyle"/>.
		/// </summary>
		Pattern,
	}
}
