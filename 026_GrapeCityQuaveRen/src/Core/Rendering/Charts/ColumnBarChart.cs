/*
 * Column renderer whose DrawBarShape override yields no shape, only a marker point for each
 * column, and whose legend item for a series view carries no marker.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Column chart that places markers at the top of each column.
	/// </summary>
	internal class ColumnBarChart : BarChartBase
	{
		public ColumnBarChart()
		{
		}

		public ColumnBarChart(float barGapPct) : base(barGapPct)
		{
		}

		public override bool ClippingRequired
		{
			get { return true; }
		}

		public override LegendItem4[] CreateLegendItems(SeriesView2 seriesView)
		{
			ChartLegendItem item = new ChartLegendItem(StdLegendMarkers.None, seriesView, seriesView.LegendText);
			return new LegendItem4[] { item };
		}

		protected override void DrawBarShape(SeriesView2 sv, int seriesNo, int pointIndex, out ChartShape shape, out PointF markerPointOut)
		{
			markerPointOut = GetMarkerPoint(sv, pointIndex);
			shape = null;
		}

		/// <summary>
		/// The marker Y is the larger of the world positions of the Y axis hole value and the
		/// point's value; for example, base 10 and value 4 give 10. X is the midpoint of the axis
		/// bounds for the point index.
		/// </summary>
		private PointF GetMarkerPoint(SeriesView2 sv, int pointIndex)
		{
			SeriesDataAdapter series = sv.Series;
			float baseY = Layer.AxisY.ToWorldFromValue(Layer.AxisY.HoleValue);
			float valueY = Layer.AxisY.ToWorldFromValue(series[pointIndex]);
			if (baseY > valueY)
				valueY = baseY;

			float left, right;
			Layer.AxisX.GetPointBounds(pointIndex, out left, out right);
			return new PointF((right + left) / 2f, valueY);
		}
	}
}
