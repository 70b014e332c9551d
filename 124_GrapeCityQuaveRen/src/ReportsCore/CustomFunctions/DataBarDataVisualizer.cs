/*
 * Draws a data bar: a filled rectangle whose horizontal extent runs from a zero point to the
 * value, both placed proportionally between a minimum and a maximum. RenderDataBar reads a
 * positional argument array. GetImageSize takes the bar size from optional explicit width and
 * height arguments or from the cell area. DefinePoints turns the numbers into start and end
 * offsets, and the rectangle is filled with either the positive or the negative colour.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.ReportsCore.CustomFunctions
{
    internal static class DataBarDataVisualizer
    {
        internal static void RenderDataBar(RectangleF area, GrapeCity.QuaveRen.Drawing.IDrawingCanvas canvas, object[] args)
        {
            if (args == null)
                return;
            // Expected layout is value, min, max, zero and colour. A sixth argument is a negative
            // colour. Seven arguments add an explicit width and height, and eight add width,
            // height and a negative colour.
            int iLength = args.Length;
            if ((iLength < 5) || (iLength > 8))
                return;
            float value = ConvertToFloat(args[0]);
            float min = ConvertToFloat(args[1]);
            float max = ConvertToFloat(args[2]);
            float zero = ConvertToFloat(args[3]);
            // Rejects an empty or inverted range, which also keeps DefinePoints from dividing by
            // zero.
            if (max <= min)
                return;
            // Clamps zero into [min, max] so the bar's origin stays within the drawn width.
            zero = Math.Min(zero, max);
            zero = Math.Max(zero, min);

            var fillColor = Color.Green;
            if (IsColorValid(args[4]))
                fillColor = args[4].ToString().ToColor();
            SizeF size = GetImageSize(area.Width, area.Height, args);
            if (size.IsEmpty)
                return;
            // The negative colour applies only when the value lies left of the clamped zero point
            // and a valid colour was supplied.
            if (value < zero)
            {
                Color fillColor2 = GetNegativeColor(args);
                if (!fillColor2.IsEmpty)
                    fillColor = fillColor2;
            }
            int imageWidth = (int)size.Width;
            int height = (int)size.Height;
            DefinePoints(value, min, max, zero, imageWidth, out var fromValue, out var toValue);
            // The bar starts at the smaller of the two offsets, so a value below zero grows
            // leftward from the zero point. Offsets and height are multiplied by 15 when placed in
            // the area.
            using (var brush = canvas.CreateSolidBrush(fillColor))
            canvas.FillRectangle(brush,
                new RectangleF(area.Left + Math.Min(fromValue, toValue) * 15, area.Top, Math.Abs(fromValue - toValue) * 15, height * 15));
        }

        private static Color GetNegativeColor(object[] arguments)
        {
            // A negative colour exists only at position 5 with six arguments or position 7 with
            // eight; five or seven arguments give Color.Empty, so the positive colour is kept.
            object obj = arguments.Length == 6 ? arguments[5] : (arguments.Length == 8 ? arguments[7] : (object)null);
            return IsColorValid(obj) ? obj.ToString().ToColor() : Color.Empty;
        }

        private static SizeF GetImageSize(float imageWidth, float imageHeight, object[] arguments)
        {
            SizeF ret = new SizeF(0, 0);
            // With seven or eight arguments, positions 5 and 6 are length strings. A null or
            // invalid one yields an empty size, which RenderDataBar treats as nothing to draw.
            if (arguments.Length > 6)
            {
                if (arguments[5] == null || arguments[6] == null)
                    return ret;
                Length imageWidthLength = new Length(arguments[5].ToString());
                Length imageHeightLength = new Length(arguments[6].ToString());
                if (!imageWidthLength.IsValid || !imageHeightLength.IsValid)
                    return ret;
                return new SizeF(imageWidthLength.ToInches() * 96, imageHeightLength.ToInches() * 96);
            }

            if (imageWidth <= 0 || imageHeight <= 0)
                return ret;

            // Otherwise the area's dimensions divided by 20 are taken as points, converted to
            // inches and multiplied by 96.
            var height = new Length(imageHeight / 20f, Length.Unit.Point);
            var width = new Length(imageWidth / 20f, Length.Unit.Point);
            return new SizeF(width.ToInches() * 96, height.ToInches() * 96);
        }

        /// <summary>
        /// Example: min -50, max 50, zero 0, value -25, width 100. diff is 100 and currentValue is
        /// 25, so barValue 0.25 gives endPoint 25; zeroValue 0.5 gives startPoint 50, so the bar
        /// covers 25 to 50. Values above max are cut to max and values below min to min.
        /// </summary>
        public static void DefinePoints(float value, float min, float max, float zero, float width, out float startPoint, out float endPoint)
        {
            float diff = max - min;
            float currentValue = Math.Min(value, max) - min;
            if (currentValue < 0) currentValue = 0;
            float barValue = currentValue / diff;
            float zeroValue = (zero - min) / diff;
            startPoint = zeroValue * width;
            endPoint = barValue * width;
        }

        /// <summary>
        /// Null or non-numeric arguments count as 0.
        /// </summary>
        private static float ConvertToFloat(object value)
        {
            if (value == null)
                return 0;
            try
            {
                return Convert.ToSingle(value);
            }
            catch (FormatException)
            {
                return 0;
            }
            catch (InvalidCastException)
            {
                return 0;
            }
        }

        private static bool IsColorValid(object color)
        {
            if (color == null) return false;
            string colorStr = color.ToString();
            if (string.IsNullOrEmpty(colorStr)) return false;

            try
            {
                return colorStr.ToColor() != Color.Empty;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }
    }
}
