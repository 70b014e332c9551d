/*
 * Draws a data bar: a filled rectangle that runs from a zero baseline to the value's position
 * within a min-to-max range. DrawDataBar reads its positional arguments, ScaleSize works out the
 * bar's size in pixels at 96 per inch, and DefinePoints turns the value and the baseline into
 * pixel offsets along that width. The rectangle is then drawn in twips by multiplying pixels by
 * 15. Unreadable numbers become 0 and unreadable colours fall back. A wrong argument count, max <=
 * min or an empty size draws nothing.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    /// <summary>
    /// Helper drawing functions for DataBar items
    /// </summary>
    internal static class DataBarRenderer
    {
        /// <summary>
        /// args holds value, min, max, zero and fill colour at indexes 0 to 4. Length 6 adds a
        /// negative colour at 5, length 7 adds width and height at 5 and 6, and length 8 adds both,
        /// with the negative colour at 7.
        /// </summary>
        internal static void DrawDataBar(RectangleF area, IDrawingCanvas canvas, object[] args)
        {
            if (args == null)
                return;

            if (args.Length < 5 || args.Length > 8)
                return;

            float value = ConvertToFloat(args[0]);
            float min = ConvertToFloat(args[1]);
            float max = ConvertToFloat(args[2]);
            float zero = ConvertToFloat(args[3]);

            // This guards the division by max - min in DefinePoints.
            if (max <= min)
                return;

            // Clamps the baseline into [min, max], so the bar starts inside the area.
            zero = Math.Min(zero, max);
            zero = Math.Max(zero, min);

            Color fillColor = Color.Green;
            if (ContainsColor(args[4]))
                fillColor = ColorExtension.ToColor(args[4].ToString());

            SizeF imageSize = ScaleSize(area.Width, area.Height, args);
            if (imageSize.IsEmpty)
                return;

            // The negative colour applies only below the clamped baseline, and only when it parses
            // to a non-empty colour; otherwise the fill colour stays.
            if (value < zero)
            {
                var negativeColor = GetNegativeColor(args);
                if (!negativeColor.IsEmpty)
                    fillColor = negativeColor;
            }

            int width = (int)imageSize.Width;
            int height = (int)imageSize.Height;

            DefinePoints(value, min, max, zero, width, out var startPoint, out var endPoint);

            // Pixel offsets times 15 give twips (1440 per inch / 96). Math.Min and Math.Abs let a
            // bar run left of the baseline, and the bar uses the full scaled height from area.Top.
            using (var brush = canvas.CreateSolidBrush(fillColor))
                canvas.FillRectangle(brush,
                    new RectangleF(
                        area.Left + Math.Min(startPoint, endPoint) * 15,
                            area.Top, Math.Abs(startPoint - endPoint) * 15, height * 15));
        }

        private static Color GetNegativeColor(object[] arguments)
        {
            object colObj;

            switch (arguments.Length)
            {
                case 6:
                    colObj = arguments[5];
                    break;
                case 8:
                    colObj = arguments[7];
                    break;
                default:
                    colObj = null;
                    break;
            }

            return ContainsColor(colObj) ? ColorExtension.ToColor(colObj.ToString()) : Color.Empty;
        }

        /// <summary>
        /// With more than six arguments, the width and height strings at 5 and 6 are converted to
        /// inches times 96; a null or invalid one gives an empty size. Otherwise the area's own
        /// size is read as twips: width 1440 / 20 = 72 points = 1 inch = 96 pixels, which is drawn
        /// back as 96 * 15 = 1440.
        /// </summary>
        private static SizeF ScaleSize(float imageWidth, float imageHeight, object[] arguments)
        {
            SizeF resultScaling = new SizeF(0f, 0f);

            if (arguments.Length > 6)
            {
                if (arguments[5] == null || arguments[6] == null)
                    return resultScaling;

                GrapeCity.QuaveRen.PageReportModel.Length width =
                    new GrapeCity.QuaveRen.PageReportModel.Length(arguments[5].ToString());
                GrapeCity.QuaveRen.PageReportModel.Length height =
                    new GrapeCity.QuaveRen.PageReportModel.Length(arguments[6].ToString());
                if (!width.IsValid || !height.IsValid)
                    return resultScaling;

                return new SizeF(
                    width.ToInches() * 96f,
                    height.ToInches() * 96f);
            }

            // Scaling mode is 'Fit'
            if (!(imageWidth > 0) || !(imageHeight > 0))
                return resultScaling;

            GrapeCity.QuaveRen.PageReportModel.Length heightINCH =
                new GrapeCity.QuaveRen.PageReportModel.Length(imageHeight / 20f,
                    GrapeCity.QuaveRen.PageReportModel.Length.Unit.Points);
            GrapeCity.QuaveRen.PageReportModel.Length widthINCH =
                new GrapeCity.QuaveRen.PageReportModel.Length(imageWidth / 20f,
                    GrapeCity.QuaveRen.PageReportModel.Length.Unit.Points);
            return new SizeF(
                widthINCH.ToInches() * 96f,
                heightINCH.ToInches() * 96f);
        }

        /// <summary>
        /// Example: min -10, max 10, zero 0, value 5 and width 100 give full 20, cur 15, start 50
        /// and end 75. Value -5 gives end 25, so the bar spans 25 to 50. Values above max or below
        /// min are clamped to the ends.
        /// </summary>
        public static void DefinePoints(float value, float min, float max, float zero, float width, out float startPoint, out float endPoint)
        {
            float full = max - min;

            float cur = Math.Min(value, max) - min;
            cur = cur < 0 ? 0 : cur;
            float proportionPart = cur / full;

            float zer = (zero - min) / full;

            startPoint = zer * width;
            endPoint = proportionPart * width;
        }

        /// <summary>
        /// Null, or a value that Convert.ToSingle rejects with FormatException or
        /// InvalidCastException, reads as 0.
        /// </summary>
        private static float ConvertToFloat(object value)
        {
            if (value == null)
                return 0f;

            try
            {
                return Convert.ToSingle(value);
            }
            catch (FormatException)
            {
                return 0f;
            }
            catch (InvalidCastException)
            {
                return 0f;
            }
        }

        /// <summary>
        /// Returns true only when the value's string parses to a non-empty colour without an
        /// ArgumentException.
        /// </summary>
        private static bool ContainsColor(object color)
        {
            if (color == null)
                return false;

            string colorValue = color.ToString();
            if (string.IsNullOrEmpty(colorValue))
                return false;

            try
            {
                return ColorExtension.ToColor(colorValue) != Color.Empty;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }
    }
}
