/*
 * Draws XY series as 3D curved ribbons. LineXY gets one Bezier3D built from the style, and its
 * points are replaced before each segment is drawn.
 */
using System.Drawing;

using GrapeCity.QuaveRen.Chart.Interfaces;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Core.Layouts;

namespace GrapeCity.QuaveRen.Chart.Core.Draw
{
	internal sealed class BezierXY3D : LineXY
	{
		public BezierXY3D( ChartLayer layer )
			:base(layer)
		{
		}

		protected override Shape GetLineGraphicsShape( SeriesStyleBase style )
		{
			SeriesStyleBezier3D bz = style as SeriesStyleBezier3D;
			Shape b = null;
			if ( bz != null )
			{
				// Points are left null here and set per segment in DrawLineSegment.
				b = new Bezier3D( bz.Line, bz.Backdrop.GraphicsBackdrop, bz.Width, bz.Tension, null );
			}
			return b;
		}

		protected override void DrawLineSegment(Device device, Shape lineShape, PointF[] points,
			LineJoin lineJoin )
		{
			Bezier3D b = lineShape as Bezier3D;
			// Segments of a single point are skipped.
			if ( points.Length > 1 )
			{
				b.PointData = points;
				device.Draw( b );
			}
		}

	}
}
