/*
 * Base for renderers that lay points out by index. Draw counts the visible series views and the
 * longest series, clips that range to what the X axis reports as visible, stores it in startPoint
 * and pointCount, then hands drawing to the subclass's DrawSeries. Nothing is drawn when no view
 * passes the filter or the clipped range is empty.
 */
using System;
using System.Collections;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Draw;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Base class for charts whose points are laid out by index along the X axis.
	/// </summary>
	internal abstract class IndexedSeriesChart : ChartSeriesBase2
	{
		protected int startPoint;
		protected int pointCount;
		protected int visibleSeriesCount;

		protected abstract void DrawSeries(ProjectedDeviceBase device, ChartLayer2 chartLayer);

		public override void Draw(ProjectedDeviceBase device)
		{
			int start = 0;
			int count = 0;
			IEnumerable seriesViews = GetFilteredSeriesColl();
			visibleSeriesCount = 0;
			foreach (SeriesView2 seriesView in seriesViews)
			{
				visibleSeriesCount++;
				count = Math.Max(count, seriesView.Series.Count);
			}
			if (visibleSeriesCount == 0)
				return;

			GetVisiblePointRange(ref start, ref count, Layer.AxisX);
			if (count <= 0)
				return;

			this.startPoint = start;
			this.pointCount = count;
			DrawSeries(device, Layer);
		}

		/// <summary>
		/// Limits the point range to the part that is visible on the axis.
		/// </summary>
		internal static void GetVisiblePointRange(ref int startPoint, ref int pointCount, ChartAxis2 axis)
		{
			// Example: start 0 and count 10 with axis start 3 and count 4 move start to 3 and cut
			// count to 7, then to 3 - 3 + 4 = 4; an axis start of 12 makes count negative, which
			// is reset to 0.
			int axisStart, axisCount;
			axis.GetPointsRange(out axisStart, out axisCount);
			if (axisStart > startPoint)
			{
				int skipped = axisStart - startPoint;
				pointCount = pointCount - skipped;
				startPoint = axisStart;
			}
			if (axisStart + axisCount < startPoint + pointCount)
				pointCount = axisStart - startPoint + axisCount;
			if (pointCount < 0)
				pointCount = 0;
		}

		/// <summary>
		/// Value and YValue both map to series 0, and only one series is required.
		/// </summary>
		public override int SeriesIndex(SeriesIndexes idx)
		{
			switch (idx)
			{
				case SeriesIndexes.Count:
					return 1;
				case SeriesIndexes.Value:
				case SeriesIndexes.YValue:
					return 0;
				default:
					return -1;
			}
		}
	}
}
