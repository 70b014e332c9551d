/*
 * Draws XY lines as 3D ribbons by building one Line3D shape per series and reusing it for each
 * unbroken run of points.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
	internal sealed class LineXY3D : LineXY
	{
		protected override Shape GetLineGraphicsShape( SeriesStyleBase style )
		{
			SeriesStyleArea3D _style = style as SeriesStyleArea3D;
			// The ribbon width is capped at the layer's scaled depth: a Width of 30 with depth 20
			// and scale factor 1 gives 20.
			float width = System.Math.Min( _style.Width, Layer._zDepth * Layer._zScaleFactor );
			Graphics.Shapes.Line3D shape = null;
			if ( _style != null )
			{
				shape = new Graphics.Shapes.Line3D( _style.Line, _style.Backdrop.GraphicsBackdrop,
					width, _style.Thickness, null );
			}
			return shape;
		}

		/// <summary>
		/// The shared shape receives each run's points in turn; a single-point run is not drawn.
		/// </summary>
		protected override void DrawLineSegment( DrawingDevice device, Shape lineShape, PointF[] points )
		{
			Graphics.Shapes.Line3D pl = lineShape as Graphics.Shapes.Line3D;
			if ( points.Length > 1 )
			{
				pl.PointData = points;
				device.Draw( pl );
			}
		}
	}
}
