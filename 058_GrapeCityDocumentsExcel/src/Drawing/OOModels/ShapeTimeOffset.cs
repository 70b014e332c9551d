/*
 * Holds one long duration starting at 0, matching its DefaultValue attribute, and DeepClone is a
 * plain member-wise copy.
 */
using GrapeCity.Documents.Excel.Drawing;
using System.ComponentModel;
namespace GrapeCity.Documents.Excel.Drawing.OOModels{
internal class ShapeTimeOffset 
{
	private long duration;

	public ShapeTimeOffset()
	{
		duration = 0L;
	}

	[DefaultValue(typeof(long), "0")]
	public long Duration
	{
		get
		{
			return duration;
		}
		set
		{
			duration = value;
		}
	}

	public ShapeTimeOffset DeepClone()
	{
		return (ShapeTimeOffset)MemberwiseClone();
	}
}
}
