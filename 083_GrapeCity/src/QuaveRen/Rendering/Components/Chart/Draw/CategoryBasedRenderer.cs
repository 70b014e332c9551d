/*
 * Base for renderers that plot series by category index. Draw counts the visible series and the
 * longest series length and clamps that range to the X axis point range. It then stores the range
 * in protected fields and hands off to the subclass's drawLayer.
 */
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
	internal abstract class CategoryBasedRenderer : Renderer
	{
		protected int firstDataItem;
		protected int itemCount;
		protected int seriesCount;

		public override void Draw(GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.DrawingDevice device)
		{
			int firstCat = 0;
			int catCount = 0;
			var svc = GetFilteredSeriesColl();
			seriesCount = 0;
			foreach (SeriesView sv in svc)
			{
				seriesCount++;
				catCount = System.Math.Max(catCount, sv.Series.Count);
			}

			if (seriesCount == 0)
				return;

			AdjustRangeToAxisRange(ref firstCat, ref catCount, Layer.AxisX);
			if (catCount <= 0)
				return;

			firstDataItem = firstCat;
			itemCount = catCount;

			drawLayer(device, Layer);
		}

		/// <summary>
		/// Intersects [startPoint, startPoint+pointCount) with the axis range. For example, start 0
		/// and count 10 against axis start 3 and count 4 gives start 3 and count 4. A disjoint
		/// range ends with count 0.
		/// </summary>
		internal static void AdjustRangeToAxisRange(ref int startPoint, ref int pointCount, Axis axis)
		{
			int axisStart;
			int axisCount;
			axis.GetPointsRange(out axisStart, out axisCount);    
			if (axisStart > startPoint)
			{
				int diff = axisStart - startPoint;
				pointCount = pointCount - diff;
				startPoint = axisStart;
			}

			if (axisStart + axisCount  < startPoint + pointCount) 
				pointCount = axisStart - startPoint + axisCount;
			
			if (pointCount < 0)
				pointCount = 0;
		}

		protected abstract void drawLayer(DrawingDevice device, ChartLayer chartLayer);

		public override int SeriesIndex(SeriesIndexes idx)
		{
			int result = -1;
			switch (idx)
			{
				case SeriesIndexes.Count:
					result = 1;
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
