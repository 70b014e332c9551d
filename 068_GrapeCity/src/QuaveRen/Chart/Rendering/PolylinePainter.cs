/*
 * Line-series painter that draws each segment as a PolylineRenderer, taking edge and width from a
 * ShapeStyle2 when there is one.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Core.Objects;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal sealed class PolylinePainter : LineSeries
	{
		public PolylinePainter(ChartLayer a) : base(a)
		{
		}

		protected override ChartItem CreateSegment(ElementStyle a)
		{
			ShapeStyle2 style = a as ShapeStyle2;
			PolylineRenderer polyline = new PolylineRenderer();
			if (style != null)
			{
				polyline.Edge = ((BorderStyle2)style).BorderLine;
				polyline.Width = style.BubbleScale;
			}
			return polyline;
		}

		protected override void DrawPolyline(ChartRendererBase a, ChartItem b, PointF[] c, LineJoin d)
		{
			// The segment is added only when it is a PolylineRenderer with an edge and the run has
			// at least two points.
			if (b is PolylineRenderer && c.Length > 1 && ((PolylineRenderer)b).Edge != null)
			{
				((PolylineRenderer)b).Points = c;
				a.AddItem(b);
			}
		}
	}
}
