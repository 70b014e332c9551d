/*
 * Maps a number onto a two- or three-stop colour scale and returns the resulting colour as an RGB
 * string. The public entry points pack their stop values and colour strings into parallel arrays.
 * ConvertToColor turns each colour string into a Color, falling back to a built-in grey for that
 * stop. The private GetColor(double, ...) then finds the pair of stops around the value and blends
 * their channels linearly. Values outside the stops, stops out of order, or arrays of different
 * lengths all yield transparent.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.ReportsCore.CustomFunctions
{
    internal static class ColorScaleDataVisualizer
    {
        /// <summary>
        /// Fallback colours indexed by stop position, used when a caller's colour string is empty,
        /// unrecognised or resolves to an empty Color.
        /// </summary>
        private static readonly Color[] ColorScale2DefaultColors = { Color.Silver, Color.WhiteSmoke };
        private static readonly Color[] ColorScale3DefaultColors = { Color.Silver, Color.Gainsboro, Color.WhiteSmoke };

        public static string GetColorScale3(double value, double minValue, double midValue, double maxValue,
            string minColor, string midColor, string maxColor)
        {
            double[] values = { minValue, midValue, maxValue };
            Color[] colors = ConvertToColor(minColor, midColor, maxColor);
            return GetColor(value, values, colors);
        }

        public static string GetColorScale2(double value, double minValue, double maxValue, string minColor,
            string maxColor)
        {
            double[] values = { minValue, maxValue };
            Color[] colors = ConvertToColor(minColor, maxColor);
            return GetColor(value, values, colors);
        }

        private static Color[] ConvertToColor(params string[] colors)
        {
            Color[] color = new Color[colors.Length];
            // The three-stop table is chosen only for exactly three colours; the two public
            // callers pass either two or three.
            Color[] defaultColors = colors.Length == 3 ? ColorScale3DefaultColors : ColorScale2DefaultColors;
            for (int i = 0; i < colors.Length; i++)
            {
                color[i] = GetColor(colors[i], defaultColors[i]);
            }
            return color;
        }

        private static Color GetColor(string color, Color defaultColor)
        {
            try
            {
                // An empty string skips parsing and takes the stop's default colour directly.
                if (String.IsNullOrEmpty(color))
                    return defaultColor;

                Color value = color.ToColor();
                return value.IsEmpty ? defaultColor : value;
            }
            catch (ArgumentException)
            {
                //color has not been recognized
                return defaultColor;
            }
        }

        /// <summary>
        /// Stops must be in non-decreasing order and pair one to one with colors, and the value
        /// must lie between the first and last stop inclusive.
        /// </summary>
        private static string GetColor(double value, double[] values, Color[] colors)
        {
            int count = values.Length;
            if (values.Length == 0 || colors.Length != values.Length)
            {
                return Color.Transparent.ToRgbString();
            }

            for (int i = 1; i < values.Length; i++)
            {
                if (values[i] < values[i - 1])
                {
                    return Color.Transparent.ToRgbString();
                }
            }

            if (value < values[0])
            {
                return Color.Transparent.ToRgbString();
            }

            if (value > values[count - 1])
            {
                return Color.Transparent.ToRgbString();
            }

            // Example: stops {0, 10, 20} and value 5. BinarySearch returns ~1, so index becomes 1,
            // low = 0, high = 10 and mul = 0.5; a red channel running from 0 to 200 gives 100. An
            // exact hit such as 10 returns that stop's colour directly. Because value was already
            // checked against values[0], index is at least 1 here.
            int index = Array.BinarySearch(values, value);
            if (index >= 0) // found exact value
            {
                return colors[index].ToRgbString();
            }

            index = ~index;
            double high = values[index];
            double low = values[index - 1];
            Color highColor = colors[index];
            Color lowColor = colors[index - 1];
            // Avoids division by zero when two neighbouring stops are equal, in which case the
            // lower colour is used. The int casts truncate each channel rather than rounding it.
            double mul = Math.Abs(high - low) < float.Epsilon ? 0.0 : (value - low) / (high - low);
            int a = (int)(lowColor.A + (highColor.A - lowColor.A) * mul);
            int r = (int)(lowColor.R + (highColor.R - lowColor.R) * mul);
            int g = (int)(lowColor.G + (highColor.G - lowColor.G) * mul);
            int b = (int)(lowColor.B + (highColor.B - lowColor.B) * mul);
            return Color.FromArgb(a, r, g, b).ToRgbString();
        }
    }
}
