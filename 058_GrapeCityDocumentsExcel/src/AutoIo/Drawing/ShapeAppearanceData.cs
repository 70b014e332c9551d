/*
 * Holds the values that ShapeAppearanceWrapper forwards to: three IntegerValue fills, two
 * PercentValue styles, two IntegerValue colors, and the AltTitle and AltDescription strings. The
 * wrapper creates one instance on the first assignment to any of its nine matching properties and
 * shares it among them. This type itself only stores fields, with no defaults or checks.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class ShapeAppearanceData
{
	private IntegerValue primaryFill;

	private IntegerValue secondaryFill;

	private IntegerValue tertiaryFill;

	/// <summary>
	/// LineStyle and DashStyle are PercentValue while every other styling slot is IntegerValue, so
	/// the two kinds are not interchangeable here.
	/// </summary>
	private PercentValue lineStyle;

	private PercentValue dashStyle;

	private IntegerValue shadowColor;

	private IntegerValue glowColor;

	private string altTitle;

	private string altDescription;

	public IntegerValue PrimaryFill
	{
		get
		{
			return primaryFill;
		}
		set
		{
			primaryFill = value;
		}
	}

	public IntegerValue SecondaryFill
	{
		get
		{
			return secondaryFill;
		}
		set
		{
			secondaryFill = value;
		}
	}

	public IntegerValue TertiaryFill
	{
		get
		{
			return tertiaryFill;
		}
		set
		{
			tertiaryFill = value;
		}
	}

	public PercentValue LineStyle
	{
		get
		{
			return lineStyle;
		}
		set
		{
			lineStyle = value;
		}
	}

	public PercentValue DashStyle
	{
		get
		{
			return dashStyle;
		}
		set
		{
			dashStyle = value;
		}
	}

	public IntegerValue ShadowColor
	{
		get
		{
			return shadowColor;
		}
		set
		{
			shadowColor = value;
		}
	}

	public IntegerValue GlowColor
	{
		get
		{
			return glowColor;
		}
		set
		{
			glowColor = value;
		}
	}

	public string AltTitle
	{
		get
		{
			return altTitle;
		}
		set
		{
			altTitle = value;
		}
	}

	public string AltDescription
	{
		get
		{
			return altDescription;
		}
		set
		{
			altDescription = value;
		}
	}
}
