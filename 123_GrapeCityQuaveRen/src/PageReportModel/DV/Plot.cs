using System;

namespace GrapeCity.QuaveRen.PageReportModel.DV
{
	/// <summary>
	/// Encodings of Data Visualization component.
	/// </summary>
	public class Plot
	{
		/// <summary>
		/// Sets the default values.
		/// </summary>
		public Plot SetDefault()
		{
			// Only Config carries defaults; Encodings and the chart type settings are left
			// unchanged.
			this.Config.SetDefault();
			return this;
		}

		/// <summary>
		/// Chart type.
		/// </summary>
		public string Name { get; set; } = "";

		/// <summary>
		/// Encodings of the plot.
		/// </summary>
		public PlotEncodings Encodings { get; set; } = new PlotEncodings();

		/// <summary>
		/// Configuration of the plot.
		/// </summary>
		public PlotConfig Config { get; set; } = new PlotConfig();

		/// <summary>
		/// Plot chart type.
		/// </summary>
		public PlotChartType PlotChartType { get; set; }

		/// <summary>
		/// Plot chart subtype.
		/// </summary>
		public PlotChartSubtype PlotChartSubtype { get; set; }

		/// <summary>
		/// Get series chart type.
		/// </summary>
		public ChartType Type { get; set; }
	}
}
