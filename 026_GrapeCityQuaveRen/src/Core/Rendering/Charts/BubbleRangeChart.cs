using System;
using System.Globalization;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Draw;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Series renderer for bubble charts that take their X values from the axis range.
	/// </summary>
	internal sealed class BubbleRangeChart : BubbleChart
	{
		/// <summary>
		/// Provides data specific for drawing particular series.
		/// </summary>
		/// <param name="seriesView">Series view that is being drawn now.</param>
		/// <param name="dataSeries1">X values data series for the chart.</param>
		/// <param name="dataSeries2">Y values data series for the chart.</param>
		/// <param name="dataSeries3">Data series for determining size of the bubble.</param>
		protected override void GetSeriesInfo( SeriesView2 seriesView,
			out SeriesDataAdapter dataSeries1, out SeriesDataAdapter dataSeries2, out SeriesDataAdapter dataSeries3)
		{
			int seriesCount = seriesView.SeriesSet.Count;
			int requiredSeriesCount = SeriesIndex( SeriesIndexes.Count );
			if(seriesCount < requiredSeriesCount)
				throw new System.InvalidOperationException(
					string.Format(CultureInfo.CurrentCulture, "You should specify at least {0} series in the series view for this chart type", requiredSeriesCount) );
			
			// X values are generated from the axis range starting at 0.5, so each bubble is
			// centred in its category cell.
			dataSeries1 = new SeriesDataAdapter(new LinearRange(0.5, this.xAxis.Max+0.5));
			dataSeries2 = seriesView.SeriesSet[0];
			dataSeries3 = seriesView.SeriesSet[1];
		}

		/// <summary>
		/// Provides data points range for a particular series view.
		/// </summary>
		/// <param name="seriesView">Series view that is being drawn now.</param>
		/// <param name="startPoint">Starting point index from the dataSeries arrays.</param>
		/// <param name="endPoint">Ending point index from the dataSeries arrays.</param>
		protected override void GetPointRange( SeriesView2 seriesView, out int startPoint, out int endPoint)
		{
			startPoint = Math.Max((int)this.xAxis.Min, 0);
			// The end index is also clamped to the last point; the draw loop includes the end.
			endPoint = Math.Min((int)this.xAxis.Max-1, seriesView.Series.Count - 1);
		}

		/// <summary>
		/// Returns the index of a series based on an input param, which is a value from SeriesIndexes enumeration.
		/// </summary>
		/// <param name="idx">Index local to the series.</param>
		/// <returns>Zero-based index of the series in the SeriesSet collection.</returns>
		public override int SeriesIndex( SeriesIndexes idx)
		{
			switch (idx)
			{
				// Only Y and size come from the series set, so two series are enough.
				case SeriesIndexes.Count:
					return 2;
				// Value maps to index 1, the same index used for the sizes in
				// CalculateMaxAndZRatio; YValue maps to index 0, the Y values.
				case SeriesIndexes.Value:
					return 1;
				case SeriesIndexes.YValue:
					return 0;
				default:
					return -1;
			}
		}
	}
}
