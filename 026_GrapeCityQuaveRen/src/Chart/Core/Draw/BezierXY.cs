/*
 * Draws XY line series as smoothed curves. LineXY gets a Curve shape that carries the style's
 * tension and line, and its points are filled in for each segment.
 */
using System.Drawing;

using GrapeCity.QuaveRen.Chart.Interfaces;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Core.Layouts;

namespace GrapeCity.QuaveRen.Chart.Core.Draw
{
    internal sealed class BezierXY : LineXY
    {
        public BezierXY(ChartLayer layer)
            : base(layer)
        {
        }

        protected override Shape GetLineGraphicsShape(SeriesStyleBase style)
        {
            SeriesStyleBezier s = style as SeriesStyleBezier;
            Curve c = new Curve();
            // A non-bezier style leaves the Curve at its default tension and line.
            if (s != null)
            {
                c.Tension = s.Tension;
                c.LineStyle = s.Line;
            }
            return c;
        }

        protected override void DrawLineSegment(Device device, Shape lineShape, PointF[] points, LineJoin lineJoin)
        {
            Curve c = lineShape as Curve;
            // One Curve instance is reused, and each segment overwrites its Points before drawing.
            // The join argument is ignored.
            if (points.Length > 1 && c.LineStyle != null)
            {
                c.Points = points;
                device.Draw(c);
            }
        }
    }
}
