/*
 * Converts gradient settings to and from invariant-culture text and compares gradient data for
 * theme brushes. Colors go through one shared Color TypeConverter. Blends become pairs separated
 * by semicolons, a point collapses to one number when both coordinates match, and point arrays are
 * wrapped in parentheses. Each TryParse method pairs with a ToString method and returns false on
 * malformed input rather than throwing. GetAngle and GetGradientMode map the four GradientMode
 * directions to angles and back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;
using System.Text;
using C1.Win.Themes.Shared;

internal static class GradientFormatter
{
	#region Fields

	/// <summary>
	/// Color converter fetched once in the static constructor and shared by every color conversion.
	/// </summary>
	private static TypeConverter _converter;

	#endregion

	#region Constructors

	static GradientFormatter()
	{
		TypeConverter converter = TypeDescriptor.GetConverter(typeof(Color));
		_converter = converter;
	}

	#endregion

	#region Helpers

	#region Color + helpers

	/// <summary>
	/// Transparent becomes Color.Empty, and every other color is returned unchanged.
	/// </summary>
	public static Color NormalizeColor(Color c)
	{
		if (c != Color.Transparent) return c;
		return Color.Empty;
	}

	#endregion

	#region Blend + helpers

	/// <summary>
	/// Null blends and null arrays count as length zero. Two blends whose factor and position
	/// counts both mismatch compare equal, while one mismatched and one consistent blend compare
	/// unequal. Otherwise the blends are compared pair by pair on position and factor; for example,
	/// two null blends are equal.
	/// </summary>
	public static bool BlendsEqual(Blend b1, Blend b2)
	{
		int len1 = 0, len12 = 0, len2 = 0, len22 = 0;
		if (b1 != null)
		{
			if (b1.Factors != null) len1 = b1.Factors.Length;
			if (b1.Positions != null) len12 = b1.Positions.Length;
		}
		if (b2 != null)
		{
			if (b2.Factors != null) len2 = b2.Factors.Length;
			if (b2.Positions != null) len22 = b2.Positions.Length;
		}
		if (len1 != len12 && len2 != len22) return true;
		if ((len1 == len12 && len2 != len22) || (len1 != len12 && len2 == len22)) return false;
		if (len1 != len2) return false;

		for (int i = 0; i < len1; i++)
		{
			if (b1.Positions[i] != b2.Positions[i] || b1.Factors[i] != b2.Factors[i])
				return false;
		}
		return true;
	}

	#endregion
	
	#region ColorBlend + helpers

	/// <summary>
	/// Follows the same rules as BlendsEqual, with colors in place of factors; colors are compared
	/// by ARGB, so a named color equals an unnamed one with the same value.
	/// </summary>
	public static bool ColorBlendsEqual(ColorBlend b1, ColorBlend b2)
	{
		int len1 = 0, len12 = 0, len2 = 0, len22 = 0;
		if (b1 != null)
		{
			if (b1.Colors != null) len1 = b1.Colors.Length;
			if (b1.Positions != null) len12 = b1.Positions.Length;
		}
		if (b2 != null)
		{
			if (b2.Colors != null) len2 = b2.Colors.Length;
			if (b2.Positions != null) len22 = b2.Positions.Length;
		}
		if (len1 != len12 && len2 != len22) return true;
		if ((len1 == len12 && len2 != len22) || (len1 != len12 && len2 == len22)) return false;
		if (len1 != len2) return false;

		for (int i = 0; i < len1; i++)
		{
			if (b1.Positions[i] != b2.Positions[i] || b1.Colors[i].ToArgb() != b2.Colors[i].ToArgb())
				return false;
		}
		return true;
	}


	#endregion

	#region GradientMode + helpers

	/// <summary>
	/// Horizontal maps to 0, Vertical to 90, DiagonalDown to 45 and DiagonalUp to 135; any other
	/// mode also gives 0.
	/// </summary>
	public static float GetAngle(C1.Framework.GradientMode mode)
	{
		switch (mode)
		{
			case C1.Framework.GradientMode.Horizontal:
				return 0.0f;
			case C1.Framework.GradientMode.Vertical:
				return 90.0f;
			case C1.Framework.GradientMode.DiagonalUp:
				return 135.0f;
			case C1.Framework.GradientMode.DiagonalDown:
				return 45.0f;
		}
		return 0.0f;
	}

	/// <summary>
	/// Inverse of GetAngle for its four angles; any other angle, including 0, gives Horizontal, so
	/// GetAngle(DiagonalUp) = 135 maps back to DiagonalUp.
	/// </summary>
	public static C1.Framework.GradientMode GetGradientMode(float angle)
	{
		if (angle == 90.0f) return C1.Framework.GradientMode.Vertical;
		else if (angle == 135.0f) return C1.Framework.GradientMode.DiagonalUp;
		else if (angle == 45.0f) return C1.Framework.GradientMode.DiagonalDown;
		return C1.Framework.GradientMode.Horizontal;
	}

	#endregion

	#region Color + helpers

	public static string ColorToString(Color c)
	{
		return (string)_converter.ConvertTo(null, CultureInfo.InvariantCulture, c, typeof(string));
	}

	public static Color StringToColor(string input)
	{
		return (Color)_converter.ConvertFrom(null, CultureInfo.InvariantCulture, input);
	}

	/// <summary>
	/// Any exception from the converter is swallowed, and output is then Color.Empty.
	/// </summary>
	public static bool TryParseColor(string input, out Color output)
	{
		try
		{
			output = StringToColor(input);
			return true;
		}
		catch
		{
			output = Color.Empty;
			return false;
		}
	}

	#endregion

	#region boolean + helpers

	public static string BoolToString(bool value)
	{
		return value ? "true" : "false";
	}

	/// <summary>
	/// Accepts only the exact lowercase strings produced by BoolToString.
	/// </summary>
	public static bool TryParseBool(string input, out bool value)
	{
		if (input == "true")
		{
			value = true;
			return true;
		}
		else if (input == "false")
		{
			value = false;
			return true;
		}
		value = false;
		return false;
	}

	#endregion

	#region Blend + helpers
	/// <summary>
	/// Writes position,factor pairs joined by semicolons; for example, positions {0,1} with factors
	/// {0,0.5} give "0,0;1,0.5". A null, empty or mismatched blend yields null.
	/// </summary>
	public static string BlendToString(Blend blend)
	{
		if (blend == null) return null;
		if (blend.Positions.Length != blend.Factors.Length ||
			blend.Positions.Length == 0) return null;

		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < blend.Positions.Length; i++)
		{
			sb.Append(blend.Positions[i].ToString(CultureInfo.InvariantCulture));
			sb.Append(",");
			sb.Append(blend.Factors[i].ToString(CultureInfo.InvariantCulture));
			if (i != (blend.Positions.Length - 1))
			{
				sb.Append(";");
			}
		}
		return sb.ToString();
	}

	/// <summary>
	/// Null or empty text succeeds with a null blend, which matches the empty line written for a
	/// null blend. Each pair must contain a comma that is neither its first nor its last character.
	/// </summary>
	public static bool TryParseBlend(string input, out Blend blend)
	{
		blend = null;
		if (String.IsNullOrEmpty(input)) return true;

		string[] pairs = input.Split(';');
		float[] positions = new float[pairs.Length];
		float[] factors = new float[pairs.Length];

		for (int i = 0; i < pairs.Length; i++)
		{
			int comma = pairs[i].IndexOf(',');
			if (comma <= 0 || comma == pairs[i].Length - 1) return false;

			if (!float.TryParse(pairs[i].Substring(0, comma), NumberStyles.Any, CultureInfo.InvariantCulture, out positions[i])) return false;
			if (!float.TryParse(pairs[i].Substring(comma + 1), NumberStyles.Any, CultureInfo.InvariantCulture, out factors[i])) return false;
		}
		blend = new Blend();
		blend.Positions = positions;
		blend.Factors = factors;
		return true;
	}

	#endregion

	#region ColorBlend + helpers
	/// <summary>
	/// Writes position#color pairs joined by semicolons, with '#' between the position and the
	/// color text.
	/// </summary>
	public static string ColorBlendToString(ColorBlend blend)
	{
		if (blend == null) return null;
		if (blend.Positions.Length != blend.Colors.Length ||
			blend.Positions.Length == 0) return null;

		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < blend.Positions.Length; i++)
		{
			sb.Append(blend.Positions[i].ToString(CultureInfo.InvariantCulture));
			sb.Append("#");
			sb.Append(ColorToString(blend.Colors[i]));
			if (i != (blend.Positions.Length - 1))
			{
				sb.Append(";");
			}
		}
		return sb.ToString();
	}

	/// <summary>
	/// Splits each pair at its first '#'. Null or empty text succeeds with a null blend, and any
	/// position or color that does not parse fails the whole input.
	/// </summary>
	public static bool TryParseColorBlend(string input, out ColorBlend blend)
	{
		blend = null;
		if (String.IsNullOrEmpty(input)) return true;

		string[] pairs = input.Split(';');
		float[] positions = new float[pairs.Length];
		Color[] colors = new Color[pairs.Length];

		for (int i = 0; i < pairs.Length; i++)
		{
			int delim = pairs[i].IndexOf('#');
			if (delim <= 0 || delim == pairs[i].Length - 1) return false;

			if (!float.TryParse(pairs[i].Substring(0, delim), NumberStyles.Any, CultureInfo.InvariantCulture, out positions[i])) return false;
			if (!TryParseColor(pairs[i].Substring(delim + 1), out colors[i])) return false;
		}
		blend = new ColorBlend();
		blend.Positions = positions;
		blend.Colors = colors;
		return true;
	}

	#endregion

	#region Point + helpers
	/// <summary>
	/// Equal coordinates collapse to one number: (50,50) gives "50" and (30,70) gives "30,70".
	/// </summary>
	public static string PointToString(Point point)
	{
		if (point.X == point.Y) return point.X.ToString(NumberFormatInfo.InvariantInfo);
		return String.Format("{0},{1}",
			point.X.ToString(NumberFormatInfo.InvariantInfo),
			point.Y.ToString(NumberFormatInfo.InvariantInfo));
	}

	/// <summary>
	/// Accepts either form written by PointToString: one number sets both coordinates, and three or
	/// more parts fail.
	/// </summary>
	public static bool TryParsePoint(string value, out Point point)
	{
		point = Point.Empty;
		if (String.IsNullOrEmpty(value)) return false;

		string[] splittedValue = value.Split(',');
		if (splittedValue.Length == 1)
		{
			int pointVal;
			if (!int.TryParse(splittedValue[0], NumberStyles.Any, CultureInfo.InvariantCulture,
				out pointVal)) return false;

			point.X = point.Y = pointVal;
			return true;
		}
		else if (splittedValue.Length == 2)
		{
			int x, y;
			if (!int.TryParse(splittedValue[0], NumberStyles.Any, CultureInfo.InvariantCulture,
				out x)) return false;
			if (!int.TryParse(splittedValue[1], NumberStyles.Any, CultureInfo.InvariantCulture,
				out y)) return false;

			point.X = x;
			point.Y = y;
			return true;
		}
		else return false;
	}
	#endregion

	#region PointF + helpers
	/// <summary>
	/// Uses the same format as PointToString, for float coordinates.
	/// </summary>
	public static string PointFToString(PointF point)
	{
		if (point.X == point.Y) return point.X.ToString(NumberFormatInfo.InvariantInfo);
		return String.Format("{0},{1}",
			point.X.ToString(NumberFormatInfo.InvariantInfo),
			point.Y.ToString(NumberFormatInfo.InvariantInfo));
	}

	public static bool TryParsePointF(string value, out PointF point)
	{
		point = PointF.Empty;
		if (String.IsNullOrEmpty(value)) return false;

		string[] splittedValue = value.Split(',');
		if (splittedValue.Length == 1)
		{
			float pointVal;
			if (!float.TryParse(splittedValue[0], NumberStyles.Any, CultureInfo.InvariantCulture,
				out pointVal)) return false;

			point.X = point.Y = pointVal;
			return true;
		}
		else if (splittedValue.Length == 2)
		{
			float x, y;
			if (!float.TryParse(splittedValue[0], NumberStyles.Any, CultureInfo.InvariantCulture,
				out x)) return false;
			if (!float.TryParse(splittedValue[1], NumberStyles.Any, CultureInfo.InvariantCulture,
				out y)) return false;

			point.X = x;
			point.Y = y;
			return true;
		}
		else return false;
	}
	#endregion

	#region PointF[] + helpers

	/// <summary>
	/// Wraps the points in parentheses; for example, (1,2) and (3,3) give "(1,2;3)". An empty array
	/// gives an empty string.
	/// </summary>
	public static string PointsToString(PointF[] value)
	{
		if (value.Length == 0) return string.Empty;

		string[] pointStrings = new string[value.Length];

		for (int i = 0; i < value.Length; i++)
		{
			pointStrings[i] = PointFToString(value[i]);
		}

		return "(" + string.Join(";", pointStrings) + ")";
	}

	/// <summary>
	/// Input must start with '(' and end with ')', and the inner text is split at semicolons with
	/// each item parsed by TryParsePointF. Null, empty or "()" input fails, the last because its
	/// one empty item does not parse.
	/// </summary>
	public static bool TryParsePoints(string input, out PointF[] value)
	{
		value = null;
		List<PointF> resultList = new List<PointF>();
		if (string.IsNullOrEmpty(input)) return false;

		if (input.First() != '(' || input.Last() != ')') return false;

		foreach (var item in new string(input.Skip(1).Take(input.Length - 2).ToArray()).Split(';'))
		{
			PointF point;
			if (TryParsePointF(item, out point))
			{
				resultList.Add(point);
			}
			else
			{
				return false;
			}
		}

		value = resultList.ToArray();
		return true;
	}

	#endregion
	#endregion
}
