/*
 * Draws high-low-open-close points from four series of the series set. BeforeDrawSeriesView caches
 * the data, a new HLOCShape and the series view in fields that DrawSeriesPoint reads for each
 * point, and AfterDrawSeriesView clears them, so points must be drawn between those two calls.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Core.Objects;

namespace GrapeCity.QuaveRen.Chart.Core.Draw
{
	#region HiLoOpenClose class
	/// <summary>
	/// System class. Implements basic functionality of HiLo and HiLoOpenClose chart type.
	/// </summary>
	///<remarks>
	///<para> Class does not have public constructors.</para>
	///</remarks>
    internal class HiLoOpenClose : FinancialBase
	{
		protected DataProxyCollection _dataSet;
		protected HLOCShape _hlocShape;
		protected SeriesView _seriesView;


		public HiLoOpenClose(ChartLayer layer) : base(layer) 
		{
		}

		#region Overriden methods

		protected override void BeforeDrawSeriesView(Device device, SeriesView seriesView)
		{
			_dataSet = seriesView.SeriesSet;
			_hlocShape = new HLOCShape();
			_seriesView = seriesView;
		}

		protected override void AfterDrawSeriesView(Device device, SeriesView seriesView)
		{
			_dataSet = null;
			_hlocShape = null;
			_seriesView = null;
		}

		protected override void DrawSeriesPoint(Device device, float x, int i, out PointF markerPoint)
		{
			// A null in any of the four values skips the point and leaves its marker empty.
			if (_dataSet[0].IsNull(i) || _dataSet[1].IsNull(i) || _dataSet[2].IsNull(i) || _dataSet[3].IsNull(i))
			{
				markerPoint = PointF.Empty;
				return;
			}

			Axis axisY = Layer.AxisY;
			double yBid = axisY.ToWorldFromValue(_dataSet[0][i]);
			double yAsk = axisY.ToWorldFromValue(_dataSet[1][i]);
			double yOpen = axisY.ToWorldFromValue(_dataSet[2][i]);
			double yClose = axisY.ToWorldFromValue(_dataSet[3][i]);
			_hlocShape.SetValues(x, yBid, yAsk, yOpen, yClose);
			// The style is looked up at _firstDataItem + i, while the data is read at i; the one
			// shape is reused for every point with new values and style.
			_hlocShape.DrawStyle = _seriesView.Point[_firstDataItem + i].SeriesStyle as SeriesStyleHLOC;
			_hlocShape.Draw(device);
			// The marker sits at the first series' value.
			markerPoint = new PointF(x, (float)yBid);
		}

		public override int SeriesIndex(SeriesIndexes idx)
		{
			if (idx == SeriesIndexes.Count)
				return 4;

			return base.SeriesIndex (idx);
		}

		#endregion

		public override AbstractLegendItem[] CreateLegendItems(SeriesView seriesView)
		{
			// True only when the count is 4; HiLo overrides SeriesIndex to return 2, so its legend
			// item has no open/close.
			bool hasOpenClose = SeriesIndex(SeriesIndexes.Count) == 4;
			AbstractLegendItem item = new HlocLegendItem(seriesView, GetSeriesLegendText(seriesView), hasOpenClose);
			return new AbstractLegendItem[]{item};
		}
	
	}
	#endregion
}
