/*
 * Holds a two-color linear gradient in absolute coordinates and maps it onto a GrapeCity.Documents
 * brush for a given target rectangle, turning the end points into fractions of that rectangle.
 * Clone passes the same stop list on rather than copying it.
 */
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.Documents.Drawing;
using GcDrawing = GrapeCity.Documents.Drawing;

namespace GrapeCity.QuaveRen.Core.Drawing.Gc.Pooling
{
    internal sealed class LinearGradientBrush2 : IBrushMapper
    {
        public LinearGradientBrush2(PointF point1, PointF point2, Color color1, Color color2, IList<GradientStop> gradientStops = null)
        {
            Point1 = point1;
            Point2 = point2;
            Color1 = color1;
            Color2 = color2;
            GradientStops = gradientStops;
        }
        
        public PointF Point1 { get; private set; }
        public PointF Point2 { get; private set; }
        public Color Color1 { get; private set;}
        public Color Color2 { get; private set;}
        public IList<GradientStop> GradientStops { get; private set;}

        public override object Clone()
        {
            return new LinearGradientBrush2(Point1, Point2, Color1, Color2, GradientStops);
        }

        public override GrapeCity.Documents.Drawing.Brush MapBrush(RectangleF rect)
        {
            // With equal end colors and no stops the fill cannot vary, so a solid brush is
            // returned instead.
            if (Color1 == Color2 && (GradientStops == null || GradientStops.Count == 0))
                return new GcDrawing.SolidBrush(Color1);
            // Rectangle-relative fractions: rect X 100, width 200 and Point1.X 150 give (150 -
            // 100) / 200 = 0.25. Points outside the rectangle give values below 0 or above 1.
            var point1 = new PointF((Point1.X - rect.X) / rect.Width, (Point1.Y - rect.Y) / rect.Height);
            var point2 = new PointF((Point2.X - rect.X) / rect.Width, (Point2.Y - rect.Y) / rect.Height);

            return new GcDrawing.LinearGradientBrush(Color1, point1, Color2, point2) { GradientStops = GradientStops };
        }
    }
}
