/*
 * Draws a horizontal data bar, and optionally a thinner progress bar centred over it, into a
 * rectangle on a drawing canvas, using an argument array of 5, 7 or 9 entries. DrawDataBar checks
 * the range and colour. It then uses GetBarSize and GetNumericArgument to read the size and
 * numeric values, whose positions depend on the array length and the progress flag. It clamps
 * those values into the range and maps them to a horizontal extent with CalculateBarExtent. A
 * zero-length extent is drawn as a small triangular marker instead of a rectangle. Many missing or
 * malformed inputs make it return without drawing or fall back to a default.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Runtime.CompilerServices;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal static class DataBarRenderer2
    {
        /// <summary>
        /// Layout: [0] min, [1] max, [2] bar colour. With 9 entries, or 7 without a progress bar,
        /// [3] and [4] are width and height length strings and [5] and [6] are bar start and
        /// length. With 5 entries, or 7 with a progress bar, the size comes from the area and [3]
        /// and [4] are start and length. Progress colour and value are at [7] and [8] for 9
        /// entries, or [5] and [6] for 7 with a progress bar.
        /// </summary>
        internal static void DrawDataBar(RectangleF area, IDrawingCanvas canvas, bool hasProgressBar, object[] args)
        {
            if (args == null)
            {
                return;
            }

            if (args.Length != 5 && args.Length != 7 && args.Length != 9)
            {
                return;
            }

            float min = ToSingle(args[0]);

            float max = ToSingle(args[1]);

            // Requiring max above min keeps the range positive, and CalculateBarExtent divides by
            // that range.
            if (max <= min)
            {
                return;
            }

            var color = Color.Green;

            if (IsColorSpecified(args[2]))
            {
                color = args[2].ToString().ToColor();
            }

            // These two entries are required in every layout, whether they hold size strings or
            // start and length.
            if (args[3] == null || args[4] == null)
            {
                return;
            }

            var size = GetBarSize(hasProgressBar, args, area.Width, area.Height);

            if (size.IsEmpty)
            {
                return;
            }

            var barMin = GetNumericArgument(hasProgressBar, args, 5, 3);

            // Clamp the start into [min, max]: with min 0 and max 100, a start of -10 becomes 0
            // and a start of 150 becomes 100.
            barMin = Math.Max(min, barMin);

            barMin = Math.Min(barMin, max);

            var barLength = GetNumericArgument(hasProgressBar, args, 6, 4);

            // Clamp the end point into the range while keeping negative lengths: with min 0 and
            // max 100, start 80 with length 50 becomes length 20, and start 10 with length -30
            // becomes length -10.
            if (barMin + barLength < min)
            {
                barLength = min - barMin;
            }

            if (barMin + barLength > max)
            {
                barLength = max - barMin;
            }

            var barWidth = (int)size.Width;

            var barHeight = (int)size.Height;

            // The bar fills the middle half of the height: it starts a quarter down and is half
            // the height tall, so a height of 40 gives a band from 10 to 30.
            var arrowLength = barHeight * 0.5f;

            var arrowHeight = barHeight * 0.25f;

            CalculateBarExtent(barMin, barLength, min, max, barWidth, out var start, out var length);

            using (var barBrush = canvas.CreateSolidBrush(color))
            {
                // A zero extent draws a right-pointing triangle a quarter of the height wide, with
                // its tip at mid-height, so a zero value still shows.
                if (length != 0)
                {
                    canvas.FillRectangle(
                        barBrush,
                        new RectangleF(
                            area.Left + start,
                            area.Top + arrowHeight,
                            length,
                            arrowLength));
                }
                else
                {
                    canvas.FillPolygon(barBrush, new[]
                    {
                        new PointF(area.Left + start + arrowHeight, area.Top + arrowLength),
                        new PointF(area.Left + start, area.Top + arrowHeight),
                        new PointF(area.Left + start, area.Top + arrowLength + arrowHeight)
                    });
                }
            }

            if (hasProgressBar)
            {
                var progressColor = Color.Red;

                var progressColorValue = GetOptionalArgument(true, args, 7, 5);

                if (IsColorSpecified(progressColorValue))
                {
                    progressColor = progressColorValue.ToString().ToColor();
                }

                var progressValue = ToSingle(GetOptionalArgument(true, args, 8, 6));

                // Same end-point clamp as the bar, applied from the already clamped bar start.
                if (barMin + progressValue > max)
                {
                    progressValue = max - barMin;
                }

                if (barMin + progressValue < min)
                {
                    progressValue = min - barMin;
                }

                // The progress band runs from an eighth above mid-height for a quarter of the
                // height; a height of 40 gives 15 to 25, centred inside the data bar.
                var progressHeight = barHeight * 0.125f;

                CalculateBarExtent(barMin, progressValue, min, max, barWidth, out var progressStart, out var progressLength);

                using (var brush = canvas.CreateSolidBrush(progressColor))
                {
                    if (progressLength != 0)
                    {
                        canvas.FillRectangle(
                            brush,
                            new RectangleF(
                            area.Left + progressStart,
                            area.Top + arrowLength - progressHeight,
                            progressLength,
                            arrowHeight));
                    }
                    else
                    {
                        canvas.FillPolygon(brush, new[]
                        {
                            new PointF(area.Left + progressStart + progressHeight, area.Top + arrowLength),
                            new PointF(area.Left + progressStart, area.Top + arrowLength - progressHeight),
                            new PointF(area.Left + progressStart, area.Top + arrowLength + progressHeight)
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Returns the full-form entry for 9 arguments and the simple-form entry for 7 with a
        /// progress bar. Otherwise it returns null, which the caller turns into the red default and
        /// a progress value of 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static object GetOptionalArgument(bool hasProgressBar, object[] arguments, int fullFormIndex, int simpleFormIndex)
        {
            if (arguments.Length == 9)
            {
                return arguments[fullFormIndex];
            }

            if (arguments.Length == 7 && hasProgressBar)
            {
                return arguments[simpleFormIndex];
            }

            return null;
        }

        /// <summary>
        /// Uses the full-form index when the array also carries explicit size strings (9 entries,
        /// or 7 without a progress bar), and the simple-form index otherwise; with 5 entries,
        /// indices 5 and 6 fall back to 3 and 4.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static float GetNumericArgument(bool hasProgressBar, object[] arguments, int fullFormIndex, int simpleFormIndex)
        {
            var length = arguments.Length;

            var sizeString = length == 9 || (length == 7 && !hasProgressBar) ?
                arguments[fullFormIndex] :
                arguments[simpleFormIndex];

            return ToSingle(sizeString);
        }

        /// <summary>
        /// Explicit sizes are parsed as Length strings and converted to twips. Otherwise the area
        /// dimensions are divided by 20 and treated as points before converting to twips. Null,
        /// invalid or non-positive input returns an empty size, and the caller stops on that.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static SizeF GetBarSize(bool hasProgressBar, object[] arguments, float imageWidth, float imageHeight)
        {
            var size = new SizeF(0, 0);

            while (true)
            {
                var argumentsNumber = arguments.Length;
                switch (argumentsNumber)
                {
                case 9:
                case 7 when !hasProgressBar:
                    var widthValue = arguments[3];
                    var heightValue = arguments[4];

                    if (widthValue == null || heightValue == null)
                    {
                        return size;
                    }

                    var width = new Length(widthValue.ToString());
                    var height = new Length(heightValue.ToString());

                    if (!width.IsValid || !height.IsValid)
                    {
                        return size;
                    }

                    return new SizeF(width.ToTwips(), height.ToTwips());

                default:
                    if (imageWidth <= 0 || imageHeight <= 0)
                    {
                        return size;
                    }

                    var heightOfBar = new Length(imageHeight / 20.0, Length.Unit.Points);
                    var widthOfBar = new Length(imageWidth / 20.0, Length.Unit.Points);
                    return new SizeF(widthOfBar.ToTwips(), heightOfBar.ToTwips());
                }
            }
        }

        /// <summary>
        /// Null, and values that raise invalid-cast or format errors, become 0; strings are parsed
        /// with the invariant culture, so "1.5" means one and a half in any locale.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static float ToSingle(object value)
        {
            if (value == null)
            {
                return 0;
            }

            try
            {
                return Convert.ToSingle(value, CultureInfo.InvariantCulture);
            }
            catch (InvalidCastException)
            {
                return 0;
            }
            catch (FormatException)
            {
                return 0;
            }
        }

        /// <summary>
        /// False for null, an empty string, a string that ToColor rejects with ArgumentException,
        /// or one that resolves to Color.Empty; the caller then keeps its default colour.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static bool IsColorSpecified(object color)
        {
            while (true)
            {
                if (color == null)
                {
                    return false;
                }

                var barColor = color.ToString();

                if (string.IsNullOrEmpty(barColor))
                {
                    return false;
                }

                try
                {
                    return barColor.ToColor() != Color.Empty;
                }
                catch (System.ArgumentException)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Maps a start and a signed length in [min, max] to a start offset and a positive width.
        /// Example: min 0, max 100, start 20, length 30 and width 200 give ratios 0.2 and 0.5, so
        /// the result is start 40 and width 60. Start 50 with length -20 gives start 60 and width
        /// 40.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static void CalculateBarExtent(
            float start, float length, float min, float max, int width, out float startPoint, out float barWidth)
        {
            while (true)
            {
                var range = max - min;

                var ratioStart = (start - min) / range;

                var ratioEnd = ratioStart + (length / range);

                startPoint = Math.Min(ratioStart, ratioEnd) * width;

                barWidth = Math.Abs(ratioStart - ratioEnd) * width;
                break;
            }
        }
    }
}
