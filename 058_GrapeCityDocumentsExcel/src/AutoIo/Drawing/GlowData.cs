namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

/// <summary>
/// Has the same members as ShadowData but is a separate type; values cannot be passed between them
/// without copying each member.
/// </summary>
internal class GlowData
{
	private string name;

	private Brush2 color;

	private Brush2 size;

	private string style;

	private Brush2 fill;

	private Brush2 opacity;

	private DataPoint2 anchor;

	/// <summary>
	/// Name and Style are free strings; Color, Size, Fill and Opacity are Brush2. All start null.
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

	public Brush2 Color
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

	public Brush2 Size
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

	public Brush2 Fill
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

	public Brush2 Opacity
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
