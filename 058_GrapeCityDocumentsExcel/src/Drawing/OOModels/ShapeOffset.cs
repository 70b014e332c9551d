/*
 * Holds horizontal and vertical long offsets with a bevel preset, and DeepClone is a plain
 * member-wise copy. Both numbers start at 76200 and the preset at circle, in step with the
 * DefaultValue attributes.
 */
using GrapeCity.Documents.Excel.Drawing;
using System.ComponentModel;
namespace GrapeCity.Documents.Excel.Drawing.OOModels{

internal class ShapeOffset 
{
	private long horizontal;

	private long vertical;

	private BevelPreset shapeType;

	public ShapeOffset()
	{
		// The attributes below only report these values; without this constructor the offsets
		// would start at 0.
		horizontal = 76200L;
		vertical = 76200L;
		shapeType = BevelPreset.circle;
	}

	public ShapeOffset DeepClone()
	{
		return (ShapeOffset)MemberwiseClone();
	}

	[DefaultValue(typeof(long), "76200")]
	public long Horizontal
	{
		get
		{
			return horizontal;
		}
		set
		{
			horizontal = value;
		}
	}

	[DefaultValue(typeof(long), "76200")]
	public long Vertical
	{
		get
		{
			return vertical;
		}
		set
		{
			vertical = value;
		}
	}

	[DefaultValue(BevelPreset.circle)]
	public BevelPreset ShapeType
	{
		get
		{
			return shapeType;
		}
		set
		{
			shapeType = value;
		}
	}
}
}
