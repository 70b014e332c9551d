/*
 * Maps a number to a color on a two- or three-stop gradient and returns it as a string from
 * ToRgbString. Each public method builds parallel arrays of stop values and stop colors. Missing
 * or unreadable colors fall back to fixed defaults for their position. The shared interpolation
 * routine then blends the two stops around the value channel by channel, and returns transparent
 * for anything it cannot place.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Core.Rendering.Interactivity
{
	static class ColorScaleRenderer
	{
		/// <summary>
		/// Gets the color for the gradient defined by value and three given colors
		/// </summary>
		public static string GetColorScale3(double value, double minValue, double midValue, double maxValue, string minColor, string midColor, string maxColor)
		{
			return GetColor(value,
				new[] { minValue, midValue, maxValue },
				GetColors(new[] { minColor, midColor, maxColor }));
		}

		/// <summary>
		/// Gets the color for the gradient defined by value and two given colors
		/// </summary>
		public static string GetColorScale2(double value, double minValue, double maxValue, string minColor, string maxColor)
		{
			return GetColor(value,
				new[] {minValue, maxValue},
				GetColors(new[] { minColor, maxColor }));
		}

		static readonly Color[] colors2 = { Color.Silver, Color.WhiteSmoke };
		static readonly Color[] colors3 = { Color.Silver, Color.Gainsboro, Color.WhiteSmoke };

		private static Color[] GetColors(params string[] colors)
		{
			var res = new Color[colors.Length];
			
			for (int i = 0; i < colors.Length; i++)
			{
				Color[] defColors;
				// Defaults follow the stop count: with three colors the middle stop falls back to
				// Gainsboro, and any other count uses the two-color table.
				switch (colors.Length)
				{
					case 3: defColors = colors3; break;
					default: defColors = colors2; break;
				}
				res[i] = GetColor(colors[i], defColors[i]);
			}

			return res;
		}

		/// <summary>
		/// Falls back to the default for null or empty text, for a parse that yields an empty
		/// color, and when parsing throws ArgumentException.
		/// </summary>
		private static Color GetColor(string color, Color defaultColor)
		{
			try
			{
				if (string.IsNullOrEmpty(color))
					return defaultColor;

				var result = color.ToColor();
				var res = (result.IsEmpty ? defaultColor : result);
				return res;

			}
			catch (ArgumentException)
			{
				return defaultColor;
			}
		}

		private static string GetColor(double value, double[] values, Color[] colors)
		{
			// Transparent comes back when there are no stops, when the arrays differ in length,
			// when stops descend, or when the value lies outside the first and last stop; equal
			// neighbouring stops are allowed.
			if (values.Length == 0)
				return Color.Transparent.ToRgbString();
			if (colors.Length != values.Length)
				return Color.Transparent.ToRgbString();
			for (int i = 1; i < values.Length; i++)
				if (values[i] < values[i - 1])
					return Color.Transparent.ToRgbString();
			if (value < values[0])
				return Color.Transparent.ToRgbString();
			if (value > values[values.Length - 1])
				return Color.Transparent.ToRgbString();

			var index = Array.BinarySearch(values, value);
			if (index >= 0)
				return colors[index].ToRgbString();

			// The complement of a negative search result is the first stop above the value, and
			// the range checks keep it between 1 and the last index. Example: stops 0, 50, 100
			// with value 25 give index 1 and pos 0.5, so blending Silver (192) and Gainsboro (220)
			// gives red 192 + 28 × 0.5 = 206.
			index = ~index;

			double pos;
			if (Math.Abs(values[index] - values[index - 1]) < float.Epsilon)
				pos = 0;
			else
				pos = (value - values[index - 1]) / (values[index] - values[index - 1]);

			Color firstColor = colors[index - 1];
			Color secondColor = colors[index];

			// Each channel is interpolated linearly and truncated toward zero by the int cast.
			int alpha = (int)(firstColor.A + (secondColor.A - firstColor.A) * pos);
			int red = (int)(firstColor.R + (secondColor.R - firstColor.R) * pos);
			int green = (int)(firstColor.G + (secondColor.G - firstColor.G) * pos);
			int blue = (int)(firstColor.B + (secondColor.B - firstColor.B) * pos);

			var color = Color.FromArgb(alpha, red, green, blue);
			return color.ToRgbString();
		}
    }
}
