/*
 * Holds a color list and ten boolean shape switches, each starting false. DeepClone copies the
 * switches by value and gives the copy the result of color.Clone() when a list exists.
 * ChartOptions2.DeepClone in this document relies on this method for its flags.
 */
using System.ComponentModel;
using GrapeCity.Documents.Excel.Drawing;
namespace GrapeCity.Documents.Excel.Drawing.OOModels{
internal class ShapeFlagsA 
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

	public ShapeFlagsA()
	{
		// These assignments repeat the CLR default for bool fields. They keep the starting state
		// in line with the DefaultValue(false) attributes, which only describe values and never
		// set them.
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
	}

	/// <summary>
	/// MemberwiseClone copies all ten switches at once. Only the color list needs its own step,
	/// because it is the sole reference field, and a null list stays null.
	/// </summary>
	public ShapeFlagsA DeepClone()
	{
		ShapeFlagsA clone = (ShapeFlagsA)MemberwiseClone();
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
}
}
