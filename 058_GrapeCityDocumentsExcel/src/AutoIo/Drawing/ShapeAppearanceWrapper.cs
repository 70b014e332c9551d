/*
 * Presents a shape's appearance as one flat property set backed by two lazily created objects: a
 * ShapeAppearanceData for the nine fill, style, color and text properties and a PartFormats for
 * the six format properties. Getters use null-conditional access and return null until the backing
 * object exists; setters create it on first use, even when the assigned value is null. The format
 * properties keep their own names but map onto differently named PartFormats members, so code that
 * reads PartFormats directly must use those member names.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class ShapeAppearanceWrapper
{
	/// <summary>
	/// Created only by a setter, so a wrapper that has only had format properties set holds no
	/// ShapeAppearanceData.
	/// </summary>
	private ShapeAppearanceData appearance;

	/// <summary>
	/// Shared by Layout, Transform, Connector, Anchor, Guide and Hyperlink; the first of them to be
	/// set creates it.
	/// </summary>
	private PartFormats formats;

	public IntegerValue PrimaryFill
	{
		get
		{
			return appearance?.PrimaryFill;
		}
		set
		{
			if (appearance == null)
			{
				appearance = new ShapeAppearanceData();
			}
			appearance.PrimaryFill = value;
		}
	}

	public IntegerValue SecondaryFill
	{
		get
		{
			return appearance?.SecondaryFill;
		}
		set
		{
			if (appearance == null)
			{
				appearance = new ShapeAppearanceData();
			}
			appearance.SecondaryFill = value;
		}
	}

	public IntegerValue TertiaryFill
	{
		get
		{
			return appearance?.TertiaryFill;
		}
		set
		{
			if (appearance == null)
			{
				appearance = new ShapeAppearanceData();
			}
			appearance.TertiaryFill = value;
		}
	}

	public PercentValue LineStyle
	{
		get
		{
			return appearance?.LineStyle;
		}
		set
		{
			if (appearance == null)
			{
				appearance = new ShapeAppearanceData();
			}
			appearance.LineStyle = value;
		}
	}

	public PercentValue DashStyle
	{
		get
		{
			return appearance?.DashStyle;
		}
		set
		{
			if (appearance == null)
			{
				appearance = new ShapeAppearanceData();
			}
			appearance.DashStyle = value;
		}
	}

	public IntegerValue ShadowColor
	{
		get
		{
			return appearance?.ShadowColor;
		}
		set
		{
			if (appearance == null)
			{
				appearance = new ShapeAppearanceData();
			}
			appearance.ShadowColor = value;
		}
	}

	public IntegerValue GlowColor
	{
		get
		{
			return appearance?.GlowColor;
		}
		set
		{
			if (appearance == null)
			{
				appearance = new ShapeAppearanceData();
			}
			appearance.GlowColor = value;
		}
	}

	public string AltTitle
	{
		get
		{
			return appearance?.AltTitle;
		}
		set
		{
			if (appearance == null)
			{
				appearance = new ShapeAppearanceData();
			}
			appearance.AltTitle = value;
		}
	}

	public string AltDescription
	{
		get
		{
			return appearance?.AltDescription;
		}
		set
		{
			if (appearance == null)
			{
				appearance = new ShapeAppearanceData();
			}
			appearance.AltDescription = value;
		}
	}

	/// <summary>
	/// Layout reads and writes PartFormats.Border, typed as ShapeStyle; the other five follow the
	/// same pattern with Shadow, Glow, Reflection, Bevel and ThreeD.
	/// </summary>
	public ShapeStyle Layout
	{
		get
		{
			return formats?.Border;
		}
		set
		{
			if (formats == null)
			{
				formats = new PartFormats();
			}
			formats.Border = value;
		}
	}

	public TextStyleSet Transform
	{
		get
		{
			return formats?.Shadow;
		}
		set
		{
			if (formats == null)
			{
				formats = new PartFormats();
			}
			formats.Shadow = value;
		}
	}

	public ChartFormat Connector
	{
		get
		{
			return formats?.Glow;
		}
		set
		{
			if (formats == null)
			{
				formats = new PartFormats();
			}
			formats.Glow = value;
		}
	}

	public ChartStyle Anchor
	{
		get
		{
			return formats?.Reflection;
		}
		set
		{
			if (formats == null)
			{
				formats = new PartFormats();
			}
			formats.Reflection = value;
		}
	}

	public ShapeFormat4 Guide
	{
		get
		{
			return formats?.Bevel;
		}
		set
		{
			if (formats == null)
			{
				formats = new PartFormats();
			}
			formats.Bevel = value;
		}
	}

	public ShapeFormatWithText Hyperlink
	{
		get
		{
			return formats?.ThreeD;
		}
		set
		{
			if (formats == null)
			{
				formats = new PartFormats();
			}
			formats.ThreeD = value;
		}
	}
}
