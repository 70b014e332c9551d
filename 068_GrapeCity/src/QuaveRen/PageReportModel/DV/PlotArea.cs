namespace GrapeCity.QuaveRen.PageReportModel.DV
{
	using GrapeCity.QuaveRen.Core.Rdl.Serialization;
	using GrapeCity.QuaveRen.Rdl;
	using GrapeCity.QuaveRen.Rdl.Tools;
	using GrapeCity.Enterprise.Data.Expressions;
	using System.Collections.ObjectModel;

	/// <summary>
	/// Represents the chart plot area.
	/// </summary>
	public class PlotArea
	{
		#region Properties (3)

		/// <summary>
		/// Gets the axis collection.
		/// </summary>
		/// <value>
		/// 	The axis collection.
		/// </value>
		public Collection<Axis> Axes
		{
			get;
			set;
		} = new Collection<Axis>();

		/// <summary>
		/// Gets or sets the legend position of the chart.
		/// </summary>
		/// <value>
		/// The chart's legend position.
		/// </value>
		public Collection<LegendOption> Legends
		{
			get;
			set;
		} = new Collection<LegendOption>();

		/// <summary>
		/// Gets or sets the style of the plot area of the chart.
		/// </summary>
		/// <value>
		/// The plot area's style.
		/// </value>
		public Style Style
		{
			get;
			set;
		} = new Style();

		#endregion Properties

		#region Methods (1)

		/// <summary>
		/// Set default value.
		/// </summary>
		/// <returns>Current object itself.</returns>
		public PlotArea SetDefault()
		{
			// Uniform padding of 2 with the 8pt font.
			this.Style.SetPaddings(Chart.DefaultPadding);
			this.Style.FontSize = Chart.DefaultFontSize;
			// Skips null collections and null items, so a partly filled plot area can still be
			// given defaults.
			this.Legends?.ForEach(x => x?.SetDefault());
			this.Axes?.ForEach(x => x?.SetDefault());
			return this;
		}

		#endregion Methods
	}
}
