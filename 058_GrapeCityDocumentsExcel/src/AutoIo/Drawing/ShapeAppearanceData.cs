namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

/// <summary>
/// Flat store behind ShapeAppearanceWrapper. It has no constructor, so a fresh instance holds only
/// nulls and reads the same as having no instance at all.
/// </summary>
internal class ShapeAppearanceData
{
	private Brush2 primaryFill;

	private Brush2 secondaryFill;

	private Brush2 tertiaryFill;

	private FillFormat lineStyle;

	private FillFormat dashStyle;

	private Brush2 shadowColor;

	private Brush2 glowColor;

	private string altTitle;

	private string altDescription;

	public Brush2 PrimaryFill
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

	public Brush2 SecondaryFill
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

	public Brush2 TertiaryFill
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

	public FillFormat LineStyle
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

	public FillFormat DashStyle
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

	/// <summary>
	/// ShadowColor and GlowColor are kept apart from the fill slots and do not fall back to them
	/// when null.
	/// </summary>
	public Brush2 ShadowColor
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

	public Brush2 GlowColor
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
