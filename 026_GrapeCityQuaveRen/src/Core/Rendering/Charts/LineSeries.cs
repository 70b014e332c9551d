using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Implements a chart plug-in that fills the area between two data series.
	/// </summary>
	internal sealed class LineSeries : HiLoSeries
	{
		/// <summary>
		/// Draws the filled figure made of two data series at a point.
		/// </summary>
		/// <param name="device">Device interface.</param>
		/// <param name="x">Value on X axis.</param>
		/// <param name="i">Point index.</param>
		/// <param name="markerPoint">Marker point.</param>
		protected override void CalculateMarkerPoint(ProjectedDeviceBase device, float x, int i, out PointF markerPoint)
		{
			var axisControl = Layer.AxisY;
			// A point is filled only when both series have a value there. Otherwise the marker is
			// empty and nothing is drawn.
			if (seriesData[0].IsNull(i) || seriesData[1].IsNull(i))
				markerPoint = PointF.Empty;
			else {
				var y1 = axisControl.ToWorldFromValue((float)(seriesData[0][i]));
				var y2 = axisControl.ToWorldFromValue((float)(seriesData[1][i]));
				ohlcDrawer.SetValues(x, y1, y2, 0, 0);

				// The style is looked up by offset index startPoint + i. The open and close lines are
				// cleared so only the span between the two values is drawn.
				ohlcDrawer.DrawStyle = currentSeriesView.Point[startPoint + i].SeriesStyle as global::GrapeCity.QuaveRen.Core.Rendering.Charts.OhlcStyle;
				ohlcDrawer.DrawStyle.OpenLine = null;
				ohlcDrawer.DrawStyle.CloseLine = null;
				ohlcDrawer.Draw(device);
				// The marker sits on the first series' value.
				markerPoint = new PointF(x, (float)y1);
			}
		}

		/// <summary>
		/// Gets series index and count to drawing.
		/// </summary>
		/// <param name="idx">Predefined enumeration idx.</param>
		/// <returns>Index of series.</returns>
		public override int SeriesIndex(global::GrapeCity.QuaveRen.Rendering.Components.Chart.Draw.SeriesIndexes idx)
		{
			switch (idx) {
				case global::GrapeCity.QuaveRen.Rendering.Components.Chart.Draw.SeriesIndexes.Count:
					return 2;
				case global::GrapeCity.QuaveRen.Rendering.Components.Chart.Draw.SeriesIndexes.Value:
				case global::GrapeCity.QuaveRen.Rendering.Components.Chart.Draw.SeriesIndexes.YValue:
					return 0;
				default:
					return -1;
			}
		}
	}
}
