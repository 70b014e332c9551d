/*
 * Holds title flags of type ShapeFlagsE and a color list. DeepClone gives the copy clones of both
 * whenever they are set, and ShapeFlagsE.DeepClone in turn clones its own color list.
 */
using GrapeCity.Documents.Excel.Drawing;
namespace GrapeCity.Documents.Excel.Drawing.OOModels{
internal class ChartTitleOptions 
{
	private ShapeFlagsE flags;

	private ShapeItemList color;

	public ChartTitleOptions DeepClone()
	{
		ChartTitleOptions clone = (ChartTitleOptions)MemberwiseClone();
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

	public ShapeFlagsE Flags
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
}
}
