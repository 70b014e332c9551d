using System;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components.Dashboard;
using GrapeCity.QuaveRen.Rdl.Tools;
using FontStyle = GrapeCity.QuaveRen.Drawing.FontStyle;


namespace GrapeCity.QuaveRen.Dashboard.Rendering
{
    internal static class RenderUtils
    {
        /// <summary>
        /// Rounds x to a value of the form 1, 2, 2.5, 5 or 10 times a power of ten. With round
        /// false it returns the smallest such value not below x, e.g. 3.7 gives 5; with round true
        /// it picks the nearest, e.g. 0.013 gives 0.01.
        /// </summary>
        public static double CalculateNiceNumber(double x, bool round)
        {
            // x must be positive: zero gives an infinite exponent and a negative or NaN input
            // gives NaN, so the result is not a usable step.
            var exp = (int)Math.Floor(Math.Log10(x));
            // f is the mantissa of x, in the range [1, 10), e.g. 370 gives exp 2 and f 3.7.
            var f = x / Math.Pow(10, exp);
            double nf;
            if (round)
            {
                // In round mode a mantissa of 2.7 yields 2, which is below the 2.5 chosen for 2.4;
                // the branches are checked in this order, so values in [2.5, 3) always map to 2.
                if (f < 1.5)
                    nf = 1;
                else if (f < 2.5)
                    nf = 2.5;
                else if (f < 3)
                {
                    nf = 2;
                }
                else if (f < 7)
                    nf = 5;
                else
                    nf = 10;
            }
            else
            {
                // In ceiling mode the thresholds are inclusive so that a value already on a step,
                // such as 2.5, keeps its own value.
                if (f <= 1)
                    nf = 1;
                else if (f <= 1.5)
                    nf = 1.5;
                else if (f <= 2)
                {
                    nf = 2;
                }
                else if (f <= 2.5)
                    nf = 2.5;
                else if (f <= 5)
                    nf = 5;
                else
                    nf = 10;
            }

            // Scales the chosen mantissa back by the same power of ten, e.g. nf 5 with exp 2 gives
            // 500.
            return nf * Math.Pow(10, exp);
        }

        /// <summary>
        /// Converts a value to a string using a formatting mask and the current UI culture.
        /// </summary>
        /// <param name="value">value</param>
        /// <param name="format">formatting mask</param>
        /// <returns>string</returns>
        public static string ConvertToString(double value, string format)
        {
            return ApplyFormat(value, format, System.Globalization.CultureInfo.CurrentUICulture);
        }

        /// <summary>
        /// Formats with the mask when the value is IFormattable; if the mask is rejected, it
        /// retries by formatting the value as a long. If the value cannot be cast to long, the mask
        /// text itself is returned.
        /// </summary>
        private static string ApplyFormat(object value, string format, IFormatProvider formatProvider)
        {
            object normalizedValue = value;

            try
            {
                if (value is IFormattable stringFormatable)
                {
                    return stringFormatable.ToString(format, formatProvider);
                }
                else if (format == null)
                {
                    // value is not IFormattable and format is null
                    return Convert.ToString(value, formatProvider);
                }
            }
            catch (FormatException)
            {
                // A null value here marks that the mask failed on the original value and the long
                // conversion should be tried.
                normalizedValue = null;
            }

            try
            {
                if (normalizedValue == null)
                {
                    // Truncates toward zero before formatting, e.g. 12.7 is formatted as 12. An
                    // OverflowException from out-of-range values is not caught here.
                    normalizedValue = Convert.ToInt64(value);
                }
            }
            catch (InvalidCastException)
            {
                // die gracefully
                return format;
            }

            // A null format gives "{0:}", which formats with default settings.
            return string.Format(formatProvider, "{0:" + format + "}", normalizedValue);
        }

        public static PenEx CreatePen(IDrawingCanvas canvas, LineStyle lineStyle)
        {
            return canvas.CreatePen(lineStyle.LineColor, lineStyle.LineWidth.ToTwips());
        }

