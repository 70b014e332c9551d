using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
	/// <summary>
	/// Line chart.
	/// </summary>
	internal sealed class BezierXY : LineXY
    {
		#region Overrides
		/// <summary>
		/// Returns an instance of the Line shape.
		/// </summary>
		protected override Graphics.Shape GetLineGraphicsShape(SeriesStyleBase style)
        {
            // Non-Bezier styles still get a Curve with default tension and no line style, which
            // DrawLineSegment then skips.
            SeriesStyleBezier seriesStyle = style as SeriesStyleBezier;
            Curve line = new Curve();
            if (seriesStyle != null)
            {
                line.Tension = seriesStyle.Tension;
                line.LineStyle = seriesStyle.Line;
            }
            return line;
		}

		protected override void DrawLineSegment(DrawingDevice device, Shape lineShape, System.Drawing.PointF[] points)
        {
            // Assumes GetLineGraphicsShape made this shape, so the cast always yields a Curve.
            Curve curve = lineShape as Curve;
            // run drawing if only at least two valid points are found
            if (points.Length > 1 && curve.LineStyle != null)
            {
                // The same Curve is reused for every segment; its points are replaced before each
                // draw.
                curve.Points = points;
                device.Draw(curve);
		    }
        }
		#endregion
	}
}
