/*
 * Draws one candlestick per point. PrepareSeries keeps the series set and a symbol sized from the
 * axis cell width. CalculateMarkerPoint draws the symbol for each point as a side effect and
 * returns its marker position. FinishSeries drops the state, so the three must run in that order
 * for each series view.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Draw;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Draws stock charts as candlestick symbols.
	/// </summary>
	internal class StockChart : SeriesRenderer
	{
		private SeriesDataCollection seriesData;
		private CandlestickSymbol symbol;
		private SeriesView2 currentSeries;

		protected override void PrepareSeries(ProjectedDeviceBase device, SeriesView2 seriesView)
		{
			seriesData = seriesView.SeriesSet;
			symbol = new CandlestickSymbol();
			symbol.DrawStyle = seriesView.Style as CandlestickStyle;
			// The candlestick body spans 0.8 of the X cell width.
			symbol.DrawStyle.BodyWidth = Layer.AxisX.CellWidth * 0.4f * 2f;
			currentSeries = seriesView;
		}

		protected override void FinishSeries(ProjectedDeviceBase device, SeriesView2 seriesView)
		{
			seriesData = null;
			symbol = null;
			currentSeries = null;
		}

		protected override void CalculateMarkerPoint(ProjectedDeviceBase device, float x, int i, out PointF markerPoint)
		{
			// Series 0 to 3 are read as open, high, low and close; a null in any of them yields
			// PointF.Empty and draws nothing for that point.
			if (seriesData[0].IsNull(i) || seriesData[1].IsNull(i) || seriesData[2].IsNull(i) || seriesData[3].IsNull(i))
			{
				markerPoint = PointF.Empty;
				return;
			}

			double open = Layer.AxisY.ToWorldFromValue(seriesData[0][i]);
			double high = Layer.AxisY.ToWorldFromValue(seriesData[1][i]);
			double low = Layer.AxisY.ToWorldFromValue(seriesData[2][i]);
			double close = Layer.AxisY.ToWorldFromValue(seriesData[3][i]);
			symbol.SetValues(x, open, high, low, close);
			symbol.Draw(device);
			markerPoint = new PointF(x, (float)open);
		}

	    /// <summary>
	    /// Four series are required; other indexes use the base mapping.
	    /// </summary>
	    public override int SeriesIndex(SeriesIndexes idx)
	    {
	        if (idx != SeriesIndexes.Count)
	            return base.SeriesIndex(idx);
	        return 4;
	    }

		public override LegendItem4[] CreateLegendItems(SeriesView2 seriesView)
		{
			LegendItem4 item = new ColumnLegendItem(seriesView);
			return new LegendItem4[] { item };
		}
    }
}
