/*
 * Draws high-low-close points from three data series: the open tick is cleared once per series
 * view on the shared shape style, and each point then sets high, low and close. The marker is
 * placed at the high end.
 */
using System.Drawing;

using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
	internal class HiLoClose: HiLoOpenClose
	{
		protected override void beforeDrawSeriesView(DrawingDevice device, SeriesView seriesView)
		{
			base.beforeDrawSeriesView(device, seriesView);
			// Must follow the base call, since base.beforeDrawSeriesView creates _hlocShape and
			// assigns its DrawStyle.
			_hlocShape.DrawStyle.OpenLine = null;
		}

		protected override void drawSeriesPoint(DrawingDevice device, float x, int i, out PointF markerPoint)
		{
			Axis yAxis = Layer.AxisY;
			// As in HiLo and HiLoOpenClose, a point missing a value is skipped with an empty marker.
			if (_dataSet[0].IsNull(i) || _dataSet[1].IsNull(i) || _dataSet[2].IsNull(i))
			{
				markerPoint = PointF.Empty;
				return;
			}
			float high = yAxis.ToWorldFromValue(_dataSet[0][i]);
			float low = yAxis.ToWorldFromValue(_dataSet[1][i]);
			float close = yAxis.ToWorldFromValue(_dataSet[2][i]);

			// Open is passed as 0; with OpenLine cleared it is not drawn.
			this._hlocShape.SetValues(x, high, low, 0, close);
			this._hlocShape.Draw(device);
			
			markerPoint = new PointF(x, high);
		}

		public override int SeriesIndex(SeriesIndexes idx)
		{
			int count = -1;
			switch (idx)
			{
				case SeriesIndexes.Count:
					// Three data series: high, low and close.
					count = 3;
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
