/*
 * Draws a high-low bar per point from two data series, reusing the HLOC shape with its open and
 * close ticks removed so only the vertical range is drawn.
 */
using System.Drawing;

using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
	internal sealed class HiLo:HiLoOpenClose
	{
		protected override void drawSeriesPoint(DrawingDevice device, float x, int i, out PointF markerPoint)
		{
			Axis yAxis = Layer.AxisY;
			// A missing high or low skips the point with an empty marker.
			if (_dataSet[0].IsNull(i) || _dataSet[1].IsNull(i))
			{
				markerPoint = PointF.Empty;
				return ;
			}
			double high = yAxis.ToWorldFromValue(_dataSet[0][i]);
			double low = yAxis.ToWorldFromValue(_dataSet[1][i]);

			this._hlocShape.SetValues(x, high, low, 0, 0);	// open and close values are unused.
			// The style is taken per point, offset by firstDataItem, so each point can carry its
			// own style.
			this._hlocShape.DrawStyle = _seriesView.Point[firstDataItem + i].SeriesStyle as SeriesStyleHLOC;
			this._hlocShape.DrawStyle.OpenLine = null;		// hide close and open ticks
			this._hlocShape.DrawStyle.CloseLine = null;
			this._hlocShape.Draw(device);
			
			// The marker sits at the high value.
			markerPoint = new PointF(x, (float)high);
		}

		public override int SeriesIndex(SeriesIndexes idx)
		{
			int count = -1;
			switch (idx)
			{
				case SeriesIndexes.Count:
					count = 2;
					break;
				case SeriesIndexes.Value:
				case SeriesIndexes.YValue:
					count = 0;
					break;
			}
			return count;
		}
	}
}
