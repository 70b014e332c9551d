using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using GrapeCity.QuaveRen.Chart.Core.Objects;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal sealed class LineSeriesRenderer : ClusteredSeriesBase, IAxisRangeCalculator
	{
		public LineSeriesRenderer(ChartLayer a) : base(a)
		{
		}

		public override LegendEntryBase[] CreateLegendEntries(DataSeries a)
		{
			return base.GetEntries(a, StdLegendMarkers.Line);
		}

		/// <summary>
		/// Draws only for a ShapeStyle2 that has a border line and at least two points; BubbleScale
		/// sets the line width.
		/// </summary>
		protected override void DrawSegmentBody(ChartRendererBase a, System.Collections.ArrayList b, DataSeries c)
		{
			if (c.Style is ShapeStyle2 && ((BorderStyle2)c.Style).BorderLine != null && b.Count >= 2)
			{
				PolylineRenderer polyline = new PolylineRenderer(((BorderStyle2)c.Style).BorderLine, (PointF[])b.ToArray(typeof(PointF)));
				polyline.Width = ((ShapeStyle2)c.Style).BubbleScale;
				if (polyline.Edge != null)
				{
					a.AddItem(polyline);
				}
			}
		}

		public void Calculate(IAxisValues a, out double b, out double c)
		{
			CalculateBounds(a, out b, out c);
		}

		/// <summary>
		/// Returns the Y extent of a curve with tension 0.5 through (i, a[i]). Only indices where
		/// IsVisible is false are part of the curve. When one point or none is set, no curve is
		/// added and both results come from the empty path's bounds.
		/// </summary>
		internal static void CalculateBounds(IAxisValues a, out double b, out double c)
		{
			using (GraphicsPath path = new GraphicsPath())
			{
				PointF[] array = new PointF[a.LastIndex];
				int num = 0;
				for (int i = 0; i < array.Length; i++)
				{
					if (!a.IsVisible(i))
					{
						array[num] = new PointF((float)i, (float)a[i]);
						num++;
					}
				}
				Array.Resize(ref array, num);
				if (num > 1)
				{
					path.AddCurve(array, 0.5f);
				}
				RectangleF bounds = path.GetBounds();
				// Min and Max make the result independent of which edge GetBounds reports as Top.
				b = Math.Min((double)bounds.Top, (double)bounds.Bottom);
				c = Math.Max((double)bounds.Top, (double)bounds.Bottom);
			}
		}
	}
}
