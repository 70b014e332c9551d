/*
 * Groups chart flags, a primary and a secondary size pair, and a color list. DeepClone starts from
 * a member-wise copy, then sets each of the four references that is not null to the result of its
 * DeepClone or Clone call; a null field stays null in the copy.
 */
using GrapeCity.Documents.Excel.Drawing;
namespace GrapeCity.Documents.Excel.Drawing.OOModels{
internal class ChartOptions2 
{
	private ShapeFlagsA flags;

	private SizePair primary;

	private SizePair secondary;

	private ShapeItemList color;

	public ChartOptions2 DeepClone()
	{
		ChartOptions2 clone = (ChartOptions2)MemberwiseClone();
		if (flags != null)
		{
			clone.flags = flags.DeepClone();
		}
		if (primary != null)
		{
			clone.primary = primary.Clone();
		}
		if (secondary != null)
		{
			clone.secondary = secondary.Clone();
		}
		if (color != null)
		{
			clone.color = color.Clone();
		}
		return clone;
	}

	public ShapeFlagsA Flags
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

	public SizePair Primary
	{
		get
		{
			return primary;
		}
		set
		{
			primary = value;
		}
	}

	public SizePair Secondary
	{
		get
		{
			return secondary;
		}
		set
		{
			secondary = value;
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
}
}
