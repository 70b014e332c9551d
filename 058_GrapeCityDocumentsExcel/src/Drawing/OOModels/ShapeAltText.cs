/*
 * Holds alt-text flags of type ShapeFlagsB, a color list and a decorative switch. DeepClone clones
 * the flags and the color list when they are set, and the switch is copied by value.
 */
using GrapeCity.Documents.Excel.Drawing;
using System.ComponentModel;
namespace GrapeCity.Documents.Excel.Drawing.OOModels{

internal class ShapeAltText 
{
	private ShapeFlagsB flags;

	private ShapeItemList color;

	private bool isDecorative;

	public ShapeAltText()
	{
		// Matches DefaultValue(false) on IsDecorative; a bool field would already be false without
		// this line.
		isDecorative = false;
	}

	public ShapeAltText DeepClone()
	{
		ShapeAltText clone = (ShapeAltText)MemberwiseClone();
		if (flags != null)
		{
			clone.flags = flags.DeepClone();
		}
		if (color != null)
		{
			clone.color = color.Clone();
		}
		return clone;
	}

	public ShapeFlagsB Flags
	{
		get
		{
			return flags;
		}
		set
		{
			flags = value;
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

	[DefaultValue(false)]
	public bool IsDecorative
	{
		get
		{
			return isDecorative;
		}
		set
		{
			isDecorative = value;
		}
	}
}
}
