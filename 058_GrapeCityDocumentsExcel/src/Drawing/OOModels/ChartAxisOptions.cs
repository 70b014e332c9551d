/*
 * Holds a chart axis's flags, color list and visibility. DeepClone replaces the flags and color
 * references in the copy with their own clones when they are not null.
 */
using GrapeCity.Documents.Excel.Drawing;
using System.ComponentModel;
namespace GrapeCity.Documents.Excel.Drawing.OOModels{
internal class ChartAxisOptions 
{
	private ShapeFlagsC flags;

	private ShapeItemList color;

	private bool isVisible;

	public ChartAxisOptions()
	{
		// The DefaultValue attribute on IsVisible only describes the default and does not set the
		// field, so it is set here to make a new object start visible.
		isVisible = true;
	}

	public ChartAxisOptions DeepClone()
	{
		ChartAxisOptions clone = (ChartAxisOptions)MemberwiseClone();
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

	public ShapeFlagsC Flags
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

	[DefaultValue(true)]
	public bool IsVisible
	{
		get
		{
			return isVisible;
		}
		set
		{
			isVisible = value;
		}
	}
}
}
