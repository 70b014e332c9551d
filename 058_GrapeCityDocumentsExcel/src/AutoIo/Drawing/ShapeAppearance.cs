/*
 * Stores one shape's appearance as fourteen flat slots: styling values for fill, outline and
 * effects plus a title and a description. There are no holders, defaults or checks, so each
 * property reads null until assigned and each setter overwrites only its own field. Nothing here
 * links it to ShapeAppearanceData or ShapeAppearanceWrapper, whose members carry different names
 * and groupings.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class ShapeAppearance
{
	private IntegerValue fill;

	private PercentValue outline;

	private PercentValue shadow;

	private PercentValue glow;

	private PercentValue softEdge;

	private IntegerValue reflection;

	private IntegerValue bevel;

	private IntegerValue scene;

	private PercentValue texture;

	private PercentValue pattern;

	private IntegerValue effect;

	private IntegerValue highlight;

	/// <summary>
	/// Title and Description are free strings stored as given; an empty string and null stay
	/// distinct.
	/// </summary>
	private string title;

	private string description;

	/// <summary>
	/// Fill is the only fill slot here, unlike the primary, secondary and tertiary fills of
	/// ShapeAppearanceData.
	/// </summary>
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

	/// <summary>
	/// Outline, shadow, glow, soft edge, texture and pattern take a PercentValue, while the others
	/// take a IntegerValue, so the two kinds cannot be swapped between slots.
	/// </summary>
	public PercentValue Outline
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

	public PercentValue Shadow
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

	public PercentValue Glow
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

	public PercentValue SoftEdge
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

	public IntegerValue Reflection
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

	public IntegerValue Bevel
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

	public IntegerValue Scene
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

	public PercentValue Texture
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

	public PercentValue Pattern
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

	public IntegerValue Effect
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

	public IntegerValue Highlight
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
