namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

/// <summary>
/// Plain holder for one shape's look. Every member starts null and stays null until set; no setter
/// checks or copies its value, so callers share the object they pass in.
/// </summary>
internal class ShapeAppearance
{
	private Brush2 fill;

	private FillFormat outline;

	private FillFormat shadow;

	private FillFormat glow;

	private FillFormat softEdge;

	private Brush2 reflection;

	private Brush2 bevel;

	private Brush2 scene;

	private FillFormat texture;

	private FillFormat pattern;

	private Brush2 effect;

	private Brush2 highlight;

	private string title;

	private string description;

	/// <summary>
	/// Stored as given; null clears the fill.
	/// </summary>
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

	/// <summary>
	/// Outline, shadow, glow, soft edge, texture and pattern take a FillFormat, while the others
	/// take a Brush2, so the two kinds cannot be swapped between slots.
	/// </summary>
	public FillFormat Outline
	{
		get
		{
			return outline;
		}
		set
		{
			outline = value;
		}
	}

	public FillFormat Shadow
	{
		get
		{
			return shadow;
		}
		set
		{
			shadow = value;
		}
	}

	public FillFormat Glow
	{
		get
		{
			return glow;
		}
		set
		{
			glow = value;
		}
	}

	public FillFormat SoftEdge
	{
		get
		{
			return softEdge;
		}
		set
		{
			softEdge = value;
		}
	}

	public Brush2 Reflection
	{
		get
		{
			return reflection;
		}
		set
		{
			reflection = value;
		}
	}

	public Brush2 Bevel
	{
		get
		{
			return bevel;
		}
		set
		{
			bevel = value;
		}
	}

	public Brush2 Scene
	{
		get
		{
			return scene;
		}
		set
		{
			scene = value;
		}
	}

	public FillFormat Texture
	{
		get
		{
			return texture;
		}
		set
		{
			texture = value;
		}
	}

	public FillFormat Pattern
	{
		get
		{
			return pattern;
		}
		set
		{
			pattern = value;
		}
	}

	public Brush2 Effect
	{
		get
		{
			return effect;
		}
		set
		{
			effect = value;
		}
	}

	public Brush2 Highlight
	{
		get
		{
			return highlight;
		}
		set
		{
			highlight = value;
		}
	}

	/// <summary>
	/// Title and Description are free text with no length or null rule applied here.
	/// </summary>
	public string Title
	{
		get
		{
			return title;
		}
		set
		{
			title = value;
		}
	}

	public string Description
	{
		get
		{
			return description;
		}
		set
		{
			description = value;
		}
	}
}
