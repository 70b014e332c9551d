/*
 * Holds an axis triple, a marker triple and a secondary triple of the same type, and a color list
 * for a chart trend. DeepClone starts with a member-wise copy, then replaces each of the four
 * references that is not null with its Clone result, so a field left unset stays null in the copy.
 */
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.AutoIo.Chart;
namespace GrapeCity.Documents.Excel.Drawing.OOModels{

internal class ChartTrendOptions 
{
	private LongTriple axis;

	private LongTriple2 marker;

	private LongTriple2 secondary;

	private ShapeItemList color;

	public ChartTrendOptions DeepClone()
	{
		ChartTrendOptions clone = (ChartTrendOptions)MemberwiseClone();
		if (axis != null)
		{
			clone.axis = axis.Clone();
		}
		if (marker != null)
		{
			clone.marker = marker.Clone();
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

	public LongTriple Axis
	{
		get
		{
			return axis;
		}
		set
		{
			axis = value;
		}
	}

	public LongTriple2 Marker
	{
		get
		{
			return marker;
		}
		set
		{
			marker = value;
		}
	}

	public LongTriple2 Secondary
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
