/*
 * Holds one long amount starting at 0, matching its DefaultValue attribute, and DeepClone is a
 * plain member-wise copy of that value.
 */
using System.ComponentModel;
using GrapeCity.Documents.Excel.Drawing;
namespace GrapeCity.Documents.Excel.Drawing.OOModels{
internal class ShapeZOffset 
{
	private long amount;

	public ShapeZOffset()
	{
		amount = 0L;
	}

	[DefaultValue(typeof(long), "0")]
	public long Amount
	{
		get
		{
			return amount;
		}
		set
		{
			amount = value;
		}
	}

	public ShapeZOffset DeepClone()
	{
		return (ShapeZOffset)MemberwiseClone();
	}
}
}
