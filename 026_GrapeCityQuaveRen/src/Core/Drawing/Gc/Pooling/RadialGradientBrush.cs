/*
 * Holds a radial gradient whose center is in absolute coordinates and maps it onto a
 * GrapeCity.Documents radial brush for a target rectangle, with elliptic gradients allowed and the
 * rectangle covered. Without stops passed in, either constructor leaves GradientStops null. Clone
 * passes the same stop list on.
 */
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.Documents.Drawing;

namespace GrapeCity.QuaveRen.Core.Drawing.Gc.Pooling
{
    internal sealed class RadialGradientBrush : IBrushMapper
    {
        public RadialGradientBrush(PointF centerPoint, Color centerColor, Color surroundColor)
        {
            CenterPoint = centerPoint;
            CenterColor = centerColor;
            SurroundColor = surroundColor;
        }

        public RadialGradientBrush(PointF centerPoint, Color centerColor, Color surroundColor, IList<GradientStop> gradientStops = null)
        {
            CenterPoint = centerPoint;
            CenterColor = centerColor;
            SurroundColor = surroundColor;
            GradientStops = gradientStops;
        }

        public Color CenterColor { get; private set; }
        public Color SurroundColor { get; private set; }
        public PointF CenterPoint { get; private set; }
        public IList<GradientStop> GradientStops { get; private set; }

        public override object Clone()
        {
            return new RadialGradientBrush(CenterPoint, CenterColor, SurroundColor, GradientStops);
        }

        public override GrapeCity.Documents.Drawing.Brush MapBrush(RectangleF rect)
        {
            // The center becomes a fraction of the rectangle: center (50, 80) in rect (0, 40, 100,
            // 80) gives ((50 - 0) / 100, (80 - 40) / 80) = (0.5, 0.5).
            var centerPoint = new PointF((CenterPoint.X - rect.Left) / rect.Width, (CenterPoint.Y - rect.Y) / rect.Height);
            return new GrapeCity.Documents.Drawing.RadialGradientBrush(CenterColor, SurroundColor, centerPoint, true) { GradientStops = GradientStops, AllowEllipticGradients = true, CoverRectangle = true };
        }
    }
}
