using System.ComponentModel;

namespace GrapeCity.QuaveRen.PageReportModel.DV
{
	/// <summary>
	/// Settings for point labels on a plot.
	/// </summary>
	public class TextConfig
	{
		public string Template { get; set; } = string.Empty;

		/// <summary>
		/// Sets the established layout runtime output of the chart element, defined by TitlePosition.
		/// </summary>
		public TextPosition TextPosition { get; set; }

		public LinePosition LinePosition { get; set; }

		/// <summary>
		/// Unlike PlotConfig.Offset, this offset has no range check.
		/// </summary>
		[DefaultValue(0d)]
		public double Offset { get; set; }

		public OverlappingLabels OverlappingLabels { get; set; }

		/// <summary>
		/// Gets or sets connecting line style.
		/// </summary>
		public Style ConnectingLine { get; set; } = new Style();

		/// <summary>
		/// Sets the Style definition for for the point label.
		/// </summary>
		public Style Style { get; set; } = new Style();


		/// <summary>
		/// Resets only the label and connecting line font sizes; position and template values are
		/// kept.
		/// </summary>
		public TextConfig SetDefault()
		{
			Style.FontSize = Chart.DefaultFontSize;
			ConnectingLine.FontSize = Chart.DefaultFontSize;
			return this;
		}
	}
}
