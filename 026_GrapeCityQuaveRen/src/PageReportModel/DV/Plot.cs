namespace GrapeCity.QuaveRen.PageReportModel.DV
{
	/// <summary>
	/// A single plot of a chart, combining its encodings with its visual configuration.
	/// </summary>
	public class Plot
	{
		/// <summary>
		/// Gets or sets the plot's name.
		/// </summary>
		public string Name { get; set; } = "";
		/// <summary>
		/// Gets or sets the type.
		/// </summary>
		public ChartType Type { get; set; }
		/// <summary>
		/// Gets or sets an element representing the encodings of the plot.
		/// </summary>
		public PlotEncodings Encodings { get; set; } = new PlotEncodings();
		/// <summary>
		/// Sets a Plot element containing the various chart attribute properties.
		/// </summary>
		public PlotConfig Config { get; set; } = new PlotConfig();
		/// <summary>
		/// Gets or sets the chart's plot type.
		/// </summary>
		public PlotChartType PlotChartType { get; set; }
		/// <summary>
		/// Gets or sets the chart's plot sub type.
		/// </summary>
		public PlotChartSubtype PlotChartSubtype { get; set; }
		/// <summary>
		/// Sets plot parameters to default values.
		/// </summary>
		/// <returns>Returns a Plot object with all the default parameter values.</returns>
		public Plot SetDefault()
		{
			// Encodings are not reset; only the configuration gets default font sizes.
			Config.SetDefault();
			return this;
		}
	}
}
