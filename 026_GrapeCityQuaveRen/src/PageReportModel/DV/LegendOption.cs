using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using System;

namespace GrapeCity.QuaveRen.PageReportModel.DV
{
	/// <summary>
	/// Per-plot legend settings; Title defaults to an empty expression rather than null.
	/// </summary>
	public class LegendOption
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
		/// Gets or sets the value of the legend title. If no title value is specified then a default title will be displayed above the legend, 
		/// while Font properties will determine its presentation.
		/// </summary>
		/// <remarks>
		/// Default legend titles will be generated according to the type of data that the legend contains; for example, a value or category.
		/// </remarks>
		public ExpressionInfo Title { get; set; } = ExpressionInfo.EmptyString;
		/// <summary>
		/// Sets the Style definition for the legend title.
		/// </summary>
		public Style TitleStyle { get; set; } = new Style();
		/// <summary>
		/// Gets or sets the type.
		/// </summary>
		public LegendType Type { get; set; } = LegendType.Color;
		/// <summary>
		/// Sets the legend options to default values.
		/// </summary>
		/// <returns>A LegendOption object containing default values.</returns>
		public LegendOption SetDefault()
		{
			// Only font sizes and body padding are reset, so calling this on a configured legend
			// keeps its Title, Type, Position and visibility.
			Style.FontSize = Chart.DefaultFontSize;
			TextStyle.FontSize = Chart.DefaultFontSize;
			TitleStyle.FontSize = Chart.DefaultFontSize;
			// Body padding only; TextStyle and TitleStyle paddings are left untouched.
			Style.SetPaddings(Chart.DefaultPadding);
			return this;
		}
	}
}
