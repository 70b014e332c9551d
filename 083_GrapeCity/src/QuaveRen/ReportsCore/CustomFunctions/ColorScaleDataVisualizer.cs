/*
 * Maps a numeric value to an HTML color string on a two- or three-stop color scale, and draws a
 * data bar as a PNG image. For the color scale, the public entry points pack the stops into a
 * value array and a parsed color array; one interpolation routine then finds the segment that
 * contains the value and blends its two neighbouring colors linearly. DataBarDataVisualizer keeps
 * its raw argument array for serialization. When asked for an image, it decodes value, range,
 * baseline, colors and optional size from that array, computes the bar's horizontal extent and
 * fills it on a new bitmap.
 */
using System;
using System.Drawing;
using System.IO;
using GrapeCity.QuaveRen.Extensibility;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.QuaveRen.Extensibility.Drawing;
using GrapeCity.QuaveRen.Layout;
using Newtonsoft.Json;

namespace GrapeCity.QuaveRen.ReportsCore.CustomFunctions
{
    /// <summary>
    /// A helper class that contains logic to visualize data as color scale
    /// </summary>
    internal static class ColorScaleDataVisualizer
    {
        /// <summary>
        /// Stops must be ascending (min ≤ mid ≤ max) or the result is transparent; empty color
        /// strings fall back to Silver, Gainsboro and WhiteSmoke.
        /// </summary>
        public static string GetColorScale3(double value, double minValue, double midValue, double maxValue, string minColor, string midColor,
           string maxColor)
        {
            var values = new[] { minValue, midValue, maxValue };
            var colors = ConvertToColor(minColor, midColor, maxColor);
            return GetColor(value, values, colors);
        }

        public static string GetColorScale2(double value, double minValue, double maxValue, string minColor, string maxColor)
        {
            var values = new[] { minValue, maxValue };
            var colors = ConvertToColor(minColor, maxColor);
            return GetColor(value, values, colors);
        }

        /// <summary>
        /// The default palette is chosen by argument count: three colors use the three-stop
        /// defaults and any other count uses the two-stop ones. Each entry that is empty or fails
        /// to parse takes the default at the same position.
        /// </summary>
        private static Color[] ConvertToColor(params string[] colors)
        {
            var result = new Color[colors.Length];
            var defaultColors = colors.Length == 3 ? ColorScale3DefaultColors : ColorScale2DefaultColors;
            for (int index = 0; index < colors.Length; index++)
            {
                result[index] = GetColor(colors[index], defaultColors[index]);
            }

            return result;
        }

        private static Color GetColor(string color, Color defaultColor)
        {
            try
            {
                return string.IsNullOrEmpty(color) ? defaultColor : Utils.ColorFromString(color);
            }
            catch (ArgumentException)
            {
                return defaultColor;
            }
        }

        /// <summary>
        /// Returns the HTML string for Color.Transparent when the arrays are empty or differ in
        /// length, when the stops are not ascending, or when the value lies outside the first and
        /// last stops.
        /// </summary>
        private static string GetColor(double value, double[] values, Color[] colors)
        {
            var lengthOfValues = values.Length;

            if (values.Length == 0 || colors.Length != values.Length)
            {
                return ColorTranslator.ToHtml(Color.Transparent);
            }

            for (int index = 1; index < values.Length; index++)
            {
                if (values[index] < values[index - 1])
                {
                    return ColorTranslator.ToHtml(Color.Transparent);
                }
            }

            if (value < values[0])
            {
                return ColorTranslator.ToHtml(Color.Transparent);
            }

            if (value > values[lengthOfValues - 1])
            {
                return ColorTranslator.ToHtml(Color.Transparent);
            }

            // Array.BinarySearch relies on the ascending order checked above. A non-negative
            // result means the value equals a stop, and that stop's color is used as is. Otherwise
            // the bitwise complement is the index of the first larger stop, which the range checks
            // keep between 1 and Length - 1, so index - 1 is also valid.
            int countOfColors = Array.BinarySearch(values, value);

            if (countOfColors >= 0)
                return ColorTranslator.ToHtml(colors[countOfColors]);

            countOfColors = ~countOfColors;
            double maxValue = values[countOfColors];
            double minValue = values[countOfColors - 1];
            Color maxColor = colors[countOfColors];
            Color minColor = colors[countOfColors - 1];
            // Worked example with the default three-stop colors and stops {0, 50, 100}: value 25
            // gives complement index 1, segment 0..50 and percent 0.5, so red is 192 + (220 - 192)
            // * 0.5 = 206, and green and blue come out the same way. The equality guard keeps the
            // division from running with a zero divisor.
            double percent = (maxValue == minValue) ? 0.0 : (value - minValue) / (maxValue - minValue);

            // Each channel is blended linearly and truncated by the int cast; percent lies
            // strictly between 0 and 1 here, so each result stays between the two endpoint channel
            // values.
            int alpha = (int)(minColor.A + ((maxColor.A - minColor.A) * percent));
            int red = (int)(minColor.R + ((maxColor.R - minColor.R) * percent));
            int green = (int)(minColor.G + ((maxColor.G - minColor.G) * percent));
            int blue = (int)(minColor.B + ((maxColor.B - minColor.B) * percent));

            return ColorTranslator.ToHtml(Color.FromArgb(alpha, red, green, blue));
        }

