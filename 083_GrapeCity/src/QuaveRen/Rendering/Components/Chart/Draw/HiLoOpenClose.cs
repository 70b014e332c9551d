/*
 * Draws high-low financial series as a vertical line from low to high for each point, with open
 * and close ticks where the variant uses them. beforeDrawSeriesView caches the series data, one
 * shared HLOCShape and its style for a series. drawSeriesPoint then maps each point's values to
 * world Y and draws the shape, and afterDrawSeriesView drops the cache, so points can only be
 * drawn between those two calls. HiLo and HiLoClose narrow the expected series count and disable
 * the unused ticks, and the legend entry follows that count.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;
using Line = GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Line;
using ArgumentOutOfRangeException = System.ArgumentOutOfRangeException;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
	internal class HiLoOpenClose : FinancialBase {
		/// <summary>
		/// Holds series data in the order high, low, open, close; it is valid only during a series
		/// draw.
		/// </summary>
		protected DataProxyCollection _dataSet;
		protected HLOCShape _hlocShape;
		protected SeriesView _seriesView;

		protected override void beforeDrawSeriesView(DrawingDevice device, SeriesView seriesView) {
			_dataSet = seriesView.SeriesSet;
			_hlocShape = new HLOCShape();
			_hlocShape.DrawStyle = seriesView.Style as SeriesStyleHLOC;
			// Ticks are 40% of a category cell, so a cell 50 wide gives ticks 20 long. This writes
			// to the series style object itself.
			_hlocShape.DrawStyle.TickLen = Layer.AxisX.CellWidth * 0.4f;
			_seriesView = seriesView;
		}

		protected override void afterDrawSeriesView(DrawingDevice device, SeriesView seriesView) {
			_dataSet = null;
			_hlocShape = null;
			_seriesView = null;
		}

		protected override void drawSeriesPoint(DrawingDevice device, float x, int i, out PointF markerPoint) {
			Axis axisValue = Layer.AxisY;
			
			// A point missing any of the four values is skipped and gets an empty marker.
			if (_dataSet[0].IsNull(i) || _dataSet[1].IsNull(i) || _dataSet[2].IsNull(i) || _dataSet[3].IsNull(i)) {
				markerPoint = PointF.Empty;
				return;
			}
			var hi_val = axisValue.ToWorldFromValue(_dataSet[0][i]);
			var lo_val = axisValue.ToWorldFromValue(_dataSet[1][i]);
			var open_val = axisValue.ToWorldFromValue(_dataSet[2][i]);
			var close_val = axisValue.ToWorldFromValue(_dataSet[3][i]);
			_hlocShape.SetValues(x, hi_val, lo_val, open_val, close_val);
			_hlocShape.Draw(device);
			// The marker sits at the high value.
			markerPoint = new PointF(x, (float)hi_val);
		}

		public override int SeriesIndex(SeriesIndexes idx) {
			if (idx == SeriesIndexes.Count)
				return 4;
			return base.SeriesIndex(idx);
		}

		public override AbstractLegendItem[] CreateLegendItems(SeriesView seriesView)
		{
			HlocLegendItem.HiLoType type;
			// SeriesIndex is virtual, so HiLo (2) gets a HiLo legend, HiLoClose (3) a HiLoClose
			// legend, and this class (4) the full one.
			switch (SeriesIndex(SeriesIndexes.Count))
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
			return new AbstractLegendItem[] { item };
		}
	}

	/// <summary>
	/// Hi-Low chart renderer.
	/// Draws a thick vertical line as the Lo-Hi chart type
	/// with no tick marks or special features.
	/// </summary>
	internal sealed class HiLo : HiLoOpenClose {

		/// <summary>
		/// Only high and low are read; open and close are passed as 0.
		/// </summary>
		protected override void drawSeriesPoint(DrawingDevice device, float x, int i, out PointF markerPoint) {
			Axis axisValue = Layer.AxisY;
			
			if (_dataSet[0].IsNull(i) || _dataSet[1].IsNull(i)) {
				markerPoint = PointF.Empty;
				return;
			}
			var hi_val = axisValue.ToWorldFromValue(_dataSet[0][i]);
			var lo_val = axisValue.ToWorldFromValue(_dataSet[1][i]);
			_hlocShape.SetValues(x, hi_val, lo_val, 0.0, 0.0);
			// Each point's own style replaces the shared one, and its open and close lines are
			// cleared on that style object before drawing.
			_hlocShape.DrawStyle = _seriesView.Point[firstDataItem + i].SeriesStyle as SeriesStyleHLOC;
			_hlocShape.DrawStyle.OpenLine = null;
			_hlocShape.DrawStyle.CloseLine = null;
			_hlocShape.Draw(device);
			markerPoint = new PointF(x, (float)hi_val);
		}

		/// <summary>
		/// Two series are expected, high and low. Both value kinds map to series 0, and other kinds
		/// give -1.
		/// </summary>
		public override int SeriesIndex(SeriesIndexes idx) {
			int result = -1;
			switch (idx) {
				case SeriesIndexes.Count:
					result = 2;
					break;
				case SeriesIndexes.Value:
				case SeriesIndexes.YValue:
					result = 0;
					break;
			}
			return result;
		}
	}

	/// <summary>
	/// Hi-Low-Close chart renderer.
	/// </summary>
	internal class HiLoClose : HiLoOpenClose {

		protected override void beforeDrawSeriesView(DrawingDevice device, SeriesView seriesView) {
			base.beforeDrawSeriesView(device, seriesView);
			// Clearing the open line once per series leaves only high, low and close to draw.
			_hlocShape.DrawStyle.OpenLine = null;
		}

		/// <summary>
		/// A point missing any of its high, low or close values is skipped and gets an empty marker.
		/// </summary>
		protected override void drawSeriesPoint(DrawingDevice device, float x, int i, out PointF markerPoint) {
			if (_dataSet[0].IsNull(i) || _dataSet[1].IsNull(i) || _dataSet[2].IsNull(i)) {
				markerPoint = PointF.Empty;
				return;
			}
			var hi_val = Layer.AxisY.ToWorldFromValue(_dataSet[0][i]);
			var lo_val = Layer.AxisY.ToWorldFromValue(_dataSet[1][i]);
			var close_val = Layer.AxisY.ToWorldFromValue(_dataSet[2][i]);
			// Open is passed as 0 because its line has been cleared.
			_hlocShape.SetValues(x, hi_val, lo_val, 0.0, close_val);
			_hlocShape.Draw(device);
			markerPoint = new PointF(x, (float)hi_val);
		}

		/// <summary>
		/// Three series are expected, in the order high, low, close.
		/// </summary>
		public override int SeriesIndex(SeriesIndexes idx) {
			int result = -1;
			switch (idx) {
				case SeriesIndexes.Count:
					result = 3;
					break;
				case SeriesIndexes.Value:
				case SeriesIndexes.YValue:
					result = 0;
					break;
			}
			return result;
		}
	}
}
