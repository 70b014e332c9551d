/*
 * Draws XY line series as 3D ribbons: one Line3D shape is built per style, and each segment's
 * points are loaded into it before drawing.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;
using Line = GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Line;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
	internal sealed class LineXY3D : LineXY
	{
		protected override Shape GetLineGraphicsShape(SeriesStyleBase style) {
			SeriesStyleArea3D generalStyle = style as SeriesStyleArea3D;
			// Width is capped at the layer's scaled depth, so width 30 with depth 20 and scale 1
			// gives 20.
			float width = generalStyle != null ? Math.Min(generalStyle.Width, Layer._zDepth * Layer._zScaleFactor) : 0f;

			Graphics.Shapes.Line3D area = null;
			// Other style types give null, which DrawLineSegment then skips.
			if (generalStyle != null)
				area = new Graphics.Shapes.Line3D(generalStyle.Line, generalStyle.Backdrop?.GraphicsBackdrop, width, generalStyle.Thickness, null);
			return area;
		}

		protected override void DrawLineSegment(DrawingDevice device, Shape lineShape, PointF[] points)
		{
			Graphics.Shapes.Line3D lineXY = lineShape as Graphics.Shapes.Line3D; 
			if (lineXY != null && points.Length > 1) 
			{
				lineXY.PointData = points;
				device.Draw(lineXY);
			}
		}
	}
}