        private static readonly Color[] ColorScale2DefaultColors = { Color.Silver, Color.WhiteSmoke };
        private static readonly Color[] ColorScale3DefaultColors = { Color.Silver, Color.Gainsboro, Color.WhiteSmoke };
    }

    /// <summary>
    /// A helper class that contains logic to create databar
    /// </summary>
    [Serializable]
    [Persistence.TypeDefinitionRequired]
    internal class DataBarDataVisualizer : ImageVisualizerBase
    {
        /// <summary>
        /// Raw data bar arguments as received; GetImage decodes them on every call, and the Data
        /// property returns this same array.
        /// </summary>
        private readonly object[] _data;

        /// <summary>
        /// Create an instance of <see cref="DataBarDataVisualizer"/>
        /// </summary>
        /// <param name="data">Array of databar properties</param>
        [JsonConstructor]
        public DataBarDataVisualizer(object[] data)
        {
            _data = data;
        }

        /// <summary>
        /// Gets the array of databar properties.
        /// </summary>
        [JsonProperty]
        public object[] Data => _data;

        /// <summary>
        /// Creates a hashcode of current data visualizer state
        /// Performance critical
        /// </summary>
        /// <param name="width">Image width in pixels</param>
        /// <param name="height">Image height in pixels</param>
        /// <returns>Hashcode</returns>
        public string GetImageHash(float width, float height)
        {
            // The key is built from the data alone, with an empty name and no image size, for
            // example "|50|0|100|0|Red" for five arguments.
            return DataVisualizerUtility.GetHash("", _data);
        }

        /// <summary>
        /// Create the image of data bar with current state.
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public byte[] GetImage(float width, float height)
        {
            return EvalDataBar(width, height, _data);
        }

