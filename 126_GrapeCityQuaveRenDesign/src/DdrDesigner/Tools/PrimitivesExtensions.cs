/*
 * Converts rectangles between twips, at 1440 to the inch, and pixels at the given horizontal and
 * vertical DPI. It also scales sizes and rectangles per axis.
 */
using System.Drawing;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    internal static class PrimitivesExtensions
    {
        /// <summary>
        /// Returns new RectangleF with converted coordinates and dimensions. 
        /// </summary>
        public static RectangleF FromTwipsToPx(this RectangleF rect, float dpiX, float dpiY)
        {
            // For example, a 1440-twip width at 96 DPI becomes 96 px.
            return new RectangleF(rect.Left * dpiX / 1440.0f, rect.Top * dpiY / 1440.0f, rect.Width * dpiX / 1440.0f, rect.Height * dpiY / 1440.0f);
        }

        public static Rectangle FromPxToTwips(this Rectangle rect, float dpiX, float dpiY)
        {
            // Casts truncate toward zero: 1 px at 100 DPI is 14.4 twips, which becomes 14.
            return new Rectangle((int)(rect.Left * 1440 / dpiX), (int)(rect.Top * 1440 / dpiY), (int)(rect.Width * 1440 / dpiX), (int)(rect.Height * 1440 / dpiY));
        }

        public static SizeF Scale(this SizeF size, float scale)
        {
            return new SizeF(size.Width * scale, size.Height * scale);
        }

        public static Rectangle ToRectangle(this RectangleF rect)
        {
            // Each value is truncated, not rounded, so 2.9 becomes 2 and -0.5 becomes 0. Width and
            // height are truncated separately from the edges.
            return new Rectangle((int)rect.Left, (int)rect.Top, (int)rect.Width, (int)rect.Height);
        }

        public static RectangleF Scale(this RectangleF rect, float sx, float sy)
        {
            return new RectangleF(rect.Left * sx, rect.Top * sy, rect.Width * sx, rect.Height * sy);
        }
    }
}
