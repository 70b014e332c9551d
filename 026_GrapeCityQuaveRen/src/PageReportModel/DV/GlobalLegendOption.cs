using GrapeCity.QuaveRen.Core.Rdl.Serialization;

namespace GrapeCity.QuaveRen.PageReportModel.DV
{
	/// <summary>
	/// Legend settings shared at chart level; unlike LegendOption it has no Title or Type.
	/// </summary>
	public class GlobalLegendOption
	{
		/// <summary>
		/// Sets a value indicating whether the legend itself is hidden and is not displayed on the chart.
		/// </summary>
		public bool Hidden { get; set; }
		/// <summary>
		/// Sets the orientation of the chart legend.
		/// </summary>
		public Orientation Orientation { get; set; } = Orientation.Vertical;
		/// <summary>
		/// Sets the position in which the legend appears.
		/// </summary>
		public Position Position { get; set; } = Position.Right;
		/// <summary>
		/// Sets the Style definition for the legend body.
		/// </summary>
		public Style Style { get; set; } = new Style();
		/// <summary>
		/// Sets the Style definition for legend text.
		/// </summary>
		public Style TextStyle { get; set; } = new Style();
		/// <summary>
		/// Sets the Style definition for the legend title.
		/// </summary>
		public Style TitleStyle { get; set; } = new Style();

		/// <summary>
		/// Sets a value indicating whether the text in the legend is wrapped.
		/// </summary>
		public bool Wrapping { get; set; } = true;

		/// <summary>
		/// Sets the legend options to default values.
		/// </summary>
		/// <returns>A GlobalLegendOption object containing default values.</returns>
		public GlobalLegendOption SetDefault()
		{
			// SetDefault only overwrites font sizes and body padding; Hidden, Orientation,
			// Position and Wrapping keep their current values.
			Style.FontSize = Chart.DefaultFontSize;
			TextStyle.FontSize = Chart.DefaultFontSize;
			TitleStyle.FontSize = Chart.DefaultFontSize;
			// Padding goes on the body style only; text and title styles keep their own paddings.
			Style.SetPaddings(Chart.DefaultPadding);
			// Returns this so the call can be chained onto construction.
			return this;
		}
	}
}
