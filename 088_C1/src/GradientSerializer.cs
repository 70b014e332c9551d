/*
 * Converts theme gradient values to and from the one-line text used in saved brush state, with the
 * invariant culture so decimal points and separators don't shift with the user's locale. Blends
 * are written as position,factor pairs and color blends as position#color pairs, both joined by
 * semicolons; points collapse to one number when both coordinates match, and point arrays are
 * wrapped in parentheses. The Try methods report malformed text by returning false, and the
 * equality helpers compare gradient tables by value, treating null and empty the same.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;
using C1.Framework;
using C1.Win.Themes.Shared;

internal static class GradientSerializer
{
	/// <summary>
	/// ColorConverter from TypeDescriptor, fetched once in the static constructor and shared by
	/// ColorToString and StringToColor.
	/// </summary>
	private static TypeConverter colorConverter;

	static GradientSerializer()
	{
		colorConverter = TypeDescriptor.GetConverter(typeof(Color));
	}

	/// <summary>
	/// Maps Color.Transparent to Color.Empty and returns every other color unchanged; the test is
	/// Color's ==, not an ARGB check.
	/// </summary>
	public static Color NormalizeColor(Color color)
	{
		if (!(color == Color.Transparent))
		{
			return color;
		}
		return Color.Empty;
	}

	/// <summary>
	/// Counts come from Factors and Positions, with a null blend or null array counting as zero, so
	/// null and a blend with empty arrays compare equal.
	/// </summary>
	public static bool BlendsEqual(Blend first, Blend second)
	{
		int firstFactorCount = 0;
		int firstPositionCount = 0;
		int secondFactorCount = 0;
		int secondPositionCount = 0;
		if (first != null)
		{
			if (first.Factors != null)
			{
				firstFactorCount = first.Factors.Length;
			}
			if (first.Positions != null)
			{
				firstPositionCount = first.Positions.Length;
			}
		}
		if (second != null)
		{
			if (second.Factors != null)
			{
				secondFactorCount = second.Factors.Length;
			}
			if (second.Positions != null)
			{
				secondPositionCount = second.Positions.Length;
			}
		}
		// A blend is well-formed when its two counts match. Two malformed blends count as equal
		// whatever they hold, and a malformed one never equals a well-formed one.
		if (firstFactorCount != firstPositionCount && secondFactorCount != secondPositionCount)
		{
			return true;
		}
		if (firstFactorCount == firstPositionCount && secondFactorCount != secondPositionCount)
		{
			return false;
		}
		if (firstFactorCount != firstPositionCount && secondFactorCount == secondPositionCount)
		{
			return false;
		}
		if (firstFactorCount != secondFactorCount)
		{
			return false;
		}
		// Entries are compared in order, so the same stops listed in a different order are
		// unequal.
		for (int i = 0; i < firstFactorCount; i++)
		{
			if (first.Positions[i] != second.Positions[i] || first.Factors[i] != second.Factors[i])
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Same rules as BlendsEqual, with Colors in place of Factors.
	/// </summary>
	public static bool ColorBlendsEqual(ColorBlend first, ColorBlend second)
	{
		int firstColorCount = 0;
		int firstPositionCount = 0;
		int secondColorCount = 0;
		int secondPositionCount = 0;
		if (first != null)
		{
			if (first.Colors != null)
			{
				firstColorCount = first.Colors.Length;
			}
			if (first.Positions != null)
			{
				firstPositionCount = first.Positions.Length;
			}
		}
		if (second != null)
		{
			if (second.Colors != null)
			{
				secondColorCount = second.Colors.Length;
			}
			if (second.Positions != null)
			{
				secondPositionCount = second.Positions.Length;
			}
		}
		if (firstColorCount != firstPositionCount && secondColorCount != secondPositionCount)
		{
			return true;
		}
		if (firstColorCount == firstPositionCount && secondColorCount != secondPositionCount)
		{
			return false;
		}
		if (firstColorCount != firstPositionCount && secondColorCount == secondPositionCount)
		{
			return false;
		}
		if (firstColorCount != secondColorCount)
		{
			return false;
		}
		for (int i = 0; i < firstColorCount; i++)
		{
			// Colors are compared by ARGB value, so a named color and an unnamed color with the
			// same value match.
			if (first.Positions[i] != second.Positions[i] || first.Colors[i].ToArgb() != second.Colors[i].ToArgb())
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Angles in degrees for the linear brushes; None, Radial and any other mode fall to 0, like
	/// Horizontal.
	/// </summary>
	public static float GetGradientAngle(GradientMode mode)
	{
		return mode switch
		{
			GradientMode.Horizontal => 0f, 
			GradientMode.Vertical => 90f, 
			GradientMode.DiagonalUp => 135f, 
			GradientMode.DiagonalDown => 45f, 
			_ => 0f, 
		};
	}

	/// <summary>
	/// Inverse of GetGradientAngle using exact float matches; any other angle, e.g. 30 or 90.5,
	/// gives Horizontal, and None or Radial never come back.
	/// </summary>
	public static GradientMode GetGradientMode(float angle)
	{
		if (angle == 90f)
		{
			return GradientMode.Vertical;
		}
		if (angle == 135f)
		{
			return GradientMode.DiagonalUp;
		}
		if (angle == 45f)
		{
			return GradientMode.DiagonalDown;
		}
		return GradientMode.Horizontal;
	}

	public static string ColorToString(Color color)
	{
		// Invariant culture keeps the text the same on every machine; an unnamed color comes out
		// as a comma list such as 255, 0, 0.
		return (string)colorConverter.ConvertTo(null, CultureInfo.InvariantCulture, color, typeof(string));
	}

	public static Color StringToColor(string text)
	{
		// Throws on text the converter can't read; TryParseColor wraps this.
		return (Color)colorConverter.ConvertFrom(null, CultureInfo.InvariantCulture, text);
	}

	public static bool TryParseColor(string text, out Color color)
	{
		// Any exception from conversion turns into false with Color.Empty.
		try
		{
			color = StringToColor(text);
			return true;
		}
		catch
		{
			color = Color.Empty;
			return false;
		}
	}

	/// <summary>
	/// Only lowercase true and false are written, and TryParseBool accepts only those, so True is
	/// rejected.
	/// </summary>
	public static string BoolToString(bool value)
	{
		if (!value)
		{
			return "false";
		}
		return "true";
	}

	public static bool TryParseBool(string text, out bool value)
	{
		switch (text)
		{
		case "true":
			value = true;
			return true;
		case "false":
			value = false;
			return true;
		default:
			value = false;
			return false;
		}
	}

	/// <summary>
	/// Writes position,factor pairs joined by semicolons, e.g. positions 0 and 1 with factors 0.5
	/// and 1 give 0,0.5;1,1. Null comes back for a null blend, mismatched lengths or no entries,
	/// and AppendLine stores that as an empty line.
	/// </summary>
	public static string BlendToString(Blend blend)
	{
		if (blend == null)
		{
			return null;
		}
		if (blend.Positions.Length != blend.Factors.Length || blend.Positions.Length == 0)
		{
			return null;
		}
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		for (int i = 0; i < blend.Positions.Length; i++)
		{
			stringBuilder.Append(blend.Positions[i].ToString(CultureInfo.InvariantCulture));
			stringBuilder.Append(",");
			stringBuilder.Append(blend.Factors[i].ToString(CultureInfo.InvariantCulture));
			if (i != blend.Positions.Length - 1)
			{
				stringBuilder.Append(";");
			}
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Empty or null text is a valid null blend, matching the empty line a null from BlendToString
	/// leads to.
	/// </summary>
	public static bool TryParseBlend(string text, out Blend blend)
	{
		blend = null;
		if (string.IsNullOrEmpty(text))
		{
			return true;
		}
		string[] parts = text.Split(';');
		float[] positions = new float[parts.Length];
		float[] factors = new float[parts.Length];
		for (int i = 0; i < parts.Length; i++)
		{
			int separatorIndex = parts[i].IndexOf(',');
			// Each part needs a comma with text on both sides; the first comma splits it, so ,1 or
			// 0, fail, and a trailing semicolon leaves an empty part that fails too.
			if (separatorIndex <= 0 || separatorIndex == parts[i].Length - 1)
			{
				return false;
			}
			if (!float.TryParse(parts[i].Substring(0, separatorIndex), NumberStyles.Any, CultureInfo.InvariantCulture, out positions[i]))
			{
				return false;
			}
			if (!float.TryParse(parts[i].Substring(separatorIndex + 1), NumberStyles.Any, CultureInfo.InvariantCulture, out factors[i]))
			{
				return false;
			}
		}
		// The arrays are installed only after every part parsed, so any failure leaves blend null.
		blend = new Blend();
		blend.Positions = positions;
		blend.Factors = factors;
		return true;
	}

	/// <summary>
	/// Same layout as BlendToString but with # between position and color, since a color's text can
	/// itself contain commas; e.g. 0#Red;1#Blue.
	/// </summary>
	public static string ColorBlendToString(ColorBlend colorBlend)
	{
		if (colorBlend == null)
		{
			return null;
		}
		if (colorBlend.Positions.Length != colorBlend.Colors.Length || colorBlend.Positions.Length == 0)
		{
			return null;
		}
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		for (int i = 0; i < colorBlend.Positions.Length; i++)
		{
			stringBuilder.Append(colorBlend.Positions[i].ToString(CultureInfo.InvariantCulture));
			stringBuilder.Append("#");
			stringBuilder.Append(ColorToString(colorBlend.Colors[i]));
			if (i != colorBlend.Positions.Length - 1)
			{
				stringBuilder.Append(";");
			}
		}
		return stringBuilder.ToString();
	}

	public static bool TryParseColorBlend(string text, out ColorBlend colorBlend)
	{
		colorBlend = null;
		if (string.IsNullOrEmpty(text))
		{
			return true;
		}
		string[] parts = text.Split(';');
		float[] positions = new float[parts.Length];
		Color[] colors = new Color[parts.Length];
		for (int i = 0; i < parts.Length; i++)
		{
			// The first # splits each part, so the position text can't contain one.
			int separatorIndex = parts[i].IndexOf('#');
			if (separatorIndex <= 0 || separatorIndex == parts[i].Length - 1)
			{
				return false;
			}
			if (!float.TryParse(parts[i].Substring(0, separatorIndex), NumberStyles.Any, CultureInfo.InvariantCulture, out positions[i]))
			{
				return false;
			}
			if (!TryParseColor(parts[i].Substring(separatorIndex + 1), out colors[i]))
			{
				return false;
			}
		}
		colorBlend = new ColorBlend();
		colorBlend.Positions = positions;
		colorBlend.Colors = colors;
		return true;
	}

	/// <summary>
	/// Equal coordinates collapse to one number, e.g. 50,50 is written 50 while 10,20 stays 10,20;
	/// TryParsePoint expands a single number back to both.
	/// </summary>
	public static string PointToString(Point point)
	{
		if (point.X == point.Y)
		{
			return point.X.ToString(CultureInfo.InvariantCulture);
		}
		return string.Format("{0},{1}", point.X.ToString(CultureInfo.InvariantCulture), point.Y.ToString(CultureInfo.InvariantCulture));
	}

	/// <summary>
	/// Empty text fails here, unlike the blend parsers; more than two comma parts also fail.
	/// </summary>
	public static bool TryParsePoint(string text, out Point point)
	{
		point = Point.Empty;
		if (string.IsNullOrEmpty(text))
		{
			return false;
		}
		string[] parts = text.Split(',');
		if (parts.Length == 1)
		{
			if (!int.TryParse(parts[0], NumberStyles.Any, CultureInfo.InvariantCulture, out var value))
			{
				return false;
			}
			point.X = (point.Y = value);
			return true;
		}
		if (parts.Length != 2)
		{
			return false;
		}
		if (!int.TryParse(parts[0], NumberStyles.Any, CultureInfo.InvariantCulture, out var x))
		{
			return false;
		}
		if (!int.TryParse(parts[1], NumberStyles.Any, CultureInfo.InvariantCulture, out var y))
		{
			return false;
		}
		point.X = x;
		point.Y = y;
		return true;
	}

	/// <summary>
	/// Float version of PointToString, with the same single-number shortcut.
	/// </summary>
	public static string PointFToString(PointF point)
	{
		if (point.X == point.Y)
		{
			return point.X.ToString(CultureInfo.InvariantCulture);
		}
		return string.Format("{0},{1}", point.X.ToString(CultureInfo.InvariantCulture), point.Y.ToString(CultureInfo.InvariantCulture));
	}

	public static bool TryParsePointF(string text, out PointF point)
	{
		point = PointF.Empty;
		if (string.IsNullOrEmpty(text))
		{
			return false;
		}
		string[] parts = text.Split(',');
		if (parts.Length == 1)
		{
			if (!float.TryParse(parts[0], NumberStyles.Any, CultureInfo.InvariantCulture, out var value))
			{
				return false;
			}
			point.X = (point.Y = value);
			return true;
		}
		if (parts.Length != 2)
		{
			return false;
		}
		if (!float.TryParse(parts[0], NumberStyles.Any, CultureInfo.InvariantCulture, out var x))
		{
			return false;
		}
		if (!float.TryParse(parts[1], NumberStyles.Any, CultureInfo.InvariantCulture, out var y))
		{
			return false;
		}
		point.X = x;
		point.Y = y;
		return true;
	}

	/// <summary>
	/// Wraps the points in parentheses joined by semicolons, e.g. (1,1) and (2,3) give (1;2,3). An
	/// empty array gives an empty string, which TryParsePointFs reports as false.
	/// </summary>
	public static string PointFsToString(PointF[] points)
	{
		if (points.Length == 0)
		{
			return string.Empty;
		}
		string[] parts = new string[points.Length];
		for (int i = 0; i < points.Length; i++)
		{
			parts[i] = PointFToString(points[i]);
		}
		return "(" + string.Join(";", parts) + ")";
	}

	public static bool TryParsePointFs(string text, out PointF[] points)
	{
		points = null;
		List<PointF> list = new List<PointF>();
		if (string.IsNullOrEmpty(text))
		{
			return false;
		}
		// Text must be wrapped in parentheses; each semicolon part goes through TryParsePointF, so
		// () fails on its single empty part.
		if (text.First() != '(' || text.Last() != ')')
		{
			return false;
		}
		string[] parts = text.Substring(1, text.Length - 2)
			.Split(';');
		foreach (string part in parts)
		{
			if (!TryParsePointF(part, out var point))
			{
				return false;
			}
			list.Add(point);
		}
		points = list.ToArray();
		return true;
	}
}
