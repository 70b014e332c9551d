/*
 * Describes a two-color linear gradient in absolute coordinates, with optional extra stops. It
 * converts the gradient into a document brush whose endpoints are fractions of the rectangle being
 * filled.
 */
namespace GrapeCity.QuaveRen.Core.Drawing.Gc.Internals
{
    using System.Collections.Generic;
    using System.Drawing;
    using Documents.Drawing;

    internal sealed class LinearGradientBrushEx : MappableBrush
    {
        public LinearGradientBrushEx(PointF point1, PointF point2, Color color1, Color color2, IList<GradientStop> gradientStops = null)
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
            // The clone shares the same GradientStops list instance, not a copy.
            return new LinearGradientBrushEx(Point1, Point2, Color1, Color2, GradientStops);
        }

        public override Documents.Drawing.Brush MapBrush(RectangleF rect)
        {
            // Equal end colors with no stops give a solid brush instead. When stops are present, a
            // gradient is still built, because the stops may add other colors.
            var useThreePointGradient = Color1 == Color2;
            var gradStopCount = GradientStops?.Count ?? 0;
            if (useThreePointGradient && gradStopCount == 0)
                return new Documents.Drawing.SolidBrush(Color1);

            // Endpoints become fractions of rect: in rect (100, 200, 400, 100), the point (300,
            // 250) maps to (0.5, 0.5).
            var point1 = new PointF((Point1.X - rect.X) / rect.Width,
                (Point1.Y - rect.Y) / rect.Height);

            var point2 = new PointF((Point2.X - rect.X) / rect.Width,
                (Point2.Y - rect.Y) / rect.Height);

            return new LinearGradientBrush(Color1, point1, Color2, point2)
            {
                GradientStops = GradientStops
            };
        }
    }
}
