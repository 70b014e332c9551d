/*
 * Converts gradient settings to and from the text tokens that the brush classes write and read,
 * using the invariant culture so stored text does not depend on the user's locale. It also
 * compares Blend and ColorBlend values entry by entry for the brushes' Equals methods, and maps
 * GradientMode values to the angles that linear brushes store. Colors go through the system Color
 * type converter, cached once in the static constructor. The Try methods report bad text by
 * returning false instead of throwing.
 */
using C1.Win.Themes.Shared;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;
using System.Text;

internal static class GradientConverter
{
	#region Static Members (private,public)
	static GradientConverter()
	{
		typeConverter = TypeDescriptor.GetConverter(typeof(Color));
	}


	/// <summary>
	/// Maps the named Transparent to Empty. Color equality also compares whether a color is named,
	/// so an unnamed color with zero alpha passes through unchanged.
	/// </summary>
	public static Color NormalizeColor(Color color)
	{
		if (color == Color.Transparent)
			return Color.Empty;
		else return color;
	}


	/// <summary>
	/// Null blends and null arrays count as length zero, so two null blends are equal. A blend
	/// whose Factors and Positions lengths differ is treated as malformed: two malformed blends
	/// compare equal, and a malformed and a well-formed blend never do. Otherwise both must have
	/// the same length and identical position and factor at each index; e.g. factors [0,1] against
	/// [0,0.5] differ at index 1.
	/// </summary>
	public static bool BlendsEqual(Blend blend1, Blend blend2)
	{
		int blend1FactorsLength = 0;
		int blend2FactorsLength = 0;

		int blend1PositionsLength = 0;
		int blend2PositionsLength = 0;

		if (blend1 != null)
		{
			if (blend1.Factors != null)
				blend1FactorsLength = blend1.Factors.Length;
			if (blend1.Positions != null)
				blend1PositionsLength = blend1.Positions.Length;
		}
		if (blend2 != null)
		{
			if (blend2.Factors != null)
				blend2FactorsLength = blend2.Factors.Length;
			if (blend2.Positions != null)
				blend2PositionsLength = blend2.Positions.Length;
		}

		if (blend1FactorsLength != blend1PositionsLength && blend2FactorsLength != blend2PositionsLength)
			return true;


		if (blend1FactorsLength == blend1PositionsLength && blend2FactorsLength != blend2PositionsLength
			|| blend1FactorsLength != blend1PositionsLength && blend2FactorsLength == blend2PositionsLength)
			return false;

		if (blend1FactorsLength != blend2FactorsLength)
			return false;

		// Both blends are well formed here with equal length, so a nonzero length means their
		// arrays are non-null.
		for (int i = 0; i < blend1FactorsLength; ++i)
		{
			if (blend1.Positions[i] != blend2.Positions[i] || blend1.Factors[i] != blend2.Factors[i])
				return false;
		}
		return true;
	}


	/// <summary>
	/// Follows the same rules as BlendsEqual, with Colors in place of Factors. Colors are compared
	/// by ARGB value, so a named color equals an unnamed color with the same components.
	/// </summary>
	public static bool ColorBlendsEqual(ColorBlend a, ColorBlend b)
	{
		int lenthOfA = 0;
		int lengthOfB = 0;

		int lengthA = 0, lengthB = 0;

		if (a != null)
		{
			if (a.Colors != null)
				lenthOfA = a.Colors.Length;
			if (a.Positions != null)
				lengthA = a.Positions.Length;
		}
		if (b != null)
		{
			if (b.Colors != null)
				lengthOfB = b.Colors.Length;
			if (b.Positions != null)
				lengthB = b.Positions.Length;
		}

		if (lenthOfA != lengthA && lengthOfB != lengthB)
			return true;


		if (lenthOfA == lengthA && lengthOfB != lengthB || lenthOfA != lengthA && lengthOfB == lengthB)
			return false;

		if (lenthOfA != lengthOfB)
			return false;

		for (int i = 0; i < lenthOfA; ++i)
		{
			if (a.Positions[i] != b.Positions[i] || a.Colors[i].ToArgb() != b.Colors[i].ToArgb())
				return false;
		}
		return true;
	}

	/// <summary>
	/// Gives the angle in degrees for a linear gradient; any other mode, including None, yields 0
	/// like Horizontal.
	/// </summary>
	public static float GetGradientAngle(C1.Framework.GradientMode gradientMode)
	{
		switch (gradientMode)
		{
			case C1.Framework.GradientMode.Horizontal:
				return 0;
			case C1.Framework.GradientMode.Vertical:
				return 90;
			case C1.Framework.GradientMode.DiagonalUp:
				return 135;
			case C1.Framework.GradientMode.DiagonalDown:
				return 45;
			default:
				return 0;
		}
	}

