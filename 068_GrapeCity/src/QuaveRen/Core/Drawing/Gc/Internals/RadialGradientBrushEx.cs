/*
 * Describes a radial gradient by an absolute center point, a center color and a surround color,
 * with optional stops. It converts the gradient into a document radial brush whose center is a
 * fraction of the filled rectangle.
 */
namespace GrapeCity.QuaveRen.Core.Drawing.Gc.Internals
{
    using System.Collections.Generic;
    using System.Drawing;
    using Documents.Drawing;

    internal sealed class RadialGradientBrushEx : MappableBrush
    {
        /// <summary>
        /// Leaves GradientStops null. A call with exactly three arguments binds to this
        /// constructor, not to the overload with the optional parameter.
        /// </summary>
        public RadialGradientBrushEx(PointF centerPoint, Color centerColor, Color surroundColor)
        {
            CenterPoint = centerPoint;
            CenterColor = centerColor;
            SurroundColor = surroundColor;
        }

        public RadialGradientBrushEx(PointF centerPoint, Color centerColor, Color surroundColor, IList<GradientStop> gradientStops = null)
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
            // The clone shares the same stop list instance.
            return new RadialGradientBrushEx(CenterPoint, CenterColor, SurroundColor, GradientStops);
        }

        public override Documents.Drawing.Brush MapBrush(RectangleF rect)
        {
            // In rect (100, 0, 200, 100), the center (150, 50) maps to (0.25, 0.5).
            var center = new PointF((CenterPoint.X - rect.Left) / rect.Width,
                (CenterPoint.Y - rect.Y) / rect.Height);

            return new RadialGradientBrush(CenterColor, SurroundColor, center, true)
            {
                GradientStops = GradientStops,
                AllowEllipticGradients = true,
                CoverRectangle = true, // AR5-2225
            };
        }
    }
}
