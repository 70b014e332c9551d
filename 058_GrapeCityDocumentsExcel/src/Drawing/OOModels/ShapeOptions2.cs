/*
 * Gathers the style parts of a shape, each a separate object, with a nullable scale and an
 * alt-text string. DeepClone builds the copy from the bottom up. The three ShapeStyle2 fields and
 * the text style go through their DeepClone methods in this document, which clone their own parts
 * and lists, while heading, body, legend info and color go through Clone.
 */
using GrapeCity.Documents.Excel.AutoIo.Chart;
using GrapeCity.Documents.Excel.Drawing;
namespace GrapeCity.Documents.Excel.Drawing.OOModels{
internal class ShapeOptions2 
{
	private ShapeStyle2 style;

	private double? scale;

	private ShapeStyle2 fillSettings;

	private ShapeStyle2 lineSettings;

	private ShapeTextStyle textStyle;

	private ChartOptions3 heading;

	private DrawingObjectOptions body;

	private ShapeTextProperties legendInfo;

	private ShapeItemList color;

	private string altText;

	public ShapeOptions2()
	{
		// Scale starts at 1.0 rather than null, but since it is nullable a caller can still clear
		// it, and anything reading it has to handle null.
		scale = 1.0;
	}

	public ShapeOptions2 DeepClone()
	{
		ShapeOptions2 clone = (ShapeOptions2)MemberwiseClone();
		// Each ShapeStyle2 field is cloned on its own, so if Style and FillSettings point to one
		// object in the source, the copy gets two separate objects.
		if (style != null)
		{
			clone.style = style.DeepClone();
		}
		if (fillSettings != null)
		{
			clone.fillSettings = fillSettings.DeepClone();
		}
		if (lineSettings != null)
		{
			clone.lineSettings = lineSettings.DeepClone();
		}
		if (textStyle != null)
		{
			clone.textStyle = textStyle.DeepClone();
		}
		if (heading != null)
		{
			clone.heading = heading.Clone();
		}
		if (body != null)
		{
			clone.body = body.Clone();
		}
		if (legendInfo != null)
		{
			clone.legendInfo = legendInfo.Clone();
		}
		if (color != null)
		{
			clone.color = color.Clone();
		}
		return clone;
	}

	public ShapeStyle2 Style
	{
		get
		{
			return style;
		}
		set
		{
			style = value;
		}
	}

	public double? Scale
	{
		get
		{
			return scale;
		}
		set
		{
			scale = value;
		}
	}

	public ShapeStyle2 FillSettings
	{
		get
		{
			return fillSettings;
		}
		set
		{
			fillSettings = value;
		}
	}

	public ShapeStyle2 LineSettings
	{
		get
		{
			return lineSettings;
		}
		set
		{
			lineSettings = value;
		}
	}

	public ShapeTextStyle TextStyle
	{
		get
		{
			return textStyle;
		}
		set
		{
			textStyle = value;
		}
	}

	public ChartOptions3 Heading
	{
		get
		{
			return heading;
		}
		set
		{
			heading = value;
		}
	}

	public DrawingObjectOptions Body
	{
		get
		{
			return body;
		}
		set
		{
			body = value;
		}
	}

	public ShapeTextProperties LegendInfo
	{
		get
		{
			return legendInfo;
		}
		set
		{
			legendInfo = value;
		}
	}

	public ShapeItemList Color
	{
		get
		{
			return color;
		}
		set
		{
			color = value;
		}
	}

	public string AltText
	{
		get
		{
			return altText;
		}
		set
		{
			altText = value;
		}
	}
}
}
