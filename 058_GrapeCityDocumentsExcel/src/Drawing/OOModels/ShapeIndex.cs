/*
 * Holds one integer index, starting at 0, and DeepClone is a plain member-wise copy.
 */
using GrapeCity.Documents.Excel.Drawing;
namespace GrapeCity.Documents.Excel.Drawing.OOModels{

internal class ShapeIndex 
{
	private int index;

	public int Index
	{
		get
		{
			return index;
		}
		set
		{
			index = value;
		}
	}

	public ShapeIndex DeepClone()
	{
		return (ShapeIndex)MemberwiseClone();
	}
}
}