        /// <summary>
        /// Argument layout: 0 value, 1 min, 2 max, 3 zero baseline, 4 bar color. With 6 items, 5 is
        /// the negative color; with 7, 5 and 6 are width and height strings; with 8, 7 is the
        /// negative color as well. Any other count, or a max that is not above min, returns null.
        /// </summary>
        internal static byte[] EvalDataBar(float width, float height, params object[] args)
        {
            if (args == null)
            {
                return null;
            }

            var argsLength = args.Length;
            if (argsLength < 5 || argsLength > 8)
            {
                return null;
            }

            // Null entries and those that fail with FormatException or InvalidCastException become
            // 0 instead of failing the call.
            var value = ConvertToFloat(args[0]);
            var min = ConvertToFloat(args[1]);
            var max = ConvertToFloat(args[2]);
            var zero = ConvertToFloat(args[3]);

            if (max <= min)
            {
                return null;
            }

            // limit zero range from min to max values 
            zero = Math.Min(zero, max);
            zero = Math.Max(zero, min);

            var color = Color.Green;
            if (IsColorValid(args[4]))
            {
                color = Utils.ColorFromString(args[4].ToString());
            }

            // GetImageSize gives a zero size when explicit dimensions are null or invalid, or when
            // no positive item size is given; an empty size makes this method return null.
            var imageSize = GetImageSize(width, height, args);
            if (imageSize.IsEmpty)
            {
                return null;
            }

            // The negative color applies only when the value lies below the clamped baseline and a
            // valid negative color was supplied; Color.Empty from GetNegativeColor keeps the main
            // color.
            if (value < zero)
            {
                Color? negativeColor = GetNegativeColor(args);
                if (!negativeColor.Value.IsEmpty)
                {
                    color = negativeColor.Value;
                }
            }

            var imageWidth = (int)imageSize.Width;
            var imageHeight = (int)imageSize.Height;
            var bitMap = new Bitmap(imageWidth, imageHeight);
            bitMap.SetResolution(96, 96);
            bitMap.MakeTransparent(bitMap.GetPixel(1, 1));

            using (var g = Graphics.FromImage(bitMap))
            {
                // For values below the baseline the end point lies left of the start, so the
                // rectangle is drawn from the smaller x with the absolute width, across the full
                // image height.
                DefinePoints(value, min, max, zero, imageWidth, out var startPointF, out var endPointF);
                using (Brush bitmapBrush = new SolidBrush(color))
                {
                    g.FillRectangle(bitmapBrush, Math.Min(startPointF, endPointF), 0, Math.Abs(startPointF - endPointF), imageHeight);
                }
            }

            using (var ms = new MemoryStream())
            {
                bitMap.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Where the negative color sits depends on the layout: index 7 with eight arguments, index
        /// 5 with six, and none with five or seven. Invalid or missing values yield Color.Empty,
        /// not null.
        /// </summary>
        private static Color? GetNegativeColor(object[] arguments)
        {
            object color;
            switch (arguments.Length)
            {
                case 8:
                    color = arguments[7];
                    break;
                case 6:
                    color = arguments[5];
                    break;
                default:
                    color = null;
                    break;
            }

            if (IsColorValid(color))
            {
                return Utils.ColorFromString(color.ToString());
            }

            return Color.Empty;
        }

        /// <summary>
        /// Explicit width and height in arguments 5 and 6 take priority and are parsed as Length
        /// strings; otherwise the item size is divided by 20 and treated as points. Both paths turn
        /// inches into pixels at 96 per inch, so an item width of 1440 becomes 72 points, one inch,
        /// 96 pixels.
        /// </summary>
        private static SizeFEx GetImageSize(float imageWidth, float imageHeight, object[] arguments)
        {
            var image = new SizeFEx(0, 0);
            if (arguments.Length > 6)
            {
                if (arguments[5] == null || arguments[6] == null)
                {
                    return image;
                }

                var width = new Length(arguments[5].ToString());
                var height = new Length(arguments[6].ToString());

                if (!width.IsValid || !height.IsValid)
                {
                    return image;
                }

                return new SizeFEx(width.ToInches() * 96, height.ToInches() * 96);
            }

            if (imageWidth > 0 && imageHeight > 0)
            {
                var height = new Length(imageHeight / 20f, Length.Unit.Point);
                var width = new Length(imageWidth / 20f, Length.Unit.Point);
                return new SizeFEx(width.ToInches() * 96, height.ToInches() * 96);
            }

            return image;
        }

        /// <summary>
        /// Calculate bar coordinates
        /// </summary>
        /// <param name="value">Some input value</param>
        /// <param name="min">Minimal parameter value less than max</param>
        /// <param name="max">Maximum parameter value greater than min</param>
        /// <param name="zero">Minimal mapped value at the bar scale. Should be less or equal to the max. If zero == max then databar behaved like default</param>
        /// <param name="width">The databar width in pixels. Usable for 2 cases: 1) when we have parameters as pixels, 2) we can have parameters as procentage of databar width</param>
        /// <param name="startPoint">The coordinate of bar start in width</param>
        /// <param name="endPoint">The coordinate of bar end in width</param>
        public static void DefinePoints(float value, float min, float max, float zero, float width, out float startPoint, out float endPoint)
        {
            // Worked example: min 0, max 100, zero 50, value 20 and width 200 give end 0.2 * 200 =
            // 40 and start 0.5 * 200 = 100, so the bar spans 40 to 100, left of the baseline.
            // Values above max are cut to max and values below min to min. The caller ensures max
            // > min, so the divisor is never zero.
            float minMaxDifference = max - min;
            float revaluate = Math.Min(value, max) - min;
            if (revaluate < 0)
            {
                revaluate = 0;
            }

            float revaluateValue = revaluate / minMaxDifference;

            float revaluateZero = (zero - min) / minMaxDifference;

            startPoint = revaluateZero * width;
            endPoint = revaluateValue * width;
        }

        private static float ConvertToFloat(object value)
        {
            if (value == null)
            {
                return 0.0f;
            }

            try
            {
                return Convert.ToSingle(value);
            }
            catch (FormatException)
            {
                return 0.0f;
            }
            catch (InvalidCastException)
            {
                return 0.0f;
            }
        }
        /// <summary>
        /// A color counts as valid only when its string form is non-empty and Utils.ColorFromString
        /// accepts it without an ArgumentException.
        /// </summary>
        private static bool IsColorValid(object color)
        {
            if (color == null)
            {
                return false;
            }
            string itemColor = color.ToString();
            if (string.IsNullOrEmpty(itemColor))
            {
                return false;
            }

            try
            {
                Utils.ColorFromString(itemColor);
            }
            catch (ArgumentException)
            {
                return false;
            }

            return true;
        }
    }
}
