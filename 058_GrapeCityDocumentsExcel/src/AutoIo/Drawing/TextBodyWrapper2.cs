/*
 * Presents text body values and six format slots as flat properties over a lazily created
 * TextBodyData and PartFormats. Getters return null until the matching backing object exists, and
 * setters create it on first use. Its six format properties map onto PartFormats exactly as in
 * ShapeAppearanceWrapper, from Layout to Border through Hyperlink to ThreeD, so a PartFormats
 * filled through either wrapper reads the same way.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class TextBodyWrapper2
{
	private TextBodyData textBody;

	private PartFormats formats;

	public string Caption
	{
		get
		{
			return textBody?.Caption;
		}
		set
		{
			// Setting Caption to null still creates the TextBodyData, after which Padding and
			// Spacing read null until assigned.
			if (textBody == null)
			{
				textBody = new TextBodyData();
			}
			textBody.Caption = value;
		}
	}

	public IntegerValue Padding
	{
		get
		{
			return textBody?.Padding;
		}
		set
		{
			if (textBody == null)
			{
				textBody = new TextBodyData();
			}
			textBody.Padding = value;
		}
	}

	public IntegerValue Spacing
	{
		get
		{
			return textBody?.Spacing;
		}
		set
		{
			if (textBody == null)
			{
				textBody = new TextBodyData();
			}
			textBody.Spacing = value;
		}
	}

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
