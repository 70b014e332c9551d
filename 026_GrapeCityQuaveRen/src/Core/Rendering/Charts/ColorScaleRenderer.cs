/*
 * Maps a numeric value onto a two- or three-stop colour scale and returns the blended colour as a
 * string from ColorExtension.ToRgbString. The public entry points build a value array and a
 * matching colour array, and GetColorsFromStrings turns each colour string into a Color with a
 * default for its position. GetColor then finds the two stops around the value and blends each
 * ARGB channel linearly between them. A value outside the first and last stop, or stops out of
 * order, yields Transparent instead of a clamped colour.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    /// <summary>
    /// Helper calculations for ColorScale items
    /// </summary>
    internal static class ColorScaleRenderer
    {
        /// <summary>
        /// These are fallbacks by stop position: index 0 is the min colour and the last index is
        /// the max colour.
        /// </summary>
        private static readonly Color[] DefaultColors = new[] { Color.Silver, Color.WhiteSmoke };
        private static readonly Color[] DefaultMidColors = new[] { Color.Silver, Color.Gainsboro, Color.WhiteSmoke };

        /// <summary>
        /// Stops must be passed as min &lt;= mid &lt;= max; otherwise GetColor returns Transparent
        /// for every value.
        /// </summary>
        public static string GetColorScale3(double value, double minValue, double midValue, double maxValue, string minColor, string midColor, string maxColor)
        {
            var values = new[] { minValue, midValue, maxValue };
            var colors = GetColorsFromStrings(minColor, midColor, maxColor);
            return GetColor(value, values, colors);
        }

        public static string GetColorScale2(double value, double minValue, double maxValue, string minColor, string maxColor)
        {
            var values = new[] { minValue, maxValue };
            var colors = GetColorsFromStrings(minColor, maxColor);
            return GetColor(value, values, colors);
        }

        /// <summary>
        /// Two or three strings are expected here. A count of three picks DefaultMidColors, any
        /// other count picks DefaultColors, and each string falls back to the default at its own
        /// index.
        /// </summary>
        private static Color[] GetColorsFromStrings(params string[] colors)
        {
            var result = new Color[colors.Length];
            Color[] defaultColors;

            switch (colors.Length)
            {
                case 3:
                    defaultColors = DefaultMidColors;
                    break;
                default:
                    defaultColors = DefaultColors;
                    break;
            }

            for (int i = 0; i < colors.Length; i++)
            {
                result[i] = ConvertToColor(colors[i], defaultColors[i]);
            }

            return result;
        }

        /// <summary>
        /// Falls back to defaultColor on a null or empty string, on an empty Color from ToColor, or
        /// when ToColor throws ArgumentException, so a bad colour string does not abort the scale.
        /// </summary>
        private static Color ConvertToColor(string color, Color defaultColor)
        {
            try
            {
                if (string.IsNullOrEmpty(color))
                    return defaultColor;

                var newColor = ColorExtension.ToColor(color);
                return newColor.IsEmpty ? defaultColor : newColor;
            }
            catch (ArgumentException)
            {
                return defaultColor;
            }
        }

        private static string GetColor(double value, double[] values, Color[] colors)
        {
            if (values.Length == 0)
                return ColorExtension.ToRgbString(Color.Transparent);
            if (colors.Length != values.Length)
                return ColorExtension.ToRgbString(Color.Transparent);
            if (!ValuesArenvoZo(values))
                return ColorExtension.ToRgbString(Color.Transparent);
            if (value < values[0])
                return ColorExtension.ToRgbString(Color.Transparent);
            if (value > values[values.Length - 1])
                return ColorExtension.ToRgbString(Color.Transparent);

            // BinarySearch needs ascending values, which ValuesArenvoZo ensures; an exact match
            // uses that stop's colour directly.
            int index = Array.BinarySearch(values, value);
            if (index >= 0)
                return ColorExtension.ToRgbString(colors[index]);

            // With no exact match, ~index is the first stop greater than value. The range checks
            // above keep it between 1 and Length - 1, so index - 1 is valid.
            index = ~index;
            double valueLeft = values[index - 1];
            double valueRight = values[index];
            Color colorLeft = colors[index - 1];
            Color colorRight = colors[index];
            // Example: stops 0, 50 and 100 with Silver (192), Gainsboro (220) and WhiteSmoke
            // (245), and value 25, give index 1 and proportion 0.5, so each channel is 192 + 28 *
            // 0.5 = 206. A span below float.Epsilon uses the left colour.
            double valueProportion = Math.Abs(valueRight - valueLeft) < float.Epsilon
                ? 0.0
                : (value - valueLeft) / (valueRight - valueLeft);
            // The cast to int truncates, so a channel at 205.9 becomes 205.
            int alpha = (int)(colorLeft.A + (colorRight.A - colorLeft.A) * valueProportion);
            int red = (int)(colorLeft.R + (colorRight.R - colorLeft.R) * valueProportion);
            int green = (int)(colorLeft.G + (colorRight.G - colorLeft.G) * valueProportion);
            int blue = (int)(colorLeft.B + (colorRight.B - colorLeft.B) * valueProportion);
            return ColorExtension.ToRgbString(Color.FromArgb(alpha, red, green, blue));
        }

        /// <summary>
        /// Returns true when the stops never decrease; equal neighbours pass.
        /// </summary>
        private static bool ValuesArenvoZo(double[] values)
        {
            for (int i = 1; i < values.Length; i++)
            {
                if (values[i] < values[i - 1])
                {
                    return false;
                }
            }

            return true;
        }
    }
}