        public static BrushEx CreateBrush(IDrawingCanvas canvas, FillStyle fillStyle, RectangleF boundRect)
        {
            // A gradient over a zero-width or zero-height rectangle has no extent, so a solid fill
            // with the start color is used instead.
            if (boundRect.Width == 0 || boundRect.Height == 0)
            {
                return canvas.CreateSolidBrush(fillStyle.FillColor);
            }
            BlendEx blend = null;
            // The center gradients use a 0-1-0 blend so the end color peaks at the middle and the
            // start color is at both edges.
            if (fillStyle.GradientStyle == GradientType.HorizontalCenter || fillStyle.GradientStyle == GradientType.VerticalCenter)
            {
                blend = new BlendEx();
                blend.Positions = new float[] { 0, 0.5f, 1 };
                blend.Factors = new float[] { 0, 1, 0 };
            }
            BrushEx brush;
            switch (fillStyle.GradientStyle)
            {
                case GradientType.None:
                    brush = canvas.CreateSolidBrush(fillStyle.FillColor);
                    break;
                case GradientType.LeftRight:
                    brush = canvas.CreateLinearGradientBrush(new PointF(boundRect.Left, boundRect.Top),
                            new PointF(boundRect.Right, boundRect.Top),
                            fillStyle.FillColor, fillStyle.GradientEndColor, null);
                    break;
                case GradientType.VerticalCenter:
                    // VerticalCenter runs left to right like LeftRight, and HorizontalCenter runs
                    // top to bottom like TopBottom; only the blend differs.
                    brush = canvas.CreateLinearGradientBrush(new PointF(boundRect.Left, boundRect.Top),
                            new PointF(boundRect.Right, boundRect.Top),
                            fillStyle.FillColor, fillStyle.GradientEndColor, blend);
                    break;
                case GradientType.TopBottom:
                    brush = canvas.CreateLinearGradientBrush(new PointF(boundRect.Left, boundRect.Top),
                        new PointF(boundRect.Left, boundRect.Bottom),
                        fillStyle.FillColor, fillStyle.GradientEndColor, null);
                    break;
                case GradientType.HorizontalCenter:
                    brush = canvas.CreateLinearGradientBrush(new PointF(boundRect.Left, boundRect.Top),
                        new PointF(boundRect.Left, boundRect.Bottom),
                        fillStyle.FillColor, fillStyle.GradientEndColor, blend);
                    break;
                case GradientType.DiagonalLeft:
                    brush = canvas.CreateLinearGradientBrush(new PointF(boundRect.Left, boundRect.Top),
                        new PointF(boundRect.Right, boundRect.Bottom),
                        fillStyle.FillColor, fillStyle.GradientEndColor, null);
                    break;
                case GradientType.DiagonalRight:
                    brush = canvas.CreateLinearGradientBrush(new PointF(boundRect.Right, boundRect.Top),
                        new PointF(boundRect.Left, boundRect.Bottom),
                        fillStyle.FillColor, fillStyle.GradientEndColor, null);
                    break;
                case GradientType.Center:
                    // ellipse circumscribed around the diamond should be used instead of the ellipse inscribed into diamond
                    // Therefore the bounding box width and height are scaled by sqrt(2) while the gradient center stays at the bounding box center
                    var enlargeCoef = (float)(Math.Sqrt(2) - 1) / 2;
                    var enlargedBox = RectangleF.Inflate(boundRect, boundRect.Width * enlargeCoef, boundRect.Height * enlargeCoef);
                    var center = new PointF(enlargedBox.X + enlargedBox.Width / 2, enlargedBox.Y + enlargedBox.Height / 2);
                    // Math.Abs keeps the radii positive if the rectangle has negative width or
                    // height.
                    brush = canvas.CreateRadialGradientBrush(center,
                        Math.Abs(enlargedBox.Width / 2),
                        Math.Abs(enlargedBox.Height / 2),
                        fillStyle.FillColor, fillStyle.GradientEndColor);
                    break;
                default:
                    brush = canvas.CreateSolidBrush(fillStyle.FillColor);
                    break;
            }

            return brush;
        }

