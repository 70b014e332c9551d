/*
 * Holds legend flags and a color list. DeepClone replaces both references in the copy with clones,
 * using the ShapeFlagsD.DeepClone shown in this document, and leaves a null field null.
 */
using GrapeCity.Documents.Excel.Drawing;
namespace GrapeCity.Documents.Excel.Drawing.OOModels{

internal class ChartLegendOptions 
{
	private ShapeFlagsD flags;

	private ShapeItemList color;

	public ChartLegendOptions DeepClone()
	{
		ChartLegendOptions clone = (ChartLegendOptions)MemberwiseClone();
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

	public ShapeFlagsD Flags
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