	/// <summary>
	/// Reverses GetGradientAngle for its four angles; any other angle, e.g. 30, comes back as
	/// Horizontal and is not preserved.
	/// </summary>
	public static C1.Framework.GradientMode GetGradientMode(float angle)
	{
		if (angle == 90)
			return C1.Framework.GradientMode.Vertical;
		else if (angle == 135)
			return C1.Framework.GradientMode.DiagonalUp;
		else if (angle == 45)
			return C1.Framework.GradientMode.DiagonalDown;
		return C1.Framework.GradientMode.Horizontal;
	}

	public static string ColorToString(Color color)
	{
		return (string)typeConverter.ConvertTo(null, CultureInfo.InvariantCulture, color, typeof(string));
	}

	/// <summary>
	/// Throws when the converter does not accept the text; TryParseColor wraps this call.
	/// </summary>
	public static Color StringToColor(string value)
	{
		return (Color)typeConverter.ConvertFrom(null, CultureInfo.InvariantCulture, value);
	}

	/// <summary>
	/// Any exception from the converter becomes false, with color set to Empty.
	/// </summary>
	public static bool TryParseColor(string value, out Color color)
	{
		try
		{
			color = GradientConverter.StringToColor(value);
			return true;
		}
		catch { }
		color = Color.Empty;
		return false;
	}

	public static string BoolToString(bool flag)
	{
		return flag ? "true" : "false";
	}

