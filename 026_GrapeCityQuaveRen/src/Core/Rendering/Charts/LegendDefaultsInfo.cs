using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// The legend that smart settings give each chart type (written from its caller,
	/// ChartLayoutBuilder): the model's default layout and position (Column, RightTop), listing
	/// the data point series, or the categories for the one-figure charts (pie, doughnut, funnel,
	/// pyramid), whose legend names their slices.
	/// </summary>
	internal static class LegendDefaultsInfo
	{
		internal struct LegendDefault
		{
			public LegendLayout Layout;
			public LegendPosition Position;
			public bool UseDataPointSeries;
		}

		public static readonly IReadOnlyDictionary<ChartType, LegendDefault> Items =
			Enum.GetValues(typeof(ChartType)).Cast<ChartType>().ToDictionary(t => t, t => new LegendDefault
			{
				Layout = LegendLayout.Column,
				Position = LegendPosition.RightTop,
				UseDataPointSeries = t != ChartType.Pie && t != ChartType.Doughnut && t != ChartType.Funnel && t != ChartType.Pyramid
			});
	}
}
