/*
 * Holds a color list and eleven boolean shape switches that all start false. It has the ten
 * switches of ShapeFlagsA plus Bordered, but is a separate type with no shared base.
 * ShapeAltText.DeepClone in this document calls its DeepClone for the alt-text flags.
 */
using System.ComponentModel;
using GrapeCity.Documents.Excel.Drawing;
namespace GrapeCity.Documents.Excel.Drawing.OOModels{
internal class ShapeFlagsB 
{
	private ShapeItemList color;

	private bool locked;

	private bool hidden;

	private bool printable;

	private bool autoSize;

	private bool wrap;

	private bool anchored;

	private bool rotated;

	private bool flipped;

	private bool aligned;

	private bool scaled;

	private bool bordered;

	public ShapeFlagsB()
	{
		// Repeats the default false for every switch so that construction agrees with the
		// DefaultValue(false) attributes. Removing these lines would not change the starting
		// state. A new switch that should start true would need its value set here.
		locked = false;
		hidden = false;
		printable = false;
		autoSize = false;
		wrap = false;
		anchored = false;
		rotated = false;
		flipped = false;
		aligned = false;
		scaled = false;
		bordered = false;
	}

	/// <summary>
	/// The switches come across in the member-wise copy. The color list is the one reference field
	/// and is replaced with its clone when it is not null.
	/// </summary>
	public ShapeFlagsB DeepClone()
	{
		ShapeFlagsB clone = (ShapeFlagsB)MemberwiseClone();
		if (color != null)
		{
			clone.color = color.Clone();
		}
		return clone;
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

	[DefaultValue(false)]
	public bool Locked
	{
		get
		{
			return locked;
		}
		set
		{
			locked = value;
		}
	}

	[DefaultValue(false)]
	public bool Hidden
	{
		get
		{
			return hidden;
		}
		set
		{
			hidden = value;
		}
	}

	[DefaultValue(false)]
	public bool Printable
	{
		get
		{
			return printable;
		}
		set
		{
			printable = value;
		}
	}

	[DefaultValue(false)]
	public bool AutoSize
	{
		get
		{
			return autoSize;
		}
		set
		{
			autoSize = value;
		}
	}

	[DefaultValue(false)]
	public bool Wrap
	{
		get
		{
			return wrap;
		}
		set
		{
			wrap = value;
		}
	}

	[DefaultValue(false)]
	public bool Anchored
	{
		get
		{
			return anchored;
		}
		set
		{
			anchored = value;
		}
	}

	[DefaultValue(false)]
	public bool Rotated
	{
		get
		{
			return rotated;
		}
		set
		{
			rotated = value;
		}
	}

	[DefaultValue(false)]
	public bool Flipped
	{
		get
		{
			return flipped;
		}
		set
		{
			flipped = value;
		}
	}

	[DefaultValue(false)]
	public bool Aligned
	{
		get
		{
			return aligned;
		}
		set
		{
			aligned = value;
		}
	}

	[DefaultValue(false)]
	public bool Scaled
	{
		get
		{
			return scaled;
		}
		set
		{
			scaled = value;
		}
	}

	[DefaultValue(false)]
	public bool Bordered
	{
		get
		{
			return bordered;
		}
		set
		{
			bordered = value;
		}
	}
}
}
