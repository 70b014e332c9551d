/*
 * Holds a two-color linear gradient between absolute points. MapBrush turns it into a library
 * brush whose end points are fractions of the rectangle being filled.
 */
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.Documents.Drawing;
using Brush = GrapeCity.Documents.Drawing.Brush;
using SolidBrush = GrapeCity.Documents.Drawing.SolidBrush;
using LinearGradientBrush = GrapeCity.Documents.Drawing.LinearGradientBrush;
using RadialGradientBrush = GrapeCity.Documents.Drawing.RadialGradientBrush;

namespace GrapeCity.QuaveRen.Drawing.Core.Canvas
{
	internal sealed class GraphicsLinearGradientBrush : GraphicsBrush
	{
		public GraphicsLinearGradientBrush(PointF point1, PointF point2, Color color1, Color color2, IList<GradientStop> gradientStops = null)
		{
			Point1 = point1;
			Point2 = point2;
			Color1 = color1;
			Color2 = color2;
			GradientStops = gradientStops;
		}

		public PointF Point1 { get; private set; }

		public PointF Point2 { get; private set; }

		public Color Color1 { get; private set; }

		public Color Color2 { get; private set; }

		public IList<GradientStop> GradientStops { get; private set; }

		public override object Clone()
		{
			// The stop list is passed on by reference, so the clone and the original share one
			// list.
			return new GraphicsLinearGradientBrush(Point1, Point2, Color1, Color2, GradientStops);
		}

		public override Brush MapBrush(RectangleF rect)
		{
			// Equal end colors with no stops give no visible change, so a plain solid brush is
			// returned instead.
			if (Color1 == Color2 && (GradientStops == null || GradientStops.Count == 0))
			{
				return new SolidBrush(Color1);
			}

			// Each point becomes its offset divided by the rectangle's size: in a rectangle at
			// (10,10) sized 100×50, the point (60,35) maps to (0.5,0.5). With zero width or
			// height, float division gives infinite or NaN coordinates.
			var p1 = new PointF((Point1.X - rect.X) / rect.Width, (Point1.Y - rect.Y) / rect.Height);
			var p2 = new PointF((Point2.X - rect.X) / rect.Width, (Point2.Y - rect.Y) / rect.Height);
			return new LinearGradientBrush(Color1, p1, Color2, p2) { GradientStops = this.GradientStops };
		}
	}
}
