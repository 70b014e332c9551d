/*
 * Stores the settings of one glow effect as independent slots with no validation or defaults, plus
 * a DataPoint2 Anchor. It has the same members as ShadowData, yet the two types are distinct, so
 * one cannot be assigned where the other is expected.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class GlowData
{
	private string name;

	private IntegerValue color;

	private IntegerValue size;

	private string style;

	private IntegerValue fill;

	private IntegerValue opacity;

	private DataPoint2 anchor;

	/// <summary>
	/// Name and Style are free strings; Color, Size, Fill and Opacity are IntegerValue. All start null.
	/// </summary>
	public string Name
	{
		get
		{
			return name;
		}
		set
		{
			name = value;
		}
	}

	public IntegerValue Color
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

	public IntegerValue Size
	{
		get
		{
			return size;
		}
		set
		{
			size = value;
		}
	}

	public string Style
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

	public IntegerValue Fill
	{
		get
		{
			return fill;
		}
		set
		{
			fill = value;
		}
	}

	public IntegerValue Opacity
	{
		get
		{
			return opacity;
		}
		set
		{
			opacity = value;
		}
	}

	public DataPoint2 Anchor
	{
		get
		{
			return anchor;
		}
		set
		{
			anchor = value;
		}
	}
}
