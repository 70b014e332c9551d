using System;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
	/// <summary>
	/// Bezier XY 3D chart.
	/// </summary>
	internal sealed class BezierXY3D : LineXY
    {
		#region Overrides
		/// <summary>
		/// Returns an instance of the Bezier3D shape.
		/// </summary>
		protected override Shape GetLineGraphicsShape(SeriesStyleBase style)
        {
            SeriesStyleBezier3D seriesStyle = style as SeriesStyleBezier3D;
            Bezier3D bezier = null;
            if (seriesStyle != null)
            {
                // Thickness is capped at the layer's scaled depth so the ribbon never exceeds the
                // 3D depth, e.g. width 20 with depth 10 and factor 1 gives 10.
                float thickness = Math.Min(seriesStyle.Width, Layer._zDepth * Layer._zScaleFactor);
                bezier = new Bezier3D(seriesStyle.Line, seriesStyle.Backdrop?.GraphicsBackdrop, thickness, seriesStyle.Tension, null);
            }
            // Null when the style is not a Bezier3D style; DrawLineSegment then draws nothing.
            return bezier;
		}

		protected override void DrawLineSegment(DrawingDevice device, Shape lineShape, System.Drawing.PointF[] points)
        {
            Bezier3D bezier = lineShape as Bezier3D;
            // run drawing if only at least two valid points are found
            if (bezier != null && points.Length > 1)
            {
                // One Bezier3D is reused across segments, so the points are reassigned each time.
                bezier.PointData = points;
                device.Draw(bezier);
            }
        }

        #endregion
	}
}