        public static FontInfo CreateFontInfo(TextStyle textStyle)
        {
            FontStyle fontStyle = FontStyle.Normal;
            // Each flag is tested on its own, so bold italic with underline and strikeout maps to
            // italic, bold, and both decorations combined.
            if ((textStyle.FontStyle & FontStyleEx.Italic) == FontStyleEx.Italic)
            {
                fontStyle = FontStyle.Italic;
            }

            FontWeight fontWeight = FontWeight.Normal;
            if ((textStyle.FontStyle & FontStyleEx.Bold) == FontStyleEx.Bold)
            {
                fontWeight = FontWeight.Bold;
            }

            FontDecoration fontDecoration = FontDecoration.None;
            if ((textStyle.FontStyle & FontStyleEx.Strikeout) == FontStyleEx.Strikeout)
            {
                fontDecoration |= FontDecoration.Linethrough;
            }

            if ((textStyle.FontStyle & FontStyleEx.Underline) == FontStyleEx.Underline)
            {
                fontDecoration |= FontDecoration.Underline;
            }

            // Font size is converted to points, the unit FontInfo takes here.
            return new FontInfo(textStyle.FontFamily, textStyle.FontSize.ToPoints(), fontStyle, fontWeight, fontDecoration);
        }

        /// <summary>
        /// Checks whether or not a report item has delayed content, i.e. it references page numbers or report stats
        /// </summary>
        /// <param name="reportItem">The report item to check</param>
        /// <returns>true if report item has delayed content</returns>
        public static bool HasDelayedContent(this PageReportModel.ReportItem reportItem) => HasDelayedStyle(reportItem) || HasDelayedVisibility(reportItem) || HasDelayedValue(reportItem);

        /// <summary>
        /// Checks whether or not a report item has delayed style property, i.e. it references page numbers or report stats
        /// </summary>
        /// <param name="reportItem">The report item to check</param>
        /// <returns>true if report item has delayed style property expression</returns>
        public static bool HasDelayedStyle(this PageReportModel.ReportItem reportItem)
            => reportItem?.Style?.GetExpressions()?.Any(e => e.IsDelayedContentExpression()) ?? false;

        /// <summary>
        /// Checks whether or not a report item has delayed value property, i.e. it references page numbers or report stats
        /// </summary>
        /// <param name="reportItem">The report item to check</param>
        /// <returns>true if report item has delayed value property expression</returns>
        public static bool HasDelayedValue(this PageReportModel.ReportItem reportItem)
        {
            // Only text boxes, check boxes and images have a value expression checked; every other
            // item type, including null, reports false.
            switch (reportItem)
            {
                case PageReportModel.TextBox txt:
                    return txt?.Value?.IsDelayedContentExpression() ?? false;
                case PageReportModel.CheckBox chk:
                    return chk?.Value?.IsDelayedContentExpression() ?? false;
                case PageReportModel.Image img:
                    return img?.Value?.IsDelayedContentExpression() ?? false;
            }

            return false;
        }

        /// <summary>
        /// Checks whether or not a report item has delayed visibility property, i.e. it references page numbers or report stats
        /// </summary>
        /// <param name="reportItem">The report item to check</param>
        /// <returns>true if report item has delayed visibility property expression</returns>
        public static bool HasDelayedVisibility(this PageReportModel.ReportItem reportItem) => reportItem?.Visibility?.Hidden?.IsDelayedContentExpression() ?? false;

        /// <summary>
        /// Check if an item is capable for showing delayed content, i.e. TextBox, CheckBox, Image or custom report item
        /// </summary>
        /// <param name="item">The item to check</param>
        /// <returns>true if item is capable for rendering delayed content</returns>
        public static bool IsAllowedDelayedContent(object item)
        {
            // Custom report items are allowed to show delayed content even though HasDelayedValue
            // never reports a delayed value for them.
            switch (item)
            {
                case PageReportModel.TextBox textBox:
                case PageReportModel.CheckBox checkBox:
                case PageReportModel.Image image:
                case PageReportModel.CustomReportItem custom:
                    return true;
            }

            return false;
        }
    }
}
