/*
 * Small, stateless drawing utilities for spreadsheet shapes: a fill-mode color adjustment,
 * font-size and margin defaults for shape text, path-building extensions on IGeometry, and
 * widening of zero-size rectangles so they still paint. The methods do not call one another, and
 * the IGeometry extensions only append figures to the geometry they are called on.
 */
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Helpers
{
    static class DrawingHelper
    {
        /// <summary>
        /// Maps each darken or lighten mode to one factor for red, green and blue alike; Darken
        /// scales each channel to 60% and Lighten to 140%. Other modes return the color untouched.
        /// </summary>
        internal static SchemeColor GetFillModeColor(SchemeColor color, GeometryFillMode geometryFillMode)
        {
            double transformValue = 1.0;

            switch (geometryFillMode)
            {
                case GeometryFillMode.Darken:
                    transformValue = 0.6;
                    break;
                case GeometryFillMode.DarkenLess:
                    transformValue = 0.8;
                    break;
                case GeometryFillMode.Lighten:
                    transformValue = 1.4;
                    break;
                case GeometryFillMode.LightenLess:
                    transformValue = 1.2;
                    break;
                default:
                    return color;
            }
            
            // Replaces the whole transform list, so transforms the color already had are dropped.
            color.Transforms = new ColorTransform[3];
            color.Transforms[0] = ColorTransform.Create(ColorTransformType.RedModulation, transformValue);
            color.Transforms[1] = ColorTransform.Create(ColorTransformType.GreenModulation, transformValue);
            color.Transforms[2] = ColorTransform.Create(ColorTransformType.BlueModulation, transformValue);

            return color;
        }
        /// <summary>
        /// Takes the size from the first run of the first paragraph, then from that paragraph's
        /// default format, then from the workbook's Normal style; a size of 0 counts as unset at
        /// each step.
        /// </summary>
        internal static double GetFontSize(Workbook workbook, TextDocument txDoc)
        {
            double defaultFontSize = 0.0;
            if (txDoc.ParagraphCount > 0)
            {
                var paragraph = txDoc[0];
                if (paragraph.TextRunCount > 0)
                {
                    paragraph.GetTextRun(0, out TextFormat format); 
                    if (format != null)
                        defaultFontSize = format.FontSize;
                }
                if (defaultFontSize == 0.0 && paragraph.DefaultFormat != null)
                {
                    defaultFontSize = paragraph.DefaultFormat.FontSize;
                }
            }
            if (defaultFontSize != 0.0)
                return defaultFontSize;
            return workbook._styles.GetNormalStyleRef()._font.Size;
        }

        /// <summary>
        /// Gives a quarter of the font size, rounded half away from zero: 10 gives 2.5 → 3, and 14
        /// gives 3.5 → 4.
        /// </summary>
        internal static double GetlMargin(double fontSize)
        {
            return System.Math.Round(fontSize / 4.0, System.MidpointRounding.AwayFromZero);
        }
        /// <summary>
        /// Visits the corners in the same order as DrawRectangle, but with MoveTo only, then closes
        /// the figure.
        /// </summary>
        internal static void DrawRectangleCorners(this IGeometry geometry, double x, double y, double x2, double y2) 
        {
            geometry.MoveTo(new Point(x, y));
            geometry.MoveTo(new Point(x2, y));
            geometry.MoveTo(new Point(x2, y2));
            geometry.MoveTo(new Point(x, y2));
            geometry.Close();
        }
        /// <summary>
        /// Traces (x,y), (x2,y), (x2,y2), (x,y2); Close supplies the fourth edge.
        /// </summary>
        internal static void DrawRectangle(this IGeometry geometry, double x, double y, double x2, double y2)
        {
            geometry.MoveTo(new Point(x, y));
            geometry.LineTo(new Point(x2, y));
            geometry.LineTo(new Point(x2, y2));
            geometry.LineTo(new Point(x, y2));
            geometry.Close();
        }
        /// <summary>
        /// Each call starts its own subpath with MoveTo, so successive lines are not joined.
        /// </summary>
        internal static void DrawLine(this IGeometry geometry, double x, double y, double x2, double y2)
        {
            geometry.MoveTo(new Point(x, y));
            geometry.LineTo(new Point(x2, y2));
        }
        internal static void DrawLine(this IGeometry geometry, Point startPoint, Point endPoint)
        {
            geometry.MoveTo(startPoint);
            geometry.LineTo(endPoint);
        }
        /// <summary>
        /// Zero width with some height becomes onePx wide, centred on the old X; zero height with
        /// some width becomes onePx tall. Example with onePx 1: X 10 and width 0 give X 9.5 and
        /// width 1. A rectangle zero in both sides, or in neither, is returned unchanged.
        /// </summary>
        internal static Rectangle GetPaintableRectangle(IDrawingContext drawingContext, Rectangle zeroSizeRect)
        {
            double width = zeroSizeRect.Width;
            double height = zeroSizeRect.Height;
            if (width == 0)
            {
                if (height != 0)
                {
                    // should be vertical line
                    double onePx = Utils.DeviceScaleFactor(drawingContext);
                    // offset X
                    zeroSizeRect.X -= onePx / 2;
                    zeroSizeRect.Width = onePx;
                }
            }
            else if (height == 0)
            {
                double onePx = Utils.DeviceScaleFactor(drawingContext);
                // offset Y
                zeroSizeRect.Y -= onePx / 2;
                zeroSizeRect.Height = onePx;
            }
            return zeroSizeRect;
        }
    }
}