	/// <summary>
	/// Accepts only the exact lowercase text that BoolToString writes; e.g. "True" fails.
	/// </summary>
	public static bool TryParseBool(string value, out bool flag)
	{
		switch (value)
		{
			case "true":
				flag = true;
				return true;
			case "false":
				flag = false;
				return true;
			default:
				flag = false;
				return false;
		}
	}
	/// <summary>
	/// Writes position,factor pairs joined by semicolons; e.g. positions [0,1] with factors [0.5,1]
	/// give "0,0.5;1,1". A null, empty or mismatched blend gives null, which ValueTokenizer stores
	/// as an empty token.
	/// </summary>
	public static string BlendToString(Blend blend)
	{
		if (blend == null) return null;
		if (blend.Positions.Length != blend.Factors.Length || blend.Positions.Length == 0)
			return null;
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < blend.Positions.Length; ++i)
		{
			sb.Append(blend.Positions[i].ToString(CultureInfo.InvariantCulture));
			sb.Append(",");
			sb.Append(blend.Factors[i].ToString(CultureInfo.InvariantCulture));
			if (i != blend.Positions.Length - 1)
				sb.Append(";");
		}
		return sb.ToString();
	}

	/// <summary>
	/// Empty text is valid and yields a null blend, matching what BlendToString writes for no
	/// blend. Each semicolon-separated entry needs a comma with text on both sides, so ",1" and
	/// "0," fail. On any failure blend stays null.
	/// </summary>
	public static bool TryParseBlend(string value, out Blend blend)
	{
		blend = null;
		if (string.IsNullOrEmpty(value))
			return true;
		string[] buf = value.Split(';');
		float[] positions = new float[buf.Length];
		float[] factors = new float[buf.Length];
		for (int i = 0; i < buf.Length; ++i)
		{
			int comma = buf[i].IndexOf(',');
			if (comma <= 0 || comma == buf[i].Length - 1)
				return false;
			if (!float.TryParse(buf[i].Substring(0, comma), NumberStyles.Any, CultureInfo.InvariantCulture, out positions[i]))
				return false;
			if (!float.TryParse(buf[i].Substring(comma + 1), NumberStyles.Any, CultureInfo.InvariantCulture, out factors[i]))
				return false;
		}
		blend = new Blend();
		blend.Positions = positions;
		blend.Factors = factors;
		return true;
	}

	/// <summary>
	/// Uses the same layout as BlendToString with # between position and color, e.g.
	/// "0#Red;1#Blue".
	/// </summary>
	public static string ColorBlendToString(ColorBlend colorBlend)
	{
		if (colorBlend == null) return null;
		if (colorBlend.Positions.Length != colorBlend.Colors.Length || colorBlend.Positions.Length == 0)
			return null;
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < colorBlend.Positions.Length; ++i)
		{
			sb.Append(colorBlend.Positions[i].ToString(CultureInfo.InvariantCulture));
			sb.Append("#");
			sb.Append(ColorToString(colorBlend.Colors[i]));
			if (i != colorBlend.Positions.Length - 1)
				sb.Append(";");
		}
		return sb.ToString();
	}

	/// <summary>
	/// Splits at the first # of each entry and passes the whole rest to TryParseColor; empty text
	/// yields a null blend.
	/// </summary>
	public static bool TryParseColorBlend(string value, out ColorBlend colorBlend)
	{
		colorBlend = null;
		if (string.IsNullOrEmpty(value))
			return true;
		string[] buf = value.Split(';');
		float[] positions = new float[buf.Length];
		Color[] colors = new Color[buf.Length];
		for (int i = 0; i < buf.Length; ++i)
		{
			int join = buf[i].IndexOf('#');
			if (join <= 0 || join == buf[i].Length - 1)
				return false;
			if (!float.TryParse(buf[i].Substring(0, join), NumberStyles.Any, CultureInfo.InvariantCulture, out positions[i]))
				return false;
			if (!TryParseColor(buf[i].Substring(join + 1), out colors[i]))
				return false;
		}
		colorBlend = new ColorBlend();
		colorBlend.Positions = positions;
		colorBlend.Colors = colors;
		return true;
	}

	/// <summary>
	/// Equal coordinates collapse to one number: (50,50) gives "50" and (30,70) gives "30,70".
	/// TryParsePoint accepts both forms.
	/// </summary>
	public static string PointToString(Point point)
	{
		string result;
		if (point.X == point.Y)
			result = point.X.ToString(CultureInfo.InvariantCulture);
		else
			result = string.Format("{0},{1}", point.X.ToString(CultureInfo.InvariantCulture), point.Y.ToString(CultureInfo.InvariantCulture));
		return result;
	}

	/// <summary>
	/// A single number sets both coordinates. Empty text, or more than two comma-separated parts,
	/// fails and leaves Point.Empty.
	/// </summary>
	public static bool TryParsePoint(string value, out Point point)
	{
		point = Point.Empty;
		if (string.IsNullOrEmpty(value))
			return false;
		string[] buf = value.Split(',');
		if (buf.Length == 1)
		{
			int temp;
			if (!int.TryParse(buf[0], NumberStyles.Any, CultureInfo.InvariantCulture, out temp))
				return false;
			point.X = point.Y = temp;
			return true;
		}
		else if (buf.Length == 2)
		{
			int x, y;
			if (!int.TryParse(buf[0], NumberStyles.Any, CultureInfo.InvariantCulture, out x))
				return false;
			if (!int.TryParse(buf[1], NumberStyles.Any, CultureInfo.InvariantCulture, out y))
				return false;
			point.X = x;
			point.Y = y;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Uses the same compact form as PointToString, for float coordinates.
	/// </summary>
	public static string PointFToString(PointF point)
	{
		string result;
		if (point.X == point.Y)
			result = point.X.ToString(CultureInfo.InvariantCulture);
		else
			result = string.Format("{0},{1}", point.X.ToString(CultureInfo.InvariantCulture), point.Y.ToString(CultureInfo.InvariantCulture));
		return result;
	}

	public static bool TryParsePointF(string value, out PointF point)
	{
		point = PointF.Empty;
		if (string.IsNullOrEmpty(value))
			return false;
		string[] buf = value.Split(',');
		if (buf.Length == 1)
		{
			float temp;
			if (!float.TryParse(buf[0], NumberStyles.Any, CultureInfo.InvariantCulture, out temp))
				return false;
			point.X = point.Y = temp;
			return true;
		}
		else if (buf.Length == 2)
		{
			float x, y;
			if (!float.TryParse(buf[0], NumberStyles.Any, CultureInfo.InvariantCulture, out x))
				return false;
			if (!float.TryParse(buf[1], NumberStyles.Any, CultureInfo.InvariantCulture, out y))
				return false;
			point.X = x;
			point.Y = y;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Wraps the points in parentheses joined by semicolons, e.g. (0,0) and (1,2) give "(0;1,2)";
	/// an empty array gives an empty string.
	/// </summary>
	public static string PointFArrayToString(PointF[] points)
	{
		if (points.Length == 0)
			return string.Empty;
		string[] buf = new string[points.Length];
		for (int i = 0; i < points.Length; ++i)
		{
			buf[i] = PointFToString(points[i]);
		}
		return string.Format("({0})", string.Join(";", buf));
	}

	/// <summary>
	/// Requires the surrounding parentheses and parses each semicolon-separated point. Any bad
	/// point, and also "()" or empty text, fails the whole array and leaves points null.
	/// </summary>
	public static bool TryParsePointFArray(string value, out PointF[] points)
	{
		points = null;
		List<PointF> list = new List<PointF>();
		if (string.IsNullOrEmpty(value))
			return false;
		if (value.First() != '(' || value.Last() != ')')
			return false;
		string[] buf = value.Substring(1, value.Length - 2).Split(';');
		foreach (string s in buf)
		{
			PointF temp;
			if (TryParsePointF(s, out temp))
				list.Add(temp);
			else
				return false;
		}
		points = list.ToArray();
		return true;
	}

	#endregion

	/// <summary>
	/// Holds the Color converter, obtained once in the static constructor and shared by all color
	/// conversions.
	/// </summary>
	private static TypeConverter typeConverter;
}
