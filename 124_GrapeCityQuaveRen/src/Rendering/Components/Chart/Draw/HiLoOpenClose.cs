/*
 * Draws high-low-open-close points from four data series and is the base for the HiLo and
 * HiLoClose renderers. beforeDrawSeriesView stores the series data, a shape and the view for the
 * duration of one series view; drawSeriesPoint reads them for every point, and afterDrawSeriesView
 * releases them, so points can only be drawn between those two calls.
 */
using System.Drawing;

using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
	internal class HiLoOpenClose: FinancialBase
	{
		protected DataProxyCollection _dataSet;
		protected HLOCShape _hlocShape;
		protected SeriesView _seriesView;

		protected override void beforeDrawSeriesView(DrawingDevice device, SeriesView seriesView)
		{
			_dataSet = seriesView.SeriesSet;
			_hlocShape = new HLOCShape();
			_hlocShape.DrawStyle = seriesView.Style as SeriesStyleHLOC;
			// Set the tick length so that there will be a gap on either side.
			_hlocShape.DrawStyle.TickLen = Layer.AxisX.CellWidth * 0.4f;
			_seriesView = seriesView;
		}

		protected override void afterDrawSeriesView(DrawingDevice device, SeriesView seriesView)
		{
			_dataSet = null;
			_hlocShape = null;
			_seriesView = null;
		}

		protected override void drawSeriesPoint(DrawingDevice device, float x, int i, out PointF markerPoint)
		{
			Axis yAxis = Layer.AxisY;
			// A point missing any of its four values is not drawn and returns an empty marker.
			if (_dataSet[0].IsNull(i) ||  _dataSet[1].IsNull(i) || _dataSet[2].IsNull(i) || _dataSet[3].IsNull(i) )
			{
				markerPoint = PointF.Empty;
				return ;
			}
			// Series order is high, low, open, close.
			double high = yAxis.ToWorldFromValue(_dataSet[0][i]);
			double low = yAxis.ToWorldFromValue(_dataSet[1][i]);
			double open = yAxis.ToWorldFromValue(_dataSet[2][i]);
			double close = yAxis.ToWorldFromValue(_dataSet[3][i]);
			
			this._hlocShape.SetValues(x, high, low, open, close);
			this._hlocShape.Draw(device);
				
			markerPoint = new PointF(x, (float) high);
		}

		public override int SeriesIndex(SeriesIndexes idx)
		{
			if (idx != SeriesIndexes.Count)
			{
				return base.SeriesIndex(idx);
			}
			return 4;
		}

		public override AbstractLegendItem[] CreateLegendItems(SeriesView seriesView)
		{
			HlocLegendItem.HiLoType type;
			// SeriesIndex is virtual, so subclasses reporting 3 or 2 series get the HiLoClose or
			// HiLo legend type; any other count falls back to HiLo.
			switch (this.SeriesIndex(SeriesIndexes.Count))
			{
				case 4:
					type = HlocLegendItem.HiLoType.HiLoOpenClose;
					break;
				case 3:
					type = HlocLegendItem.HiLoType.HiLoClose;
					break;
				case 2:
				default:
					type = HlocLegendItem.HiLoType.HiLo;
					break;
			}
			AbstractLegendItem item = new HlocLegendItem(seriesView, type);
			return new AbstractLegendItem[] {item};
		}
	}
}
