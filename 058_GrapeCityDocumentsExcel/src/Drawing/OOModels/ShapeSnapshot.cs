/*
 * Has no state, and DeepClone returns a fresh ShapeSnapshot through MemberwiseClone.
 */
using GrapeCity.Documents.Excel.Drawing;
namespace GrapeCity.Documents.Excel.Drawing.OOModels{
internal class ShapeSnapshot 
{
	public ShapeSnapshot DeepClone()
	{
		return (ShapeSnapshot)MemberwiseClone();
	}
}
}
