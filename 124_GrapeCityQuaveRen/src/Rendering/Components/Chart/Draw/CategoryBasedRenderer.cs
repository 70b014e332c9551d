/*
 * Trims the data's point range to the X axis's visible range and hands it to a subclass's
 * drawLayer through protected fields. Draw counts the filtered series views, takes the longest
 * series length as the point count, clips it, and sets seriesCount, firstDataItem and itemCount
 * before calling drawLayer, which reads them. Nothing is drawn when there are no series or no
 * points remain.
 */
using System;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
	/// <summary>
	/// Base class for category based renderer.
	/// </summary>
	internal abstract class CategoryBasedRenderer : Renderer
    {
		protected int firstDataItem;
        protected int itemCount;
        protected int seriesCount;

		#region Overrides

		protected abstract void drawLayer(DrawingDevice device, ChartLayer chartLayer);

		/// <summary>
		/// Draws the chart.
		/// </summary>
		public override void Draw(DrawingDevice device)
        {
            int startPoint = 0;
            int pointCount = 0;

            System.Collections.IEnumerable seriesViews = GetFilteredSeriesColl();
            seriesCount = 0;
            foreach (SeriesView sv in seriesViews)
            {
                seriesCount++;
                // Series may differ in length, so the longest one sets the count; shorter series
                // are not padded here.
                pointCount = Math.Max(pointCount, sv.Series.Count);
            }

            if (seriesCount == 0)
                return;

            // Example: start 0, count 10, axis range start 3, count 4 gives start 3, count 7 after
            // the first step, then count 3 - 3 + 4 = 4.
            AdjustRangeToAxisRange(ref startPoint, ref pointCount, Layer.AxisX);
            if (pointCount <= 0)
                return;
            firstDataItem = startPoint;
            itemCount = pointCount;
            drawLayer(device, Layer);
        }

		#endregion
		#region Helper Functions
		#region Axis And Ranges
		internal static void AdjustRangeToAxisRange(ref int startPoint, ref int pointCount, Axis axis)
        {
            // adjsut the point count to axis data ranges

            int axisStartPoint, axisPointCount;
            axis.GetPointsRange(out axisStartPoint, out axisPointCount);
            if (axisStartPoint > startPoint)
            {
                int diff = axisStartPoint - startPoint;
                pointCount = pointCount - diff;
                startPoint = axisStartPoint;
            }
            if (axisStartPoint + axisPointCount < startPoint + pointCount)
            {
                // Makes the range end exactly where the axis range ends.
                pointCount = (axisStartPoint - startPoint + axisPointCount);
            }
            // The count goes negative when the axis range lies wholly before or after the data, so
            // it is clamped to 0.
            if (pointCount < 0)
                pointCount = 0;
        }
		#endregion

		public override int SeriesIndex(SeriesIndexes idx)
        {
            int index = -1;

            switch (idx)
            {
                // A single value series is expected at index 0.
                case SeriesIndexes.Count:
                    index = 1;
                    break;
                case SeriesIndexes.Value:
                case SeriesIndexes.YValue:
                    index = 0;
                    break;
                default:
                    break;
            }

            return index;
        }

		#endregion
	}
}
