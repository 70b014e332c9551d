using System;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Text;
using System.Globalization;
using System.Linq;
using System.Reflection.Emit;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components.Dashboard;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using LineStyle = GrapeCity.QuaveRen.Rendering.Components.Dashboard.LineStyle;
using FontStyle = GrapeCity.QuaveRen.Drawing.FontStyle;
namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    /// <summary>
    /// Helper methods for numbers, text formatting, pens, brushes and fonts used in rendering.
    /// </summary>
    internal static class RenderHelpers
    {
        /// <summary>
        /// This picks a "nice" axis step. x must be positive: 0 or a negative value makes Log10
        /// non-finite and the floor cast meaningless. For example, with round=false, 37 gives frac
        /// 3.7 and returns 50.
        /// </summary>
        public static double CalculateNiceNumber(double x, bool round)
        {

            var logFloor = (int)Math.Floor(Math.Log10(x));;
            var frac = x / Math.Pow(10, logFloor);
            if (round)
            {
                if (frac < 1.5) return 1 * Math.Pow(10, logFloor);
                if (frac < 2.5) return 2.5 * Math.Pow(10, logFloor);
                // This branch returns 2 for frac in [2.5, 3), which is smaller than the 2.5
                // returned just below that range, so the rounded result is not monotonic in x.
                if (frac < 3) return 2 * Math.Pow(10, logFloor);
                if (frac < 7) return 5 * Math.Pow(10, logFloor);
                else return 10 * Math.Pow(10, logFloor);
            }

            if (frac <= 1.0) return 1 * Math.Pow(10, logFloor);
            if (frac <= 1.5) return 1.5 * Math.Pow(10, logFloor);
            if (frac <= 2.0) return 2 * Math.Pow(10, logFloor);
            if (frac <= 2.5) return 2.5 * Math.Pow(10, logFloor);
            if (frac <= 5.0) return 5 * Math.Pow(10, logFloor);

            return 10 * Math.Pow(10, logFloor);
        }

        /// <summary>
        /// Return string from an object using the specified format and the <see cref="CultureInfo.CurrentUICulture">
        /// current UI culture</see>.
        /// </summary>
        /// <param name="value"> the object to be formatted. </param>
        /// <param name="format"> a string specifying the format to use, or
        /// <c>null</c> to use the default format defined for the type of
        /// the <c>value</c>. </param>
        /// <returns> a <see cref="string">string</see> representing the object value.</returns>
        public static string ConvertToString(double value, string format)
        {
            return FormatValue(value, format, CultureInfo.CurrentUICulture);
        }

        /// <summary>
        /// Return string from an object using the specified format and culture-specific formatting information.
        /// </summary>
        /// <param name="value"> the object to be formatted. </param>
        /// <param name="format"> a string specifying the format to use, or
        /// <c>null</c> to use the default format defined for the type of
        /// the <c>value</c>. </param>
        /// <param name="formatProvider"> culture-specific formatting information, or <c>null</c>
        /// to use the default format defined for the type of the <c>value</c>.
        /// </param>
        /// <returns> a <see cref="string">string</see> representing the object value.</returns>
        private static string FormatValue(object value, string format, IFormatProvider formatProvider)
        {
            object stringValue = value;

            try
            {
                // Doubles are always IFormattable, so through ConvertToString this is the only
                // path used. An invalid format string throws FormatException and falls through to
                // the integer retry.
                if (value is IFormattable)
                {
                    return ((IFormattable)value).ToString(format, formatProvider);
                }
                if (format == null)
                {
                    return Convert.ToString(value, formatProvider);
                }
            }
            catch(FormatException)
            {
                stringValue = null;
            }

            try
            {
                // After a failed format, the value is retried as a long; if even that cast fails,
                // the raw format text is returned in place of the value.
                stringValue = stringValue ?? Convert.ToInt64(value);
            }
            catch(InvalidCastException)
            {
                return format;
            }

            return string.Format(formatProvider, "{0:" + format + "}", stringValue);
        }

        public static PenEx CreatePen(IDrawingCanvas canvas, LineStyle lineStyle)
        {
            return canvas.CreatePen(lineStyle.LineColor, lineStyle.LineWidth.ToTwips());
        }

        public static BrushEx CreateBrush(IDrawingCanvas canvas, FillStyle fillStyle, RectangleF boundRect)
        {
            // A zero-size area cannot carry a gradient, so a solid fill is used.
            if (boundRect.Width == 0.0f)
            {
                return canvas.CreateSolidBrush(fillStyle.FillColor);
            }

            if (boundRect.Height == 0.0f)
            {
                return canvas.CreateSolidBrush(fillStyle.FillColor);
            }

            BlendEx blendInfo = null;
            // The blend runs start color, end color, start color, so the end color peaks in the
            // middle of the band.
            if (fillStyle.GradientStyle == GradientType.HorizontalCenter || fillStyle.GradientStyle == GradientType.VerticalCenter)
            {
                blendInfo = new BlendEx();
                blendInfo.Positions = new[] {0f, 0.5f, 1f};
                blendInfo.Factors = new[] {0f, 1f, 0f};
            }

            BrushEx brush;
            switch (fillStyle.GradientStyle)
            {
                case GradientType.LeftRight:
                    brush = canvas.CreateLinearGradientBrush(new PointF(boundRect.Left, boundRect.Top), new PointF(boundRect.Right, boundRect.Top), fillStyle.FillColor, fillStyle.GradientEndColor);
                    break;
                case GradientType.TopBottom:
                    brush = canvas.CreateLinearGradientBrush(new PointF(boundRect.Left, boundRect.Top), new PointF(boundRect.Left, boundRect.Bottom), fillStyle.FillColor, fillStyle.GradientEndColor);
                    break;
                case GradientType.HorizontalCenter:
                    // HorizontalCenter runs top to bottom, which gives a horizontal band in the
                    // middle.
                    brush = canvas.CreateLinearGradientBrush(new PointF(boundRect.Left, boundRect.Top), new PointF(boundRect.Left, boundRect.Bottom), fillStyle.FillColor, fillStyle.GradientEndColor, blendInfo);
                    break;
                case GradientType.VerticalCenter:
                    brush = canvas.CreateLinearGradientBrush(new PointF(boundRect.Left, boundRect.Top), new PointF(boundRect.Right, boundRect.Top), fillStyle.FillColor, fillStyle.GradientEndColor, blendInfo);
                    break;
                case GradientType.DiagonalLeft:
                    brush = canvas.CreateLinearGradientBrush(new PointF(boundRect.Left, boundRect.Top), new PointF(boundRect.Right, boundRect.Bottom), fillStyle.FillColor, fillStyle.GradientEndColor);
                    break;
                case GradientType.DiagonalRight:
                    brush = canvas.CreateLinearGradientBrush(new PointF(boundRect.Right, boundRect.Top), new PointF(boundRect.Left, boundRect.Bottom), fillStyle.FillColor, fillStyle.GradientEndColor);
                    break;
                case GradientType.Center:
                {
                    // Inflating by (√2−1)/2 of the size on each side makes the radius about 1.41 times the
                    // half-size, so the ellipse reaches the corners. For example, a 100-wide rect
                    // becomes about 141 wide, radius about 71.
                    float ratio = ((float)Math.Sqrt(2.0d) - 1.0f) / 2.0f;
                    boundRect = RectangleF.Inflate(boundRect, boundRect.Width * ratio, boundRect.Height * ratio);
                    var center = new PointF(boundRect.X + (boundRect.Width / 2.0f), boundRect.Y + (boundRect.Height / 2.0f));
                    brush = canvas.CreateRadialGradientBrush(center, Math.Abs(boundRect.Width / 2.0f), Math.Abs(boundRect.Height / 2.0f), fillStyle.FillColor, fillStyle.GradientEndColor);
                    break;
                }
                default:
                    brush = canvas.CreateSolidBrush(fillStyle.FillColor);
                    break;
            }

            return brush;
        }

        public static FontInfo CreateFontInfo(TextStyle textStyle)
        {
            var fontStyle = FontStyle.Normal;
            // Italic is chosen only when the Italic bit is set and the Regular bit is not.
            var fontStyleEx = textStyle.FontStyle & (FontStyleEx.Italic | FontStyleEx.Regular);
            if (fontStyleEx == FontStyleEx.Italic)
                fontStyle = FontStyle.Italic;

            var fontWeight = FontWeight.Normal;
            if ((textStyle.FontStyle & FontStyleEx.Bold) == FontStyleEx.Bold)
            {
                fontWeight = FontWeight.Bold;
            }

            var fontDecoration = FontDecoration.None;
            if ((textStyle.FontStyle & FontStyleEx.Strikeout) == FontStyleEx.Strikeout)
            {
                fontDecoration |= FontDecoration.Linethrough;
            }

            if ((textStyle.FontStyle & FontStyleEx.Underline) == FontStyleEx.Underline)
            {
                fontDecoration |= FontDecoration.Underline;
            }

            // The font size is converted to points because FontInfo sizes are in points.
            return new FontInfo(textStyle.FontFamily, textStyle.FontSize.ToPoints(), fontStyle, fontWeight, fontDecoration);
        }
    }
}
